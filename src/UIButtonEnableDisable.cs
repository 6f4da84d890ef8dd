using UnityEngine;

/// <summary>
/// ボタンと背景のフォアグラウンドを取得するための部品(Lua が取得する)
/// </summary>
public class UIButtonEnableDisable : MonoBehaviour
{
}
