using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LocalServer;
using UnityEngine;
using Xunit;

// The services scripts call (util, SystemManager), each group driven by a script of the test's own run as
// the scene's script on the started system, against the server stand-in; the test checks what came back.
public class ServiceTests : IDisposable
{
    // Every script starts with these: results go into R, read back by the test through Get; Finish keeps
    // the script alive so its controller can be asked; Login creates the account's player where needed.
    const string PRELUDE = @"
R = {}
done = false
function Get(k) return R[k] end
function Done() return done end
function Finish() done = true while true do WaitFrame(1) end end
function WaitRequests() while util:NetRequestExist() do WaitFrame(1) end end
function WaitLoads() while util:RequestLoadExist() do WaitFrame(1) end end
function Login()
    if util:GetNetResponseId() == 400 then
        util:NetReqPlayerCreate('Svc', '', 0) WaitRequests()
        util:NetworkRequestAuth() WaitRequests()
    end
    util:NetReqPlayerLogin() WaitRequests()
end
SM = luanet.SystemManager.Instance
";

    readonly string m_dir;
    readonly TextWriter m_oldOut = Console.Out, m_oldError = Console.Error;
    readonly StringWriter m_out = new StringWriter();

    public ServiceTests()
    {
        TestGame.Fresh();
        m_dir = TestGame.ResourcesFolder();
        Console.SetOut(m_out);
        Console.SetError(m_out);
    }

    public void Dispose()
    {
        Console.SetOut(m_oldOut);
        Console.SetError(m_oldError);
        TestGame.Fresh();
    }

    void Script(string name, string code) { TestGame.Write(m_dir, "Res/" + name + ".bytes", PRELUDE + code); }

    static KopiLuaController Lua(string name)
    {
        GameObject go = GameObject.Find("lua_" + name);
        return go == null ? null : go.GetComponent<KopiLuaController>();
    }

    // Starts the system on scene `scene` with the given script, then runs until the script has finished.
    KopiLuaController Run(string scene, string code)
    {
        Script(scene, code);
        TestGame.Start(scene);
        return WaitDone(scene);
    }

    KopiLuaController WaitDone(string name, int frames = 3000)
    {
        KopiLuaController lua = null;
        Assert.True(EngineLoop.RunUntil(() => (lua = Lua(name)) != null && true.Equals(lua.Call("Done")?[0]), frames), Tail());
        return lua;
    }

    string Tail() { string s = m_out.ToString().Replace("lua end:\n", ""); return s.Substring(Math.Max(0, s.Length - 2500)); }

    static object Get(KopiLuaController lua, string key) { return lua.Call("Get", key)[0]; }

    static void Click(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.NotNull(go);
        UICamera.currentTouch = new UICamera.MouseOrTouch { current = go };
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        UICamera.currentTouch = null;
    }

    const string DIALOG = "UI_System(2D)/Camera/Anchor/Panel/subWindow(Clone)";

    static string DialogText(string part) { return GameObject.Find(DIALOG + "/" + part).GetComponent<UISysLabel>().text; }

    // S1: a sub-script made with CreateLua runs a Lua file loaded by RequestLoadLua ("Lua/" is "Res/");
    // SetNextLuaName chains the next script when this one ends; a sub-scene loads additively;
    // ChangeScene fades, loads the level and the new director runs Res/<scene>; ApplicationQuit quits.
    [Fact]
    public void ScriptsChainAndScenesChange()
    {
        TestGame.Write(m_dir, "Res/svc_sub.bytes", "function Answer() return base + 2 end");
        Script("svc_next", @"
function Main()
    R.prev = SM:GetPrevScene()
    SM:ReqLoadScene('svc_extra', 'extra_root', false)
    while not SM:IsSceneLoadedAll() do WaitFrame(1) end
    SM:ChangeScene('svc_other')
end");
        Script("svc_other", @"
function Main()
    R.scene = UnityEngine.Application.loadedLevelName
    R.prev = SM:GetPrevScene()
    Finish()
end");
        EngineLoop.RegisterScene("svc_extra", () => new GameObject("extra_root"));
        Script("svc", @"
function Main()
    local sub = util:CreateLua('svc_sub_lua', nil)
    util:LuaAppendVariable(sub, 'base', 40)
    local id = util:RequestLoadLua('Lua/svc_sub')
    WaitLoads()
    util:LuaDoCode(sub, id)
    util:SetNextLuaName('svc_next')
end");
        TestGame.Start("svc");

        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("extra_root") != null, 600), Tail());
        Assert.Equal(42.0, GameObject.Find("svc_sub_lua").GetComponent<KopiLuaController>().Call("Answer")[0]);
        Assert.NotNull(Lua("svc_next"));
        Assert.Null(Lua("svc"));
        KopiLuaController other = WaitDone("svc_other");
        Assert.Equal("svc_other", Get(other, "scene"));
        Assert.Equal("svc", Get(other, "prev"));
        Assert.Null(GameObject.Find("extra_root"));
        SystemManager.Instance.ForceTitleScene();
        Assert.True(EngineLoop.RunUntil(() => Lua("title") != null, 600));

        KopiLuaControllerUtility.Instance.ApplicationQuit();
        Assert.True(EngineLoop.QuitRequested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // S2: the loads util makes are recorded on the running script and released with it (LoadTexture's is the
    // caller's own); prefabs come from Resources, bundles from the server's download folder, and missing art
    // is a placeholder.
    [Fact]
    public void LoadsBelongToTheScriptAndComeBackInstantiated()
    {
        TestGame.Write(m_dir, "Svc/panel.prefab", ".: UISprite\nFrame/Label: UISysLabel\n");
        TestGame.Server.Files["Svc/bundle.assetbundle"] = "# prefab\n.: UISprite\n";
        KopiLuaController lua = Run("svc", @"
function Main()
    R.prefab = util:RequestLoadPrefab('Svc/panel')
    R.bundle = util:RequestLoadAssetbundle('Svc/bundle')
    R.clip = util:RequestLoadAnimationClip('Svc/anim')
    R.tex = util:LoadTexture('2DChara/img_s/s101')
    local chara = util:AddComponentChara2D(util:CreateGameObject('svc_chara', nil))
    util:LoadRequestChara2DResourcePath('101', chara.gameObject, 0)
    WaitLoads()
    R.panel = util:InstantiatePrefab(R.prefab)
    R.label = util:InstantiatePrefabChild(R.prefab, 'Frame/Label')
    R.anim = util:GetAnimationClip(R.clip)
    util:ReleaseLoadData(R.clip)
    Finish()
end");
        SystemIO io = SystemManager.Instance.GetIO();
        GameObject panel = (GameObject)Get(lua, "panel");
        Assert.NotNull(panel.GetComponent<UISprite>());
        Assert.NotNull(panel.transform.Find("Frame/Label").GetComponent<UISysLabel>());
        Assert.NotNull(((GameObject)Get(lua, "label")).GetComponent<UISysLabel>());
        Assert.NotNull(Get(lua, "anim"));
        Assert.IsType<GameObject>(io.GetPrefab((SystemIO.UniqueID)Get(lua, "bundle")));
        Assert.NotNull(GameObject.Find("svc_chara").GetComponent<Chara2D>().texture.mainTexture);
        Assert.Equal(SystemIO.ERequestPhase.NOT_REGIST, io.GetRequestPhase((SystemIO.UniqueID)Get(lua, "clip")));

        SystemIO.UniqueID prefab = (SystemIO.UniqueID)Get(lua, "prefab"), bundle = (SystemIO.UniqueID)Get(lua, "bundle"), tex = (SystemIO.UniqueID)Get(lua, "tex");
        lua.Destroy();
        Assert.Equal(SystemIO.ERequestPhase.NOT_REGIST, io.GetRequestPhase(prefab));
        Assert.Equal(SystemIO.ERequestPhase.NOT_REGIST, io.GetRequestPhase(bundle));
        Assert.Equal(SystemIO.ERequestPhase.OPEN, io.GetRequestPhase(tex));
    }

    // S4/S5: what util writes on widgets reads back; a click on an object with UIButtonMessage reaches the
    // script's ButtonOn* handlers through ButtonCallback, Escape its BackButton; typing into a UISysInput
    // changes its text and Enter submits it to the menu's script (inputBoxOnSubmit).
    [Fact]
    public void WidgetsKeepWhatUtilWritesAndInputReachesTheScript()
    {
        TestGame.Write(m_dir, "Svc/friend_menu.prefab", ".: MyPageFriendMenu\nbox: UISysLabel\n");
        KopiLuaController lua = Run("friend", @"
events = ''
function ButtonOnClick(name) events = events .. 'click:' .. name .. ';' end
function ButtonOnPress(name) events = events .. 'press:' .. name .. ';' end
function ButtonOnRelease(name) events = events .. 'release:' .. name .. ';' end
function ButtonOnDoubleClick(name) events = events .. 'double:' .. name .. ';' end
function BackButton() events = events .. 'back;' end
function inputBoxOnSubmit(text) events = events .. 'submit:' .. text .. ';' end
function Events() return events end
function Main()
    local button = util:CreateGameObjectToPanel('svc_button')
    util:AddComponentUISysLabelText(button, 'Start', 5)
    util:SetComponentUISysLabelText(button, 'Go', 7)
    util:SetComponentUIWidgetColor(button, 1, 0.5, 0, 1)
    util:SetGameObjectPosition(button, 10, 20, 0)
    local sprite = util:CreateGameObject('svc_sprite', button)
    util:AddComponentUISlicedSprite(sprite, nil, 'btn_off', 2)
    util:SetComponentUISlicedSprite(sprite, nil, 'btn_on', 3)
    util:AddComponentBoxCollider(button, 0, 0, 100, 40)
    util:AddComponentUIButtonMessageOnClick(button)
    util:AddComponentUIButtonMessageOnPress(button)
    util:AddComponentUIButtonMessageOnRelease(button)
    util:AddButtonCallback(luaController)
    util:AddComponentTweenColor(button, util:GetColor(0, 0, 0, 1), util:GetColor(1, 1, 1, 1))
    util:SetComponentTweener(button, 0, 0, 0.2)
    local menuLoad = util:RequestLoadPrefab('Svc/friend_menu')
    WaitLoads()
    local menu = util:GetComponentMyPageFriendMenu(util:InstantiatePrefab(menuLoad))
    local input = util:AddComponentUISysInput(menu.gameObject, util:FindGameObjectChild(menu.gameObject, 'box'), 8)
    menu:SetSysInputOnSubmit(input)
    util:SetComponentUISysInputText(menu.gameObject, 'ab')
    R.color = util:GetComponentUIWidgetColor(button).g
    R.text = util:GetComponentUISysLabelText(button)
    R.pos = util:GetGameObjectPosition(button).y
    R.tweening = util:IsFinishTween(button)
    WaitFrame(10)
    R.tweened = util:IsFinishTween(button)
    R.sprite = util:GetComponentUISlicedSprite(util:FindGameObjectChild(button, 'svc_sprite')).spriteName
    util:SetActiveObject(util:FindGameObjectChild(button, 'svc_sprite'), false)
    Finish()
end");
        GameObject button = GameObject.Find("UI_Main(2D)/Camera/Anchor/Panel/svc_button");
        Assert.Equal(new object[] { "Go", 0.5, 20.0, false, true, "btn_on" },
            new[] { "text", "color", "pos", "tweening", "tweened", "sprite" }.Select(k => Get(lua, k)).ToArray());
        Assert.Equal(7, button.GetComponent<UISysLabel>().depth);
        Assert.False(button.transform.Find("svc_sprite").gameObject.activeSelf);

        Click("UI_Main(2D)/Camera/Anchor/Panel/svc_button");
        KopiLuaControllerUtility.Instance.SendButtonMessageDoubleClick("svc_button");
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.Step();
        Input.SetKey(KeyCode.Escape, false);
        GameObject box = GameObject.Find("friend_menu(Clone)");
        box.SendMessage("OnInput", "c\bxyz\n", SendMessageOptions.DontRequireReceiver);
        Assert.Equal("press:svc_button;release:svc_button;click:svc_button;double:svc_button;back;submit:abxyz;", lua.Call("Events")[0]);
        Assert.Equal("abxyz", box.transform.Find("box").GetComponent<UISysLabel>().text);
    }

    // S6: BGM, SE and looping SE load through SystemIO from the download folder and play on AudioSources;
    // stopping stops them; muted (the options, saved) nothing plays and nothing is even loaded.
    [Fact]
    public void SoundPlaysLoadedClipsAndLoadsNothingWhileMuted()
    {
        foreach (string clip in new[] { "BGM/bgm01", "BGM/jingle01", "SE/se01" })
            TestGame.Server.Files["Sound/" + clip + ".assetbundle"] = "# AudioClip\n";
        KopiLuaController lua = Run("svc", @"
function Main()
    util:SetTitleOptionData(false, false)
    util:SoundLoadBGM('bgm01') util:SoundLoadBGM('jingle01') util:SoundLoadSE('se01')
    WaitLoads()
    util:SoundPlayBGM('bgm01')
    util:SoundPlayJingle('jingle01')
    util:SoundPlaySE('se01')
    util:SoundPlayLoopSE('se01')
    WaitFrame(1)
    R.bgm = util:SoundIsPlayingBGM()
    R.loop = luanet.UnityEngine.GameObject.Find('LOOPSE'):GetComponent('AudioSource').isPlaying
    util:SoundStopBGM() util:SoundStopJingle() util:SoundStopLoopSE('se01')
    WaitFrame(2)
    R.stopped = not util:SoundIsPlayingBGM() and luanet.UnityEngine.GameObject.Find('LOOPSE') == nil
    util:SetTitleOptionData(true, true)
    util:SoundLoadBGM('bgm02') util:SoundLoadSE('se02')
    R.loading = util:RequestLoadExist()
    Finish()
end");
        Assert.Equal(new object[] { true, true, true, false }, new[] { "bgm", "loop", "stopped", "loading" }.Select(k => Get(lua, k)).ToArray());
        Assert.Equal(SystemIO.ERequestPhase.NOT_REGIST, SystemManager.Instance.GetIO().GetRequestPhase(SystemManager.Instance.GetIO().GetUid("Sound/BGM/bgm02")));
        Assert.True(Common.GlobalWork.userData.m_option.m_bgmMute);
        EngineLoop.Step();
        Assert.Equal(0f, GameObject.Find("BGM").GetComponent<AudioSource>().volume);
    }

    // S7: a fade out runs to its end and a fade in clears it; the loading screen shows the tips tables
    // (Message/tips_title, tips_content) line by line, the next tip after the display time.
    [Fact]
    public void FadesCompleteAndLoadingScreenShowsTips()
    {
        KopiLuaController lua = Run("svc", @"
function Main()
    SM:FadeOut(0, 0.2)
    R.fading = SM:IsFade(0)
    while SM:IsFade(0) do WaitFrame(1) end
    R.dark = not SM:IsCompleteFadeIn(0)
    SM:FadeIn(0, 0.2)
    while SM:IsFade(0) do WaitFrame(1) end
    R.clear = SM:IsCompleteFadeIn(0)
    SM:MessageLoad(18) SM:MessageLoad(19)
    WaitLoads()
    SM:MessageSet(18) SM:MessageSet(19)
    SM:NowLoadingSetTipsMessage()
    SM:NowLoadingReq()
    SM:NowLoadingSetTips(0, 0.5)
    WaitFrame(3)
    Finish()
end");
        Assert.Equal(new object[] { true, true, true }, new[] { "fading", "dark", "clear" }.Select(k => Get(lua, k)).ToArray());
        const string TIPS = "UI_loading(2D)/Camera/Anchor/Panel/all_loading/loading_long/";
        Assert.True(SystemManager.Instance.IsBusyNowLoading() || GameObject.Find(TIPS + "loading_font_01") != null);
        Assert.Equal("Stamina", GameObject.Find(TIPS + "loading_font_01").GetComponent<UISysLabel>().text);
        Assert.Equal("Exploring a labyrinth uses stamina.\nStamina comes back over time.", GameObject.Find(TIPS + "loading_font_02").GetComponent<UISysLabel>().text);
        EngineLoop.Run(20);
        Assert.Equal("Battle points", GameObject.Find(TIPS + "loading_font_01").GetComponent<UISysLabel>().text);
        Assert.Equal(16, SystemManager.Instance.GetMessageData(18).GetStringCount());
    }

    // S8: a message table loads by id from its path (Message/<name>/<name>_msg), one string per line with
    // "#n" a line break; a line past the end, an unset or a deleted table read as ""; the system message is
    // always there, and the game's own tables (title) hold a line at each label's number.
    [Fact]
    public void MessageTablesLoadByIdWithLineBreaksAndMissingLines()
    {
        TestGame.Write(m_dir, "Message/option/option_msg.txt", "Options\nSound#nand music\n");
        KopiLuaController lua = Run("svc", @"
function Main()
    R.before = SM:GetMessage(12, 0)
    SM:MessageLoad(12) SM:MessageLoad(1)
    WaitLoads()
    SM:MessageSet(12) SM:MessageSet(1)
    R.shipped = SM:GetTitleMessageNo(" + (int)titleMessage.ELabels.CREATE_03 + @")
    R.title = SM:GetOptionMessageNo(0)
    R.lines = SM:GetMessage(12, 1)
    R.past = SM:GetMessage(12, 40)
    R.count = SM:GetMessageData(12):GetStringCount()
    R.format = util:FormatString(SM:GetSystemMessageNo(136), '2', '6')
    SM:MessageDelete(12)
    SM:MessageRelease(12)
    R.deleted = SM:GetMessage(12, 0)
    R.yes = SM:GetSystemMessageNo(0)
    Finish()
end");
        Assert.Equal(new object[] { "", "Options", "Sound\nand music", "", 3.0, "", "Yes", "CREATE_03" },
            new[] { "before", "title", "lines", "past", "count", "deleted", "yes", "shipped" }.Select(k => Get(lua, k)).ToArray());
        Assert.Contains("2", (string)Get(lua, "format"));
        Assert.Contains("6", (string)Get(lua, "format"));
    }

    // S9 and SystemTask's error dialogs, from the server's answers: maintenance (its text from the server,
    // one OK button that ends the game), an update required at the handshake (the store address opened), and
    // a communication error while starting, retried by YES (the right button) until the start goes through.
    [Fact]
    public void ServerErrorsOpenDialogsThatAnswerClicks()
    {
        TestGame.Server.FailNext["AUTH_RESOURCE"] = (301, "");
        Script("svc", @"
function Main()
    Login()
    local req = util:NetCreateReqest()
    util:NetRequestPlayerData(req)
    WaitRequests()
end");
        Host.Scenes.Register();
        Application.LoadLevel("svc");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(DIALOG + "/button_R") != null, 600), Tail());
        Assert.Equal(new[] { "Communication Error", "Could not connect to the network.\nCheck your connection and try again." },
            new[] { DialogText("title"), DialogText("content") });
        Assert.False(SystemManager.Instance.IsSystemStart());
        Assert.Equal("OK", DialogText("button_R/button_txt"));
        Click(DIALOG + "/button_R");
        Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.IsSystemStart(), 600), Tail());
        Assert.Null(GameObject.Find(DIALOG));
        // The failed call alone is sent again, and the dialog does not come back.
        Assert.Equal(2, m_out.ToString().Split('\n').Count(l => l.EndsWith("URL:" + GameServer.PlatformUrl + "/AUTH_RESOURCE")));

        TestGame.Server.FailNext["ACCESS"] = (104, "{\"message\":\"Back at noon\"}");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(DIALOG + "/button_C") != null, 600), Tail());
        Assert.Equal(new[] { "Maintenance", "Back at noon" }, new[] { DialogText("title"), DialogText("content") });
        Assert.False(EngineLoop.QuitRequested);
        Click(DIALOG + "/button_C");
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 300));

        TestGame.Fresh();
        TestGame.Server.FailNext["auth/init"] = (103, "{\"message\":\"http://store.example/app\"}");
        Host.Scenes.Register();
        Application.LoadLevel("svc");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(DIALOG + "/button_C") != null, 600), Tail());
        Assert.Equal(SystemManager.Instance.GetSystemMessageNo(74), DialogText("content"));
        Click(DIALOG + "/button_C");
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 300));
        Assert.Contains("OpenURL: http://store.example/app", m_out.ToString());
    }

    // The ACCESS calls sent, each as the batch (JSON) the client logged before it.
    List<string> AccessCalls()
    {
        string[] lines = m_out.ToString().Split('\n');
        return Enumerable.Range(1, lines.Length - 1).Where(i => lines[i].EndsWith("URL:" + GameServer.PlatformUrl + "/ACCESS")).Select(i => lines[i - 1].Replace("\\", "")).ToList();
    }

    // S3 and the rules under it: tables asked for in one frame share one ACCESS call; answers are cached
    // (10 minutes) so asking again sends nothing; a general request (any URL key) changes the server's
    // state, and the next ACCESS answer's @rmc drops exactly the cached answers that went stale.
    [Fact]
    public void AccessBatchesCachesAndDropsWhatTheServerNamesStale()
    {
        KopiLuaController lua = Run("svc", @"
function Ask(tag)
    local req = util:NetCreateReqest()
    R.shared = req == util:NetCreateReqest()
    local p = util:NetRequestPlayerData(req)
    local m = util:NetRequestALLPlayerCharaData(req)
    local t = util:NetTableBegin(req, 'SummonMonsters')
    util:NetTableSetArg(req, t, 'player_id', util:GetPlayerId())
    util:NetTableGetRequest(req, t, 'leader')
    util:NetTableEnd(req, t)
    WaitRequests()
    util:NetResultPlayerData(req, p)
    util:NetResultALLPlayerCharaData(req, m)
    R[tag] = util:GetPlayerData().gold .. '/' .. util:GetPlayerCharaCount() .. '/' .. util:NetResultLeaderFriendCharaData(req, t).name
end
function Main()
    Login()
    Ask('first')
    Ask('cached')
    local presents = util:CreateNetworkRequestGeneral('PRESENT_BOX_RECEIVE', util:CreateJsonTable())
    WaitRequests()
    util:SetPlayerCharaList(presents:GetResult(), 'monsters_list')
    R.received = util:GetPlayerCharaCount()
    Ask('stale')
    local req = util:NetCreateReqest()
    local rewards = util:NetRequestAllTutorialRewardData(req)
    WaitRequests()
    util:NetResultAllTutorialRewardData(req, rewards)
    R.rewards = util:GetTutorialRewardListCount()
    Ask('fresh')
    Finish()
end");
        string[] first = ((string)Get(lua, "first")).Split('/');
        Assert.Equal(true, Get(lua, "shared"));
        Assert.Equal("1", first[1]);
        Assert.Equal(Get(lua, "first"), Get(lua, "cached"));
        Assert.Equal(2.0, Get(lua, "received"));
        Assert.Equal(Get(lua, "first"), Get(lua, "stale"));
        Assert.Equal((int.Parse(first[0]) + 500) + "/2/" + first[2], Get(lua, "fresh"));

        List<string> calls = AccessCalls();
        Assert.Equal(3, calls.Count);
        Assert.Contains("PlayerData", calls[0]);
        Assert.Contains("leader", calls[0]);
        Assert.Contains("TutorialRewards", calls[1]);
        Assert.Contains("PlayerData", calls[2]);
        Assert.Contains("\"all\"", calls[2]);
        Assert.DoesNotContain("leader", calls[2]);
        Assert.Equal(2.0, Get(lua, "rewards"));

        Assert.Equal(TimeSpan.FromMinutes(10), NetworkParamCache.DEFAULT_LIFE_TIME);
        NetworkParamCache cache = new NetworkParamCache();
        cache.SetCache("PlayerData", null, "all", 1, TimeSpan.FromMilliseconds(1));
        System.Threading.Thread.Sleep(20);
        Assert.False(cache.IsCache("PlayerData", null, "all"));
    }

    // Home info, the player's data and monsters, a skill, the common skills, the party's
    // combos and the species and tribe names from the handshake.
    [Fact]
    public void HomePlayerMonstersSkillsAndCombosComeBack()
    {
        KopiLuaController lua = Run("svc", @"
function Main()
    Login()
    local home = util:NetReqPlayerHomeInfo()
    local req = util:NetCreateReqest()
    local p = util:NetRequestPlayerData(req)
    local m = util:NetRequestALLPlayerCharaData(req)
    local c = util:NetRequestCommonSkillData(req)
    WaitRequests()
    util:NetResultPlayerData(req, p)
    util:NetResultALLPlayerCharaData(req, m)
    util:NetResultCommonSkillData(req, c)
    req = util:NetCreateReqest()
    local s = util:NetRequestSkillData(req, 1)
    WaitRequests()
    util:AddSkillData(util:NetResultSkillData(req, s))
    R.home = home:GetResult()
    R.skill = util:NetResultSkillData(req, util:NetRequestSkillData(req, 1)).name
    R.names = util:GetSpeciesName(1) .. '/' .. util:GetTribeName(2) .. '/' .. util:GetSpeciesName(99)
    local party = util:GetPartyIdList()
    local combos = util:NetCreateReqest()
    local cid = util:NetRequestComboData(combos, party)
    WaitRequests()
    util:NetResultComboData(combos, cid, party)
    R.combos = util:GetComboDataListCount()
    Finish()
end");
        JsonTable home = (JsonTable)Get(lua, "home");
        Assert.Equal(Common.GlobalWork.playerData.nickname, home.GetObject<PlayerData>("player").nickname);
        Assert.Equal("Svc", Common.GlobalWork.playerData.nickname);
        Assert.Single(Common.GlobalWork.playerCharaList);
        Assert.Equal("Fire Breath Lv{0}", Get(lua, "skill"));
        Assert.Equal("Dragon/Water/???", Get(lua, "names"));
        Assert.NotNull(Common.GlobalWork.GetSkillFromID(1));
        Assert.Equal(0.0, Get(lua, "combos"));
    }

    // A summon pays gold and replaces the monster list; the present's potions show in
    // the item list and one is used (the item's name comes back while some are left); status points the
    // player does not have are refused by the server (ERROR_COST_SHOTAGE) and nothing changes.
    [Fact]
    public void SummonItemsAndStatusPointsGoThroughTheServer()
    {
        KopiLuaController lua = Run("svc", @"
function Main()
    Login()
    local summon = util:NetRequestSummon('normal', 1)
    WaitRequests()
    R.summoned = summon:GetResult().Count
    R.monsters = util:GetPlayerCharaCount()
    util:CreateNetworkRequestGeneral('PRESENT_BOX_RECEIVE', util:CreateJsonTable())
    local items = util:NetRequestHavingItemDataList()
    WaitRequests()
    util:NetResultHavingItemDataList(items:GetResult())
    R.potions = util:GetHavingItemData('1').havingCount
    local use = util:NetRequestUseItem('1')
    WaitRequests()
    R.used = use:GetReplaceItemName()
    local points = util:NetRequestDistributeStatusPoint(1, 0)
    WaitRequests()
    R.refused = util:GetNetResponseId()
    R.result = points:GetResult()
    local req = util:NetCreateReqest()
    local p = util:NetRequestPlayerData(req)
    WaitRequests()
    util:NetResultPlayerData(req, p)
    R.gold = util:GetPlayerData().gold
    R.powerMax = util:GetPlayerData().powerMax
    Finish()
end");
        Assert.Equal(new object[] { 1.0, 2.0, 3.0, "Stamina Potion", 403.0, null, 10.0 },
            new[] { "summoned", "monsters", "potions", "used", "refused", "result", "powerMax" }.Select(k => Get(lua, k)).ToArray());
        Assert.Equal(1100 - 100 + 500, (double)Get(lua, "gold"));
    }

    // The player's own board: a message written, read back with its writer, then deleted.
    [Fact]
    public void BoardMessagesAreWrittenReadAndDeleted()
    {
        KopiLuaController lua = Run("svc", @"
function Read()
    local read = util:NetRequestGetBbsMessage(util:GetPlayerId(), 0, 10)
    WaitRequests()
    return read
end
function Main()
    Login()
    util:NetRequestWriteBbsMessage(util:GetPlayerId(), 'Hello board')
    WaitRequests()
    local read = Read()
    R.count = read:GetResultMessageCount()
    local message = read:GetResultMessageList()[0]
    R.text = message.writer_nickname .. ': ' .. message.body
    util:NetRequestDeleteBbsMessage(util:GetPlayerId(), tostring(message.seq_id))
    WaitRequests()
    R.after = Read():GetResultMessageCount()
    Finish()
end");
        Assert.Equal(new object[] { 1.0, "Svc: Hello board", 0.0 }, new[] { "count", "text", "after" }.Select(k => Get(lua, k)).ToArray());
    }

    // Searchers and places (one world, all worlds), a search decided, its status, its result.
    [Fact]
    public void SearchIsDecidedFollowedAndCollected()
    {
        KopiLuaController lua = Run("svc", @"
function Main()
    Login()
    local searchers = util:NetworkRequestGetSearcherList()
    local places = util:NetworkRequestGetSearchPlace(1)
    local all = util:NetworkRequestGetSearchPlaceAll()
    WaitRequests()
    local searcher = searchers:GetResult().searcher[0]
    local place = places:GetResult().search_place[0]
    R.choice = searcher.name .. ' to ' .. place.name
    R.worlds = all:GetResult().search_world.Count
    util:NetworkRequestSearchDecision(searcher.searcher_id, place.place_id)
    local status = util:NetworkRequestGetSearchStatus()
    WaitRequests()
    R.searching = status:GetResult().is_searching
    local result = util:NetworkRequestSearchResult()
    WaitRequests()
    R.gold = result:GetResult():GetInt('gold')
    local after = util:NetworkRequestGetSearchStatus()
    WaitRequests()
    R.done = not after:GetResult().is_searching
    Finish()
end");
        Assert.Equal(new object[] { "Scout to Green Woods", 1.0, true, 1000.0, true },
            new[] { "choice", "worlds", "searching", "gold", "done" }.Select(k => Get(lua, k)).ToArray());
    }

    // The information list; the server's options read, set and read again; the user
    // options saved encrypted in PlayerPrefs and loaded back; tutorial flags read, set and the rewards.
    [Fact]
    public void InformationOptionsAndTutorialFlags()
    {
        KopiLuaController lua = Run("svc", @"
function Main()
    Login()
    util:NetRequestInformationData()
    local before = util:NetRequestGetOption()
    WaitRequests()
    R.info = util:GetInformationDataListCount() .. ' ' .. util:GetInformationData(0).title
    R.push = before:GetResult().is_notification
    util:NetRequestSetOption(2, 1, 0)
    local after = util:NetRequestGetOption()
    WaitRequests()
    R.options = tostring(after:GetResult().is_notification) .. tostring(after:GetResult().is_twitter) .. tostring(after:GetResult().is_facebook)
    util:NetworkRequestSetTutorialFlag('home', 1)
    local flag = util:NetworkRequestGetTutorialFlag('home')
    local flags = util:NetworkRequestGetTutorialFlagAll()
    WaitRequests()
    util:NetworkRequestSetTutorialFlagAll(flags)
    R.flag = flag:GetResult()
    R.home = util:GetTutorialData().home
    util:GetTitleOptionData().m_vibEnable = true
    util:SetTitleOptionData(true, false)
    Finish()
end");
        Assert.Equal(new object[] { "2 Welcome", true, "falsetruefalse", 1.0, 1.0 },
            new[] { "info", "push", "options", "flag", "home" }.Select(k => Get(lua, k)).ToArray());

        string saved = PlayerPrefs.GetString(Common.GlobalSave.USER_DATA_KEY, "");
        Assert.NotEqual("", saved);
        Assert.DoesNotContain("m_bgmMute", saved);
        Common.GlobalWork.InitUserData();
        Assert.False(Common.GlobalWork.userData.m_option.m_bgmMute);
        KopiLuaControllerUtility.Instance.LoadUserData();
        OptionData options = KopiLuaControllerUtility.Instance.GetTitleOptionData();
        Assert.True(options.m_bgmMute && options.m_vibEnable);
        Assert.False(options.m_seMute);
    }

    // S11: time conversions, random ranges, the server's state and flags, CommonID parts, the clipboard.
    [Fact]
    public void UtilitiesConvertTimeIdsAndRanges()
    {
        KopiLuaController lua = Run("svc", @"
function Main()
    local t = util:ConvUnixTimeToDateTime(86400 * 365)
    R.date = util:DateTimeTryToString(t, 'yyyy-MM-dd')
    R.range = util:CheckRangeTime(t, t, t) and not util:CheckRangeTime(util:GetNowDateTime(), t, t)
    R.now = math.abs(util:GetNowTimeToUnixTime() - os.time()) < 5
    local ok = true
    for i = 1, 50 do local v = util:GetRandomRange(3, 6) ok = ok and v >= 3 and v < 6 end
    R.random = ok and not util:percent(0) and util:percent(100)
    R.state = util:GetServerState(2)
    util:SetServerFlags(1, true)
    R.flag = util:GetServerFlags(1) and not util:GetServerFlags(2)
    local id = util:ConvertCommonId('216172782113783809')
    R.kind = util:GetIdKind(id)
    util:CopyClipboard('1004')
    Finish()
end");
        Assert.Equal(new object[] { "1971-01-01", true, true, true, 100.0, true, 3.0 },
            new[] { "date", "range", "now", "random", "state", "flag", "kind" }.Select(k => Get(lua, k)).ToArray());
        Assert.Equal("1004", AndroidBinding.Clipboard);
    }
}
