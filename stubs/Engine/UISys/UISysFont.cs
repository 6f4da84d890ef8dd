// Stands in for the system-font plug-in's UISysFont: a device font asset.
using UnityEngine;

public class UISysFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// Prepares the device font; there is none to prepare here.
	public void Init() { }
}
