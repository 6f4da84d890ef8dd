/// <summary>
/// The root of the user save that GlobalSave writes as encrypted JSON.
/// </summary>
public class UserData
{
    public uint m_version;
    public OptionData m_option;
}
