/*
 * Holds the state behind a friend menu whose logic is driven by named script functions on a
 * KopiLuaController: the loaded friend entries, tallies of friends, unanswered, outgoing, ignored
 * and removed entries, and the latest detail or request-check result. Each server operation is
 * split in two. A NetReq method constructs a request object and stores it in a field. A matching
 * NetEnd method, called once that request has finished, copies its results or adjusts a tally.
 * Most NetEnd methods then clear the field. Panel setup methods read the shared entry list by
 * index to fill a character image and labels.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MyPageFriendMenu : MonoBehaviour
{
		/// <summary>
		/// Looked up in Awake by the scene object name "lua_friend"; it stays null when that object
		/// is missing, and the input handlers then drop their events.
		/// </summary>
		private KopiLuaController m_luaController = null;
		/// <summary>
		/// Server tallies copied in bulk by NetEndFriendData. The accept, deny, remove, cancel,
		/// request and ignore completions then adjust them locally without fetching them again.
		/// </summary>
		private int m_friendCount = 0;
		private int m_unansweredCount = 0;
		private int m_requestingCount = 0;
		private int m_ignoreFriendCount = 0;
		private int m_maxFriendCount = 0;
		private int m_removeFriendCount = 0;
		/// <summary>
		/// Shared list behind every panel and index lookup. Either the friend-data result or the
		/// auto-search result replaces it wholesale, so an index always refers to whichever of
		/// those fetches completed last.
		/// </summary>
		private List<FriendData> m_friendArray = new List<FriendData>();
		private FriendDetailData m_friendDetailData = null;
	
		/// <summary>
		/// IDs whose request came back OK since the last auto-search completed. Batch requests skip
		/// these IDs, and cancelling a request removes its ID here at once.
		/// </summary>
		private List<string> m_requestingFriendIdArray = new List<string>();
		/// <summary>
		/// Null until NetEndCheckCanRequestFriend runs; after that its ID and nickname stay empty
		/// unless the check result was OK.
		/// </summary>
		private NetResultCanRequestFriend m_canRequestFriend = null;
	
		private class NetResultCanRequestFriend
		{
				public string friendId = string.Empty;
				public string nickname = string.Empty;
		}
	
		/// <summary>
		/// Each field holds one in-flight request between its NetReq call and its NetEnd call. The
		/// NetEnd methods that read results return early when their field is null.
		/// </summary>
		private NetReqFriendData m_friendDataReq = null;
		private NetReqFriendAutoSearch m_friendAutoSearchReq = null;
		private NetReqFriendDetailData m_friendDetailDataReq = null;
		private NetReqFriendRequest m_requestFriendReq = null;
		private NetReqCancelFriendRequest m_cancelFriendRequestReq = null;
		private NetReqCanRequestFriend m_canRequestFriendReq = null;
		private NetReqAllowFriendRequest m_allowFriendRequestReq = null;
		private NetReqDenialFriendRequest m_denialFriendRequestReq = null;
		private NetReqRemoveFriend m_removeFriendReq = null;
		private NetReqIgnoreFriend m_ignoreFriendReq = null;
	
		private	int m_maxChars = 0;
	
		void Awake()
		{
				GameObject obj = GameObject.Find ("lua_friend");
				if (obj) {
						m_luaController = obj.GetComponent<KopiLuaController> ();
				}
		}
	
		void Start ()
		{
		}
	
		void Update ()
		{
		}
	
		void OnDestroy ()
		{
		}
	
		public int GetFriendCount()
		{
				return m_friendCount;
		}
	
		/// <summary>
		/// The index must be below GetFriendArrayCount: with 3 entries, index 3 gives 2 &lt; 3, so
		/// the error is logged and the widgets keep their old content. The level text is a
		/// localized prefix concatenated with the number, and the bring count is inserted into a
		/// localized format string.
		/// </summary>
		public void SetupFriendPanel(int index, Chara2D chara2D, UISysLabel nameLabel, UISysLabel levelLabel, UISysLabel bringCountLabel)
		{
				if (GetFriendArrayCount() - 1 < index) {
						Debug.LogError("index error");
						return;
				}
				FriendData friendData = m_friendArray[index];
		
				chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(friendData.monsterImgResourceName, CharaResourceKind.IMAGE_S));
				nameLabel.text = friendData.nickname;
				levelLabel.text = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LEVEL) + friendData.level;
				string formatString = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_BRING);
				bringCountLabel.text = string.Format(formatString, friendData.bringCount);
		}
	
		public int GetUnansweredCount()
		{
				return m_unansweredCount;
		}
	
		public void SetupUnansweredPanel(int index, Chara2D chara2D, UISysLabel nameLabel, UISysLabel levelLabel, UISysLabel lastLoginLabel)
		{
				if (GetFriendArrayCount() - 1 < index) {
						Debug.LogError("index error");
						return;
				}
				FriendData friendData = m_friendArray[index];
		
				// Seconds since the last login, with lastLoginTime treated as a Unix timestamp.
				// For example, now 1000100 and last login 1000000 give 100, which
				// ConvUnixTimeToString turns into display text.
				int elapsedTime = (int)(Common.Utility.GetUnixTime(DateTime.Now) - friendData.lastLoginTime);
		
				chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(friendData.monsterImgResourceName, CharaResourceKind.IMAGE_S));
				nameLabel.text = friendData.nickname;
				levelLabel.text = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LEVEL) + friendData.level;
				string formatString = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LAST_LOGIN);
				lastLoginLabel.text = string.Format(formatString, Common.Utility.ConvUnixTimeToString(elapsedTime));
		}
	
		public int GetRequestingCount()
		{
				return m_requestingCount;
		}

		/// <summary>
		/// Same steps as SetupUnansweredPanel, reading the same shared list, so it shows whatever
		/// the last fetch loaded.
		/// </summary>
		public void SetupRequestingPanel(int index, Chara2D chara2D, UISysLabel nameLabel, UISysLabel levelLabel, UISysLabel lastLoginLabel)
		{
				if (GetFriendArrayCount() - 1 < index) {
						Debug.LogError("index error");
						return;
				}
				FriendData friendData = m_friendArray[index];
		
				int elapsedTime = (int)(Common.Utility.GetUnixTime(DateTime.Now) - friendData.lastLoginTime);
		
				chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(friendData.monsterImgResourceName, CharaResourceKind.IMAGE_S));
				nameLabel.text = friendData.nickname;
				levelLabel.text = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LEVEL) + friendData.level;
				string formatString = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LAST_LOGIN);
				lastLoginLabel.text = string.Format(formatString, Common.Utility.ConvUnixTimeToString(elapsedTime));
		}
	
		/// <summary>
		/// Same steps as the other last-login panels. After an auto-search, the shared list holds
		/// the search results.
		/// </summary>
		public void SetupAutoSearchPanel(int index, Chara2D chara2D, UISysLabel nameLabel, UISysLabel levelLabel, UISysLabel lastLoginLabel)
		{
				if (GetFriendArrayCount() - 1 < index) {
						Debug.LogError("index error");
						return;
				}
				FriendData friendData = m_friendArray[index];
		
				int elapsedTime = (int)(Common.Utility.GetUnixTime(DateTime.Now) - friendData.lastLoginTime);
		
				chara2D.RequestLoad(Common.GlobalWork.GetCharaResourcePath(friendData.monsterImgResourceName, CharaResourceKind.IMAGE_S));
				nameLabel.text = friendData.nickname;
				levelLabel.text = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LEVEL) + friendData.level;
				string formatString = SystemManager.Instance.GetFriendMessageNo((int)FriendMsgID.MENU_FRIEND_LAST_LOGIN);
				lastLoginLabel.text = string.Format(formatString, Common.Utility.ConvUnixTimeToString(elapsedTime));
		}
	
		public int GetFriendArrayCount()
		{
				return m_friendArray.Count;
		}

		public int GetIgnoreFriendCount()
		{
				return m_ignoreFriendCount;
		}
	
		public int GetMaxFriendCount()
		{
				return m_maxFriendCount;
		}
	
		public int GetRemoveFriendCount()
		{
				return m_removeFriendCount;
		}
	
		/// <summary>
		/// Returns an empty string for an index past the end. Otherwise the numeric ID is turned
		/// into text, because the request methods take string IDs.
		/// </summary>
		public string GetFriendArrayFriendId(int listIndex)
		{
				if (m_friendArray.Count - 1 < listIndex) {
						Debug.LogError("index error! Index = " + listIndex);
						return string.Empty;
				}
				return m_friendArray[listIndex].friendId.ToString();
		}
	
		public string GetFriendName(int listIndex)
		{
				if (GetFriendArrayCount() - 1 < listIndex) {
						Debug.LogError("index error");
						return string.Empty;
				}
				return m_friendArray[listIndex].nickname;
		}
	
		public FriendDetailData GetResultFriendDetailData()
		{
				return m_friendDetailData;
		}

		/// <summary>
		/// Linear string comparison, so the search ID must be formatted the same way as
		/// friendId.ToString() for a match.
		/// </summary>
		public bool IsFriendRequesting(string searchFriendId)
		{
				foreach (string friendId in m_requestingFriendIdArray) {
						if (searchFriendId == friendId) {	
								return true;
						}
				}
				return false;
		}

		public string GetResultCanRequestFriendId()
		{
				if (m_canRequestFriend == null) {
						return string.Empty;
				}
				return m_canRequestFriend.friendId;
		}
	
		public string GetResultCanRequestFriendName()
		{
				if (m_canRequestFriend == null) {
						return string.Empty;
				}
				return m_canRequestFriend.nickname;
		}

		/// <summary>
		/// Forwards the changed input to the script side. With no controller the event is ignored,
		/// and the same holds for OnSubmit.
		/// </summary>
		public void OnInputChanged(UISysInput input)
		{
				if (m_luaController != null) {
						object[] argInput = new object[] { input };
						m_luaController.CallFunction("inputBoxOnInputChanged", argInput, null);
				}
		}
	
		public void OnSubmit(string inputString)
		{
				if (m_luaController != null) {
						object[] argInputString = new object[] { inputString };
						m_luaController.CallFunction("inputBoxOnSubmit", argInputString, null);
				}
		}
	
		/// <summary>
		/// Stores the input's character limit and routes its submit event to OnSubmit. It must run
		/// before submissions can reach the script.
		/// </summary>
		public void SetSysInputOnSubmit(UISysInput input)
		{
				m_maxChars = input.maxChars;
				input.onSubmit = OnSubmit;
		}

		/// <summary>
		/// The type is cast straight to NetReqFriendData.DataType, and the index range is passed
		/// through unchanged.
		/// </summary>
		public void NetReqFriendData(int type, int startIndex, int endIndex)
		{
				Debug.Log("フレンド情報 通信開始");
				m_friendDataReq = new NetReqFriendData((NetReqFriendData.DataType)type, startIndex, endIndex);
		}
	
		public void NetEndFriendData()
		{
				if (m_friendDataReq == null) {
						return;
				}
				// The list and all six tallies are replaced together from the single result.
				m_friendArray = m_friendDataReq.GetResultFriendDataList();
				m_friendCount = m_friendDataReq.GetResultFriendCount();
				m_unansweredCount = m_friendDataReq.GetResultUnansweredCount();
				m_requestingCount = m_friendDataReq.GetResultRequestingCount();
				m_ignoreFriendCount = m_friendDataReq.GetResultIgnoreFriendCount();
				m_maxFriendCount = m_friendDataReq.GetResultMaxFriendCount();
				m_removeFriendCount = m_friendDataReq.GetResultRemoveFriendCount();
				Debug.Log("データ変換完了");
				// Clearing the field makes a repeated call return early without overwriting
				// anything.
				m_friendDataReq = null;
		}
	
		public void NetReqAutoSearchFriend(int getCount)
		{
				Debug.Log("フレンド自動検索 通信開始");
				m_friendAutoSearchReq = new NetReqFriendAutoSearch(getCount);
		}
	
		public void NetEndAutoSearchFriend()
		{
				if (m_friendAutoSearchReq == null) {
						return;
				}
				// Search results replace the friend list. The requested-ID set is cleared, so
				// batch requests consider every new entry.
				m_friendArray = m_friendAutoSearchReq.GetResultFriendDataList();
				Debug.Log("データ変換完了");
				m_requestingFriendIdArray.Clear();
				m_friendAutoSearchReq = null;
		}

		/// <summary>
		/// Clears the previous check result, so both getters return empty strings until the
		/// completion runs. Then it starts the request and calls the script function.
		/// </summary>
		private void NetReqCheckCanRequestFriend(string friendId)
		{
				Debug.Log("フレンド申請が可能かチェック 通信開始");
				m_canRequestFriend = null;
				JsonTable param = new JsonTable();
				param.SetValue("friend_id", friendId);
				m_canRequestFriendReq = new NetReqCanRequestFriend(friendId);
				m_luaController.CallFunction("StartNetReqCanRequestFriendCallback", null, null);
		}

		/// <summary>
		/// Returns -1 when no check is pending; otherwise it returns the SearchFriendResult as an
		/// int. A result object is created even for a non-OK result, and it then carries empty
		/// strings.
		/// </summary>
		public int NetEndCheckCanRequestFriend()
		{
				if (m_canRequestFriendReq == null) {
						return -1;
				}
		
				m_canRequestFriend = new NetResultCanRequestFriend();
				SearchFriendResult result = m_canRequestFriendReq.GetResultSearchResult();
				switch (result) {
				case SearchFriendResult.SEARCH_FRIEND_RESULT_OK:
						m_canRequestFriend.friendId = m_canRequestFriendReq.GetCheckPlayerId();
						m_canRequestFriend.nickname = m_canRequestFriendReq.GetResultPlayerName();
						break;
				}
				m_canRequestFriendReq = null;
				return  (int)result;
		}
	
		/// <summary>
		/// The string ID is parsed as an unsigned 32-bit number. Non-numeric text throws
		/// FormatException, and a negative or oversized value throws OverflowException.
		/// </summary>
		public void NetReqRequestFriend(string friendId)
		{
				Debug.Log("フレンド申請（１件） 通信開始");
				List<uint> friendIdList = new List<uint>();
				friendIdList.Add(UInt32.Parse(friendId));
				m_requestFriendReq = new NetReqFriendRequest(friendIdList);
		}
	
		public void NetEndRequestFriend()
		{
				if (m_requestFriendReq == null) {
						return;
				}
				// The success count is added to the outgoing tally. Only OK entries are recorded,
				// so later batch requests skip them. Both the count and the states are passed to
				// the script callback.
				int successCount = m_requestFriendReq.GetResultSuccessCount();
				List<NetworkResultFriendRequestState> resultState = m_requestFriendReq.GetResultRequestState();
				m_requestingCount += successCount;
		
				foreach (NetworkResultFriendRequestState data in resultState) {
						if ((int)data.searchResult == (int)SearchFriendResult.SEARCH_FRIEND_RESULT_OK) {
								m_requestingFriendIdArray.Add(data.friendId);
						}	
				}
				object[] args = new object[] { successCount, resultState };
				m_luaController.CallFunction("NetReqRequestFriendResultCallback", args, null);					
		}

		/// <summary>
		/// Walks the list from startIndex and collects up to requestCount IDs not yet requested.
		/// For example, with 5 entries, startIndex 1, requestCount 2 and entry 2 already requested,
		/// it picks entries 1 and 3. Reaching the end of the list stops the walk, so the batch can
		/// be smaller or empty.
		/// </summary>
		public void NetReqRequestFriendPlurality(int startIndex, int requestCount)
		{
				Debug.Log("フレンド申請（複数件） 通信開始");
				List<uint> friendIdList = new List<uint>();
				for (int count = 0, index = startIndex; index < m_friendArray.Count && count < requestCount; index++) {
						FriendData friendData = m_friendArray[index];
						string friendId = friendData.friendId.ToString();
						if(!IsFriendRequesting(friendId)) {
								friendIdList.Add(friendData.friendId);
								count++;
						}
				}
				m_requestFriendReq = new NetReqFriendRequest(friendIdList);
		}
	
		public void NetEndRequestFriendPlurality()
		{
				if (m_requestFriendReq == null) {
						return;
				}
				// Same bookkeeping as the single-request completion, reported to a separate script
				// callback.
				int successCount = m_requestFriendReq.GetResultSuccessCount();
				List<NetworkResultFriendRequestState> resultState = m_requestFriendReq.GetResultRequestState();
				m_requestingCount += successCount;
		
				foreach (NetworkResultFriendRequestState data in resultState) {
						if ((int)data.searchResult == (int)SearchFriendResult.SEARCH_FRIEND_RESULT_OK) {
								m_requestingFriendIdArray.Add(data.friendId);
						}	
				}
				object[] args = new object[] { successCount, resultState };
				m_luaController.CallFunction("NetReqRequestFriendPluralityResultCallback", args, null);	
		}
	
		/// <summary>
		/// The ID leaves the requested set as soon as the request starts, before the server
		/// responds.
		/// </summary>
		public void NetReqCancelRequestingFriend(string friendId)
		{
				Debug.Log("申請中フレンドの取り消し 通信開始");
				m_cancelFriendRequestReq = new NetReqCancelFriendRequest(friendId);
				m_requestingFriendIdArray.Remove(friendId);
		}	
	
		/// <summary>
		/// Decrements the outgoing tally without reading any result from the request.
		/// </summary>
		public void NetEndCancelRequestingFriend()
		{
				m_cancelFriendRequestReq = null;
				m_requestingCount--;
		}
	
		public void NetReqAllowFriendRequest(string friendId)
		{
				Debug.Log("未承認フレンドの承認 通信開始");
				m_allowFriendRequestReq = new NetReqAllowFriendRequest(friendId);
		}
	
		/// <summary>
		/// Accepting moves one unanswered entry into the friend tally.
		/// </summary>
		public void NetEndAllowFriendRequest()
		{
				m_allowFriendRequestReq = null;
				m_friendCount++;
				m_unansweredCount--;
		}
	
		public void NetReqDenialFriendRequest(string friendId)
		{
				Debug.Log("未承認フレンドの拒否 通信開始");
				m_denialFriendRequestReq = new NetReqDenialFriendRequest(friendId);
		}
	
		/// <summary>
		/// A denial only reduces the unanswered tally.
		/// </summary>
		public void NetEndDenialFriendRequest()
		{
				m_denialFriendRequestReq = null;
				m_unansweredCount--;
		}

		public void NetReqRemoveFriend(string friendId)
		{
				Debug.Log("フレンド解除 通信開始");
				m_removeFriendReq = new NetReqRemoveFriend(friendId);
		}
	
		/// <summary>
		/// Removing lowers the friend tally and raises the removed tally.
		/// </summary>
		public void NetEndRemoveFriend()
		{
				m_removeFriendReq = null;
				m_friendCount--;
				m_removeFriendCount++;
		}

		/// <summary>
		/// Clears the previous detail, so GetResultFriendDetailData returns null until
		/// NetEndFriendDetailData reads the new result.
		/// </summary>
		public void NetReqFriendDetailDataFromFriendId(string friendId)
		{
				m_friendDetailData = null;
				Debug.Log("フレンド詳細情報 通信開始 friend_id = " + friendId);
				m_friendDetailDataReq = new NetReqFriendDetailData(friendId);
		}
	
		/// <summary>
		/// The old detail is cleared even when the index is out of range. In that case no request
		/// is started and the completion returns early.
		/// </summary>
		public void NetReqFriendDetailData(int listIndex)
		{
				m_friendDetailData = null;
				if (m_friendArray.Count - 1 < listIndex) {
						Debug.LogError("index error! Index = " + listIndex);
						return;
				}
		
				Debug.Log("フレンド詳細情報 通信開始 friend_id = " + m_friendArray[listIndex].friendId);
				m_friendDetailDataReq = new NetReqFriendDetailData(m_friendArray[listIndex].friendId.ToString());
		}
	
		public void NetEndFriendDetailData()
		{
				if (m_friendDetailDataReq == null) {
						return;
				}
				m_friendDetailData = m_friendDetailDataReq.GetResultFriendDetailData();
				Debug.Log("データ変換完了");
				m_friendDetailDataReq = null;
		}
	
		public void NetReqIgnoreFriend(string friendId, bool isIgnore)
		{
				Debug.Log("フレンド制限 通信開始 friend_id = " + friendId);
				m_ignoreFriendReq = new NetReqIgnoreFriend(friendId, isIgnore);
		}
	
		/// <summary>
		/// The tally moves by one according to CheckSetIgnoreFlag: true increments it and false
		/// decrements it.
		/// </summary>
		public void NetEndIgnoreFriend()
		{
				if (m_ignoreFriendReq == null) {
						return;
				}
				if (m_ignoreFriendReq.CheckSetIgnoreFlag()) {
						m_ignoreFriendCount++;
				} else {
						m_ignoreFriendCount--;
				}
				m_ignoreFriendReq = null;
		}
}
