using UnityEngine;

/// <summary>
/// オプション画面のメニュー(Lua が GetComponentOptionMenu で取得する目印)
/// </summary>
public class OptionMenu : MonoBehaviour
{
}
