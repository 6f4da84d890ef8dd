using UnityEngine;

/// <summary>
/// 入力終了の通知先(Lua が AddComponentInputFinishNotify で付ける)
/// </summary>
public class InputFinishNotify : MonoBehaviour
{
}
