/*
 * Exercises purchase, social login and posting, account linking and migration, and the boot
 * download through the game's own classes, stepping the frame loop until each job reports an end.
 * Purchases and linking run after a sign-up, whose steps SignUp checks against the server's
 * response ids. Each test starts and ends with a reset game. Dispose also puts the billing result
 * back to CANCELLED, since it is static and would otherwise carry into later tests.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

// The jobs that run through the plug-in stand-ins (stubs/Engine: Prime31, AteamID, Billing), driven through
// the game's own classes and the frame loop, with the game server stand-in on loopback.
public class PluginTests : IDisposable
{
    public PluginTests() { TestGame.Fresh(); }

    public void Dispose()
    {
        BillingPlugin.TestResult = BillingPlugin.Result.CANCELLED;
        TestGame.Fresh();
    }

    /// <summary>
    /// Waits at most 2000 frames for both the job and the network manager to be finished.
    /// </summary>
    static void Finish(Func<bool> done)
    {
        Assert.True(EngineLoop.RunUntil(() => done() && NetworkManager.Instance.isEnd, 2000));
    }

    // The handshake on a device with no account: a new account, then a new player named nickname
    // (null: none, the server answers 400 with the create and migration addresses).
    static void SignUp(string nickname)
    {
        // With an empty account id the game acts as a new device, so the first auth must answer
        // ERROR_PLAYER_NOT_CREATED.
        NetworkWork.Instance.accountId = string.Empty;
        NetReqAuth auth = new NetReqAuth();
        Finish(auth.isEnd);
        Assert.Equal(NETWORK_RESPONSE_ID.ERROR_PLAYER_NOT_CREATED, NetworkWork.Instance.responseId);
        if (nickname == null) return;
        // After creating the player, a second auth has to answer RESPONSE_OK.
        NetReqPlayerCreate create = new NetReqPlayerCreate(nickname, "pass", 0);
        Finish(create.isEnd);
        auth = new NetReqAuth();
        Finish(auth.isEnd);
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);
    }

    static MyPageShopSoulPointMenu ShopAfterLogin()
    {
        SystemManager.Instance.GetIO();   // makes NetworkManager, PurchaseManagerForAndroid and util
        SignUp("Buyer");
        return new GameObject("shop").AddComponent<MyPageShopSoulPointMenu>();
    }

    [Fact]
    public void PurchaseComesBackCancelledWhenNobodyPays()
    {
        MyPageShopSoulPointMenu shop = ShopAfterLogin();
        Assert.True(shop.IsPurchaseEnable());

        shop.PurchaseProduct("sp_10");
        Assert.True(EngineLoop.RunUntil(shop.IsPurchaseEnd, 2000));
        // With the billing result left at CANCELLED, the purchase ends with the CANCELLED error.
        Assert.Equal((int)PURCHASE_ERROR.CANCELLED, shop.GetPurchaseError());
    }

    [Fact]
    public void PurchaseThatTheTestPaysIsCompletedByTheServerUnlessTheServerRefusesTheProduct()
    {
        MyPageShopSoulPointMenu shop = ShopAfterLogin();
        BillingPlugin.TestResult = BillingPlugin.Result.PURCHASED;

        shop.PurchaseProduct("sp_unknown");   // a paying store would end NONE or PURCHASE_FAILED
        Assert.True(EngineLoop.RunUntil(shop.IsPurchaseEnd, 2000));
        // The product is paid for but refused, and the purchase ends with UNKNOWN.
        Assert.Equal((int)PURCHASE_ERROR.UNKNOWN, shop.GetPurchaseError());

        shop.PurchaseProduct("sp_10");
        Assert.True(EngineLoop.RunUntil(shop.IsPurchaseEnd, 2000));
        Assert.Equal((int)PURCHASE_ERROR.NONE, shop.GetPurchaseError());
    }

    [Fact]
    public void TwitterEnableLogsInThenAPostGoesBackToLogin()
    {
        SocialNetworkingManager sns = SocialNetworkingManager.Instance;
        // Posting is refused while the service is disabled.
        sns.DisableTwitter();
        Assert.False(sns.PostMessageTwitter("too early"));

        sns.EnableTwitter();
        // Enabling passes through LOGIN_PROCESS within five frames and settles in LOGIN.
        Assert.True(EngineLoop.RunUntil(() => sns.StateTwitter == SocialNetworkingState.LOGIN_PROCESS, 5));
        Assert.True(EngineLoop.RunUntil(() => sns.IsEndTwitter, 5));
        Assert.Equal(SocialNetworkingState.LOGIN, sns.StateTwitter);

        Assert.True(sns.PostMessageTwitter("cleared the dungeon"));
        // A post moves the state to POST_REQUEST, where a second post is refused until the state
        // returns to LOGIN.
        Assert.Equal(SocialNetworkingState.POST_REQUEST, sns.StateTwitter);
        Assert.False(sns.PostMessageTwitter("twice"));
        Assert.True(EngineLoop.RunUntil(() => sns.StateTwitter == SocialNetworkingState.LOGIN, 5));
        Assert.False(sns.IsErrorTwitter);
    }

    [Fact]
    public void IdLoginLinksThePlayerAndMigrationTakesItToANewDevice()
    {
        SystemManager.Instance.GetIO();
        SignUp("Traveller");
        string playerId = NetworkWork.Instance.playerId;
        AteamIdManager ids = SystemManager.Instance.GetZaltevikIdManager();
        // The id login must end OK and active within five frames. Its signedJson is what both the
        // link and the migration below send.
        ids.Login();
        Assert.True(EngineLoop.RunUntil(() => ids.isEnd, 5));
        Assert.Equal((int)AteamIdManager.resultStatus.OK, ids.status);
        Assert.True(ids.IsActive());

        KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
        util.NetReqPlayerZaltevikIdLogin(ids.signedJson);
        Finish(() => true);
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);

        // A second sign-up with no player acts as a new device. Migrating with the same signed
        // json and authenticating again brings back the first player id.
        SignUp(null);
        util.NetReqPlayerMigration(ids.signedJson);
        Finish(() => true);
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);
        NetReqAuth auth = new NetReqAuth();
        Finish(auth.isEnd);
        Assert.Equal(playerId, NetworkWork.Instance.playerId);
    }

    [Fact]
    public void BootDownloadsTheFolderBindsTheArchiveAndARaisedListDownloadsAgain()
    {
        // The download folder is a fresh temp directory, named to the game through GAME_DOWNLOADS.
        string dir = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("GAME_DOWNLOADS", dir);
        TestGame.Write(dir, "Res/news.assetbundle", "hello");
        TestGame.Write(dir, "data/pack", "");
        using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "data/pack"), ZipArchiveMode.Update))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry("Res/packed.bytes").Open()))
            w.Write("return 'from the archive'");
        // In each entry, the fourth field is the version written to the .v file (11 for news, 22
        // for the pack), and the last field is the file's byte length: 5 for "hello", the
        // archive's real size for data/pack.
        TestGame.Write(dir, "AssetList.txt", "6000,0\n4,Res/news,4,11,5\n18,data/pack,8,22," + new FileInfo(Path.Combine(dir, "data/pack")).Length + "\n");
        try
        {
            TestGame.Start();

            string cache = Application.temporaryCachePath;
            Assert.Equal("hello", File.ReadAllText(Path.Combine(cache, "Res/news.assetbundle")));
            Assert.Equal("11", File.ReadAllText(Path.Combine(cache, "Res/news.v")));
            Assert.Equal("22", File.ReadAllText(Path.Combine(cache, "data/pack.v")));
            SystemIO io = SystemManager.Instance.GetIO();
            // Res/packed exists only inside data/pack, so reading it shows the downloaded archive
            // was bound.
            SystemIO.UniqueID lua = io.RequestLoad("Res/packed", EResourceDataType.LUA, EResourceLocation.OVER_RIDE);
            Assert.True(EngineLoop.RunUntil(() => io.GetRequestPhase(lua) == SystemIO.ERequestPhase.OPEN, 100));
            Assert.Equal("return 'from the archive'", Encoding.UTF8.GetString(io.GetLua(lua)));

            // The list raised in the folder while the game runs, with a file not there yet: the version check
            // is answered 108, whose dialog returns to title; the new download fails on the missing file, and
            // the download error dialog's YES (right) retries it once the file is there.
            string dialog = "UI_System(2D)/Camera/Anchor/Panel/subWindow(Clone)/";
            // The new list raises the version and adds Res/later, which is not in the folder yet.
            TestGame.Write(dir, "AssetList.txt", "6001,0\n4,Res/news,4,12,5\n4,Res/later,4,1,5\n");
            KopiLuaControllerUtility.Instance.NetworkRequestResistAssetListVersion();
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find(dialog + "button_C") != null, 300));
            GameObject.Find(dialog + "button_C").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Assert.True(EngineLoop.RunUntil(() => !SystemManager.Instance.IsSystemStart() && GameObject.Find(dialog + "button_R") != null, 600));
            // The file is written before YES is pressed, so the retried download finds it and ends
            // with the game started again.
            TestGame.Write(dir, "Res/later.assetbundle", "later");
            GameObject.Find(dialog + "button_R").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.IsSystemStart(), 600));
            Assert.Equal("12", File.ReadAllText(Path.Combine(cache, "Res/news.v")));
            Assert.Equal("later", File.ReadAllText(Path.Combine(cache, "Res/later.assetbundle")));
        }
        finally
        {
            // Cleared in finally, so a failed assertion cannot leave later tests pointed at this
            // folder.
            Environment.SetEnvironmentVariable("GAME_DOWNLOADS", null);
        }
    }
}
