using System;
using System.IO;
using LocalServer;
using UnityEngine;
using Xunit;

// The scenes of the components that stand apart from the game's flow, each built by the host's builder
// and run by the frame loop as `dotnet run --project host -- <scene>` runs it.
public class SceneTests : ConsoleTest
{
    static void Load(string scene)
    {
        Host.Scenes.Register();
        Application.LoadLevel(scene);
        EngineLoop.Step();
    }

    // A server of the test's own, serving what the host serves that scene.
    static GameServer Serve(string scene)
    {
        GameServer server = GameServer.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
        Host.Scenes.Serve(scene, server);
        return server;
    }

    bool Logged(string text) { return m_out.ToString().Contains(text); }

    static void Click(string name) { GameObject.Find(name).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }

    [Fact]
    public void TheBattleViewerSpawnsTheBossAndStartsTheBattle()
    {
        using GameServer server = Serve("viewbattle");
        Load("viewbattle");
        Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.IsSystemStart() && GameObject.Find("UI_loading(2D)") == null, 3000));
        Assert.NotNull(GameObject.Find("DebugInfo").GetComponent<DebugInfo>());
        EngineLoop.PressGuiButton("forest1");
        EngineLoop.Step();
        BattleManager bm = GameObject.Find("BattleManager").GetComponent<BattleManager>();
        Assert.True(EngineLoop.RunUntil(bm.IsPause, 600));
        CharaManager cm = GameObject.Find("CharaManager").GetComponent<CharaManager>();
        Assert.True(cm.IsBoss);
        Assert.NotNull(cm.getCharaSlot(CharaPosition.EnemyFront2).getObject().GetComponentInChildren<BossChara>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheModelViewerPlaysTheBossAnimationOfItsButton()
    {
        Load("viewer");
        BossChara boss = GameObject.Find("Boss/Model").GetComponent<BossChara>();
        EngineLoop.Run(2);
        EngineLoop.PressGuiButton("at01");
        EngineLoop.Step();
        Assert.Equal(BossAnmState.AT01, boss.anmState);
        EngineLoop.PressGuiButton("die");
        EngineLoop.Step();
        Assert.Equal(BossAnmState.DIE, boss.anmState);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Model mode, started on its own: once the system is up, `model_roll`, a 20 pixel drag to the left
    // turns the shown model by 10 degrees, two fingers spreading from 200 to 300 pixels move the camera
    // 0.5 back, `reset` restores both; `menu_roll`, a swipe to the left turns the menu to the next model.
    [Fact]
    public void TheModelViewerTurnsItsModelZoomsAndResets()
    {
        Load("viewermodels");
        Transform model = GameObject.Find("Panel/Menu/X_11_Layer").transform, camera = GameObject.Find("Camera").transform;
        Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.IsSystemStart() && GameObject.Find("UI_loading(2D)") == null, 3000));
        EngineLoop.PressGuiButton("model_roll");
        Fingers(new[] { new Vector2(300, 400) }, new[] { new Vector2(280, 400) }, new Vector2[0]);
        Assert.Equal(10f, model.rotation.eulerAngles.y, 3);
        Fingers(new[] { new Vector2(200, 400), new Vector2(400, 400) }, new[] { new Vector2(150, 400), new Vector2(450, 400) }, new Vector2[0]);
        Assert.Equal(-10.5f, camera.position.z, 3);
        EngineLoop.PressGuiButton("reset");
        EngineLoop.Step();
        Assert.Equal(0f, model.rotation.eulerAngles.y, 3);
        Assert.Equal(-10f, camera.position.z, 3);
        EngineLoop.PressGuiButton("menu_roll");
        Fingers(new[] { new Vector2(500, 400) }, new[] { new Vector2(360, 400) }, new Vector2[0]);
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Panel/Menu").GetComponent<UISwipeMenu>().pageX == 1, 300));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The user's fingers, a frame at each set of positions (none: lifted).
    static void Fingers(params Vector2[][] frames)
    {
        foreach (Vector2[] at in frames)
        {
            Input.SetTouches(at);
            EngineLoop.Step();
        }
    }

    // The id SDK's web view: Init, then each address loaded gives its page-start and page-finish lines.
    [Fact]
    public void TheBrowserPluginGetsThePageEventsOfEachAddress()
    {
        Host.Scenes.Addresses = new[] { "http://a.test/one", "http://a.test/two" };
        Load("browser");
        Assert.Contains("name = ZaltevikUnityBrowserPlugin\nOnPageStarted : http://a.test/one\nOnPageFinished : http://a.test/one\n"
            + "OnPageStarted : http://a.test/two\nOnPageFinished : http://a.test/two", m_out.ToString().Replace("\r", ""));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSocialTestBenchLogsInPostsAndLogsOut()
    {
        Load("snstest");
        Quaternion start = GameObject.Find("Cylinder").transform.rotation;
        foreach (string button in new[] { "Twitter Login", "Twitter Post Update", "Facebook Login", "Facebook Post Image", "Twitter Logout", "Twitter Is Logged In?" })
        {
            EngineLoop.PressGuiButton(button);
            EngineLoop.Run(3);
        }
        Assert.True(Logged("Rac twitterInitializedEvent"));
        Assert.True(Logged("username: player"));
        Assert.True(Logged("[Twitter] post: im an posted from Unity"));
        Assert.True(Logged("Rac requestDidFinishEvent"));
        Assert.True(Logged("[Facebook] post image (0 bytes): im an image posted from Android"));
        Assert.True(Logged("Is Logged In?: False"));
        Assert.NotEqual(start, GameObject.Find("Cylinder").transform.rotation);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TestEffAnimLoadsTheClipOnceTheStartDownloads()
    {
        using GameServer server = Serve("testeffanim");
        Load("testeffanim");
        Assert.True(EngineLoop.RunUntil(() => Logged("get AnimationClip"), 3000), m_out.ToString());
        Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "UIData/prefab/00/anim_DLgauge.assetbundle")));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheResourceBehaviourLoadsAndRunsItsScript()
    {
        Load("luaresource");
        KopiLuaController lua = GameObject.Find("LuaResource/lua_script").GetComponent<KopiLuaController>();
        Assert.True(EngineLoop.RunUntil(() => lua.GetLocalState(1) == 1, 3000));
        Assert.True(Logged("luaresource: the script ran, loading false"));
        Assert.True(Logged("luaresource: Main ran, loading false"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheLightProbeSceneRuns()
    {
        Load("lightprobes");
        EngineLoop.Run(10);
        Assert.NotNull(GameObject.Find("LightProbes").GetComponent<LightProbesPointParam>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Items 0 (Sword) and 1 (Shield) are equipped on start; random items until the Axe is in the
    // weapon slot; the weapon slot's click picks it up, the storage slot's click stores it.
    [Fact]
    public void TheInventoryExampleEquipsAttachesAndStoresItems()
    {
        Load("inventory");
        EngineLoop.Step();
        InvEquipment equipment = GameObject.Find("Character").GetComponent<InvEquipment>();
        Assert.Null(GameObject.Find("Character").GetComponent<EquipItems>());
        Assert.NotNull(GameObject.Find("Character/RightHand/Sword(Clone)"));
        Assert.NotNull(GameObject.Find("Character/LeftHand/Shield(Clone)"));

        for (int i = 0; i < 100 && equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name != "Axe"; i++)
            Click("Equip Random Item");
        EngineLoop.Step();
        Assert.NotNull(GameObject.Find("Character/RightHand/Axe(Clone)"));
        Assert.Null(GameObject.Find("Character/RightHand/Sword(Clone)"));

        Click("Weapon Slot");
        Click("Storage Slot");
        EngineLoop.Step();
        Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
        Assert.Null(GameObject.Find("Character/RightHand/Axe(Clone)"));
        Assert.Equal("Axe", GameObject.Find("Storage").GetComponent<UIItemStorage>().GetItem(0).baseItem.name);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
