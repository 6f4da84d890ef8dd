using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Common;
using LocalServer;
using UnityEngine;
using Xunit;

// A labyrinth walked from the program's start: the scene scripts in Dungeon/Res (dungeon_walk decides
// the labyrinth, dungeon walks its ROUTE through the push buttons) over the game's dungeon scripts,
// DungeonDirector/DungeonEntry and the server stand-in's labyrinth 1-1-1 (cells 1-based):
//     start (1,1) -> branch (2,1): front -> battle (3,1) -> (3,2)
//                                  right -> money event (2,2) -> warp (3,2) -> goal (1,2)
public class DungeonTests : IDisposable
{
    internal const string LABYRINTH_2 = "1099528404994";

    readonly string m_save = Path.Combine(Path.GetTempPath(), "dungeon-save-" + Guid.NewGuid().ToString("N"));

    // Each test has a save folder of its own, kept across the program's starts within the test.
    public DungeonTests()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", m_save);
    }

    public void Dispose()
    {
        // The labyrinth's lists that NetResultLabyrinthInfo left in GlobalWork go, as in a new process.
        GlobalWork.SetSkillList(null);
        GlobalWork.SetEnemyPartyList(null);
        GlobalWork.SetEnemyCharaList(null);
        GlobalWork.SetResultMonsterList(null);
        GlobalWork.SetItemDataList(null);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
        TestGame.Fresh();
        if (Directory.Exists(m_save)) Directory.Delete(m_save, true);
    }

    // The program's start in the scene that starts (or resumes) the labyrinth; route and labyrinth replace the walk's.
    internal static void Start(string route = null, string labyrinth = null)
    {
        TestGame.Fresh();
        string dir = TestGame.ResourcesFolder();
        foreach (string name in new[] { "dungeon_walk", "dungeon" })
        {
            string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dungeon", "Res", name + ".bytes"));
            if (route != null) text = Regex.Replace(text, "^ROUTE = .*$", "ROUTE = { " + route + " }", RegexOptions.Multiline);
            if (labyrinth != null) text = Regex.Replace(text, "^local LABYRINTH = \"\\d+\"", "local LABYRINTH = \"" + labyrinth + "\"", RegexOptions.Multiline);
            TestGame.Write(dir, "Res/" + name + ".bytes", text);
        }
        TestGame.Start("dungeon_walk");
    }

    static void RunUntil(Func<bool> done)
    {
        Assert.True(EngineLoop.RunUntil(done, 3000));
        Assert.Empty(EngineLoop.Exceptions);
    }

    internal static DungeonEntry Entry
    {
        get { DungeonDirector director = SystemManager.Instance.GetActiveDirector() as DungeonDirector; return director != null ? director.dungeonEntry : null; }
    }

    // Waiting for a push button on the walk's cell number n.
    static bool WaitingOnCell(int n)
    {
        return Entry != null && Entry.pushButtonNum > 0 && GlobalWork.gameData.m_dungeon.m_pointData.Count == n;
    }

    static string Walked
    {
        get { return string.Join(" ", GlobalWork.gameData.m_dungeon.m_pointData.Select(p => p.x + "," + p.y)); }
    }

    static void Finish(INetUserBase req)
    {
        RunUntil(() => req.isEnd() && NetworkManager.Instance.isEnd);
        Assert.False(req.isError());
    }

    [Fact]
    public void WalkFromStartToGoalReadsTheResultBack()
    {
        Start();
        RunUntil(() => EngineLoop.QuitRequested);

        // Left was blocked at the start and did not move; then front, right, left and the warp to the goal.
        Assert.Equal("1,1 2,1 2,2 3,2 1,2", Walked);
        Assert.Equal((1, 2), (Entry.currentPosX, Entry.currentPosY));
        KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
        Assert.True(util.GetDungeonFlag(1));
        // The result read back: the labyrinth's 50 exp and 100 gold with the event's 30, listed once; the
        // server paid the same 130 on the player's 1100.
        Assert.Equal(50, util.GetDungeonResultExp());
        Assert.Equal(130, util.GetDungeonResultGold());
        Assert.Equal(ComeBackState.RESULT, GlobalWork.gameData.m_comebackState);
        NetReqPlayerHomeInfo home = new NetReqPlayerHomeInfo();
        Finish(home);
        Assert.Equal(1230, ((JsonTable)home.GetResult()).GetObject<PlayerData>("player").gold);
        // The server took the walked points as reaching the goal: the labyrinth is cleared and the next one open.
        Finish(new NetworkRequestLabyrinthDecision(LABYRINTH_2, "0"));
    }

    [Fact]
    public void SaveThenFreshStartReturnsToTheSameCellAndFlags()
    {
        // The server keeps its side in the same save folder.
        TestGame.Server = GameServer.Start(m_save);
        try
        {
            Start("\"front\", \"right\"");
            RunUntil(() => WaitingOnCell(3));
            // On (2,2) facing down only left is open: its button alone is shown, the others cannot be pushed.
            Assert.Equal(1, Entry.pushButtonNum);
            Assert.NotNull(GameObject.Find("push_left"));
            Assert.Null(GameObject.Find("push_front"));
            Assert.Null(GameObject.Find("push_right"));

            // The program and its server stop here; a new start of both with that save comes back to the
            // same cell, facing and flags.
            TestGame.Server = GameServer.Start(m_save);
            Start();
            Assert.Equal(ComeBackState.DUNGEON, GlobalWork.gameData.m_comebackState);
            RunUntil(() => WaitingOnCell(3));
            Assert.Equal((2, 2), (Entry.currentPosX, Entry.currentPosY));
            Assert.Equal(DungeonCameraDir.DOWN, Entry.dungeonCamera.dir);
            Assert.Equal("1,1 2,1 2,2", Walked);
            Assert.True(KopiLuaControllerUtility.Instance.GetDungeonFlag(1));
            Assert.Equal(30, KopiLuaControllerUtility.Instance.GetDungeonResultGold());
        }
        finally
        {
            TestGame.Server = null;
        }
    }

    // The party on the dungeon's CharaManager: each player's monster and HP (now/max).
    static string Party()
    {
        CharaManager cm = GameObject.Find("CharaManager").GetComponent<CharaManager>();
        return string.Join(" ", Enumerable.Range((int)CharaPosition.PlayerFront1, 6).Select(pos => cm.getCharaSlot((CharaPosition)pos))
            .Where(slot => slot != null).Select(slot => slot.Status.id + ":" + slot.Status.hp + "/" + slot.Status.hpMax));
    }

    // The player taps start when a battle waits.
    static void TapStartOnBattle()
    {
        if (Entry != null && Entry.IsBattle()) KopiLuaControllerUtility.Instance.SendButtonMessageClick("BattleStart");
    }

    // After the battle at (3,1) the labyrinth is saved for its next floor (DUNGEON_CONTINUE) and the program
    // stops before that floor is walked; a new start comes back to the floor's start with the party as it
    // was saved, which wins the floor's battle at (3,1).
    [Fact]
    public void ContinueSaveThenFreshStartBringsThePartyBack()
    {
        TestGame.Server = GameServer.Start(m_save);
        try
        {
            Start("\"front\", \"front\", \"next\"");
            RunUntil(() => {
                TapStartOnBattle();
                return GlobalWork.gameData.m_comebackState == ComeBackState.DUNGEON_CONTINUE && !KopiLuaControllerUtility.Instance.NetRequestExist();
            });
            // The party as the battle left it, below full HP.
            string party = Party();
            Assert.Matches(@"^(\d+:\d+/\d+ ?)+$", party);
            Assert.DoesNotMatch(@":(\d+)/\1\b", party);

            TestGame.Server = GameServer.Start(m_save);
            Start("\"front\", \"front\"");
            RunUntil(() => WaitingOnCell(4));
            Assert.Equal(party, Party());
            // The floor's battle: won, and the party waits at (3,1) for the next push.
            RunUntil(() => {
                TapStartOnBattle();
                return GlobalWork.gameData.m_dungeon.m_battleResultData.Count == 2 && Entry.pushButtonNum > 0;
            });
            Assert.Equal((3, 1), (Entry.currentPosX, Entry.currentPosY));
            Assert.Equal(new int[6], GlobalWork.gameData.m_dungeon.m_battleResultData[1].is_alive);
        }
        finally
        {
            TestGame.Server = null;
        }
    }

    [Fact]
    public void RetireEndsTheLabyrinthItsPowerComesBackOverTime()
    {
        Start("\"front\", \"retire\"");
        RunUntil(() => EngineLoop.QuitRequested);

        Assert.Equal(ComeBackState.NONE, GlobalWork.gameData.m_comebackState);
        // The server has no labyrinth in progress any more.
        KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
        NetReqParam req = util.NetCreateReqest();
        int id = util.NetRequestLabyrinthInfo(req), player = util.NetRequestPlayerData(req);
        RunUntil(() => !util.NetRequestExist());
        Assert.Null(req.getResult<MapInfoData>(id, "json_map_info_data"));
        // The labyrinth's 3 power stay spent; the home data counts one back after the server's interval.
        util.NetResultPlayerData(req, player);
        Assert.Equal(7, GlobalWork.playerData.power);
        typeof(GlobalWork).GetField("m_playerDataSetTime", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, DateTime.Now.AddSeconds(-GlobalWork.playerData.recoverPowerTime));
        GlobalWork.UpdatePlayerData();
        Assert.Equal(8, GlobalWork.playerData.power);
    }
}
