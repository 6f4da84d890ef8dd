/*
 * Holds a list file name and its server version for reporting.
 */
using UnityEngine;

public class AssetListInfoData {
	public string 	filename;
	public int		version;
}
