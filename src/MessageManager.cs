/*
 * Loads message text resources by numeric ID and caches the parsed Message objects in two static
 * dictionaries that every instance shares. The usual order is: Load starts a text request and
 * stores its handle, then SetData builds a Message from the loaded text and caches it, and
 * GetMessage reads that cache. IDs below EResourceMessage.MAX use the fixed resident table in
 * ResourceMessagePath. Higher IDs use the downloaded asset list, offset by MAX. Release and
 * AllReleaseDelete free the loads, and AllReleaseDelete also empties both caches.
 */
using System;
using System.Collections.Generic;
using static SystemIO;

/// <summary>
/// 文章を管理するクラス
/// </summary>
public class MessageManager
{
	//! リソースパス取得管理クラス
	private static Dictionary<int, UniqueID>		m_loadIdList;

	// 文章情報のリスト
	private static Dictionary<int, Message>		m_messageList;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MessageManager()
	{
	
	}

	// 静的初期化関数
	static MessageManager()
	{
		// 初期化
		m_loadIdList	= new Dictionary<int, UniqueID>();
		m_messageList	= new Dictionary<int, Message>();
	}


	/// <summary>
	/// Every valid handle is released before the dictionaries are replaced. After this, GetData and
	/// GetMessage return null for all IDs.
	/// </summary>
	public static void AllReleaseDelete()
	{
		// 確保しているリソースの取得
		foreach (KeyValuePair<int, SystemIO.UniqueID> pair in m_loadIdList)
		{
			if (true == pair.Value.IsValid())
			{
				SystemManager.Instance.GetIO().Release(pair.Value, true);
			}
		}

		m_loadIdList = new Dictionary<int, UniqueID>();

		// 確保しているメッセージの解放
		m_messageList	= new Dictionary<int, Message>();
	}

	/// <summary>
	/// リソースのダウンロード
	/// </summary>
	public void RequestDownLoad()
	{
		// Queues a download for every entry in the update list. It does nothing until
		// ResourceMessagePath.Load has set up the asset list.
		SystemIO sys	= SystemManager.Instance.GetIO();

		List<SResourceData> list	= ResourceMessagePath.updateList;

		if (null == list)
		{
			return;
		}

		foreach (SResourceData data in list)
		{
			sys.RequestDownLoad(data.path, data.checkId, data.fileSize);
		}
	}

	/// <summary>
	/// 文章のロードを開始する
	/// </summary>
	/// <param name="msgId">文章のID</param>
	public void Load(int msgId)
	{
		if (false == (msgId < (int)EResourceMessage.MAX))
		{
			// The resident table has 35 entries, so MAX is 35, and msgId 37 asks the asset list
			// for object 2.
			string	path	= ResourceMessagePath.GetPath(msgId - (int)EResourceMessage.MAX);

			m_loadIdList[msgId]	= SystemManager.Instance.GetIO().RequestLoad(path, EResourceDataType.TEXT, EResourceLocation.ASSET_LIST, false);
		}
		else
		{
			SResourceMessageData	data	= ResourceMessagePath.Get((EResourceMessage)msgId);

			// For resident messages, where the file is read from comes from its path, not a fixed
			// location.
			EResourceLocation		location= SystemIO.GetResidentDataLocation(data.path);
			m_loadIdList[msgId] = SystemManager.Instance.GetIO().RequestLoad(data.path, EResourceDataType.TEXT, location, false);
		}
	}

	/// <summary>
	/// 文章のロードを破棄
	/// </summary>
	/// <param name="msgId">文章のID</param>
	public void Release(int msgId)
	{
		// Frees the load but leaves the handle in the dictionary and any cached Message alone.
		if (m_loadIdList.ContainsKey(msgId))
		{
			if (true == m_loadIdList[msgId].IsValid())
			{
				SystemManager.Instance.GetIO().Release(m_loadIdList[msgId], true);
			}
		}
	}

	/// <summary>
	/// 文章の生成
	/// </summary>
	/// <param name="msgId">文章のID</param>
	public void SetData(int msgId)
	{
		// If the text is not loaded yet, GetData returns null, and null is cached, so GetMessage
		// also returns null.
		Message data	= GetData(msgId);

		m_messageList[msgId] = data;
	}

	/// <summary>
	/// 文章の破棄
	/// </summary>
	/// <param name="msgId">文章のID</param>
	public void DeleteData(int msgId)
	{
		if (m_messageList.ContainsKey(msgId))
		{
			// The key is kept with a null value, so GetMessage returns null for it rather than
			// going through its missing-key branch.
			m_messageList[msgId] = null;
		}
	}

	/// <summary>
	/// データの取得
	/// </summary>
	public Message GetMessage(int msgId)
	{
		if (m_messageList.ContainsKey(msgId))
		{
			return m_messageList[msgId];
		}
		return null;
	}
	
	/// <summary>
	/// 文章メッセージの取得
	/// </summary>
	/// <param name="msgId">文章のID</param>
	/// <returns>文章情報</returns>
	public Message GetData(int msgId)
	{
		// Builds a new Message on every call and does not cache it; SetData is what caches.
		String str	= String.Empty;

		if (m_loadIdList.ContainsKey(msgId))
		{
			if (m_loadIdList[msgId].IsValid())
			{
				str		= SystemManager.Instance.GetIO().GetText(m_loadIdList[msgId]);
			}
		}
		
		// 文字列がないとき
		if (String.IsNullOrEmpty(str))
		{
			// 文章終了
			return null;
		}

		return new Message(str);
	}

	/// <summary>
	/// メッセージの取得(SystemMessage)
	/// </summary>
	/// <returns>文章情報</returns>
	public Message GetSystemData()
	{
		// Skips the Load/handle path and reads the SYSTEM text file directly through
		// SystemIO.ResourceLoad. It returns null if that file is not a TextAsset.
		SResourceMessageData	data	= ResourceMessagePath.Get(EResourceMessage.SYSTEM);
		String msg;
		// 文字列がないとき
		UnityEngine.TextAsset textAsset = SystemIO.ResourceLoad(data.path) as UnityEngine.TextAsset;
		if( null == textAsset)
		{
			return null;
		}

		msg		= textAsset.text;
		
		// 文章終了
		return new Message(msg);
	}
}
