/*
 * Drives the client's request classes through the frame loop against the loopback server, and each
 * test starts from TestGame.Fresh with a new NetworkManager. Finish waits for both the request and
 * the manager to end before any result is read. Account and player state carry over between
 * requests within a test through NetworkWork.Instance and Common.GlobalWork. SignUp clears
 * accountId so that the handshake, player creation and login all happen again from the start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The client's own network code (NetworkManager, NetReqAuth, NetReqParam and the request classes)
// driven by the frame loop against the game server stand-in on loopback.
public class ServerTests
{
    public ServerTests()
    {
        // Fresh runs before the manager is created so each test gets a new game state along with
        // its own manager.
        TestGame.Fresh();
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
    }

    static void Finish(INetUserBase req)
    {
        // Waits up to 2000 frames for both the request and the shared manager to report that they
        // have ended.
        Assert.True(EngineLoop.RunUntil(() => req.isEnd() && NetworkManager.Instance.isEnd, 2000));
    }

    // First run on a fresh device: account, then 400 until the player exists, then a full login.
    static void SignUp(string nickname)
    {
        // An empty accountId makes the next handshake create a new account.
        NetworkWork.Instance.accountId = string.Empty;
        Finish(new NetReqAuth());
        // The first handshake ended with ERROR_PLAYER_NOT_CREATED, so the player is created here
        // and the second auth logs in.
        Finish(new NetReqPlayerCreate(nickname, "pass", 0));
        Finish(new NetReqAuth());
    }

    [Fact]
    public void HandshakeCreatesAccountWaitsForPlayerThenLogsIn()
    {
        NetworkWork work = NetworkWork.Instance;
        work.accountId = string.Empty;

        NetReqAuth auth = new NetReqAuth();
        Finish(auth);
        Assert.True(auth.isError());
        Assert.Equal(NETWORK_RESPONSE_ID.ERROR_PLAYER_NOT_CREATED, work.responseId);
        Assert.NotEmpty(work.accountId);
        Assert.Empty(work.playerId);

        NetReqPlayerCreate create = new NetReqPlayerCreate("Hero", "pass", 0);
        Finish(create);
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, work.responseId);

        auth = new NetReqAuth();
        Finish(auth);
        Assert.False(auth.isError());
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, work.responseId);
        Assert.NotEmpty(work.playerId);
        // A full login gives a 16-byte common key together with the access and download URLs and
        // the asset list used by later calls.
        Assert.Equal(16, work.commonKey.Length);
        Assert.StartsWith("http://app.example/", work.GetUrl(NETWORK_URL.ACCESS));
        Assert.NotEmpty(work.GetUrl(NETWORK_URL.DOWNLOAD));
        Assert.Contains("AssetMessageList.txt", work.assetListPathList);
        Assert.Equal("Dragon", Common.GlobalWork.speciesNameTable[1]);
    }

    [Fact]
    public void AccessBatchReadsPlayerAndMonsters()
    {
        SignUp("Reader");

        NetReqParam req = new NetReqParam();
        // beginTable returns a handle, getRequest queues a key under it, and endTable closes it;
        // all tables in one request go out together, and results are read back by handle and key.
        int player = req.beginTable("PlayerData");
        req.getRequest(player, "all");
        req.endTable(player);
        int monsters = req.beginTable("SummonMonsters");
        req.getRequest(monsters, "all");
        req.endTable(monsters);
        Finish(req);

        PlayerData data = req.getResult<PlayerData>(player, "all");
        Assert.Equal("Reader", data.nickname);
        Assert.Equal(1, data.lv);
        CharaData leader = Assert.Single(req.getResult<List<CharaData>>(monsters, "all"));
        Assert.True(leader.is_leader);
        Assert.Equal("Dragon", leader.species_name);
    }

    [Fact]
    public void SellingAMonsterRemovesItForItsQuotedGold()
    {
        SignUp("Seller");
        // Summoning 2 monsters on top of the signup's single leader gives the 3 counted next.
        Finish(new NetReqSummon("normal", 2));
        Assert.Equal(3, Common.GlobalWork.GetPlayerCharaCount());

        NetReqMonsterSaleGold quote = new NetReqMonsterSaleGold();
        Finish(quote);
        Assert.Equal(2, quote.GetResult().Count);
        NetworkResultMonsterSaleGold sold = quote.GetResult()[0];

        Finish(new NetReqMonsterSell(new List<string> { sold.monsterSeqId.ToString() }));
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);

        NetReqParam req = new NetReqParam();
        int player = req.beginTable("PlayerData");
        req.getRequest(player, "all", true);
        req.endTable(player);
        int monsters = req.beginTable("SummonMonsters");
        req.getRequest(monsters, "all", true);
        req.endTable(monsters);
        Finish(req);
        List<CharaData> left = req.getResult<List<CharaData>>(monsters, "all");
        Assert.Equal(2, left.Count);
        Assert.DoesNotContain(left, c => c.id == sold.monsterSeqId);
        // Gold trace: starting at 1000, minus 2 times 100 for the summon, plus the quoted sale
        // gold; a quote of 50 gives 850.
        Assert.Equal(1000 - 2 * 100 + sold.saleGold, req.getResult<PlayerData>(player, "all").gold);
    }

    [Fact]
    public void ExpiredSessionReauthenticatesAndRetries()
    {
        SignUp("Sleeper");
        byte[] oldKey = NetworkWork.Instance.commonKey;
        // Once the server forgets its sessions, the next call has to authenticate again before it
        // can succeed.
        TestGame.Server.ExpireSessions();

        NetReqMonsterSaleGold quote = new NetReqMonsterSaleGold();
        Finish(quote);
        Assert.NotNull(quote.GetResult());
        Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);
        // A replaced commonKey shows that the handshake was run again.
        Assert.False(oldKey.SequenceEqual(NetworkWork.Instance.commonKey));
    }
}
