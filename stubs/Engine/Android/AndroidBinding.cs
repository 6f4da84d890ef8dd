// Stands in for AndroidBinding, the game's native Android binding (account store, device id, root check,
// clipboard, sleep). The account id and a device id made once are kept in files in the save folder
// (Application.persistentDataPath); the device is never rooted; the clipboard is kept in memory.
using System;
using System.IO;
using UnityEngine;

public static class AndroidBinding
{
	public static string Clipboard { get; private set; }

	static string savePath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	public static string LoadAccount()
	{
		string path = savePath("account_id");
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	public static void SaveAccount(string account)
	{
		File.WriteAllText(savePath("account_id"), account ?? string.Empty);
	}

	public static string GetUniqueIdentifier()
	{
		string path = savePath("device_id");
		if (!File.Exists(path)) {
			File.WriteAllText(path, Guid.NewGuid().ToString("N"));
		}
		return File.ReadAllText(path);
	}

	public static bool IsDeviceRooted()
	{
		return false;
	}

	public static void CopyClipboard(string text)
	{
		Clipboard = text;
	}

	public static void AutoSleepDisable() { }

	public static void AutoSleepEnable() { }

	public static void FacebookPublishInstall()
	{
		Debug.Log("[AndroidBinding] FacebookPublishInstall");
	}
}
