/*
 * Wraps Twitter and Facebook login, logout and posting behind one lazily created shared instance,
 * tracking each network's progress in a SocialNetworkingState field that callers poll. Enable
 * methods hook the plugin events once, start a login and move to LOGIN_PROCESS. Plugin callbacks
 * then set or clear the error flags, store any error text and recompute the state from the live
 * session. Post methods only proceed from LOGIN and switch to POST_REQUEST until a callback resets
 * the state. Twitter login takes two steps: the first EnableTwitter call only initializes the
 * plugin, and the plugin's initialized event re-enters EnableTwitter to show the login dialog.
 */
using UnityEngine;
using Teldanor.Prime31;
using System;
using System.Collections.Generic;
public class SocialNetworkingManager
{
	private static SocialNetworkingManager s_m_instance;

	// create an instance
	public static SocialNetworkingManager Instance
	{
		get {
			// Created on first access; every caller then shares this one instance and all the
			// flags and states below.
			if(s_m_instance==null){
				s_m_instance = new SocialNetworkingManager();
			}
			return s_m_instance;
		}
	}
	private bool m_initTwitter=false;
	private bool m_initFacebook=false;
	/// <summary>
	/// Set by the plugin's initialized event and cleared on logout; EnableTwitter reads it to
	/// choose between initializing the plugin and showing the login dialog.
	/// </summary>
	private bool m_initEndTwitter=false;

	public bool InitTwitter{get{return m_initTwitter;}}
	public bool InitFacebook{get{return m_initFacebook;}}

	//Result State
	private SocialNetworkingState m_stateTwitter = SocialNetworkingState.NONE;
	private SocialNetworkingState m_stateFacebook= SocialNetworkingState.NONE;
	public SocialNetworkingState StateTwitter{get{return m_stateTwitter;}}
	public int StateTwitterInt{get{return (int)m_stateTwitter;}}
	public SocialNetworkingState StateFacebook{get{return m_stateFacebook;}}
	public int StateFacebookInt{get{return (int)m_stateFacebook;}}

	// 終了処理
	public bool IsEndTwitter{get{
			// NONE and LOGIN count as finished. A LOGIN_PROCESS whose session is now logged in is
			// promoted to LOGIN as a side effect of this getter. LOGOUT, POST_REQUEST and a login
			// still pending all return false.
			if(m_stateTwitter == SocialNetworkingState.LOGIN ||
			   m_stateTwitter == SocialNetworkingState.NONE)
			{
				return true;
			}

			if(m_stateTwitter == SocialNetworkingState.LOGIN_PROCESS &&
			   IsLoginTwitter)
			{
				m_stateTwitter = SocialNetworkingState.LOGIN;
				return true;
			}
			return false;
	}}

	public bool IsEndFacebook{get{
			// Same rules as IsEndTwitter, but a pending login is judged by Facebook session
			// validity.
			if(m_stateFacebook == SocialNetworkingState.LOGIN ||
			   m_stateFacebook == SocialNetworkingState.NONE)
			{
				return true;
			}
				if(m_stateFacebook == SocialNetworkingState.LOGIN_PROCESS &&
				   IsLoginFacebook)
				{
					m_stateFacebook = SocialNetworkingState.LOGIN;
					return true;
				}
			return false;
	}}

	public void EnableTwitter()
	{
		m_isErrorTwitter = false;
		if(!m_initTwitter)
		{
			initTwitter();
		}

		// True when not logged in. With m_initEndTwitter still false, only init runs and the state
		// is left unchanged. The initialized event later calls back into this method, which then
		// takes the dialog branch.
		if (!TwitterMediator.isLoggedIn() == true)
		{
			// iOS側で初期化完了しない場合、ログイン動作の前に何もしないと問題が発生する場合がある
			if(!m_initEndTwitter)
			{
				TwitterMediator.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
			}
			else{
				TwitterMediator.showOauthLoginDialog();
				m_stateTwitter =  SocialNetworkingState.LOGIN_PROCESS;
			}
		}
		else
		{
			m_stateTwitter = SocialNetworkingState.LOGIN;
		}
	}

	public void DisableTwitter()
	{
		m_isErrorTwitter = false;
		if(!m_initTwitter)
		{
			m_stateTwitter = SocialNetworkingState.LOGOUT;
			return;
		}

		TwitterMediator.logout();
		// Clearing this makes the next EnableTwitter initialize the plugin again before it shows
		// the login dialog.
		m_initEndTwitter=false;
		m_stateTwitter = SocialNetworkingState.LOGOUT;
	}

	public bool PostMessageTwitter(string message)
	{
		// A post is accepted only from LOGIN. While a post or login is in flight the call returns
		// false, so at most one post is outstanding.
		if(m_stateTwitter != SocialNetworkingState.LOGIN)
		{
			return false;
		}

		TwitterMediator.postStatusUpdate(message);
		// Stays POST_REQUEST until the request success or failure handler recomputes the state
		// through setCommonStateTwitter.
		m_stateTwitter = SocialNetworkingState.POST_REQUEST;
		return true;
	}

	public bool IsLoginTwitter{get{
		return TwitterMediator.isLoggedIn();
	}}

	public bool IsLoginFacebook{get{
		return FacebookAndroid.isSessionValid();
	}}

	public void EnableFacebook()
	{
		m_isErrorFacebook = false;
		if(!m_initFacebook)
		{
			initFacebook();
		}

		// There are three cases. With no session, it logs in. With a session lacking
		// publish_actions, it asks for that permission and leaves the state unchanged. With both,
		// it goes straight to LOGIN.
		if (!FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.login();
			m_stateFacebook = SocialNetworkingState.LOGIN_PROCESS;
		}
		else if(!isFacebookPermission())
		{
			string[] perms = new string[] {"publish_actions"};
			FacebookAndroid.reauthorizeWithPublishPermissions(perms, FacebookSessionDefaultAudience.Friends);
		}
		else
		{
			m_stateFacebook = SocialNetworkingState.LOGIN;
		}
	}

	public void DisableFacebook()
	{
		m_isErrorFacebook = false;
		if(!m_initFacebook)
		{
			m_stateFacebook = SocialNetworkingState.LOGOUT;
			return;
		}
		if (FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.logout();
		}
		m_stateFacebook = SocialNetworkingState.LOGOUT;
	}

	public bool PostMessageFacebook(string message)
	{
		if(m_stateFacebook != SocialNetworkingState.LOGIN)
		{
			return false;
		}

		Facebook.instance.postMessage(message, facebookCompletionHandler);
		m_stateFacebook = SocialNetworkingState.POST_REQUEST;
		return true;
	}

	public bool PostDialogFacebookFromTable(JsonTable req)
	{
		if(m_stateFacebook != SocialNetworkingState.LOGIN)
		{
			return false;
		}
		// The request table becomes the string key/value parameters of the feed dialog.
		Dictionary<string, string> dic = req.ConvertObject<Dictionary<string,string>>();
		FacebookAndroid.showDialog("stream.publish", dic);
		// Marked cancelled up front. Only the dialog, graph or post completion and failure
		// handlers clear it, so a dialog that closes without raising any of those events still
		// reads as cancelled.
		m_isCancelFacebook = true;
		m_stateFacebook = SocialNetworkingState.POST_REQUEST;
		return true;
	}

	//Result Data
	private string m_resultStringTwitter=string.Empty;
	private string m_resultStringFacebook=string.Empty;

	public string ResultStringTwitter{get{return m_resultStringTwitter;}}
	public string ResultStringFacebook{get{return m_resultStringFacebook;}}

	private bool m_isErrorTwitter=false;
	private bool m_isErrorFacebook=false;
	private bool m_isCancelFacebook=false;

	public bool IsErrorTwitter{get{return m_isErrorTwitter;}}
	public bool IsErrorFacebook{get{return m_isErrorFacebook;}}
	public bool IsCancelFacebook{get{return m_isCancelFacebook;}}

	//Result Twitter
	/// <summary>
	/// About twitter, the following URLs are very useful.
	/// https://dev.twitter.com/docs/api/1.1
	/// https://dev.twitter.com/docs/auth/implementing-sign-twitter
	/// https://dev.twitter.com/docs/api/1.1/get/
	/// https://dev.twitter.com/docs/api/1.1/post/
	/// https://dev.twitter.com/discussions/2554
	/// https://dev.twitter.com/docs/auth/3-legged-authorization-scenario
	/// http://wordpress.org/plugins/top-10/
	/// https://dev.twitter.com/docs/auth/authorizing-request
	/// https://dev.twitter.com/docs/auth/application-only-auth
	/// https://dev.twitter.com/docs/rate-limiting/1.1
	/// </summary>
	private void initTwitter()
	{
		// The guard makes the event subscriptions happen once; subscribing again would run each
		// handler several times per event.
		if( true == m_initTwitter )
		{
			return;
		}

		m_initTwitter = true;


		//android
		TwitterAndroidManager.loginDidSucceedEvent += loginDidSucceedEventTwitter;
		TwitterAndroidManager.loginDidFailEvent += loginDidFailEventTwitter;
		TwitterAndroidManager.requestSucceededEvent += requestDidFinishEventTwitter;
		TwitterAndroidManager.requestFailedEvent += requestDidFailEventTwitter;
		// The initialized handler re-enters EnableTwitter, which completes the two-step login.
		TwitterAndroidManager.twitterInitializedEvent += initializedEventTwitter;
	}


	private void setCommonStateTwitter()
	{
		// The state is rebuilt from the live session rather than the previous state. After any
		// callback, even a failed post, it becomes LOGIN if still logged in and LOGOUT otherwise.
		if(m_initTwitter && TwitterMediator.isLoggedIn())
		{
			m_stateTwitter = SocialNetworkingState.LOGIN;
		}
		else{
			m_stateTwitter = SocialNetworkingState.LOGOUT;
		}
	}

	private void initializedEventTwitter()
	{
		m_initEndTwitter=true;
		Debug.Log( "Rac twitterInitializedEvent" );

		// m_initEndTwitter is now true, so this call shows the login dialog, or sets LOGIN if a
		// session already exists.
		EnableTwitter();
	}

	private void loginDidSucceedEventTwitter( string username )
	{
		m_isErrorTwitter = false;
		Debug.Log( "Rac loginSucceeded in Twitter" );
		setCommonStateTwitter();
	}

	private void loginDidFailEventTwitter( string error )
	{
		m_isErrorTwitter = true;
		Debug.Log( "Rac loginDidFailEvent. error: " + error );
		m_resultStringTwitter = error;
		setCommonStateTwitter();
	}

	private void requestDidFinishEventTwitterNull()
	{
		// A null result only selects the "no data" log line; the state is still recomputed.
		requestDidFinishEventTwitter(null);
	}


	private void requestDidFinishEventTwitter( object result )
	{
		m_isErrorTwitter = false;
		if( result != null )
		{
			Debug.Log( "Rac requestDidFinishEvent: " + result.GetType().ToString() );
		}
		else
		{
			Debug.Log( "Rac twitterRequestDidFinishEvent with no data" );
		}
		setCommonStateTwitter();
	}

	private void requestDidFailEventTwitter( string error )
	{
		m_isErrorTwitter = true;
		Debug.Log( "Rac requestDidFailEvent: " + error );
		m_resultStringTwitter = error;
		setCommonStateTwitter();
	}

	//Result Facebook
	/// <summary>
	/// About facebook, the following URLs are very useful.
	/// https://developers.facebook.com/docs/ios/getting-started
	/// https://developers.facebook.com/docs/graph-api/making-multiple-requests
	/// </summary>
	private void initFacebook()
	{
		if( true == m_initFacebook )
		{
			return;
		}

		m_initFacebook = true;

		// Six plugin events are routed to the handlers below before the Android plugin is
		// initialized.
		FacebookManager.sessionOpenedEvent += loginDidSucceedEventFacebook;
		FacebookManager.loginFailedEvent += loginDidFailEventFacebook;
		FacebookManager.dialogCompletedWithUrlEvent += requestDidFinishEventFacebook;
		FacebookManager.dialogFailedEvent += requestDidFailEventFacebook;
		FacebookManager.graphRequestCompletedEvent += facebokGraphCompleted;
		FacebookManager.graphRequestFailedEvent += graphRequestFailEventFacebook;
		FacebookAndroid.init(true);
	}

	private void setCommonStateFacebook()
	{
		// LOGIN needs both a valid session and publish_actions. A session holding only read
		// permissions maps to LOGOUT, which IsEndFacebook reports as not finished.
		if(m_initFacebook && isFacebookLogin())
		{
			m_stateFacebook = SocialNetworkingState.LOGIN;
		}
		else{
			m_stateFacebook = SocialNetworkingState.LOGOUT;
		}
	}

	private void loginDidSucceedEventFacebook()
	{
		m_isErrorFacebook = false;
		Debug.Log( "Rac Successfully logged in to Facebook" );
		// A session opened without publish permission goes back through EnableFacebook, which
		// requests reauthorization. The state is not recomputed here and waits for a later event.
		if(!isFacebookPermission())
		{
			EnableFacebook();
		}
		else{
			setCommonStateFacebook();
		}

	}

	private void loginDidFailEventFacebook( string error )
	{
		m_isErrorFacebook = true;
		Debug.Log( "Rac Facebook login failed: " + error );
		m_resultStringFacebook = error;
		setCommonStateFacebook();
	}

	private void requestDidFinishEventFacebook( string url )
	{
		m_isCancelFacebook = false;
		m_isErrorFacebook = false;
		Debug.Log(  "Rac dialogCompletedEvent: " + url );
		setCommonStateFacebook();
	}

	private void requestDidFailEventFacebook( string error )
	{
		m_isCancelFacebook = false;
		m_isErrorFacebook = true;
		Debug.Log( "Rac requestDidFailEvent: " + error );
		m_resultStringFacebook=error;
		setCommonStateFacebook();

	}

	private void facebokGraphCompleted(object obj)
	{
		m_isCancelFacebook = false;
		m_isErrorFacebook = false;
		Debug.Log( "Rac facebokGraphCompleted" );

		setCommonStateFacebook();

	}

	private void graphRequestFailEventFacebook( string error )
	{
		m_isCancelFacebook = false;
		m_isErrorFacebook = true;
		Debug.Log( "Rac graphRequestFailEventFacebook: " + error );
		m_resultStringFacebook=error;
		setCommonStateFacebook();
	}

	private void facebookCompletionHandler(string error, object result)
	{
		// Callback from postMessage, where a non-null error means failure. Both branches clear the
		// cancel flag and recompute the state, so POST_REQUEST ends either way.
		if(error != null)
		{
			m_isCancelFacebook = false;
			m_isErrorFacebook = true;
			Debug.Log("Rac facebokPostFailEvent: " + error);
			m_resultStringFacebook=error;
			setCommonStateFacebook();
		}
		else{
			m_isCancelFacebook = false;
			m_isErrorFacebook = false;
			Debug.Log( "Rac facebokPostCompleted");

			setCommonStateFacebook();
		}
	}

	private bool isFacebookLogin()
	{
		if (FacebookAndroid.isSessionValid()==false)
		{
			return false;
		}
		return isFacebookPermission();
	}

	private bool isFacebookPermission()
	{
		List<object> perms = FacebookAndroid.getSessionPermissions();
		// Only publish_actions is checked; any other granted permissions make no difference.
		if ( perms.Contains("publish_actions") ==false)
			{
			return false;
		}
		return true;
	}
}
