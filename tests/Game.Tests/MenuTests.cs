using System;
using System.IO;
using UnityEngine;
using Xunit;

// The menus as a scene script drives them: a scene of the test's own whose script logs in, loads a
// prefab of its own holding the menu, calls the menu and waits on the server stand-in; the menu calls
// back into the script's controller by name.
public class MenuTests : IDisposable
{
	readonly TextWriter m_oldError = Console.Error;
	readonly StringWriter m_errors = new StringWriter();

	public MenuTests() { Console.SetError(m_errors); }

	public void Dispose() { Console.SetError(m_oldError); }

	// Shared by every scene script: Main runs the script's Test, then `done` is set and the scene stays up.
	const string PRELUDE = @"
function Wait() while util:NetRequestExist() do WaitFrame(1) end end
function Get(name) return _G[name] end
function Set(name, value) _G[name] = value end
-- Waits until the test (the user's hand) has set the global name.
function WaitFor(name) ready = true while not _G[name] do WaitFrame(1) end end
function Count(name) _G[name] = (_G[name] or 0) + 1 end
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

	// Starts the scene `scene` with its script (Res/<scene>, controller lua_<scene>) and the prefabs
	// (Menu/<name>) until the script is done or waits for the user (WaitFor); returns its controller.
	KopiLuaController Scene(string scene, string script, params string[] prefabs)
	{
		TestGame.Fresh();
		string dir = TestGame.ResourcesFolder();
		TestGame.Write(dir, "Res/" + scene + ".bytes", PRELUDE + script);
		for (int i = 0; i < prefabs.Length; i += 2)
			TestGame.Write(dir, "Menu/" + prefabs[i] + ".prefab", prefabs[i + 1]);
		TestGame.Start(scene);
		KopiLuaController lua = null;
		bool done = EngineLoop.RunUntil(() => {
			lua = lua ?? GameObject.Find("lua_" + scene)?.GetComponent<KopiLuaController>();
			return lua != null && (Get(lua, "done") is true || Get(lua, "ready") is true);
		}, 5000);
		Assert.True(done, m_errors.ToString());
		Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
		return lua;
	}

	static object Get(KopiLuaController lua, string name) { return lua.Call("Get", name)?[0]; }

	// The user's go-ahead for a script in WaitFor(name); runs until it waits again or is done.
	void Continue(KopiLuaController lua, string name)
	{
		lua.Call("Set", "ready", false);
		lua.Call("Set", name, true);
		Assert.True(EngineLoop.RunUntil(() => Get(lua, "ready") is true || Get(lua, "done") is true, 3000), m_errors.ToString());
		Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
	}

	// The user's finger through NGUI: a long press on the icon (past its drag start time), a drag
	// over the target (null: off every slot), the release there.
	static void Drag(string icon, string target)
	{
		GameObject from = GameObject.Find(icon), to = target == null ? null : GameObject.Find(target);
		UICamera.currentTouch = new UICamera.MouseOrTouch { current = from };
		from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineLoop.Run(40);
		UICamera.currentTouch.current = to;
		from.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		if (to != null) to.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
		from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		EngineLoop.Step();
	}

	[Fact]
	public void FriendMenuSearchesRequestsPagesAndCancels()
	{
		KopiLuaController lua = Scene("friend", @"
function NetReqRequestFriendPluralityResultCallback(count, states) requested = count; firstState = states[0].searchResult end
function Test()
	local menu = util:GetComponentMyPageFriendMenu(LoadPrefab('Menu/friendMenu'))
	menu:NetReqAutoSearchFriend(3) Wait() menu:NetEndAutoSearchFriend()
	found = menu:GetFriendArrayCount()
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

		Assert.Equal(3.0, Get(lua, "found"));
		Assert.Equal(2.0, Get(lua, "requested"));
		Assert.Equal(SearchFriendResult.SEARCH_FRIEND_RESULT_OK, Get(lua, "firstState"));
		Assert.Equal(1.0, Get(lua, "page"));
		Assert.Equal(2.0, Get(lua, "requesting"));
		Assert.Equal(1.0, Get(lua, "left"));
		Assert.Equal(Get(lua, "firstName"), Get(lua, "detailName"));
	}

	[Fact]
	public void SaleMenuSumsTheSelectionAndSellsIt()
	{
		KopiLuaController lua = Scene("sale", @"
function Test()
	util:NetRequestSummon('normal', 2) Wait()
	goldBefore = ReadPlayer().gold
	local menu = util:GetComponentSaleMenu(LoadPrefab('Menu/saleMenu'))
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
end", "saleMenu", ".: SaleMenu");

		double one = (double)Get(lua, "one"), sum = (double)Get(lua, "sum");
		Assert.Equal(2.0, Get(lua, "sellable"));
		Assert.True(one > 0 && sum > one);
		Assert.Equal(2 * one, Get(lua, "unpricedAndTwice"));
		Assert.Equal((double)Get(lua, "goldBefore") + sum, Get(lua, "goldAfter"));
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
		Assert.Equal(2.0, Get(lua, "listed"));
		Assert.Equal(10.0 - 5, Get(lua, "sp"));
	}

	[Fact]
	public void CollectionNetworkReadsTheThreeCollections()
	{
		KopiLuaController lua = Scene("collection", @"
function Test()
	local obj = LoadPrefab('Menu/collection')
	local net = util:AddComponentCollectionNetwork(obj)
	net.startIndex = 0 net.dataNum = 2 net.attribute = 0
	net:RequestCollectionMonster() net:RequestCollectionCombo() net:RequestCollectionTitle() Wait()
	local monsters = net:GetCollectionMonsterResult()
	util:GetComponentCollectionMonsterData(obj).monsterDataList = monsters
	monsterCount, collected = monsters.Count, net:GetCollectionMonsterCollectedCount()
	firstCollected = monsters[0].isCollected
	combos = net:GetCollectionComboResult().collectionData.Count
	titles = net:GetCollectionTitleResult().Count
	firstTitle = net:GetCollectionTitleResult()[0].name
end", "collection", ".: CollectionMonsterData");

		Assert.Equal(2.0, Get(lua, "monsterCount"));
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
		Assert.Equal((double)Get(lua, "receivable"), 99.0);
	}

	const string FORMATION_PREFAB = @".: MyPageFormationMenu
slot0: UICharaDragDrop
slot0/status: UISysLabel
slot1: UICharaDragDrop
slot1/status: UISysLabel
slot5: UICharaDragDrop
slot5/status: UISysLabel
reserve0: UICharaDragDrop
reserve0/status: UISysLabel";

	[Fact]
	public void FormationMenuDragsIntoSlotsKeepsLeaderAndFriendRulesAndDecides()
	{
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
end", "formationMenu", FORMATION_PREFAB);

		const string MENU = "formationMenu(Clone)/";
		Drag(MENU + "reserve0", MENU + "slot5");   // a reserve monster never takes the friend's slot
		Drag(MENU + "reserve0", MENU + "slot1");
		Continue(lua, "placed");
		Assert.Equal(Get(lua, "reserve"), Get(lua, "inSlot1"));
		Assert.Equal(-1.0, Get(lua, "onFriend"));
		Assert.Equal(1.0, Get(lua, "swaps"));

		Drag(MENU + "slot0", MENU + "slot1");     // the leader moves with its monster
		Continue(lua, "swapped");
		Assert.Equal(1.0, Get(lua, "leaderPos"));
		Assert.Equal(Get(lua, "leader"), Get(lua, "leaderAt1"));

		Drag(MENU + "slot1", null);                // the leader cannot be dropped out of the party
		Drag(MENU + "slot0", null);                // any other monster can
		Continue(lua, "dropped");
		Assert.Equal(1.0, Get(lua, "removed"));
		Assert.Equal(-1.0, Get(lua, "after0"));
		Assert.Equal(Get(lua, "leader"), Get(lua, "after1"));
		Assert.True((double)Get(lua, "atk") > 0);
		Assert.Equal(1.0, Get(lua, "serverLocation"));
		Assert.Equal(true, Get(lua, "serverLeader"));
	}
}
