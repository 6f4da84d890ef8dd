/*
 * Runs the login handshake as a state machine over `m_phase`. INIT sends the client public key and
 * version. It gets back an RSA-encrypted common key and the account-creation and auth URLs. Next
 * comes CREATE (only when no account id is stored) or AUTH, then RESOURCE, which applies server
 * URLs, flags, asset lists and name tables. Each successful callback calls `CreateReq(true)` and
 * moves `m_phase`, so the next `req()` builds that phase's body. Any error id or missing key ends
 * through `ReqEndLocal(true)`. The static `m_current` lets `isExist` report whether a handshake
 * instance is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// Net request auth
/// 認証
/// </summary>
public class NetReqAuth : INetMultiBase {
	/// <summary>
	/// Normal order is INIT, then CREATE or AUTH, then RESOURCE. AUTH can fall back to CREATE on
	/// ERROR_ACCOUNT, and CREATE repeats itself on ERROR_ACCOUNT.
	/// </summary>
	private enum PHASE {
		INIT,		//初期化
		CREATE,		//アカウント作成
		AUTH,		//認証
		RESOURCE,	//リソース取得
	}
	private PHASE m_phase;
	/// <summary>
	/// Set only when AUTH answers ERROR_PLAYER_NOT_CREATED. The RESOURCE data is then still
	/// applied, but the sequence ends as an error with that response id.
	/// </summary>
	private bool m_notUserCreate;

	/// <summary>
	/// `m_phase` would already be INIT as the enum's zero value. The instance registers itself as
	/// current before its first request is queued.
	/// </summary>
	public NetReqAuth() {
		m_current = this;
		CreateReq(true);
		m_phase = PHASE.INIT;
	}

	/// <summary>
	/// Holds the most recently constructed instance. It is cleared only when that same instance
	/// ends, so an older instance finishing does not hide a newer one.
	/// </summary>
	private static NetReqAuth m_current = null;
	public static bool isExist { get { return m_current != null; } }
	
	/// <summary>
	/// Makes a new instance on NetworkRequest.
	/// </summary>
	/// @param none
	/// @return Instance
	protected override ReqData req()
	{
		// Builds the body for whatever phase `callback` last set. URLs for CREATE and AUTH are
		// looked up by the string names that the INIT callback registered with `EntryURL`.
		NetworkWork work = NetworkWork.Instance;
		ReqData rd = null;

		switch (m_phase)
		{
			//初期化
			case PHASE.INIT:
				// The common key only arrives in the INIT response, so this body is the one sent
				// as plain JSON rather than RC4 text.
				work.InitAuth();
				NetReqParam.ClearCache();
				
				rd = new ReqData();
				rd.m_url = work.GetUrl(NETWORK_URL.AUTH_INIT);
				JsonTable table = new JsonTable();
				table.SetValue("pk", work.rsaPublicKey);			//	RSA	クライアント公開鍵	暗号
				table.SetValue("ver", NetworkWork.version);		//	文字	リクエストバージョン
				rd.m_data = table.CreateJsonText();
				break;
			
			//アカウント作成
			case PHASE.CREATE:
				rd = new ReqData();
				// This name resolves only after the INIT callback has stored the "create" URL
				// under it.
				rd.m_url = work.GetUrl("AUTH_CREATE_ACCOUNT");
				JsonTable subTable = new JsonTable();
				subTable.SetValue("device_id", work.deviceId );	//	文字	デバイスID
				subTable.SetValue("sys_version", work.sysVersion );	//	文字	OSバージョン
				string subTableString = subTable.CreateJsonText() ;
				rd.m_data =	work.EncryptRc4Text( subTableString ) ;	//...+暗号
				break;
			
			//認証
			case PHASE.AUTH:
				Debug.Log("accountId = " + work.accountId);
				rd = new ReqData();
				rd.m_url = work.GetUrl("AUTH_AUTH");
				JsonTable subtable1 = new JsonTable();
				
				subtable1.SetValue("app_version", NetworkWork.version);		//	app_version	アプリバージョン
				subtable1.SetValue("sys_version", work.sysVersion );		//	文字	OSバージョン
				subtable1.SetValue("device_model", work.deviceModel );		//	文字	デバイスモデル
				subtable1.SetValue("device_token", work.deviceToken );		//	文字	デバイストークン
				subtable1.SetValue("device_id", work.deviceId );		//	文字	デバイスID
				subtable1.SetValue("account_id", work.accountId );		//	文字	アカウントID
				// Reports the result of `AndroidBinding`'s rooted-device check along with the
				// device details.
				subtable1.SetValue("jailbroken", AndroidBinding.IsDeviceRooted());	// jail break

				
				string sTablestring1 = subtable1.CreateJsonText() ;
				rd.m_data =	work.EncryptRc4Text( sTablestring1 ) ;	//...+暗号
				break;
			
			//リソース取得.
			case PHASE.RESOURCE:
				rd = new ReqData();
				rd.m_url = work.GetUrl(NETWORK_URL.AUTH_RESOURCE);
				JsonTable subtable2 = new JsonTable();
				
				subtable2.SetValue("asset_list", ResourcePath.CreateAssetListInfo());	//	AssetBundleパス	n	Asset_List
				string sTablestring = subtable2.CreateJsonText(false) ;
				rd.m_data =	work.EncryptRc4Text( sTablestring ) ;	//...+暗号
				break;
		}
		
		return rd;
	}
	
	/// <summary>
	/// Every exit of `callback` that finishes the sequence goes through here. That way `m_current`
	/// is released together with `ReqEnd`, and only when this instance is still the current one.
	/// </summary>
	private void ReqEndLocal(bool isError) {
		ReqEnd(isError);
		if (this == m_current) m_current = null;
	}
	/// <summary>
	/// Callback the specified header and dataText.
	/// </summary>
	/// @param header  Header by result.
	/// @param dataText   Text of result.
	/// @return result status
	protected override void callback(ResponseHeader header, string dataText)
	{
		NetworkWork work = NetworkWork.Instance;

		switch (m_phase)
		{
		//初期化
		case PHASE.INIT:
			// The INIT reply is parsed as plain JSON, not RC4 text. It must carry "hash", "url"
			// and "create"; the first missing key ends the sequence as an error.
			switch ((NETWORK_RESPONSE_ID)header.id) {
				case NETWORK_RESPONSE_ID.RESPONSE_OK:
					if (dataText != null) {
						JsonTable subtable = new JsonTable(dataText);
						if (subtable.IsKey("hash") == false)
						{ ReqEndLocal(true); return; }
						string encryptedKeyText = subtable.GetObject<string>("hash");	//	文字	HMAC-SHA256鍵
						// "hash" is Base64 text. The decoded bytes go to `DecryptRsa`, and the
						// result is kept as `commonKey` before any encrypted phase runs.
						byte[] encryptedRc4Key = System.Convert.FromBase64String(encryptedKeyText);
						work.commonKey = NetworkWork.Instance.DecryptRsa(encryptedRc4Key);
						Debug.Log("RC4 Key received");
						
						if (subtable.IsKey("url") == false)
						{ ReqEndLocal(true); return; }
						string urladdr = subtable.GetObject<string>("url");		//	文字	接続先URL
						work.EntryURL("AUTH_AUTH", urladdr);
						Debug.Log("Auth URL = " + urladdr);
						
						if (subtable.IsKey("create") == false)
						{ ReqEndLocal(true); return; }
						string createaddr = subtable.GetObject<string>("create");	//	文字	アカウント接続先URL
						work.EntryURL("AUTH_CREATE_ACCOUNT", createaddr);
						Debug.Log("Create Account URL = " + createaddr);
						
						// Queues the next request. A null or empty `accountId` sends the flow to
						// CREATE; otherwise AUTH runs directly.
						CreateReq(true);
						
						if (string.IsNullOrEmpty(work.accountId)) {
							m_phase = PHASE.CREATE;
						} else {
							m_phase = PHASE.AUTH;
						}
					} else {
						ReqEndLocal(true);
					}
					break;
				
				// `default` shares the error branch, so any response id not listed here also ends
				// the sequence as an error.
				default:
				case NETWORK_RESPONSE_ID.ERROR:
				case NETWORK_RESPONSE_ID.ERROR_SYSTEM:
				case NETWORK_RESPONSE_ID.ERROR_TIMEOUT:
				case NETWORK_RESPONSE_ID.ERROR_ACCOUNT_EXPIRE:
				case NETWORK_RESPONSE_ID.ERROR_MAINTENANCE:
				case NETWORK_RESPONSE_ID.ERROR_NVERSION:
					ReqEndLocal(true);	//エラー時終了するので、メッセージはヘッダに任せる
					break;
			}
			break;
		
		//アカウント作成
		case PHASE.CREATE:
			switch ((NETWORK_RESPONSE_ID)header.id) {
				default:
				case NETWORK_RESPONSE_ID.ERROR:
				case NETWORK_RESPONSE_ID.ERROR_SYSTEM:
				case NETWORK_RESPONSE_ID.ERROR_TIMEOUT:
				case NETWORK_RESPONSE_ID.ERROR_ACCOUNT_EXPIRE:
				case NETWORK_RESPONSE_ID.ERROR_MAINTENANCE:
				case NETWORK_RESPONSE_ID.ERROR_NVERSION:
					ReqEndLocal(true);	//エラー時終了するので、メッセージはヘッダに任せる
					break;
				
				// The request is queued again while the phase stays CREATE, so account creation is
				// simply retried.
				case NETWORK_RESPONSE_ID.ERROR_ACCOUNT:
					Debug.LogWarning("アカウント再生成");
					CreateReq(true);
					break;
				
				case NETWORK_RESPONSE_ID.RESPONSE_OK:
					if (dataText != null) {
						string dataTextDec=work.DecryptRc4Text(dataText);
						Debug.Log (dataTextDec);
						JsonTable subtable = new JsonTable(dataTextDec);
						if (subtable.IsKey("account_id") == false)
						{ ReqEndLocal(true); return; }
						// The new id is stored before AUTH, whose body sends `work.accountId` as
						// "account_id".
						work.SaveAccountId(subtable.GetString("account_id"));	//	文字	アカウントID
						
						CreateReq(true);
						m_phase = PHASE.AUTH;
					} else {
						ReqEndLocal(true);
					}
					break;
			}
			break;
		
		//認証
		case PHASE.AUTH:
			switch ((NETWORK_RESPONSE_ID)header.id) {
				default:
				case NETWORK_RESPONSE_ID.ERROR:
				case NETWORK_RESPONSE_ID.ERROR_SYSTEM:
				case NETWORK_RESPONSE_ID.ERROR_TIMEOUT:
				case NETWORK_RESPONSE_ID.ERROR_ACCOUNT_EXPIRE:
				case NETWORK_RESPONSE_ID.ERROR_MAINTENANCE:
				case NETWORK_RESPONSE_ID.ERROR_NVERSION:
					ReqEndLocal(true);	//エラー時終了するので、メッセージはヘッダに任せる
					break;
				
				// The server does not know the stored account, so a new account is created and
				// AUTH then runs again.
				case NETWORK_RESPONSE_ID.ERROR_ACCOUNT:
					Debug.LogWarning("アカウントがありません");
					CreateReq(true);
					m_phase = PHASE.CREATE;
					break;
				
				case NETWORK_RESPONSE_ID.ERROR_PLAYER_NOT_CREATED:
					//	特例ケース
					//	アカウントはあるが、プレイヤーは作成されていない
					//	ユーザー作成画面に遷移する
					//	このとき、
					//	・サーバーから返却されたmigrationを任意の文字列でバージョンアップ
					//	・作成の通信を行う
					//	・リソース更新を行う
				case NETWORK_RESPONSE_ID.RESPONSE_OK:
					// Both ERROR_PLAYER_NOT_CREATED and RESPONSE_OK reach this point, and both
					// require "resources".
					if (dataText != null) {
						string dataTextDec=work.DecryptRc4Text(dataText);
						
						Debug.Log(dataTextDec);

						JsonTable subtable = new JsonTable(dataTextDec);
						if (subtable.IsKey("resources") == false)
						{ ReqEndLocal(true); return; }
						string urladdr = subtable.GetObject<string>("resources");	//	文字	取得先
						work.EntryURL("AUTH_RESOURCE", urladdr);
						Debug.Log("Resource URL = " + urladdr);
						
						//	特例ケース
						if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK) {
							// A normal OK reply must also carry "pid", which becomes
							// `work.playerId`.
							if (subtable.IsKey("pid") == false)
							{ ReqEndLocal(true); return; }
							work.playerId = subtable.GetObject<string>("pid");	//	文字	プレイヤーID
							Debug.Log ("player_id=" + work.playerId);
							
						//	特例ケース
						} else {
							// The not-created reply must carry both "url" and "migration". They
							// are registered as PLAYER_CREATE and PLAYER_MIGRATION so later
							// screens can reach them.
							if (	subtable.IsKey("url") == false ||
									subtable.IsKey("migration") == false
								){ ReqEndLocal(true); return; }
							
							urladdr = subtable.GetObject<string>("url");	//	文字	プレイヤー生成接続先URL
							work.EntryURL("PLAYER_CREATE", urladdr);
							Debug.Log("User Create URL = " + urladdr);
							
							urladdr = subtable.GetObject<string>("migration");	//	文字	プレイヤー端末移行接続先URL
							work.EntryURL("PLAYER_MIGRATION", urladdr);
							Debug.Log("User Migration URL = " + urladdr);
							
							//	前提としてあとで80020エラーにする必要がある
							m_notUserCreate = true;
						}
						
						// Both AUTH outcomes continue to RESOURCE.
						CreateReq(true);
						
						m_phase = PHASE.RESOURCE;
					} else {
						ReqEndLocal(true);
					}
					break;
			}
			break;
		
		case PHASE.RESOURCE:
			switch ((NETWORK_RESPONSE_ID)header.id) {
				default:
				case NETWORK_RESPONSE_ID.ERROR:
				case NETWORK_RESPONSE_ID.ERROR_SYSTEM:
				case NETWORK_RESPONSE_ID.ERROR_TIMEOUT:
				case NETWORK_RESPONSE_ID.ERROR_ACCOUNT_EXPIRE:
				case NETWORK_RESPONSE_ID.ERROR_MAINTENANCE:
				case NETWORK_RESPONSE_ID.ERROR_NVERSION:
					ReqEndLocal(true);	//エラー時終了するので、メッセージはヘッダに任せる
					break;
				
				case NETWORK_RESPONSE_ID.RESPONSE_OK:
					if (dataText != null) {
						string dataTextDec = work.DecryptRc4Text(dataText);
						
						Debug.Log(dataTextDec);
						
						JsonTable subtable = new JsonTable(dataTextDec);
						// Each key/value pair is registered as a URL. An exception from `EntryURL`
						// for one key is logged and skipped, so the remaining entries still
						// register.
						if (subtable.IsKey("url")) {
							Dictionary<string, string> urldictionary = subtable.GetObject<Dictionary<string, string>>("url");	//	文字	取得先
							foreach (KeyValuePair<string, string> item in urldictionary) {
								try {
									work.EntryURL(item.Key, item.Value);
								} catch {
									Debug.LogError("URL定義が見つかりません NETWORK_URL." + item.Key);
								}
							}
						}
						
						//lua
						if (subtable.IsKey("lua_salt") && subtable.IsKey("lua_pass")) {
							Debug.Log("lua_salt received");
							Debug.Log("lua_pass received");
							Common.GlobalWork.SetLuaPass( subtable.GetString("lua_salt") , subtable.GetString("lua_pass") );
						}
						
						// Both values stay null when their keys are absent, and `InitServerData`
						// is called either way.
						int[] serverStatus = null;
						BitArray serverFlags = null;
						
						if (subtable.IsKey("server_state")){
							serverStatus = subtable.GetObject<int[]>("server_state");	
						}
						if (subtable.IsKey("server_flags"))
						{
							// The uint keeps its bit pattern when cast to int, and `BitArray` maps
							// bit 0 to the lowest bit. For example, 5 gives flags 0 and 2 true,
							// and 0x80000000 becomes `int.MinValue` with only flag 31 true.
							uint wkFlags = subtable.GetObject<uint>("server_flags");
							int[] wkIntArray = { (int)wkFlags };
							serverFlags = new BitArray(wkIntArray);
						}
						
						
						Common.GlobalWork.InitServerData(serverFlags, serverStatus);
						
						// Each optional key below overwrites its target only when present;
						// otherwise the earlier value is kept.
						if (subtable.IsKey("asset_list")) {
							work.assetListPathList = subtable.GetObject<string[]>("asset_list");	//	パス[]	AssetBundleリスト
						}
						if (subtable.IsKey("asset_list_ver")) {
							work.assetListVersionList = subtable.GetObject<int[]>("asset_list_ver");	//	数値[]	バージョンリスト
						}


						//	DL中メッセージ
						if (subtable.IsKey("download_msg"))
						{
							work.downloadMessage = subtable.GetObject<string>("download_msg");	//	文字列	ダウンロードメッセージ
						}
						
						//RSS-71	AssetBundle配信検証用サーバとの接続対応
						if (subtable.IsKey("list_version_file")) {
							work.assetListVersionFileName = subtable.GetObject<string>("list_version_file");	//	文字列	アセットリストバージョンファイル (例 R0000000101は「R」が固定、左から５桁がアプリケー ションバージョン、後ろ６桁が数字）
						}

						//種族名
						if (subtable.IsKey("species")) {
							Common.GlobalWork.speciesNameTable = subtable.GetObject<Dictionary<int, string>>("species");
						}
						//種族名
						if (subtable.IsKey("tribe")) {
							Common.GlobalWork.tribeNameTable = subtable.GetObject<Dictionary<int, string>>("tribe");
						}
						//ソーシャル設定
						if (subtable.IsKey("social")) {
							Common.GlobalWork.socialTable = subtable.GetObjectTable("social");
						}

						if (subtable.IsKey("enable_purchase")) {
							Common.GlobalWork.enablePurchase = subtable.GetBool("enable_purchase");
						}
						
						//	特例ケース
						//	ヘッダ側にエラー時へ飛ぶように特例設定を行う
						if (m_notUserCreate) {
							// The response id is overwritten so that header handling takes the
							// ERROR_PLAYER_NOT_CREATED route, even though all resource data above
							// was applied.
							Debug.Log("レスポンスIDをERROR_PLAYER_NOT_CREATEDに上書き");
							NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.ERROR_PLAYER_NOT_CREATED;
							ReqEndLocal(true);
						} else {
							// Only here does the whole handshake end as a success.
							ReqEndLocal(false);
						}
					} else {
						ReqEndLocal(true);
					}
					break;
			}
			break;
		}
	}
}
