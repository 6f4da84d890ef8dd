using UnityEngine;
using System.IO;

public class testDirector_SNSPrime31 : MonoBehaviour {
	
	enum ePush{
		None = 0,
		TwLogin,
		TwTweet,
		TwTweetPic,
		TwFollow,
	}
	
	private const float kBaseScreenW = 640.0f;
	private const float kBaseScreenH = 960.0f;
	
	private Matrix4x4 m_screenMatrix;
	
	public const string kScreenshotFilename = "someScreenshot.png";
	
	private GameObject m_obj;
	
	// Use this for initialization
	void Start () {
		Application.CaptureScreenshot(kScreenshotFilename);
		
		m_screenMatrix = Matrix4x4.Scale(new Vector3(Screen.width/kBaseScreenW, Screen.height / kBaseScreenH, 1) );
		
		m_obj = GameObject.Find("Cylinder");

		Teldanor.Prime31.TwitterMediator.init("YOUR_TWITTER_CONSUMER_KEY","YOUR_TWITTER_CONSUMER_SECRET");
		FacebookAndroid.init( true );
	}
	
	// Update is called once per frame
	void Update () {
		m_obj.transform.Rotate( Vector3.up, 10.0f * Time.deltaTime);
	}
	
	void OnGUI(){
		
		GUI.matrix = m_screenMatrix;

		onGUI_Twitter();
		onGUI_Facebook();
	}
	
	void onGUI_Twitter(){
		Rect btPosition = new Rect(0 , 0, 200, 100);
		string twApiStr = "Twitter";
		if (GUI.Button(btPosition, twApiStr+" Login"))
		{
			Teldanor.Prime31.TwitterMediator.showOauthLoginDialog();
		}
		btPosition.y += btPosition.height;
				
		if (GUI.Button(btPosition, twApiStr+" Logout"))
		{
			Teldanor.Prime31.TwitterMediator.logout();
		}
		btPosition.y += btPosition.height;
				
		if (GUI.Button(btPosition, twApiStr+" Is Logged In?"))
		{
			bool ret = Teldanor.Prime31.TwitterMediator.isLoggedIn();
			Debug.Log( "Is Logged In?: "+ret);
		}
		btPosition.y += btPosition.height;
				
		if (GUI.Button(btPosition, twApiStr+" Post Image"))
		{
			string path = Application.persistentDataPath + "/"+ kScreenshotFilename;
			Teldanor.Prime31.TwitterMediator.postUpdateWithImage( "im an image posted from Unity", path );
		}
		btPosition.y += btPosition.height;
				
		if (GUI.Button(btPosition, twApiStr+" Post Update"))
		{
			Teldanor.Prime31.TwitterMediator.postStatusUpdate( "im an posted from Unity" );
		}
		btPosition.y += btPosition.height;
	}
	
	void onGUI_Facebook(){
		Rect btPosition = new Rect(340 , 0, 300, 100);
		string fbApiStr = "Facebook";
		if (GUI.Button(btPosition, fbApiStr+" Login"))
		{
			FacebookAndroid.login();
		}
		btPosition.y += btPosition.height;
		
#if UNITY_ANDROID
		if (GUI.Button(btPosition, "Reauthorize with Publish Permissions") && FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.EVERYONE);
		}
		btPosition.y += btPosition.height;
#endif
		
		if (GUI.Button(btPosition, fbApiStr+" Logout"))
		{
			FacebookAndroid.logout();
		}
		btPosition.y += btPosition.height;
				
		if (GUI.Button(btPosition, fbApiStr+" Is Session Valid?"))
		{
			bool ss = FacebookAndroid.isSessionValid();
			Debug.Log( "Is session valid?: "+ss);
		}
		btPosition.y += btPosition.height;
		
		if (GUI.Button(btPosition, fbApiStr+" Post Image"))
		{
			string path = Application.persistentDataPath + "/"+ kScreenshotFilename;
			byte[] imageData = System.IO.File.ReadAllBytes(path);
			Facebook.instance.postImage( imageData, "im an image posted from Android", facebookCompletionHandler );
		}
		btPosition.y += btPosition.height;
		
		if (GUI.Button(btPosition, fbApiStr+" Show Post Dialog"))
		{
			var parameters = new System.Collections.Generic.Dictionary<string,string>();
			FacebookAndroid.showDialog( "stream.publish", parameters );
		}
		btPosition.y += btPosition.height;
	}
	
	void facebookCompletionHandler( string error, object result )
	{
		if( error != null )
		Debug.LogError( error );
		else
		Prime31.Utils.logObject( result );			
	}
}
