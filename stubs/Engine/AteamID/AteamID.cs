// Stands in for the id SDK's AteamID class (sign-in service: login, home screen, logout) with its LoginConfig
// and STATUS. No service here: the user is one local account whose id is made once and kept in the save folder;
// Login answers at once with that Person, whose originalJson is the signed JSON the game hands to its server:
// {"id":..., "issued_at":<unix seconds>, "signature":<base64 HMAC-SHA256 of "id:issued_at" keyed by consumerSecret>}.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace jp.co.a_tm.unity.ateamid
{
	public class AteamID
	{
		public enum STATUS
		{
			INACTIVE,
			ACTIVE
		}

		public class LoginConfig
		{
			public bool isDebug;
			public string consumerKey;
			public string consumerSecret;
			public string baseUrl;
			public string registerCallbackUrl;
		}

		readonly LoginConfig m_config;
		STATUS m_status = STATUS.INACTIVE;

		public AteamID(MonoBehaviour behaviour, GameObject gameObject, LoginConfig config)
		{
			m_config = config;
		}

		public AteamIDReward CreateReward()
		{
			return new AteamIDReward();
		}

		public STATUS GetStatus()
		{
			return m_status;
		}

		public void Login(Action<Person> onSuccess, Action<string> onError, Action onCancel)
		{
			string path = Path.Combine(Application.persistentDataPath, "ateamid_user");
			if (!File.Exists(path)) {
				File.WriteAllText(path, Guid.NewGuid().ToString("N"));
			}
			string id = File.ReadAllText(path);
			long issuedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			string signature;
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(m_config.consumerSecret ?? string.Empty))) {
				signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(id + ":" + issuedAt)));
			}
			m_status = STATUS.ACTIVE;
			onSuccess(new Person {
				id = id,
				originalJson = "{\"id\":\"" + id + "\",\"issued_at\":" + issuedAt + ",\"signature\":\"" + signature + "\"}"
			});
		}

		public void Logout(Action onComplete)
		{
			m_status = STATUS.INACTIVE;
			onComplete();
		}

		public void OpenHome()
		{
			Debug.Log("[AteamID] home " + m_config.baseUrl);
		}
	}
}
