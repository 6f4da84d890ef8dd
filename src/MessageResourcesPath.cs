/*
 * Maps message IDs to resource paths. Resident messages come from a fixed table indexed by
 * EResourceMessage, with each path prefixed "Message/", for example "Message/system/system_msg".
 * Downloadable messages use an AssetList that Load builds from "AssetMessageList.txt". SetUp runs
 * that list's setup step by step, and GetPath resolves an object id through it. isDone, error and
 * updateList report on the list and give false, null and null before Load has run.
 */
using System;
using System.Collections.Generic;
using static SystemIO;


/// <summary>
/// This table entry pairs a message ID with its full path.
/// </summary>
public struct SResourceMessageData
{
	public EResourceMessage				id;
	public string						path;

	public SResourceMessageData(EResourceMessage _id, string _path, EResourceDataType _dataType)
	{
		this.id			= _id;
		// A null _path adds nothing, so the path is just "Message/". This is what Get returns for
		// an out-of-range ID.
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
		new SResourceMessageData(EResourceMessage.TITLE, "title/title_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.FRIEND, "friend/friend_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SACRIFICE, "sacrifice/sacrifice_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.FORMATION, "formation/formation_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.MYPAGE, "mypage/mypage_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SUMMON, "summon/summon_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.MISSION, "mission/mission_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.ITEM, "item/item_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SALE, "sale/sale_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.COLLECTION, "collection/collection_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SHOP, "shop/shop_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.OPTION, "option/option_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.PROFILE, "profile/profile_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SEARCH, "search/search_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.BATTLE, "battle/battle_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SP_SHOP, "sp_shop/sp_shop_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.DUNGEON, "dungeon/dungeon_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.TIPS_TITLE, "tips_title/tips_title_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.TIPS_CONTENT, "tips_content/tips_content_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.PRESENT, "present/present_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.BONUS, "bonus/bonus_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.TUTORIAL, "tutorial/tutorial_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.INFORMATION, "information/information_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.COMMON, "common/common_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.TRADE_PRESENT, "trade_present/trade_present_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.BATTLECHALLENGE, "battlechallenge/battlechallenge_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.RANKING, "ranking/ranking_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.STAFF, "staff/staff_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.CLAN, "clan/clan_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.ROOKIE_CHALLENGE, "rookie_challenge/rookie_challenge_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.LOGIN_BINGO, "bingo/bingo_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.SERIAL_CAMPAIGN, "serial_campaign/serial_campaign_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.COME_BACK, "comeback/comeback_msg", EResourceDataType.TEXT),
		new SResourceMessageData(EResourceMessage.ROOKIE_STAMP, "rookie_stamp/rookie_stamp_msg", EResourceDataType.TEXT),
	};

	/// <summary>
	/// Reports whether the asset list has finished; false until Load has been called.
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
		// The table is indexed directly by the enum value, so its entries must stay in the same
		// order as EResourceMessage. IDs at or above MAX get an entry with id MAX and the path
		// "Message/".
		if ((int)msgId < (int)EResourceMessage.MAX)
		{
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
		// Each call replaces the previous asset list.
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
			// Each step of the list's setup costs the calling coroutine one yield, and the values
			// it yields are not passed on. Nothing happens if Load was never called.
			while (itr.MoveNext())
			{
				yield return null;
			}
		}
	}

	public static string GetPath(int objId)
	{
		if (null != s_m_assetList)
		{
			// MessageManager passes msgId - MAX here, and the lookup is done under the MESSAGE
			// resource category.
			SResourceData resource	= s_m_assetList.Get(EResourceID.MESSAGE, (uint)objId);

			return resource.path;
		}

		return String.Empty;
	}
}
