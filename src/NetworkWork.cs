/*
 * Holds network state as a lazily created singleton: the URL table, the RC4 common key, an RSA key
 * pair, the last response, device and account ids, and asset list settings. Request classes go
 * through Instance to find URLs with GetUrl and to encrypt bodies and decrypt replies with
 * EncryptRc4Text and DecryptRc4Text. Those calls depend on the common key being set by
 * SetCommonKey or commonKey and URLs entered with EntryURL. InitAuth clears the key, player id and
 * URL table and ensures an RSA pair exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ネットワーク通信システム.
/// </summary>
public class NetworkWork {

    /// <summary>
    /// Created on first access to Instance and then reused for every later access.
    /// </summary>
    static private NetworkWork s_m_instance = null;

    // ネットワーク系で使う定数など.

	// バージョン情報
	public const string APP_VERSION = "1.02.01";
	// ASSET LIST WEB API
	private string[] m_assetListPathList = new string[]{"AssetList.txt"};
	/// <summary>
	/// Starts with a single entry, alongside the single path in m_assetListPathList.
	/// </summary>
	private int[] m_assetListVersionList = new int[]{1};
	private string m_downloadMessage = string.Empty;
	private string m_assetListVersionFileName = string.Empty;
    
    // ネットワークで使う共通鍵.
    private byte[] m_commonKey = null;
    
    /// <summary>
    /// Keys the HMAC-SHA1 in CreateSignature and is exposed through signatureKey.
    /// </summary>
    private const string SIGNATURE_KEY = "YOUR_SIGNATURE_KEY";

    // ネットワークで使用するRSA公開鍵
    private string m_rsaPrivateKey = null;
    /// <summary>
    /// Both RSA strings are XML from RSACryptoServiceProvider.ToXmlString and stay null until
    /// CreateRsaKeys runs.
    /// </summary>
    private string m_rsaPublicKey = null;

    // URLリスト
    // <URL種別文字列, 対応するURL>
    private Dictionary<string, string> m_urlTable;
			
    // 取得結果
    private NETWORK_RESPONSE_ID m_responseId;
    /// <summary>
    /// Raw response text; responseTable parses it again on every read.
    /// </summary>
    private string m_responceData = null;

	private string m_accountId = string.Empty; 
	private string m_deviceId = string.Empty;
	private string m_deviceModel = string.Empty;
	private string m_sysVersion = string.Empty;
	private string m_deviceToken = string.Empty;
    /// <summary>
    /// InitAuth resets it to empty; player creation sets it from the reply's pid.
    /// </summary>
    private string m_playerId = string.Empty;       // プレイヤーID
    
    /// <summary>
    /// Loads the stored account id and reads device id, model and OS version once; they change
    /// afterwards only through the setters.
    /// </summary>
    public NetworkWork () {
        m_urlTable = new Dictionary<string, string> ();
		LoadAccountId ();
		m_deviceId = AndroidBinding.GetUniqueIdentifier();
		m_deviceModel = SystemInfo.deviceModel;
		m_sysVersion = SystemInfo.operatingSystem;
    }


    /// <summary>
    /// Because creation is lazy, the device and account reads in the constructor happen on first
    /// use of Instance.
    /// </summary>
    static public NetworkWork Instance {
        get {
            if (s_m_instance == null) {
                s_m_instance = new NetworkWork();
            }
            return s_m_instance;
        }
    }

	static public string version{
		get{
			return APP_VERSION;
		}
	}
	
	static public string signatureKey{
		get{
			return SIGNATURE_KEY;
		}
	}
		
	/// <summary>
	/// 文字列を分割.
	/// </summary>
	static public void SplitText(string src, string separator, out string dst1, out string dst2){
		// Splitting with a count of 2 cuts at the first occurrence of any separator character,
		// e.g. ("a=b=c", "=") gives "a" and "b=c". When no separator occurs, dst2 is null.
		string[] dstSplit = src.Split( separator.ToCharArray(), 2 );
		dst1 = (dstSplit.Length > 0) ? dstSplit[0] : null;
		dst2 = (dstSplit.Length > 1) ? dstSplit[1] : null;
	}

	/// <summary>
	/// 署名作成.
	/// </summary>
	static public string CreateSignature(string src)
	{
		// HMAC-SHA1 over the UTF-8 bytes of src, keyed by the UTF-8 bytes of SIGNATURE_KEY; the
		// 20-byte hash becomes a 28-character Base64 string.
		byte[] key = System.Text.Encoding.UTF8.GetBytes (SIGNATURE_KEY);
		System.Security.Cryptography.HMACSHA1 hmACSHA1 = new System.Security.Cryptography.HMACSHA1 (key);
		byte[] buffer = System.Text.Encoding.UTF8.GetBytes (src);
		byte[] hashedBuffer = hmACSHA1.ComputeHash (buffer);
		string hashedBase64String = System.Convert.ToBase64String (hashedBuffer);
		return hashedBase64String;
	}


	// ##########################
	// Set/Getter
	// ##########################

    public NETWORK_RESPONSE_ID responseId	{
        get	{	return m_responseId;	}
        set	{	m_responseId = value;	}
    }
    
    public string responseText	{
        get	{	return m_responceData;	}
        set	{	m_responceData = value;	}
    }
    
    public JsonTable responseTable	{
        get	{
			// With no stored response, an empty table is returned instead of null. Each read
			// builds a new table, so edits to the returned table are not kept.
			if(m_responceData == null){
				return new JsonTable();
			}
			return new JsonTable(m_responceData);
		}

        set {
            // Stores serialised text rather than the table, so a later get parses a fresh copy.
            m_responceData = value.CreateJsonText(false);
        }
    }

    public byte[] commonKey{
        get{   return m_commonKey;         }
        set{   m_commonKey = value;        }
    }

    public string rsaPublicKey{
        get{   return m_rsaPublicKey;      }
    }

    public string[] assetListPathList {
        set { m_assetListPathList = value; }
        get { return m_assetListPathList; }
    }

    public int[] assetListVersionList {
        set { m_assetListVersionList = value; }
        get { return m_assetListVersionList; }
    }

    public string downloadMessage {
        set { m_downloadMessage = value; }
        get { return m_downloadMessage; }
    }
	 
    public string assetListVersionFileName {
        set { m_assetListVersionFileName = value; }
        get { return m_assetListVersionFileName; }
    }

	// #########################
	// DeviceInfo.
	// #########################

	public string accountId{
		set {  m_accountId = value;    }
		get {  return m_accountId;     }
	}
	
	public string deviceId{
		set {  m_deviceId = value;    }
		get {  return m_deviceId;     }
	}

	public string deviceModel	{
		set { m_deviceModel = value;    }
		get { return m_deviceModel;     }
	}

    public string sysVersion {
		set { m_sysVersion = value;     }
		get { return m_sysVersion;      }
	}

	public string deviceToken {
		set { m_deviceToken = value;    }
		get { return m_deviceToken;     }
	}

    public string playerId	{
        set { m_playerId = value;       }
        get { return m_playerId;        }
    }

    // #####################
    // URL関連.
    // #####################

    /// <summary>
    /// 指定されたURLタイプのURLを取得.
    /// </summary>
    public string GetUrl(string urlType){

		// "AUTH_INIT" is built from PlatformConstraint.URL_PLATFORM and needs no table entry, so
		// it works before any EntryURL call.
		switch ( urlType ) {
			case "AUTH_INIT": 
				return PlatformConstraint.URL_PLATFORM + "/auth/init";

		}
		
		string	targetUrl;
        // Other types come only from the table; an unknown type logs a warning and returns an
        // empty string rather than null.
        if (m_urlTable.TryGetValue (urlType, out targetUrl)) {
            return targetUrl;
		}

        Debug.LogWarning ("URLが見つかりません " + urlType);
        return string.Empty;
    }

    public string GetUrl (NETWORK_URL url){
        // The enum member's name is the lookup key, e.g. NETWORK_URL.SUMMON looks up "SUMMON".
        return GetUrl (url.ToString());
    }

    // #####################
    // 暗号化系.
    // #####################

	public void SetCommonKey(string text)
	{
        // The key is the UTF-8 bytes of the text; the commonKey setter takes raw bytes instead.
        m_commonKey = System.Text.Encoding.UTF8.GetBytes (text);
	}

    public void CreateRsaKeys(){
        System.Security.Cryptography.RSACryptoServiceProvider rsa =
            new System.Security.Cryptography.RSACryptoServiceProvider ();
        //公開鍵と秘密鍵をXML形式で取得する
        m_rsaPublicKey = rsa.ToXmlString (false);
        // Both XML strings come from the same provider instance, so they form one pair; calling
        // again replaces the pair.
        m_rsaPrivateKey = rsa.ToXmlString (true);
    }

    public byte[] EncryptRsa(byte[] data){
        // Keys are made on demand, so the first encrypt can create the pair.
        if (m_rsaPublicKey == null) {
            CreateRsaKeys ();
        }
        System.Security.Cryptography.RSACryptoServiceProvider rsa =
            new System.Security.Cryptography.RSACryptoServiceProvider ();
        rsa.FromXmlString (m_rsaPublicKey);
        // true selects OAEP padding; DecryptRsa passes the same flag, as it must for the two to
        // match.
        return rsa.Encrypt (data, true);

    }
    public byte[] DecryptRsa(byte[] data){
        // Keys are made on demand, so the first decrypt can create the pair.
        if (m_rsaPrivateKey == null) {
            CreateRsaKeys ();
        }
        System.Security.Cryptography.RSACryptoServiceProvider rsa =
            new System.Security.Cryptography.RSACryptoServiceProvider ();
        rsa.FromXmlString (m_rsaPrivateKey);
        return rsa.Decrypt (data, true);
    }

    public string EncryptRc4Text(string text){
        // Without a common key, both RC4 helpers return an empty string instead of throwing, so
        // anything encrypted before the key is set becomes an empty body.
        if (m_commonKey == null) {
            return string.Empty;
        }
        // Text to UTF-8 bytes, RC4 with the common key, then Base64; DecryptRc4Text undoes these
        // steps in reverse order.
        byte[] encripted = RC4.Encrypt (System.Text.Encoding.UTF8.GetBytes (text), m_commonKey);
        return Convert.ToBase64String (encripted);
    }

    public string DecryptRc4Text(string text){
        if (m_commonKey == null) {
            return string.Empty;
        }
        // Convert.FromBase64String throws FormatException on text that is not valid Base64.
        byte[] data = Convert.FromBase64String (text);
        data = RC4.Decrypt (data, m_commonKey);
        return System.Text.Encoding.UTF8.GetString (data);
    }
    
    public void EntryURL(string type, string url){
        // Indexer assignment adds or overwrites, so entering the same type twice keeps the last
        // URL.
        m_urlTable [type] = url;
    }
    
    /// <summary>
    /// URLリストをクリアする(ログアウト時)
    /// </summary>
    public void ClearURLTable()
    {
        // After this, every GetUrl lookup except AUTH_INIT returns an empty string until URLs are
        // entered again.
        m_urlTable.Clear();
    }

	/// <summary>
	/// RSA鍵をクリアする
	/// </summary>
	public void ClearRSAKeys()
	{
        m_rsaPublicKey  = null;
		// The next EncryptRsa, DecryptRsa or InitAuth call creates a new pair.
		m_rsaPrivateKey = null;
	}

	/// <summary>
	/// 認証系の変数を初期化(ログアウト時)
	/// </summary>
	public void InitAuth(){
        // The key and player id are cleared and the URL table emptied. The RSA pair is kept if
        // both halves exist and recreated otherwise, so a pair always exists after InitAuth.
        commonKey = null;
        playerId = string.Empty;
        ClearURLTable ();

        if (m_rsaPublicKey == null ||
		    m_rsaPrivateKey == null) {
				CreateRsaKeys ();
		}
	}

	/// <summary>
	/// アカウント情報を読み込み.
	/// </summary>
	public void LoadAccountId(){
		// Also runs in the constructor; calling it later replaces any id set through the accountId
		// setter.
		m_accountId = AndroidBinding.LoadAccount ();
    }
	
	/// <summary>
	/// アカウント情報を書き出し.
	/// </summary>
	public void SaveAccountId(string accountId)
	{
        m_accountId = accountId;
		// Updates the in-memory id first, then persists it through AndroidBinding.SaveAccount.
		AndroidBinding.SaveAccount( m_accountId );
    }
}
