using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The game's own code on the engine stand-in: resource loading, a server round trip, a scene change,
// a button message.
public class EngineTests : IDisposable
{
    /// <summary>
    /// Resources folder of the fresh game: files written here are what SystemIO's LOCAL loads find,
    /// .txt for TEXT and .bytes for LUA, requested without the extension.
    /// </summary>
    readonly string m_resources;

    public EngineTests()
    {
        TestGame.Fresh();
        m_resources = TestGame.ResourcesFolder();
    }

    public void Dispose() { TestGame.Fresh(); }

    static SystemIO CreateSystemIO()
    {
        Application.targetFrameRate = 30;   // as SystemTask sets it: SystemIO's load loop works in 1/60 s slices
        return new GameObject("SystemIO").AddComponent<SystemIO>();
    }

    [Fact]
    public void SystemIOLoadsTextAndLuaFromTheResourcesFolder()
    {
        TestGame.Write(m_resources, "Res/greeting.txt", "こんにちは");
        TestGame.Write(m_resources, "Res/title.bytes", "function Start() end");
        SystemIO io = CreateSystemIO();

        // RequestLoad only queues the load and returns a handle at once, so the phase is still
        // REQUEST_LOAD until frames are stepped.
        SystemIO.UniqueID text = io.RequestLoad("Res/greeting", EResourceDataType.TEXT, EResourceLocation.LOCAL);
        SystemIO.UniqueID lua = io.RequestLoad("Res/title", EResourceDataType.LUA, EResourceLocation.LOCAL);
        Assert.Equal(SystemIO.ERequestPhase.REQUEST_LOAD, io.GetRequestPhase(text));

        // Both loads must reach OPEN within 10 frames. GetLua gives raw bytes, which is why the
        // script text is decoded as UTF-8 before it is compared.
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

        // A missing file does not fail at once: IsLoadError turns true only after the retries,
        // within 20 frames. The request stays in REQUEST_LOAD and has no data.
        Assert.True(EngineLoop.RunUntil(() => io.IsLoadError(), 20));
        Assert.Equal(SystemIO.ERequestPhase.REQUEST_LOAD, io.GetRequestPhase(lua));
        Assert.Null(io.GetLua(lua));
    }

    // A request of the test's own, sent by NetworkManager as the game's requests are.
    class RecordingRequest : NetworkRequestInterface
    {
        /// <summary>
        /// Hold the last callback's arguments; the test reads a non-null header as the sign that
        /// this request has finished.
        /// </summary>
        public ResponseHeader header;
        public string body;

        /// <summary>
        /// Every instance sends the same URL constant and the same data, so the three posts the
        /// server sees differ only in their Cookie header.
        /// </summary>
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
        // Binding port 0 makes the OS pick a free port. The probe is stopped straight away so
        // HttpListener, which cannot pick a port itself, can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var seen = new List<string>();
        // Answers exactly three requests and then ends. For each one it checks the form's
        // signature against NetworkWork.CreateSignature of its data field, and records the path,
        // the data, that check and the Cookie header.
        Task server = Task.Run(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                HttpListenerContext ctx = listener.GetContext();
                var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                bool signed = form["signature"] == NetworkWork.CreateSignature(form["data"]);
                lock (seen) seen.Add(ctx.Request.Url.AbsolutePath + " " + form["data"] + " signed=" + signed + " cookie=" + ctx.Request.Headers["Cookie"]);
                // The body is two lines, a header object with id 0 and then the payload, whose
                // answer is 41, 42 and 43 for the three requests. The reply puts the signature of
                // the whole body on a line in front of it.
                string data = "{\"id\":0,\"description\":\"\"}\n{\"answer\":" + (i + 41) + "}";
                // The second answer's cookie is for another site: the container refuses it.
                ctx.Response.AddHeader("Set-Cookie", "sid=s" + i + (i == 1 ? "; domain=example.com" : "; path=/"));
                byte[] reply = Encoding.UTF8.GetBytes(NetworkWork.CreateSignature(data) + "\n" + data);
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        });
        try
        {
            // Set before NetworkManager is added, so its requests go to the local listener.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            new GameObject("NetworkManager").AddComponent<NetworkManager>();
            NetworkManager.Instance.reqCommon = new NetReqCommon();

            var first = new RecordingRequest();
            var second = new RecordingRequest();
            var third = new RecordingRequest();
            // All three are queued in the same frame and go out one after another. The first has
            // no cookie and the second carries sid=s0 from the first answer. The third still
            // carries sid=s0 because the second answer's cookie was refused.
            NetworkManager.Instance.Request(first);
            NetworkManager.Instance.Request(second);
            NetworkManager.Instance.Request(third);
            Assert.True(EngineLoop.RunUntil(() => third.header != null, 2000));

            // The header id comes from the answer's first line, and only the payload line reaches
            // the callback as its body.
            Assert.Equal(0, first.header.id);
            Assert.Equal("{\"answer\":41}", first.body);
            Assert.Equal("{\"answer\":42}", second.body);
            Assert.Equal(NETWORK_RESPONSE_ID.RESPONSE_OK, NetworkWork.Instance.responseId);
            Assert.True(NetworkManager.Instance.isEnd);
            Assert.Equal(new[]
            {
                "/en/android/index.php {\"ask\":7} signed=True cookie=",
                "/en/android/index.php {\"ask\":7} signed=True cookie=sid=s0",
                "/en/android/index.php {\"ask\":7} signed=True cookie=sid=s0",
            }, seen);
        }
        finally
        {
            // Stopped even when an assertion fails, so the port is freed.
            listener.Stop();
        }
    }

    // SystemManager.Instance afresh, with the host's fade and loading scenes it looks up, run until its fade
    // has started (SystemTask's Update does nothing before that).
    static SystemManager BootSystemManager()
    {
        Host.Scenes.Register();
        // Reset before SystemManager starts, so a response left by an earlier request does not
        // carry into the boot.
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

        // The change is not immediate: loadedLevelName is still empty right after the call and
        // becomes "mypage" within 30 frames.
        manager.ChangeScene("mypage");
        Assert.Equal("", Application.loadedLevelName);
        Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "mypage", 30));

        // Unity's overloaded == makes a destroyed object compare equal to null. title_bg was not
        // resident, so the scene change destroyed it, while the four resident objects are still
        // found.
        Assert.True(sceneObject == null);
        Assert.NotNull(GameObject.Find("mypage_root"));
        foreach (string resident in new[] { "SystemIO", "SystemTask", "NetworkManager", "ButtonCallback" })
            Assert.NotNull(GameObject.Find(resident));
        // 300 more frames on the new scene must pass with nothing thrown.
        EngineLoop.Run(300);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ButtonMessageReachesTheLuaHandlerThroughButtonCallback()
    {
        BootSystemManager();
        KopiLuaController lua = new GameObject("lua").AddComponent<KopiLuaController>();
        // DoCode returns 0 on success. ButtonOnClick appends each name it receives and a
        // semicolon, and Clicks hands the log back.
        Assert.Equal(0, lua.DoCode("clicks = '' function ButtonOnClick(name) clicks = clicks .. name .. ';' end"
            + " function Clicks() return clicks end"));
        // The controller is registered with ButtonCallback before the button gets its message
        // component, and the button's name is what ButtonOnClick receives.
        KopiLuaControllerUtility.Instance.AddButtonCallback(lua);
        GameObject button = new GameObject("btn_ok");
        KopiLuaControllerUtility.Instance.AddComponentUIButtonMessageOnClick(button);

        // What NGUI's UICamera sends to a touched object.
        button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        // Call returns the Lua results as an array, and the first one is the clicks log.
        Assert.Equal("btn_ok;", lua.Call("Clicks")[0]);
    }
}
