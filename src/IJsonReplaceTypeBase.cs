/// <summary>
/// Marks a type that JsonTable reads and writes through its ReplaceType property.
/// </summary>
public interface IJsonReplaceTypeBase
{
}
