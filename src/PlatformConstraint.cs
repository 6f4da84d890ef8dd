/// <summary>
/// 各プラットフォームで動かす際に書き換えるべき制約の一覧。
/// </summary>
public class PlatformConstraint
{
    private const string URL_ENV_BASE = "http://app.example/en";
    private const string INDEX_FILE_NAME = "index.php";
	
	/// <summary>
	/// Being const, URL_BASE is compiled into each caller that uses it, while URL_PLATFORM below is
	/// a property that is read at run time.
	/// </summary>
	public const string URL_BASE = "http://app.example/en";
    public static string URL_PLATFORM { get { return "http://app.example/en/android/index.php"; } }

    public const string CUSTOM_URL_SCHEME = "darklabyrinthappscheme";

    /// <summary>
    /// Being a const bool, this lets the compiler drop branches that test it.
    /// </summary>
    public const bool   ZALTEVIK_ID_ISDEBUG = false;

    public const string ZALTEVIK_ID_BASEURL = "https://accounts.example/";
    public const string ZALTEVIK_ID_CONSUMERKEY = "CONSUMER_KEY_PLACEHOLDER";
    public const string ZALTEVIK_ID_CONSUMERSECRET = "CONSUMER_SECRET_PLACEHOLDER";

    public const string TWITTER_CONSUMER_KEY = "TWITTER_CONSUMER_KEY_PLACEHOLDER";
    public const string TWITTER_CONSUMER_SECRET = "TWITTER_CONSUMER_SECRET_PLACEHOLDER";

    public const string ANDROID_SENDER_ID = "ANDROID_SENDER_ID_PLACEHOLDER";

    public const int IGNORE_ASSET_LIST_VERSION = 5000;
    

}
