// Stands in for the system-font plug-in's UISysFontRequestCharacters: collects the characters the
// device font must render; nothing is rendered here.
using UnityEngine;

public class UISysFontRequestCharacters : MonoBehaviour
{
}
