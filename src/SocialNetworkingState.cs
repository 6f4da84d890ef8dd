using UnityEngine;

public enum SocialNetworkingState
{
	/// <summary>
	/// LOGOUT is 0, so the type's default value is the logged-out state.
	/// </summary>
	LOGOUT,
	LOGIN,
	LOGIN_PROCESS,
	LOGOUT_PROCESS,
	POST_REQUEST,
	// Nothing requested yet.
	NONE
}
