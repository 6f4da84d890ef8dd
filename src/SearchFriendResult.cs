/*
 * Result codes for a friend search, each with an explicit value from 0 through 7.
 */
using UnityEngine;

public enum SearchFriendResult
{
	/// <summary>
	/// Zero is the success code, and each nonzero code names a reason the search did not succeed.
	/// </summary>
	SEARCH_FRIEND_RESULT_OK = 0,
	SEARCH_FRIEND_RESULT_NOT_EXIST = 1,
	SEARCH_FRIEND_RESULT_ALREADY_FRIEND = 2,
	SEARCH_FRIEND_RESULT_ALREADY_APPLYING = 3,
	SEARCH_FRIEND_RESULT_ALREADY_APPLIED = 4,
	SEARCH_FRIEND_RESULT_FULL = 5,
	SEARCH_FRIEND_RESULT_IGNORED = 6,
	SEARCH_FRIEND_RESULT_FAILURE_OTHER = 7
}
