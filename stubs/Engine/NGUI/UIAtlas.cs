// Stands in for NGUI 2.x UIAtlas and UIFont: sprite atlas and bitmap font assets, only passed around.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}
