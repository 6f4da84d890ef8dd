// Stands in for the id SDK's AteamIDReward (conversion reporting). The conversion is logged and answered at once.
using System;
using UnityEngine;

namespace jp.co.a_tm.unity.ateamid
{
	public class AteamIDReward
	{
		public void actionComplate(string userId, int adId, int cvId, Action<string> callback)
		{
			Debug.Log("[AteamID] conversion " + userId + " ad " + adId + " cv " + cvId);
			callback("{\"status\":\"ok\"}");
		}
	}
}
