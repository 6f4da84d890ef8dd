using System;
using System.Collections.Generic;
using SystemIO;


public struct SResourceMessageData
{
	public EResourceMessage				id;
	public string						path;

	public SResourceMessageData(EResourceMessage _id, string _path, EResourceDataType _dataType)
	{
		this.id			= _id;
		// Every path is prefixed with "Message/". A null _path leaves just the prefix.
		this.path		= "Message/";
		this.path	   += _path;
	}
}
/// <summary>
/// リソースのパス管理クラス
/// </summary>
public static class ResourceMessagePath
{
	//! ダウンロードファイル情報
	static AssetList						s_m_assetList		= null;

	//! 配置しているファイルの情報
	static readonly SResourceMessageData[] s_m_aData = new SResourceMessageData[(int)EResourceMessage.MAX]
	{
		new SResourceMessageData(EResourceMessage.SYSTEM, "system/system_msg", EResourceDataType.TEXT),
	};

	/// <summary>
	/// False, and error and updateList null, until Load has been called.
	/// </summary>
	public static bool isDone
	{
		get
		{
			return (null != s_m_assetList ? s_m_assetList.isDone : false);
		}
	}

	public static string error
	{
		get
		{
			return (null != s_m_assetList ? s_m_assetList.error : null);
		}
	}

	public static List<SResourceData> updateList
	{
		get
		{
			return (null != s_m_assetList ? s_m_assetList.updateList : null);
		}
	}

	/// <summary>
	/// 指定リソースパスの取得
	/// </summary>
	public static SResourceMessageData Get(EResourceMessage msgId)
	{
		if ((int)msgId < (int)EResourceMessage.MAX)
		{
			// s_m_aData is indexed by enum value, so its entries must stay in the enum's order.
			return ResourceMessagePath.s_m_aData[(int)msgId];
		}
		else
		{

			// この処理は通過することはないので、不正な値を返すためのコード
			return new SResourceMessageData(EResourceMessage.MAX, null, EResourceDataType.TEXT);
		}
	}

	/// <summary>
	/// バージョン指定でダウンロードするリソースパスの読み込み
	/// </summary>
	public static void Load(int version)
	{
		s_m_assetList	= ResourcePath.AddAssetList("AssetMessageList.txt", version);
	}

	/// <summary>
	/// 本体に持っているリソースパスの読み込み
	/// </summary>
	public static System.Collections.IEnumerator SetUp()
	{
		if (null != s_m_assetList)
		{
			// 本体にあるリストで更新
			var itr = s_m_assetList.SetUp(ResourcePath.GetListVersion("AssetMessageList.txt"));
			while (itr.MoveNext())
			{
				yield return null;
			}
		}
	}

	public static string GetPath(int objId)
	{
		// Returns an empty path before Load.
		if (null != s_m_assetList)
		{
			SResourceData resource	= s_m_assetList.Get(EResourceID.MESSAGE, (uint)objId);

			return resource.path;
		}

		return String.Empty;
	}
}
