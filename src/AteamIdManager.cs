/*
 * Wraps an ID-linking login service so game code can poll it: each call clears isEnd, the
 * service's callbacks later set isEnd and a resultStatus value in status, and callers read
 * currentId and signedJson once isEnd is true. The component survives scene loads.
 */
using UnityEngine;
using jp.co.a_tm.unity.ateamid;

public class AteamIdManager : MonoBehaviour {
	public AteamID ateamId;
	public AteamIDReward ateamIdReward;
	public string currentId;
	public bool isEnd;
	public int status;
	public string signedJson;

	public enum resultStatus{
		OK,
		NG,
		OPEN_HOME,
		CANCEL
	}

	static System.Action hi;

	public void Awake(){
		// ID連携インスタンス作成.
		ateamId = new AteamID( this , gameObject , createConfig() );
		// リワードインスタンス作成.
		ateamIdReward = ateamId.CreateReward();

		DontDestroyOnLoad (this);

	}

	/**
	 *　ID連携 Configクラス.
	 */
	private AteamID.LoginConfig createConfig() {
		return new AteamID.LoginConfig() {
			isDebug = false ,
			consumerKey = "YOUR_CONSUMER_KEY" ,
			consumerSecret = "YOUR_CONSUMER_SECRET" ,
			baseUrl = "https://id-service.example/" ,
			registerCallbackUrl = "darklabyrinthappscheme://ateamid_register_callback"
		};
	}
	public bool IsActive(){
		if( ateamId.GetStatus() == AteamID.STATUS.ACTIVE ) {
			return true;
		} else {
			return false;
		}
	}
	public void Login(){
		isEnd = false;
		// An active session is logged out first, and the new login starts from that logout's
		// callback.
		if( IsActive() ) {
			ateamId.Logout( () => {
				_Login();
			});
		} else {
			_Login();
		}
	}
	private void _Login(){
		// ID連携 ログイン.
		currentId = null;
		ateamId.Login( ( Person me ) => {
			signedJson = me.originalJson;
			// ユーザーID 取得.
			currentId = me.id;
			isEnd = true;
			status = (int)resultStatus.OK;
		}  , (string errorMessage) => {
			// エラー.
			isEnd = true;
			status = (int)resultStatus.NG;
		} , () => {
			//　ホームオープンorキャンセル.
			isEnd = true;
			status = (int)resultStatus.CANCEL;
		});
	}
	public void OpenHome(){
		isEnd = false;
		// With no active session this falls back to a full login, whose callbacks decide the
		// status.
		if( IsActive() ) {
			ateamId.OpenHome();
			isEnd = true;
			status = (int)resultStatus.OPEN_HOME;
		} else {
			_Login();
		}
	}

	public void Logout(){
		ateamId.Logout( () => {
		});
	}
	public void SendConversion(int adId,int cvId){
		isEnd = false;
		// Without a logged-in user id it ends at once and leaves status unchanged.
		if( currentId == null ){
			isEnd = true;
			return;
		}
		ateamIdReward.actionComplate( currentId , adId , cvId , ( string response ) => {
			isEnd = true;
		});
	}
}
