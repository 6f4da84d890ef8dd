// Stands in for Teldanor.RemoteNotificationManager, the push-notification (GCM) plug-in wrapper.
// Registration answers at once with a device token made for this process; there is no registration error.
using System;
using UnityEngine;

namespace Teldanor
{
	public class RemoteNotificationManager
	{
		static RemoteNotificationManager s_instance;
		string m_deviceToken;

		public static RemoteNotificationManager GetInstance()
		{
			if (s_instance == null) { s_instance = new RemoteNotificationManager(); }
			return s_instance;
		}

		public void RegisterForAndroid(string senderId)
		{
			Debug.Log("[Push] register, sender " + senderId);
			if (m_deviceToken == null) { m_deviceToken = Guid.NewGuid().ToString("N"); }
		}

		public string GetDeviceToken()
		{
			return m_deviceToken;
		}

		public string GetRegistrationError()
		{
			return null;
		}
	}
}
