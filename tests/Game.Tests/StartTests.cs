using System;
using System.IO;
using System.Reflection;
using LocalServer;
using UnityEngine;
using Xunit;

// The start as the host runs it: the host's scene builders, the game server stand-in on loopback and the
// frame loop, from loading the boot scene "title" until its script has logged in and read the player.
public class StartTests : IDisposable
{
    readonly GameServer m_server = GameServer.Start();
    readonly TextWriter m_oldOut = Console.Out;
    readonly StringWriter m_out = new StringWriter();

    public StartTests()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.BaseUrl);
        FreshGame();
        Console.SetOut(m_out);
    }

    public void Dispose()
    {
        Console.SetOut(m_oldOut);
        FreshGame();
        m_server.Dispose();
    }

    // A first start: no objects, and the singletons that the boot scene's director creates made anew.
    static void FreshGame()
    {
        EngineLoop.Reset();
        foreach (Type type in new[] { typeof(SystemManager), typeof(NetworkWork), typeof(KopiLuaControllerUtility) })
            type.GetField("s_m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    [Fact]
    public void TitleStartsTheSystemAndItsScriptCreatesThePlayerLogsInAndReadsItsData()
    {
        Host.Scenes.Register();
        Application.LoadLevel("title");

        Assert.True(EngineLoop.RunUntil(() => m_out.ToString().Contains("Logged in: "), 3000), m_out.ToString());
        Assert.True(SystemManager.Instance.IsSystemStart());
        Assert.NotNull(GameObject.Find("lua_title"));
        Assert.Equal("Player", Common.GlobalWork.playerData.nickname);
        Assert.False(string.IsNullOrEmpty(NetworkWork.Instance.playerId));
        Assert.Contains("Logged in: Player (player " + NetworkWork.Instance.playerId + "), level ", m_out.ToString());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
