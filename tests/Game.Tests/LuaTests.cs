/*
 * Runs Lua scripts the way the game loads them, each against a freshly reset game. Run writes a
 * script into the resources folder, loads it through a controller and runs its chunk. Each test
 * then steps the frame loop to check coroutine waits, calls between C# and Lua, table-to-JSON
 * conversion and error reporting. Standard error goes to a buffer while a test runs, and Dispose
 * restores it and resets the game.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Scripts run the way the game runs them: a Res/ file loaded through SystemIO into a
// KopiLuaControllerResource, its Main stepped by the frame loop, C# calling into it by name.
public class LuaTests : IDisposable
{
    readonly string m_dir;
    /// <summary>
    /// Captured at construction, before the constructor redirects it, so Dispose can put the real
    /// error stream back.
    /// </summary>
    readonly TextWriter m_oldError = Console.Error;
    readonly StringWriter m_errors = new StringWriter();

    public LuaTests()
    {
        // Fresh systems (and util), made before any script runs as in the game.
        TestGame.Fresh();
        m_dir = TestGame.ResourcesFolder();
        Console.SetError(m_errors);
        SystemManager.Instance.GetIO();
    }

    public void Dispose()
    {
        Console.SetError(m_oldError);
        TestGame.Fresh();
    }

    /// <summary>
    /// Writes the code as Res/&lt;name&gt;.bytes and gives the controller the id lua_&lt;name&gt;.
    /// It then steps at most 100 frames until loading ends, failing the test otherwise. Only after
    /// that does DoCode run the chunk, so the script's functions exist when Run returns.
    /// </summary>
    KopiLuaControllerResource Run(string name, string code)
    {
        TestGame.Write(m_dir, "Res/" + name + ".bytes", code);
        KopiLuaControllerResource script = new KopiLuaControllerResource();
        script.Init("lua_" + name, name, null);
        script.Load();
        Assert.True(EngineLoop.RunUntil(script.IsLoadEnd, 100));
        script.DoCode();
        return script;
    }

    [Fact]
    public void MainWaitsFramesCallsUtilAndEnds()
    {
        KopiLuaControllerResource script = Run("lua_test_main", @"
step = 0
function Main()
    step = 1
    WaitFrame(2)
    text = util:FormatString('{0}/{1}', util:IntToString(7, 'D3'), 'x')
    green = util:GetColor(0.5, 0.25, 1, 1).g
    side = util:GetSide(256)
    util:SetDungeonFlag(3, true)
    step = 2
    WaitFrame(1)
    step = 3
end
function Results() return step, text, green, side end");

        // DoCode already started Main, which ran up to WaitFrame(2), so step reads 1 before any
        // frame passes.
        Assert.False(script.IsEnd());
        Assert.Equal(1.0, script.Call("Results")[0]);
        EngineLoop.Step();
        Assert.Equal(1.0, script.Call("Results")[0]);
        EngineLoop.Step();
        Assert.Equal(new object[] { 2.0, "007/x", 0.25, 1.0 }, script.Call("Results"));
        Assert.True(Common.GlobalWork.gameData.m_dungeon.m_mapFlags.GetFlag(2));
        Assert.False(script.IsEnd());
        EngineLoop.Step();
        Assert.True(script.IsEnd());
        script.Destroy();
    }

    [Fact]
    public void CallFunctionAndCallBringLuaValuesBack()
    {
        KopiLuaControllerResource script = Run("lua_test_call", @"
function GetUnitSpeed(pos, obj) return pos * 2, obj == util end
function Pair() return 'name', 3 end
function Nothing() end");

        object[] results = new object[2];
        script.CallFunction("GetUnitSpeed", new object[] { 21, KopiLuaControllerUtility.Instance }, results);
        // Lua returned pos * 2 and then obj == util, yet results holds true and 42.0. The int 21
        // arrives as a number, the utility instance equals the script's util global, and the
        // values fill results in reverse order.
        Assert.Equal(new object[] { true, 42.0 }, results);

        Assert.Equal(new object[] { "name", 3.0 }, script.Call("Pair"));
        // A function with no return values and an unknown function both give null from Call, and
        // CallFunction on an unknown name does not throw.
        Assert.Null(script.Call("Nothing"));
        script.CallFunction("NoSuchFunction", null, results);
        Assert.Null(script.Call("NoSuchFunction"));
        script.Destroy();
    }

    [Fact]
    public void LuaTablesBecomeJson()
    {
        KopiLuaControllerResource script = Run("lua_test_json", @"
function Fill(json)
    util:SetJsonTableValue(json, 'list', { 10, 20 })
    util:SetJsonTableValue(json, 'item', { id = 'a1', num = 3 })
end");
        JsonTable json = new JsonTable();
        script.CallFunction("Fill", new object[] { json }, null);
        // Lua numbers are doubles, as in Lua 5.1.
        Assert.Equal("{\"list\":[10.0,20.0],\"item\":{\"id\":\"a1\",\"num\":3.0}}", json.CreateJsonText(false));
        script.Destroy();
    }

    [Fact]
    public void EventCoroutineIsGoneOnceFinished()
    {
        KopiLuaControllerResource script = Run("lua_test_event", @"
function NormalEvent(id)
    seen = id
    WaitFrame(2)
end
function Seen() return seen end");

        // The event runs at once up to its WaitFrame, so seen is already 12, as a double, before
        // any frame.
        script.lua._CreateCoroutine("NormalEvent", new object[] { 12L });
        Assert.NotNull(script.lua.GetCoroutineController("NormalEvent"));
        Assert.Equal(12.0, script.Call("Seen")[0]);
        EngineLoop.Step();
        Assert.NotNull(script.lua.GetCoroutineController("NormalEvent"));
        EngineLoop.Step();
        Assert.Null(script.lua.GetCoroutineController("NormalEvent"));
        script.Destroy();
    }

    [Fact]
    public void ScriptErrorIsReportedAndTheLoopGoesOn()
    {
        KopiLuaControllerResource broken = Run("lua_test_error", @"
function Main()
    WaitFrame(1)
    util:FormatString(nil)
end");
        KopiLuaControllerResource healthy = Run("lua_test_healthy", @"
function Main() WaitFrame(3) end");

        // The broken Main resumes on this first frame and throws inside FormatString. Only that
        // script ends. The healthy one, still in WaitFrame(3), ends two frames later.
        EngineLoop.Step();
        Assert.Contains("lua error Main", m_errors.ToString());
        Assert.Contains("ArgumentNullException", m_errors.ToString());
        Assert.True(broken.IsEnd());
        Assert.False(healthy.IsEnd());
        EngineLoop.Run(2);
        Assert.True(healthy.IsEnd());
        broken.Destroy();
        healthy.Destroy();
    }
}
