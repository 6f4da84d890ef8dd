using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The game's own code on the engine stand-in: resource loading, a server round trip, a scene change,
// a button message.
public class EngineTests : IDisposable
{
    readonly string m_resources = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
    readonly string m_oldResources = Environment.GetEnvironmentVariable("GAME_RESOURCES");
    readonly string m_oldServer = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

    public EngineTests()
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(Path.Combine(m_resources, "Res"));
        Environment.SetEnvironmentVariable("GAME_RESOURCES",
            m_resources + Path.PathSeparator + Path.Combine(AppContext.BaseDirectory, "Resources"));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        ForgetSystemManager();   // its objects are gone: the next user builds it afresh
        Environment.SetEnvironmentVariable("GAME_RESOURCES", m_oldResources);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_oldServer);
        Directory.Delete(m_resources, true);
    }

    static SystemIO CreateSystemIO()
    {
        Application.targetFrameRate = 30;   // as SystemTask sets it: SystemIO's load loop works in 1/60 s slices
        return new GameObject("SystemIO").AddComponent<SystemIO>();
    }

    [Fact]
    public void SystemIOLoadsTextAndLuaFromTheResourcesFolder()
    {
        File.WriteAllText(Path.Combine(m_resources, "Res", "greeting.txt"), "こんにちは");
        File.WriteAllBytes(Path.Combine(m_resources, "Res", "title.bytes"), Encoding.UTF8.GetBytes("function Start() end"));
        SystemIO io = CreateSystemIO();

        SystemIO.UniqueID text = io.RequestLoad("Res/greeting", EResourceDataType.TEXT, EResourceLocation.LOCAL);
        SystemIO.UniqueID lua = io.RequestLoad("Res/title", EResourceDataType.LUA, EResourceLocation.LOCAL);
        Assert.Equal(SystemIO.ERequestPhase.REQUEST_LOAD, io.GetRequestPhase(text));

        Assert.True(EngineLoop.RunUntil(() => io.GetRequestPhase(text) == SystemIO.ERequestPhase.OPEN
            && io.GetRequestPhase(lua) == SystemIO.ERequestPhase.OPEN, 10));
        Assert.Equal("こんにちは", io.GetText(text));
        Assert.Equal("function Start() end", Encoding.UTF8.GetString(io.GetLua(lua)));
        Assert.False(io.IsLoadError());
    }

    [Fact]
    public void SystemIOGivesUpOnAMissingResourceAfterItsRetries()
    {
        SystemIO io = CreateSystemIO();
        SystemIO.UniqueID lua = io.RequestLoad("Res/missing", EResourceDataType.LUA, EResourceLocation.LOCAL);

        Assert.True(EngineLoop.RunUntil(() => io.IsLoadError(), 20));
        Assert.Equal(SystemIO.ERequestPhase.REQUEST_LOAD, io.GetRequestPhase(lua));
        Assert.Null(io.GetLua(lua));
    }

    // A request of the test's own, sent by NetworkManager as the game's requests are.
    class RecordingRequest : NetworkRequestInterface
    {
        public ResponseHeader header;
        public string body;

        public ReqData Req() { return new ReqData { m_url = PlatformConstraint.URL_PLATFORM, m_data = "{\"ask\":7}" }; }

        public RESULT_STATUS Callback(ResponseHeader header, string dataText)
        {
            this.header = header;
            body = dataText;
            return RESULT_STATUS.NEXT;
        }
    }

    [Fact]
    public void NetworkManagerPostsSignedFormAndReadsTheSignedAnswerKeepingTheCookie()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var seen = new List<string>();
        Task server = Task.Run(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext ctx = listener.GetContext();
                var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                bool signed = form["signature"] == NetworkWork.CreateSignature(form["data"]);
                lock (seen) seen.Add(ctx.Request.Url.AbsolutePath + " " + form["data"] + " signed=" + signed + " cookie=" + ctx.Request.Headers["Cookie"]);
                string data = "{\"id\":0,\"description\":\"\"}\n{\"answer\":" + (i + 41) + "}";
                ctx.Response.AddHeader("Set-Cookie", "sid=s" + i + "; path=/");
                byte[] reply = Encoding.UTF8.GetBytes(NetworkWork.CreateSignature(data) + "\n" + data);
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        });
        try
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            new GameObject("NetworkManager").AddComponent<NetworkManager>();
            NetworkManager.Instance.reqCommon = new NetReqCommon();

            var first = new RecordingRequest();
            var second = new RecordingRequest();
            NetworkManager.Instance.Request(first);
            NetworkManager.Instance.Request(second);
            Assert.True(EngineLoop.RunUntil(() => second.header != null, 2000));

            Assert.Equal(0, first.header.id);
            Assert.Equal("{\"answer\":41}", first.body);
            Assert.Equal("{\"answer\":42}", second.body);
            Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);
            Assert.True(NetworkManager.Instance.isEnd);
            Assert.Equal(new[]
            {
                "/en/android/index.php {\"ask\":7} signed=True cookie=",
                "/en/android/index.php {\"ask\":7} signed=True cookie=sid=s0",
            }, seen);
        }
        finally
        {
            listener.Stop();
        }
    }

    void WritePrefab(string path, string text)
    {
        string file = Path.Combine(m_resources, path + ".prefab");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    // A scene whose root objects are the placeholder prefabs at these paths, named as the files.
    static void RegisterPrefabScene(string scene, params string[] prefabs)
    {
        EngineLoop.RegisterScene(scene, () =>
        {
            foreach (string path in prefabs)
                UnityEngine.Object.Instantiate(Resources.Load(path, typeof(GameObject))).name = Path.GetFileName(path);
        });
    }

    static void ForgetSystemManager()
    {
        typeof(SystemManager).GetField("s_m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // SystemManager.Instance afresh, with the fade and loading scenes it looks up, run until its fade
    // has started (SystemTask's Update does nothing before that).
    SystemManager BootSystemManager()
    {
        WritePrefab("Scene/UI_fade", ".:");
        WritePrefab("Scene/UI_masterFade(2D)", "Camera/Anchor/Panel/fade: UISprite\nCamera/Anchor/Panel/activity: UISprite");
        foreach (string fade in new[] { "UI_halfFade(2D)", "UI_below_h_Fade(2D)", "UI_masterWhiteFade(2D)" })
            WritePrefab("Scene/" + fade, "Camera/Anchor/Panel/fade: UISprite");
        WritePrefab("Scene/UI_activeFade(2D)", "Camera/Anchor:");
        WritePrefab("Scene/UI_loading", ".:");
        WritePrefab("Scene/UI_loading(2D)", string.Join("\n",
            "Camera/Anchor/Panel/all_loading/loading_long/loading_font_01: UISysLabel",
            "Camera/Anchor/Panel/all_loading/loading_long/loading_font_02: UISysLabel",
            "Camera/Anchor/Panel/all_loading/loading_long/ioading_waku/frame: UISprite",
            "Camera/Anchor/Panel/all_loading/loading_lantern: UISprite"));
        RegisterPrefabScene("UI_fade", "Scene/UI_fade", "Scene/UI_masterFade(2D)", "Scene/UI_halfFade(2D)",
            "Scene/UI_below_h_Fade(2D)", "Scene/UI_masterWhiteFade(2D)", "Scene/UI_activeFade(2D)");
        RegisterPrefabScene("UI_loading", "Scene/UI_loading", "Scene/UI_loading(2D)");

        ForgetSystemManager();
        NetworkWork.Instance.responseId = NETWORK_RESPONSE_ID.NONE;
        SystemManager manager = SystemManager.Instance;
        Assert.True(EngineLoop.RunUntil(() => manager.IsFadeStart(), 10));
        return manager;
    }

    [Fact]
    public void ChangeSceneLoadsTheLevelAndDestroysOnlyNonResidentObjects()
    {
        SystemManager manager = BootSystemManager();
        GameObject sceneObject = new GameObject("title_bg");
        EngineLoop.RegisterScene("mypage", () => new GameObject("mypage_root"));

        manager.ChangeScene("mypage");
        Assert.Equal("", Application.loadedLevelName);
        Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "mypage", 30));

        Assert.True(sceneObject == null);
        Assert.NotNull(GameObject.Find("mypage_root"));
        foreach (string resident in new[] { "SystemIO", "SystemTask", "NetworkManager", "ButtonCallback" })
            Assert.NotNull(GameObject.Find(resident));
        EngineLoop.Run(300);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ButtonMessageReachesTheLuaHandlerThroughButtonCallback()
    {
        BootSystemManager();
        KopiLuaController lua = new GameObject("lua").AddComponent<KopiLuaController>();
        Assert.Equal(0, lua.DoCode("clicks = '' function ButtonOnClick(name) clicks = clicks .. name .. ';' end"
            + " function Clicks() return clicks end"));
        KopiLuaControllerUtility.Instance.AddButtonCallback(lua);
        GameObject button = new GameObject("btn_ok");
        KopiLuaControllerUtility.Instance.AddComponentUIButtonMessageOnClick(button);

        // What NGUI's UICamera sends to a touched object.
        button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Assert.Equal("btn_ok;", lua.Call("Clicks")[0]);
    }
}
