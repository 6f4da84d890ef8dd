using UnityEngine;

/// <summary>
/// BoxCollider の奥行きをウィジェットに合わせる部品(Lua が付ける)
/// </summary>
public class UIBoxColliderDepthController : MonoBehaviour
{
}
