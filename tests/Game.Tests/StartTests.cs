using UnityEngine;
using Xunit;

// The start as the host runs it: the host's scene builders, the game server stand-in on loopback and the
// frame loop, from loading the boot scene "title" until its script has logged in and read the player.
public class StartTests : ConsoleTest
{
    [Fact]
    public void TitleStartsTheSystemAndItsScriptCreatesThePlayerLogsInAndReadsItsData()
    {
        TestGame.Start();
        Assert.True(SystemManager.Instance.IsSystemStart());

        Assert.True(EngineLoop.RunUntil(() => m_out.ToString().Contains("Logged in: "), 3000), m_out.ToString());
        Assert.NotNull(GameObject.Find("lua_title"));
        Assert.Equal("Player", Common.GlobalWork.playerData.nickname);
        Assert.False(string.IsNullOrEmpty(NetworkWork.Instance.playerId));
        Assert.Contains("Logged in: Player (player " + NetworkWork.Instance.playerId + "), level ", m_out.ToString());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
