using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The menus as a scene script drives them: a scene of the test's own whose script logs in, loads a
// prefab of its own holding the menu, calls the menu and waits on the server stand-in; the menu calls
// back into the script's controller by name.
public class MenuTests : IDisposable
{
	/// <summary>
	/// Restored in Dispose. m_errors collects the scripts' error output, which becomes the message
	/// when Scene or Continue times out.
	/// </summary>
	readonly TextWriter m_oldError = Console.Error;
	readonly StringWriter m_errors = new StringWriter();
	/// <summary>
	/// A set, because several FriendScene calls use the same device folder and each folder is
	/// deleted once.
	/// </summary>
	readonly HashSet<string> m_saveDirs = new HashSet<string>();

	public MenuTests() { Console.SetError(m_errors); }

	public void Dispose()
	{
		Console.SetError(m_oldError);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
		// Clears any touch left set, so the next test starts with no finger down.
		Input.SetTouch(null);
		foreach (string dir in m_saveDirs) if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// Shared by every scene script: Main runs the script's Test, then `done` is set and the scene stays up.
	const string PRELUDE = @"
function Wait() while util:NetRequestExist() do WaitFrame(1) end end
function Get(name) return _G[name] end
function Unpack(name) return table.unpack(_G[name]) end
function Set(name, value) _G[name] = value end
-- Waits until the test (the user's hand) has set the global name.
function WaitFor(name) ready = true while not _G[name] do WaitFrame(1) end end
function Count(name) _G[name] = (_G[name] or 0) + 1 end
function StartSwipe() Count('swipeStarts') end
function EndSwipe() Count('swipeEnds') end
-- The child `name` of obj as a swipe list over the whole screen.
function SwipeList(obj, name)
	local list = util:GetComponentUISwipeMenu(util:FindGameObjectChild(obj, name))
	list.areaWidth, list.areaHeight = 4000, 4000
end
function LoadPrefab(path)
	local id = util:RequestLoadPrefab(path)
	while util:RequestLoadExist() do WaitFrame(1) end
	return util:InstantiatePrefab(id)
end
-- Reads the player's data and monsters afresh into GlobalWork.
function ReadPlayer()
	util:NetClearCache()
	local req = util:NetCreateReqest()
	local player, monsters = util:NetRequestPlayerData(req), util:NetRequestALLPlayerCharaData(req)
	Wait()
	util:NetResultPlayerData(req, player)
	util:NetResultALLPlayerCharaData(req, monsters)
	return util:GetPlayerData()
end
function Main()
	if util:GetNetResponseId() == 400 then
		util:NetReqPlayerCreate('Tester', '', 0) Wait()
		util:NetworkRequestAuth() Wait()
	end
	util:NetReqPlayerLogin() Wait()
	Test()
	done = true
	while true do WaitFrame(1) end
end
";

	// Starts the scene `scene` with its script (Res/<scene>, controller lua_<scene>) and its files (name
	// and text: a prefab Menu/<name>, or a path such as Res/x.bytes) until the script is done or waits
	// for the user (WaitFor); returns its controller.
	KopiLuaController Scene(string scene, string script, params string[] files)
	{
		// Fresh first, so each call starts from a new game. That is what lets FriendScene run the
		// friend script as several players within one test.
		TestGame.Fresh();
		string dir = TestGame.ResourcesFolder();
		TestGame.Write(dir, "Res/" + scene + ".bytes", PRELUDE + script);
		// Files come in pairs of name and text. A name holding a slash is used as a path as it is;
		// any other name becomes a prefab, so "friendMenu" is written as Menu/friendMenu.prefab.
		for (int i = 0; i < files.Length; i += 2)
			TestGame.Write(dir, files[i].Contains('/') ? files[i] : "Menu/" + files[i] + ".prefab", files[i + 1]);
		TestGame.Start(scene);
		KopiLuaController lua = null;
		bool done = EngineLoop.RunUntil(() => {
			// The controller is looked up by name each frame until it exists and is then kept.
			// Using `is true` treats nil and false alike.
			lua = lua ?? GameObject.Find("lua_" + scene)?.GetComponent<KopiLuaController>();
			return lua != null && (Get(lua, "done") is true || Get(lua, "ready") is true);
		}, 5000);
		// The wait allows up to 5000 frames; on a timeout the captured error output is the failure
		// message.
		Assert.True(done, m_errors.ToString());
		Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		return lua;
	}

	/// <summary>
	/// Reads a global through the prelude's Get and returns its first result, or null. Lua numbers
	/// come back as double, which is why the asserts compare with values such as 3.0.
	/// </summary>
	static object Get(KopiLuaController lua, string name) { return lua.Call("Get", name)?[0]; }

	// The user's go-ahead for a script in WaitFor(name); runs until it waits again or is done.
	void Continue(KopiLuaController lua, string name)
	{
		// ready is cleared before the name is set; otherwise the wait below would stop at once on
		// the ready left from the earlier WaitFor.
		lua.Call("Set", "ready", false);
		lua.Call("Set", name, true);
		// Runs until the script reaches its next WaitFor, which sets ready again, or finishes.
		Assert.True(EngineLoop.RunUntil(() => Get(lua, "ready") is true || Get(lua, "done") is true, 3000), m_errors.ToString());
		Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
	}

	// The user's finger across a swipe list: down, moved 200 pixels to the left, lifted.
	static void Swipe()
	{
		// Five frames: the finger down at x 320, moved to 120 and held there for a frame, then two
		// frames with no touch, the first of which is the lift. y stays at 480, inside the 4000 by
		// 4000 area that SwipeList sets.
		foreach (Vector2? at in new Vector2?[] { new Vector2(320, 480), new Vector2(120, 480), new Vector2(120, 480), null, null })
		{
			// Each touch state is set just before one step, so the list sees it on that frame.
			Input.SetTouch(at);
			EngineLoop.Step();
		}
	}

	// The user's finger through NGUI: a press on the icon held for frames (40: past its drag start
	// time), a drag over the target (null: off every slot), the release there.
	static void Drag(string icon, string target, int frames = 40)
	{
		GameObject from = GameObject.Find(icon), to = target == null ? null : GameObject.Find(target);
		EngineLoop.Step();   // the screen is up (the icons have started) before the finger comes
		// Set by hand because no UICamera sends the events here. current is the object under the
		// finger: the icon at the press, then the target during the drag.
		UICamera.currentTouch = new UICamera.MouseOrTouch { current = from };
		from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		// Holds the press for the given frames; a hold of 2 frames ends before the drag start
		// time, so no drag begins.
		EngineLoop.Run(frames);
		UICamera.currentTouch.current = to;
		from.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		// With no target no OnDrop is sent, so the drag ends over nothing.
		if (to != null) to.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
		from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		// One more frame lets the menu act on the release.
		EngineLoop.Step();
	}

	[Fact]
	public void FriendMenuSearchesRequestsPagesAndCancels()
	{
		KopiLuaController lua = Scene("friend", @"
function NetReqRequestFriendPluralityResultCallback(count, states) requested = count; firstState = states[0].searchResult end
function StartNetReqCanRequestFriendCallback() Count('checks') end
function Test()
	local menu = util:GetComponentMyPageFriendMenu(LoadPrefab('Menu/friendMenu'))
	menu:NetReqAutoSearchFriend(3) Wait() menu:NetEndAutoSearchFriend()
	found = menu:GetFriendArrayCount()
	menu.gameObject:SendMessage('NetReqCheckCanRequestFriend', menu:GetFriendArrayFriendId(2), 1) Wait()
	canRequest = menu:NetEndCheckCanRequestFriend()
	checkedName = menu:GetResultCanRequestFriendName() == menu:GetFriendName(2)
	menu:NetReqRequestFriendPlurality(0, 2) Wait() menu:NetEndRequestFriendPlurality()
	menu:NetReqFriendData(2, 1, 2) Wait() menu:NetEndFriendData()
	page = menu:GetFriendArrayCount()
	requesting = menu:GetRequestingCount()
	second = menu:GetFriendArrayFriendId(0)
	menu:NetReqCancelRequestingFriend(second) Wait() menu:NetEndCancelRequestingFriend()
	menu:NetReqFriendData(2, 0, 0) Wait() menu:NetEndFriendData()
	left = menu:GetRequestingCount()
	menu:NetReqFriendDetailData(0) Wait() menu:NetEndFriendDetailData()
	detailName = menu:GetResultFriendDetailData().nickname
	firstName = menu:GetFriendName(0)
end", "friendMenu", ".: MyPageFriendMenu");

		// The menu calls the script's callbacks by name. checks counts the single can-request
		// check, while requested and firstState come from the plurality request's callback.
		Assert.Equal(3.0, Get(lua, "found"));
		Assert.Equal(new object[] { 1.0, 0.0, true }, new[] { Get(lua, "checks"), Get(lua, "canRequest"), Get(lua, "checkedName") });
		Assert.Equal(2.0, Get(lua, "requested"));
		Assert.Equal(SearchFriendResult.SEARCH_FRIEND_RESULT_OK, Get(lua, "firstState"));
		Assert.Equal(1.0, Get(lua, "page"));
		// After the plural request two are requesting; cancelling the first id on the page leaves
		// one.
		Assert.Equal(2.0, Get(lua, "requesting"));
		Assert.Equal(1.0, Get(lua, "left"));
		Assert.Equal(Get(lua, "firstName"), Get(lua, "detailName"));
	}

	// Players on devices of their own (save folders): the friend scene's script run as each in turn.
	KopiLuaController FriendScene(string device, string test)
	{
		// Each device name gets its own save folder, set through GAME_SAVE_DIR before the scene
		// starts, so each one plays as its own player. The run's Guid prefix keeps the folders of
		// different runs apart.
		string dir = Path.Combine(Path.GetTempPath(), "menu-" + device);
		m_saveDirs.Add(dir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir);
		return Scene("friend", test + @"
function NetReqRequestFriendResultCallback(count, states) requested = count end
function Menu() return util:GetComponentMyPageFriendMenu(LoadPrefab('Menu/friendMenu')) end", "friendMenu", ".: MyPageFriendMenu");
	}

	[Fact]
	public void FriendMenuAllowsDeniesRemovesAndIgnores()
	{
		string run = Guid.NewGuid().ToString("N");
		string me = (string)Get(FriendScene(run + "me", "function Test() me = util:GetPlayerId() end"), "me");
		// Players a and b each send me a friend request, and each callback reports a count of 1.
		foreach (string other in new[] { "a", "b" })
			Assert.Equal(1.0, Get(FriendScene(run + other, "function Test() local menu = Menu() menu:NetReqRequestFriend('" + me + "') Wait() menu:NetEndRequestFriend() end"), "requested"));

		// Me answers the two requests: allowing the first makes one friend and denying the second
		// leaves none unanswered. Removing and ignoring are then counted locally as one each, and
		// reading again from the server gives 0 friends, 0 unanswered, 1 removed and 1 ignored.
		KopiLuaController lua = FriendScene(run + "me", @"
function Test()
	local menu = Menu()
	menu:NetReqFriendData(1, 0, 0) Wait() menu:NetEndFriendData()
	unanswered = menu:GetUnansweredCount()
	local first, second = menu:GetFriendArrayFriendId(0), menu:GetFriendArrayFriendId(1)
	menu:NetReqAllowFriendRequest(first) Wait() menu:NetEndAllowFriendRequest()
	menu:NetReqDenialFriendRequest(second) Wait() menu:NetEndDenialFriendRequest()
	friends, left = menu:GetFriendCount(), menu:GetUnansweredCount()
	menu:NetReqRemoveFriend(first) Wait() menu:NetEndRemoveFriend()
	menu:NetReqIgnoreFriend(second, true) Wait() menu:NetEndIgnoreFriend()
	localRemoved, localIgnored = menu:GetRemoveFriendCount(), menu:GetIgnoreFriendCount()
	menu:NetReqFriendData(0, 0, 0) Wait() menu:NetEndFriendData()
	serverFriends, serverUnanswered = menu:GetFriendCount(), menu:GetUnansweredCount()
	serverRemoved, serverIgnored = menu:GetRemoveFriendCount(), menu:GetIgnoreFriendCount()
end");
		// The third run on the "me" folder comes back as the same player id, so the save kept that
		// player.
		Assert.Equal(me, NetworkWork.Instance.playerId);
		Assert.Equal(2.0, Get(lua, "unanswered"));
		Assert.Equal(1.0, Get(lua, "friends"));
		Assert.Equal(0.0, Get(lua, "left"));
		Assert.Equal(new object[] { 1.0, 1.0 }, new[] { Get(lua, "localRemoved"), Get(lua, "localIgnored") });
		Assert.Equal(new object[] { 0.0, 0.0, 1.0, 1.0 }, new[] { Get(lua, "serverFriends"), Get(lua, "serverUnanswered"), Get(lua, "serverRemoved"), Get(lua, "serverIgnored") });
	}

	[Fact]
	public void SaleMenuSumsTheSelectionAndSellsIt()
	{
		// Two summoned monsters are for sale. Selecting a alone gives one. Adding an unpriced id
		// and a again doubles that, so an id with no price adds nothing while a repeated id counts
		// twice. a and b together give sum, and the sale raises gold by exactly that sum.
		KopiLuaController lua = Scene("sale", @"
function Test()
	util:NetRequestSummon('normal', 2) Wait()
	goldBefore = ReadPlayer().gold
	local menu = util:GetComponentSaleMenu(LoadPrefab('Menu/saleMenu'))
	SwipeList(menu.gameObject, 'list')
	WaitFor('swiped')
	menu:UpdateCharaData()
	sellable = menu:GetCharaDataListCount()
	local quote = menu:NetworkRequestMonsterSaleGoldAll() Wait()
	menu:SetSalePrice(quote)
	local a, b = tostring(menu:GetCharaData(0).id), tostring(menu:GetCharaData(1).id)
	menu:AddSelectId(a)
	one = menu:CalcSumSalePrice()
	menu:AddSelectId('999999') menu:AddSelectId(a)
	unpricedAndTwice = menu:CalcSumSalePrice()
	menu:ClearSelectId() menu:AddSelectId(a) menu:AddSelectId(b)
	sum = menu:CalcSumSalePrice()
	menu:NetworkRequestMonsterSell() Wait()
	goldAfter = ReadPlayer().gold
	left = util:GetPlayerCharaCount()
end", "saleMenu", ".: SaleMenu\nlist: UISwipeMenu");
		// The swipe runs while the script waits in WaitFor('swiped'); the prelude's StartSwipe and
		// EndSwipe must each be called once.
		Swipe();
		Continue(lua, "swiped");
		Assert.Equal(1.0, Get(lua, "swipeStarts"));
		Assert.Equal(1.0, Get(lua, "swipeEnds"));

		double one = (double)Get(lua, "one"), sum = (double)Get(lua, "sum");
		Assert.Equal(2.0, Get(lua, "sellable"));
		Assert.True(one > 0 && sum > one);
		Assert.Equal(2 * one, Get(lua, "unpricedAndTwice"));
		Assert.Equal((double)Get(lua, "goldBefore") + sum, Get(lua, "goldAfter"));
		// Two were sold and one monster is left, so one of the player's three monsters was never
		// listed as sellable.
		Assert.Equal(1.0, Get(lua, "left"));
	}

	[Fact]
	public void ShopItemMenuListsSortsAndSellsForSp()
	{
		KopiLuaController lua = Scene("shop", @"
function Test()
	local menu = util:GetComponentMyPageShopItemMenu(LoadPrefab('Menu/shopMenu'))
	local req = menu:NetRequestShopItemAll('item') Wait()
	menu:NetGetResultShopItemAll(req)
	count = menu:GetShopItemCount()
	firstIsPackage, secondIsPackage = menu:IsShopItemPackageSell(0), menu:IsShopItemPackageSell(1)
	menu:NetRequestPurchaseShopItem('112', 'item') Wait()
	menu:NetGetResultPurchasedShopList()
	listed = menu:GetShopItemCount()
	sp = menu:NetGetResultPurchasedSp()
end", "shopMenu", ".: MyPageShopItemMenu");

		Assert.Equal(2.0, Get(lua, "count"));
		Assert.Equal(true, Get(lua, "firstIsPackage"));
		Assert.Equal(false, Get(lua, "secondIsPackage"));
		// Buying does not take the item off the list: it still has two entries after the purchase.
		Assert.Equal(2.0, Get(lua, "listed"));
		Assert.Equal(10.0 - 5, Get(lua, "sp"));
	}

	[Fact]
	public void CollectionNetworkReadsTheThreeCollections()
	{
		// The swipe callbacks go to a controller named collectionWindow_lua, which sets local
		// states 0 and 1 to 1. A sum of 2 therefore shows that both were called. All three
		// collection requests are sent before a single Wait.
		KopiLuaController lua = Scene("collection", @"
function Test()
	local callbacks = util:CreateLua('collectionWindow_lua', nil)
	callbacks:DoCode('function StartSwipe() luaController:SetLocalState(0, 1) end function EndSwipe() luaController:SetLocalState(1, 1) end')
	local obj = LoadPrefab('Menu/collection')
	util:AddComponentCollectionSwipeMenu(obj)
	SwipeList(obj, 'list')
	WaitFor('swiped')
	swiped = callbacks:GetLocalState(0) + callbacks:GetLocalState(1)
	local net = util:AddComponentCollectionNetwork(obj)
	net.startIndex = 0 net.dataNum = 2 net.attribute = 0
	net:RequestCollectionMonster() net:RequestCollectionCombo() net:RequestCollectionTitle() Wait()
	local monsters = net:GetCollectionMonsterResult()
	util:GetComponentCollectionMonsterData(obj).monsterDataList = monsters
	monsterCount, collected = monsters.Count, net:GetCollectionMonsterCollectedCount()
	combos = net:GetCollectionComboResult().collectionData.Count
	titles = net:GetCollectionTitleResult().Count
	firstTitle = net:GetCollectionTitleResult()[0].name
end", "collection", ".: CollectionMonsterData\nlist: UISwipeMenu");
		Swipe();
		Continue(lua, "swiped");
		Assert.Equal(2.0, Get(lua, "swiped"));

		Assert.Equal(2.0, Get(lua, "monsterCount"));
		// The collected count comes back as a string, not a number.
		Assert.Equal("1", Get(lua, "collected"));
		Assert.True(Get(lua, "titles") is double titles && titles > 0);
		Assert.Equal("Collector", Get(lua, "firstTitle"));
		Assert.True(Get(lua, "combos") is double);
	}

	[Fact]
	public void PresentBoxListsAndReceivingUpdatesTheMonsters()
	{
		KopiLuaController lua = Scene("present", @"
function Request(url, id)
	local args = util:CreateJsonTable()
	if id then util:SetJsonTableValue(args, 'present_id', id) end
	local req = util:CreateNetworkRequestGeneral(url, args) Wait()
	return req
end
function Test()
	local menu = LoadPrefab('Menu/presentMenu'):GetComponent('MyPagePresentBoxMenu')
	ReadPlayer()
	menu:NetResultPresentBoxData(Request('PRESENT_BOX_INDEX'))
	count, receivable = menu:GetPresentBoxCount(), menu:GetReceivableMonsterCount()
	local id
	for i = 0, count - 1 do
		local present = menu:GetPresentBoxData(i)
		if present['type'] == 'monster' then id = present['present_id'] end
	end
	local req = Request('PRESENT_BOX_RECEIVE', id)
	menu:SetPlayerCharaList(req)
	menu:NetResultPresentBoxData(req)
	left, monsters = menu:GetPresentBoxCount(), util:GetPlayerCharaCount()
end", "presentMenu", ".: MyPagePresentBoxMenu");

		Assert.Equal(3.0, Get(lua, "count"));
		Assert.Equal(2.0, Get(lua, "left"));
		Assert.Equal(2.0, Get(lua, "monsters"));
		// Among three presents, receiving the monster one leaves two, and the player then has two
		// monsters.
		Assert.Equal(100.0 - 1, Get(lua, "receivable"));   // the box holds 100, the player has one
	}

	/// <summary>
	/// The prefab's root holds the menu. slot0, slot1 and slot5 are party icons and reserve0 is one
	/// reserve icon, each with a status label child, next to a swipe list. slot5 is where the
	/// script puts the friend.
	/// </summary>
	const string FORMATION_PREFAB = @".: MyPageFormationMenu
slot0: UICharaDragDrop
slot0/status: UISysLabel
slot1: UICharaDragDrop
slot1/status: UISysLabel
slot5: UICharaDragDrop
slot5/status: UISysLabel
reserve0: UICharaDragDrop
reserve0/status: UISysLabel
list: UISwipeMenu";

	[Fact]
	public void FormationMenuDragsIntoSlotsKeepsLeaderAndFriendRulesAndDecides()
	{
		// Icon sets each party icon's leader and friend flags from the menu's positions, and gives
		// the reserve icon chara index 0. The script then waits three times, for placed, swapped
		// and dropped, so the test can drag between the waits.
		KopiLuaController lua = Scene("formation", @"
function SwapedChara() Count('swaps') end
function RemovedChara() Count('removed') end
function Icon(menu, name, slot)
	local icon = util:GetComponentUICharaDragDrop(util:FindGameObjectChild(menu.gameObject, name))
	icon.rootMenu = menu
	if slot < 0 then icon.charaIndex = 0 return end
	icon.is_leader, icon.isFriend = slot == menu:GetLeaderPos(), slot == menu:GetFriendPos()
	icon.formationNo = slot
end
function Test()
	util:NetRequestSummon('normal', 1) Wait()
	ReadPlayer()
	local menu = util:GetComponentMyPageFormationMenu(LoadPrefab('Menu/formationMenu'))
	menu:InitFormation(6) menu:SetFriendPos(5) menu:ResetReserveChara()
	leader, reserve = menu:GetPartyCharaID(0), menu:GetReserveCharaData(0).id
	Icon(menu, 'slot0', 0) Icon(menu, 'slot1', 1) Icon(menu, 'slot5', 5) Icon(menu, 'reserve0', -1)
	SwipeList(menu.gameObject, 'list')
	WaitFor('placed')
	inSlot1, onFriend = menu:GetPartyCharaID(1), menu:GetPartyCharaID(5)
	WaitFor('swapped')
	leaderPos, leaderAt1 = menu:GetLeaderPos(), menu:GetPartyCharaID(1)
	WaitFor('dropped')
	after0, after1 = menu:GetPartyCharaID(0), menu:GetPartyCharaID(1)
	atk = menu:GetPartyStatus().atk
	menu:NetDecideParty() Wait()
	ReadPlayer()
	local chara = util:GetCharaDataFormId(leader)
	serverLocation, serverLeader = chara.location, chara.is_leader
	menu:SetRecommendMonster(99)
	recommended = { menu:GetLeaderPos(), menu:GetFriendPos(), menu:GetPartyCharaID(1) ~= -1 }
	menu:SetRecommendMonster(0)
	noneFits = menu:GetPartyCharaID(1)
end", "formationMenu", FORMATION_PREFAB);

		// The instantiated prefab's root is named with Unity's (Clone) suffix.
		const string MENU = "formationMenu(Clone)/";
		Drag(MENU + "reserve0", MENU + "slot5");   // a reserve monster never takes the friend's slot
		Drag(MENU + "reserve0", MENU + "slot1");
		Continue(lua, "placed");
		Assert.Equal(Get(lua, "reserve"), Get(lua, "inSlot1"));
		Assert.Equal(-1.0, Get(lua, "onFriend"));
		// Only the drop on slot1 swapped; the refused drop on the friend's slot did not call
		// SwapedChara.
		Assert.Equal(1.0, Get(lua, "swaps"));

		Drag(MENU + "slot0", MENU + "slot1");     // the leader moves with its monster
		Continue(lua, "swapped");
		Assert.Equal(1.0, Get(lua, "leaderPos"));
		Assert.Equal(Get(lua, "leader"), Get(lua, "leaderAt1"));

		Drag(MENU + "slot0", null, 2);             // let go off the slots before the hold time: no drag, kept
		Assert.Null(Get(lua, "removed"));

		// Swiped while the script still waits for 'dropped'; each swipe callback runs once.
		Swipe();
		Assert.Equal(1.0, Get(lua, "swipeStarts"));
		Assert.Equal(1.0, Get(lua, "swipeEnds"));
		Drag(MENU + "slot1", null);                // the leader cannot be dropped out of the party
		Drag(MENU + "slot0", null);                // any other monster can
		Continue(lua, "dropped");
		Assert.Equal(1.0, Get(lua, "removed"));
		Assert.Equal(-1.0, Get(lua, "after0"));
		Assert.Equal(Get(lua, "leader"), Get(lua, "after1"));
		Assert.True((double)Get(lua, "atk") > 0);
		// After deciding, the server holds the leader at location 1 with its leader flag set.
		Assert.Equal(1.0, Get(lua, "serverLocation"));
		Assert.Equal(true, Get(lua, "serverLeader"));
		// With a budget of 99 the recommendation puts the leader at 1 and the friend at 4, and
		// fills slot 1.
		Assert.Equal(new object[] { 1.0, 4.0, true }, lua.Call("Unpack", "recommended"));
		Assert.Equal(-1.0, Get(lua, "noneFits"));   // a budget below every monster's bp leaves the party empty
	}

	[Fact]
	public void SacrificeHomePicksMaterialsByDragAndSacrificeNetDataMergesThem()
	{
		// Each icon gets a chara2D child and a status label, which the drag-and-drop icon uses.
		string icons = "";
		foreach (string icon in new[] { "slot0", "slot1", "reserve0", "reserve1", "reserve2" })
			icons += "\n" + icon + ": UICharaDragDrop\n" + icon + "/chara2D:\n" + icon + "/status: UISysLabel";
		// The callbacks controller sacrifice_lua0 runs the extra script given last, whose
		// SetAOverEnable counts its calls in local state 0. The base is party slot 0 and the
		// material is slot 1, and the merge must raise the level at least to the expected one.
		KopiLuaController lua = Scene("sacrifice", @"
function Icon(home, name, slot, index)
	local icon = util:GetComponentUICharaDragDrop(util:FindGameObjectChild(home.gameObject, name))
	icon.rootMenu = home
	if slot < 0 then icon.charaIndex = index else icon.formationNo = slot end
end
function Test()
	util:NetRequestSummon('normal', 2) Wait()
	ReadPlayer()
	local callbacks = util:CreateLua('sacrifice_lua0', nil)
	local code = util:RequestLoadLua('Lua/sacrificeCallbacks')
	while util:RequestLoadExist() do WaitFrame(1) end
	util:LuaDoCode(callbacks, code)
	local obj = LoadPrefab('Menu/sacrificeMenu')
	local home = util:GetComponentSacrificeHome(obj)
	home:SetFormationMax(2) home:ResetReserveChara()
	local recommend = home:GetRecommendCharacter(tostring(home:GetReserveCharaData(1).id))
	recommended = recommend and recommend.Count or 0
	Icon(home, 'slot0', 0) Icon(home, 'slot1', 1)
	Icon(home, 'reserve0', -1, 0) Icon(home, 'reserve1', -1, 1) Icon(home, 'reserve2', -1, 2)
	leaderIsLast = home:GetReserveCharaData(2).is_leader
	WaitFor('dropped')
	resets = callbacks:GetLocalState(0)
	local base, material = home:GetPartyCharaData(0), home:GetPartyCharaData(1)
	local net = util:GetComponentSacrificeNetData(obj)
	net.sacrificeId = tostring(base.id)
	net.materialIdList:Add(tostring(material.id))
	net:RequestSacrificeCostBonusRate() net:RequestSacrificeExpected() Wait()
	bonus, expectedLv = net:GetSacrificeCostBonusRateResult(), net:GetSacrificeExpectedResult().lv
	net:RequestSacrificeResult() Wait()
	resultLv, lvBefore = net:GetSacrificeResultResult().lv, base.lv
	ReadPlayer()
	left = util:GetPlayerCharaCount()
end", "sacrificeMenu", ".: SacrificeHome, SacrificeNetData" + icons,
			"Res/sacrificeCallbacks.bytes", "function SetAOverEnable(on) luaController:SetLocalState(0, luaController:GetLocalState(0) + 1) end");

		const string MENU = "sacrificeMenu(Clone)/";
		Drag(MENU + "reserve2", MENU + "slot1");   // the leader is no material
		Drag(MENU + "reserve1", MENU + "slot0");
		Drag(MENU + "reserve0", MENU + "slot1");
		Continue(lua, "dropped");
		Assert.Equal(true, Get(lua, "leaderIsLast"));
		Assert.True((double)Get(lua, "recommended") <= 1);   // neither the leader nor the base
		// SetAOverEnable was called twice over the three drags.
		Assert.Equal(2.0, Get(lua, "resets"));
		Assert.True(Get(lua, "bonus") is double);
		Assert.True((double)Get(lua, "expectedLv") >= (double)Get(lua, "lvBefore"));
		Assert.True((double)Get(lua, "resultLv") >= (double)Get(lua, "expectedLv"));
		// Three monsters less the one material leaves two.
		Assert.Equal(2.0, Get(lua, "left"));
	}

	[Fact]
	public void MissionMenuReadsMissionsAndHelpersSortsThemAndStartsALabyrinth()
	{
		// Three helper entries, each with the icon, name, background and status children the
		// helper objects fill in.
		string helpers = "";
		foreach (string helper in new[] { "friend0", "friend1", "friend2" })
		{
			helpers += "\n" + helper + ": MissionFriendObject";
			foreach (string part in "LeaderIconObj/LeaderIcon LeaderIconObj/FriendIcon UserName Background Status/Attack Status/AttackVal Status/Defence Status/DefenceVal Status/HP Status/HPVal Status/Skill1 Status/Skill2 Status/Skill3".Split(' '))
				helpers += "\n" + helper + "/" + part + ":";
		}
		// The helpers get levels 3, 7 and 5 before SortOfType. The first helper's monster is
		// placed at party position 4 by InitFormation(6, 4). The labyrinth decision uses up power,
		// and after the presents are received using item '1' brings it back.
		KopiLuaController lua = Scene("mission", @"
function Test()
	local callbacks = util:CreateLua('mission_lua6', nil)
	callbacks:DoCode('function StartSwipe() luaController:SetLocalState(0, 1) end function EndSwipe() luaController:SetLocalState(1, 1) end')
	local obj = LoadPrefab('Menu/missionMenu')
	SwipeList(obj, 'list')
	WaitFor('swiped')
	swiped = callbacks:GetLocalState(0) + callbacks:GetLocalState(1)
	local net = util:AddComponentDungeonNetwork(obj)
	net:RequestMissionData() Wait()
	local world = net:GetMissionDataResult().world_data[0]
	worldFound = net:FindWorldObjectFromId(world.world_id).name == world.name
	local labyrinth = world.area_data[0].labyrinth_data[0].labyrinth_id
	worldMask = net:GetMaskId(labyrinth, 0) == world.world_id
	net:NetRequest('FriendSelect', 'all') Wait()
	local helpers = net:GetNetResultFriendSelectData().friendData
	helperCount = helpers.Count
	local sort = util:GetComponentMissionFriendSort(obj)
	for i = 0, 2 do
		local entry = util:GetComponentMissionFriend(util:FindGameObjectChild(obj, 'friend' .. i))
		entry.friendData = helpers[i]
		entry.friendData.monster.lv = ({3, 7, 5})[i + 1]
		sort.friendObjList:Add(entry)
	end
	obj:SendMessage('SortOfType', 1, 1)
	local list = sort.friendObjList
	byLevel = list[0].friendData.monster.lv .. list[1].friendData.monster.lv .. list[2].friendData.monster.lv
	local menu = util:GetComponentMyPageMissionMenu(obj)
	ReadPlayer()
	menu.friendCharaData = helpers[0].monster
	menu:InitFormation(6, 4)
	helperInParty = menu:GetPartyCharaData(4).id == helpers[0].monster.id
	menu:NetDecideParty() Wait()
	util:NetRequestLabyrinthDecision(labyrinth, helpers[0].friend_id) Wait()
	decided = util:GetNetResponseId()
	powerLeft = ReadPlayer().power
	util:CreateNetworkRequestGeneral('PRESENT_BOX_RECEIVE', util:CreateJsonTable()) Wait()
	net:UseItem('1') Wait()
	powerAfterPotion = ReadPlayer().power
end", "missionMenu", ".: MyPageMissionMenu, MissionFriendSort\nlist: UISwipeMenu" + helpers);
		Swipe();
		Continue(lua, "swiped");
		Assert.Equal(2.0, Get(lua, "swiped"));

		Assert.Equal(true, Get(lua, "worldFound"));
		Assert.Equal(true, Get(lua, "worldMask"));
		Assert.True((double)Get(lua, "helperCount") >= 3);
		// The sort put the levels 3, 7 and 5 in descending order.
		Assert.Equal("753", Get(lua, "byLevel"));
		Assert.Equal(true, Get(lua, "helperInParty"));
		Assert.Equal(0.0, Get(lua, "decided"));
		Assert.True((double)Get(lua, "powerLeft") < 10);
		// Power was below 10 after the decision and is 10 again after the item.
		Assert.Equal(10.0, Get(lua, "powerAfterPotion"));
	}

	[Fact]
	public void TradeMenuTakesOnlyTradableMaterialsByDragAndTradingFillsThePresentBox()
	{
		string icons = "";
		foreach (string icon in new[] { "slot0", "reserve0", "reserve1" })
			icons += "\n" + icon + ": UIJsonTableDragDrop\n" + icon + "/chara2D:\n" + icon + "/status: UISysLabel";
		// The icons are JSON-table drag-drop icons, and StartDrag, EndDrag and ResetMenu are
		// counted by the script. Trade returns the request and the response id. Trading the leader
		// is refused with 404; trading the chosen monster leaves one monster and puts one sp
		// present of amount 1 in the box.
		KopiLuaController lua = Scene("MaterialSelect", @"
function StartDrag() Count('starts') end
function EndDrag() Count('ends') end
function ResetMenu() Count('resets') end
function Icon(menu, name, slot, index)
	local icon = util:GetComponentUIJsonTableDragDrop(util:FindGameObjectChild(menu.gameObject, name))
	icon.rootMenu = menu
	if slot < 0 then icon.charaIndex = index else icon.formationNo = slot end
end
function Trade(id)
	local list = util:CreateJsonTable()
	util:SetJsonTableValue(list, 'trade_monster_sequential_id_array', { id })
	local req = util:CreateNetworkRequestGeneral('MONSTER_TRADE', list) Wait()
	return req, util:GetNetResponseId()
end
function Test()
	local menu = LoadPrefab('Menu/tradeMenu'):GetComponent('MyPageTradePresentDragDropMenu')
	-- The welcome presents hold a monster: the leader (reserve0) and it (reserve1) are the materials.
	local received = util:CreateNetworkRequestGeneral('PRESENT_BOX_RECEIVE', util:CreateJsonTable()) Wait()
	menu:SetFormationMax(1) menu:ResetReserveChara() menu:SetReserveList(received:GetResult(), 'monsters_list')
	local list = received:GetResult():GetObjectTable('monsters_list')
	Icon(menu, 'slot0', 0) Icon(menu, 'reserve0', -1, 0) Icon(menu, 'reserve1', -1, 1)
	WaitFor('chosen')
	local chosen = menu:GetPartyCharaData(0):GetLong('id')
	chosenSecond = chosen == util:CreateJsonTableArgument(list[1]):GetLong('id')
	local _, refused = Trade(util:CreateJsonTableArgument(list[0]):GetLong('id'))
	leaderRefused = refused
	local traded = Trade(chosen)
	menu:SetPlayerCharaList(traded)
	monsters = util:GetPlayerCharaCount()
	local box = util:CreateNetworkRequestGeneral('PRESENT_BOX_INDEX', nil) Wait()
	local present = util:CreateJsonTableArgument(box:GetResult():GetObjectTable('list')[0])
	gained = box:GetResult():GetObjectTable('list').Count .. ' ' .. present:GetString('type') .. ' ' .. present:GetInt('amount')
	WaitFor('removed')
	emptied = menu:GetPartyCharaData(0) == nil
end", "tradeMenu", ".: MyPageTradePresentDragDropMenu" + icons);

		const string MENU = "tradeMenu(Clone)/";
		Drag(MENU + "reserve0", MENU + "slot0");   // the leader
		Drag(MENU + "reserve1", MENU + "slot0");
		Continue(lua, "chosen");
		Assert.Equal(true, Get(lua, "chosenSecond"));
		// Both drags start and end, the leader's included.
		Assert.Equal(2.0, Get(lua, "starts"));
		Assert.Equal(2.0, Get(lua, "ends"));
		Assert.Equal(404.0, Get(lua, "leaderRefused"));
		Assert.Equal(1.0, Get(lua, "monsters"));
		Assert.Equal("1 sp 1", Get(lua, "gained"));
		// Dragging the slot's icon off onto nothing empties the slot, and ResetMenu runs once.
		Drag(MENU + "slot0", null);
		Continue(lua, "removed");
		Assert.Equal(true, Get(lua, "emptied"));
		Assert.Equal(1.0, Get(lua, "resets"));
	}
}
