using System;
using System.IO;
using System.Reflection;
using LocalServer;
using UnityEngine;

// The tests' shared set-up: a fresh game (no objects, the singletons made anew), the server stand-in on
// loopback, and a Resources folder of the test's own in front of the game's.
public static class TestGame
{
    static GameServer s_server;

    // A test may put a server of its own in place (null: a new one on the next use); the one it replaces stops.
    public static GameServer Server
    {
        get { return s_server ?? (s_server = GameServer.Start()); }
        set { s_server?.Dispose(); s_server = value; }
    }

    // No objects, the game's singletons gone, the game pointed at the server stand-in and at its own Resources.
    public static void Fresh()
    {
        EngineLoop.Reset();
        foreach (Type type in new[] { typeof(SystemManager), typeof(NetworkWork), typeof(KopiLuaControllerUtility) })
            type.GetField("s_m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // No ACCESS batch left open by an earlier game (it would never be sent) and no cached answers.
        typeof(NetReqParam).GetField("m_beforeRequestObj", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        NetReqParam.ClearCache();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
        Environment.SetEnvironmentVariable("GAME_RESOURCES", null);
    }

    // A new temporary Resources folder put in front of the game's; files are written into it by the test.
    public static string ResourcesFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-res-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_RESOURCES", dir + Path.PathSeparator + Path.Combine(AppContext.BaseDirectory, "Resources"));
        return dir;
    }

    // Writes a Resources file (e.g. "Res/test.bytes") into the folder.
    public static void Write(string dir, string path, string text)
    {
        string file = Path.Combine(dir, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    // The program's start: the host's scene builders, then the boot scene, until the system has started
    // (handshake and downloads done) and the scene's director runs its script.
    public static void Start(string scene = "title")
    {
        Host.Scenes.Register();
        Application.LoadLevel(scene);
        EngineLoop.Step();   // the scene's director makes the systems, which take the running scene's name
        if (!EngineLoop.RunUntil(() => SystemManager.Instance.IsSystemStart(), 3000))
            throw new TimeoutException("the system did not start");
    }
}

// A test on a fresh game (made afresh again after it) whose console output it reads from m_out.
public abstract class ConsoleTest : IDisposable
{
    readonly TextWriter m_oldOut = Console.Out;
    protected readonly StringWriter m_out = new StringWriter();

    protected ConsoleTest()
    {
        TestGame.Fresh();
        Console.SetOut(m_out);
    }

    public void Dispose()
    {
        Console.SetOut(m_oldOut);
        TestGame.Fresh();
    }
}
