/*
 * Subscribes to the login, request and initialization events of TwitterAndroidManager while the
 * component is enabled, and unsubscribes when it is disabled. Each subscribed handler only writes
 * the callback's data to the Unity log. Only five handlers are attached to events. The post,
 * timeline and tweet-sheet methods are not attached anywhere in this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyTwitterCommonEventListener : MonoBehaviour
{
	// Listen to all events for illustration purposes
	void OnEnable()
	{
		// The same five delegates are removed in OnDisable, so each += here needs a matching -=
		// there. Otherwise a disabled or destroyed component keeps receiving these events.
		TwitterAndroidManager.loginDidFailEvent += loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent += requestDidFinishEvent;
		TwitterAndroidManager.requestFailedEvent += requestDidFailEvent;
		TwitterAndroidManager.loginDidSucceedEvent += loginDidSucceedEvent;
		TwitterAndroidManager.twitterInitializedEvent += twitterInitializedEvent;
	}


	void OnDisable()
	{
		// Remove all event handlers
		TwitterAndroidManager.loginDidFailEvent -= loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent -= requestDidFinishEvent;
		TwitterAndroidManager.requestFailedEvent -= requestDidFailEvent;
		TwitterAndroidManager.loginDidSucceedEvent -= loginDidSucceedEvent;
		TwitterAndroidManager.twitterInitializedEvent -= twitterInitializedEvent;
	}

	private void loginDidSucceeded(){
		Debug.Log( "Rac loginSucceeded in Twitter" );
	}

	private void loginDidFailEvent( string error ){
		Debug.Log( "Rac loginDidFailEvent. error: " + error );
	}

	private void requestDidFinishEvent( object result ){
		// A null result still counts as a finished request. Only the runtime type of a non-null
		// result is logged, not its contents.
		if( result != null ){
			Debug.Log( "Rac requestDidFinishEvent: " + result.GetType().ToString() );
		}
		else{
			Debug.Log( "Rac twitterRequestDidFinishEvent with no data" );
		}
	}

	private void requestDidFailEvent( string error ){
		Debug.Log( "Rac requestDidFailEvent: " + error );
	}

	private void loginDidSucceedEvent( string username ){
		// The shared success message is logged first, then the user name that came with the event.
		loginDidSucceeded();
		Debug.Log( "username: " + username );
	}

	private void twitterInitializedEvent(){
		Debug.Log( "Rac twitterInitializedEvent" );
	}

	private void loginSucceeded(){
		loginDidSucceeded();
	}

	private void postSucceeded(){
		Debug.Log( "Rac Successfully posted to Twitter" );
	}

	private void postFailed( string error ){
		Debug.Log( "Rac Twitter post failed: " + error );
	}

	private void homeTimelineFailed( string error ){
		Debug.Log( "Rac Twitter HomeTimeline failed: " + error );
	}

	private void homeTimelineReceived( List<object> result ){
		Debug.Log( "Rac received home timeline with tweet count: " + result.Count );
	}

	private void tweetSheetCompletedEvent( bool didSucceed ){
		Debug.Log( "Rac tweetSheetCompletedEvent didSucceed: " + didSucceed );
	}
}
