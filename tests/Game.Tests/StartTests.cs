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
        EngineLoop.Reset();
        // A first start: the singletons that the boot scene's director creates are made anew.
        foreach (Type type in new[] { typeof(SystemManager), typeof(NetworkWork), typeof(KopiLuaControllerUtility) })
            type.GetField("s_m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Console.SetOut(m_out);
    }

    public void Dispose()
    {
        Console.SetOut(m_oldOut);
        EngineLoop.Reset();
        m_server.Dispose();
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
