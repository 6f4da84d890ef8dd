/*
 * Keeps process-wide game state in static fields: server flags and numeric limits, character,
 * party, skill, item and friend lists, user options, saved dungeon progress, tutorial state and
 * name lookup tables. The static constructor creates most lists and the nested dungeon objects, so
 * their getters return non-null collections from the start. The result-monster, having-item and
 * tutorial-reward lists and the name tables stay null until a setter supplies them. Set methods
 * swap in the caller's list reference, while Add and Clear methods change the current list, so a
 * reference kept before a Set call stops tracking the shared state. World, area and labyrinth
 * numbers are not stored on their own but are read and written through the dungeon's labyrinth ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
	public static class GlobalWork
	{
		// Field
		private static BitArray m_serverFlags;
		/// <summary>
		/// Indexed by ServerStateType. A few entries get defaults in the static constructor and the
		/// rest start at zero, until InitServerData replaces the whole array.
		/// </summary>
		private static int[] m_serverState;
		/// <summary>
		/// Written only together with m_luaPass through SetLuaPass. Both are read back unchanged
		/// through luaSalt and luaPass.
		/// </summary>
		private static string m_luaSalt;
		private static string m_luaPass;
		private static List<CharaData> m_playerCharaList;
		private static List<CharaData> m_enemyCharaList;
		private static List<PartyData> m_enemyPartyList;
		private static List<SkillData> m_skillList;
		private static List<ResultMonsterData> m_resultMonsterList;
		private static List<PointData> m_mapPointData;
		private static List<FriendData> m_friendList;
		private static List<FriendData> m_unansweredFriendList;
		private static List<FriendData> m_requestingFriendList;
		/// <summary>
		/// InitUserData writes into m_option, so any UserData assigned through the setter needs a
		/// non-null m_option.
		/// </summary>
		private static UserData m_userData;
		/// <summary>
		/// InitGameData clears the nested dungeon lists and objects without null checks. A GameData
		/// assigned through the setter must therefore carry them, as the constructor's instance
		/// does.
		/// </summary>
		private static GameData m_gameData;
		public static BattleManagerSaveWork m_battleManagerWork;
		public static CharaManagerSaveWork m_charaManagerWork;
		private static string m_mapName;
		private static PlayerData m_playerData;
		/// <summary>
		/// The baseline for UpdatePlayerData. It is set when playerData is assigned and then
		/// advanced by the whole seconds already consumed.
		/// </summary>
		private static DateTime m_playerDataSetTime;
		private static List<ComboData> m_comboList;
		private static List<InformationData> m_infomationList;
		public static TutorialData m_tutorialData;
		public static TutorialDungeonBattleData m_TutorialDungeonBattleData;
		public static List<TutorialRewardData> m_TutorialRewardList;
		private static List<NetworkResultHavingItemData> m_havingItemList;
		private static List<ResultItemData> m_itemList;
		private static Dictionary<int, string> m_speciesNameTable;
		private static Dictionary<int, string> m_tribeNameTable;
		private static JsonTable m_socialTable;
		private static bool m_enablePurchase;
		public static List<ResultItemDropData> tempResultItemList;

		/// <summary>
		/// 静的コンストラクタ
		/// </summary>
		static GlobalWork()
		{
			// The length is MAX, so every ServerFlagType value below MAX is a valid index until
			// InitServerData replaces the array.
			m_serverFlags = new BitArray((int)ServerFlagType.MAX, false);
			m_serverState = new int[(int)ServerStateType.MAX];
			m_playerCharaList = new List<CharaData>();
			m_enemyCharaList = new List<CharaData>();
			m_enemyPartyList = new List<PartyData>();
			m_skillList = new List<SkillData>();
			m_mapPointData = new List<PointData>();
			m_friendList = new List<FriendData>();
			m_unansweredFriendList = new List<FriendData>();
			m_requestingFriendList = new List<FriendData>();
			m_playerData = new PlayerData();
			m_comboList = new List<ComboData>();
			m_infomationList = new List<InformationData>();
			m_itemList = new List<ResultItemData>();

			// サーバー状態の初期値
			m_serverState[(int)ServerStateType.MONEY_MAX] = 99999999;
			// InitServerData replaces the whole array rather than merging into it. These defaults
			// last only until a server array is supplied, and entries the server array lacks are
			// not kept.
			m_serverState[(int)ServerStateType.REMOVE_FRIEND_DAY_COUNT_MAX] = 3;
			m_serverState[(int)ServerStateType.REGIST_MONSTER_COUNT] = 672;
			m_serverState[(int)ServerStateType.REGIST_TRIBE1_MONSTER_COUNT] = 192;
			m_serverState[(int)ServerStateType.REGIST_TRIBE2_MONSTER_COUNT] = 192;
			m_serverState[(int)ServerStateType.REGIST_TRIBE3_MONSTER_COUNT] = 192;
			m_serverState[(int)ServerStateType.REGIST_TRIBE4_MONSTER_COUNT] = 96;
			m_serverState[(int)ServerStateType.DUNGEON_MEET_FRIEND_POINT] = 50;

			// 仮のアイテムデータ
			for (int i = 0; i < 10; i++) {
				// Builds ten entries whose IDs are the fixed base plus i and whose names end in i.
				// For example, i = 3 gives base + 3 and the name アイテム3. SetItemDataList discards
				// this list in favour of the caller's.
				ResultItemData item = new ResultItemData();
				item.id = new CommonID(144115188075855873L + i);
				item.name = "アイテム" + i;
				m_itemList.Add(item);
			}

			// Every nested object is built here so that InitGameData and AddDungeonResultData can
			// clear or append without checking for null.
			m_userData = new UserData();
			m_userData.m_option = new OptionData();
			m_gameData = new GameData();
			m_gameData.m_dungeon = new ComeBackDungeonData();
			m_gameData.m_dungeon.m_pointData = new List<PointData>();
			m_gameData.m_dungeon.m_roomPointData = new List<PointData>();
			m_gameData.m_dungeon.m_battleResultData = new List<BattleResultData>();
			m_gameData.m_dungeon.m_selectList = new List<int>();
			m_gameData.m_dungeon.m_resultList = new List<DungeonResultData>();
			m_gameData.m_dungeon.m_mapFlags = new MapFlagsData();
			m_gameData.m_dungeon.m_labyrinthId = new CommonID();
			m_gameData.m_dungeon.m_mapGlobalFlags = new MapGlobalFlagsData();
			m_gameData.m_dungeon.m_mapGlobalFlags.Init();
			m_gameData.m_dungeon.m_openLabyrinthId = new List<CommonID>();
			m_battleManagerWork = new BattleManagerSaveWork();
			m_charaManagerWork = new CharaManagerSaveWork();
			m_tutorialData = new TutorialData();
			m_TutorialDungeonBattleData = new TutorialDungeonBattleData();
		}

		/// <summary>
		/// The salt and pass are always assigned as a pair. No other member writes them.
		/// </summary>
		public static void SetLuaPass(string luaSalt, string luaPass)
		{
			m_luaSalt = luaSalt;
			m_luaPass = luaPass;
		}

		public static string luaSalt {
			get {
				return m_luaSalt;
			}
		}

		public static string luaPass {
			get {
				return m_luaPass;
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, so changes made by a caller are seen by every
		/// other reader until SetPlayerCharaList swaps it.
		/// </summary>
		public static List<CharaData> playerCharaList {
			get {
				return m_playerCharaList;
			}
		}

		public static List<CharaData> enemyCharaList {
			get {
				return m_enemyCharaList;
			}
		}

		public static List<PartyData> enemyPartyList {
			get {
				return m_enemyPartyList;
			}
		}

		public static List<SkillData> skillList {
			get {
				return m_skillList;
			}
		}

		/// <summary>
		/// Stays null until SetResultMonsterList runs. Callers of this getter must handle null,
		/// unlike the lookup methods below, which check for it.
		/// </summary>
		public static List<ResultMonsterData> resultMonsterList {
			get {
				return m_resultMonsterList;
			}
		}

		public static List<PointData> mapPointData {
			get {
				return m_mapPointData;
			}
		}

		public static List<FriendData> friendList {
			get {
				return m_friendList;
			}
		}

		public static List<FriendData> unansweredFriendList {
			get {
				return m_unansweredFriendList;
			}
		}

		public static List<FriendData> requestingFriendList {
			get {
				return m_requestingFriendList;
			}
		}

		public static UserData userData {
			get {
				return m_userData;
			}
			set {
				m_userData = value;
			}
		}

		public static GameData gameData {
			get {
				return m_gameData;
			}
			set {
				m_gameData = value;
			}
		}

		public static string mapName {
			get {
				return m_mapName;
			}
			set {
				m_mapName = value;
			}
		}

		/// <summary>
		/// Not a stored value. Get and set both go through Utility on the current m_labyrinthId, so
		/// they need m_gameData and its m_dungeon to be non-null.
		/// </summary>
		public static int worldNumber {
			get {
				return Utility.GetLabyrinthWorldNumber(m_gameData.m_dungeon.m_labyrinthId);
			}
			set {
				Utility.SetLabyrinthWorldNumber(m_gameData.m_dungeon.m_labyrinthId, value);
			}
		}

		public static int areaNumber {
			get {
				return Utility.GetLabyrinthAreaNumber(m_gameData.m_dungeon.m_labyrinthId);
			}
			set {
				Utility.SetLabyrinthAreaNumber(m_gameData.m_dungeon.m_labyrinthId, value);
			}
		}

		public static int labyrinthNumber {
			get {
				return Utility.GetLabyrinthLabyrinthNumber(m_gameData.m_dungeon.m_labyrinthId);
			}
			set {
				Utility.SetLabyrinthLabyrinthNumber(m_gameData.m_dungeon.m_labyrinthId, value);
			}
		}

		/// <summary>
		/// The setter stamps the current time before storing the object, so UpdatePlayerData
		/// measures elapsed time from this assignment.
		/// </summary>
		public static PlayerData playerData {
			get {
				return m_playerData;
			}
			set {
				m_playerDataSetTime = DateTime.Now;
				m_playerData = value;
			}
		}

		public static List<ComboData> ComboList {
			get {
				return m_comboList;
			}
		}

		public static List<InformationData> InformationDataList {
			get {
				return m_infomationList;
			}
		}

		/// <summary>
		/// Null until SetHavingItemData runs. GetHavingItemData tolerates that and returns null.
		/// </summary>
		public static List<NetworkResultHavingItemData> havingItemList {
			get {
				return m_havingItemList;
			}
		}

		public static List<ResultItemData> itemList {
			get {
				return m_itemList;
			}
		}

		public static Dictionary<int, string> speciesNameTable {
			get {
				return m_speciesNameTable;
			}
			set {
				m_speciesNameTable = value;
			}
		}

		public static Dictionary<int, string> tribeNameTable {
			get {
				return m_tribeNameTable;
			}
			set {
				m_tribeNameTable = value;
			}
		}

		public static JsonTable socialTable {
			get {
				return m_socialTable;
			}
			set {
				m_socialTable = value;
			}
		}

		public static bool enablePurchase {
			get {
				return m_enablePurchase;
			}
			set {
				m_enablePurchase = value;
			}
		}

		/// <summary>
		/// Takes a raw int rather than the enum. An index outside the current BitArray's length
		/// makes the indexer throw ArgumentOutOfRangeException.
		/// </summary>
		public static bool GetServerFlags(int index)
		{
			return m_serverFlags[index];
		}

		public static void SetServerFlags(ServerFlagType index, bool enable)
		{
			m_serverFlags[(int)index] = enable;
		}

		/// <summary>
		/// If InitServerData supplied a shorter array, indices past its end throw
		/// IndexOutOfRangeException.
		/// </summary>
		public static int GetServerState(ServerStateType index)
		{
			return m_serverState[(int)index];
		}

		/// <summary>
		/// ユーザーデータ初期化
		/// </summary>
		public static void InitUserData()
		{
			// Resets to defaults: both mutes off, vibration on, and summon and sacrifice movies
			// on. CheckOptionPlayMovie reads the last two flags.
			m_userData.m_option.m_bgmMute = false;
			m_userData.m_option.m_seMute = false;
			m_userData.m_option.m_vibEnable = true;
			m_userData.m_option.m_summonEnable = true;
			m_userData.m_option.m_sacrificeEnable = true;
		}

		/// <summary>
		/// ゲームデータ初期化
		/// </summary>
		public static void InitGameData()
		{
			// Resets dungeon progress in place. Lists are cleared rather than replaced, so
			// references held elsewhere see the empty state. Position, camera direction and battle
			// party are also zeroed, and both save-work objects are cleared.
			m_gameData.m_comebackState = ComeBackState.NONE;
			m_gameData.m_dungeon.m_blockX = 0;
			m_gameData.m_dungeon.m_blockY = 0;
			m_gameData.m_dungeon.m_mapFlags.m_flags = 0u;
			m_gameData.m_dungeon.m_mapGlobalFlags.Init();
			m_gameData.m_dungeon.m_pointData.Clear();
			m_gameData.m_dungeon.m_roomPointData.Clear();
			m_gameData.m_dungeon.m_battleResultData.Clear();
			m_gameData.m_dungeon.m_dir = DungeonCameraDir.UP;
			m_gameData.m_dungeon.m_selectList.Clear();
			m_gameData.m_dungeon.m_resultList.Clear();
			m_gameData.m_dungeon.m_labyrinthId.SetKind(8);
			m_gameData.m_dungeon.m_openLabyrinthId.Clear();
			m_gameData.m_dungeon.m_battlePartyId = 0;
			m_battleManagerWork.Clear();
			m_charaManagerWork.Clear();
		}

		/// <summary>
		/// A null argument leaves the current value in place. A non-null one replaces it wholesale,
		/// so the server's array lengths then decide which indices GetServerFlags and
		/// GetServerState accept.
		/// </summary>
		public static void InitServerData(BitArray serverFlags, int[] serverState)
		{
			if (serverFlags != null) {
				m_serverFlags = serverFlags;
			}
			if (serverState != null) {
				m_serverState = serverState;
			}
		}

		public static TutorialData GetTutorialData()
		{
			return m_tutorialData;
		}

		public static void SetTutorialData(TutorialData data)
		{
			m_tutorialData = data;
		}

		public static void SetTutorialDungeonBattleSkillFlag(bool flag)
		{
			m_TutorialDungeonBattleData.m_skill = flag;
		}

		public static bool GetTutorialDungeonBattleSkillFlag()
		{
			return m_TutorialDungeonBattleData.m_skill;
		}

		public static void SetTutorialDungeonBattlePlayerUnDead(bool flag)
		{
			m_TutorialDungeonBattleData.m_playerUnDead = flag;
		}

		public static bool GetTutorialDungeonBattlePlayerUnDead()
		{
			return m_TutorialDungeonBattleData.m_playerUnDead;
		}

		public static void ClearTutorialDungeonBattlePlayerUnDead()
		{
			m_TutorialDungeonBattleData.m_playerUnDead = false;
		}

		public static void SetTutorialRewardList(List<TutorialRewardData> dataList)
		{
			m_TutorialRewardList = dataList;
		}

		public static List<TutorialRewardData> GetTutorialRewardList()
		{
			return m_TutorialRewardList;
		}

		public static int GetTutorialRewardListCount()
		{
			// Needs SetTutorialRewardList to have been called with a non-null list first, because
			// Count is read without a check.
			return m_TutorialRewardList.Count;
		}

		/// <summary>
		/// Fills species_name from speciesNameTable before adding. The table must be set and
		/// contain data.species, or the dictionary indexer throws and nothing is added. The method
		/// returns true whenever it completes.
		/// </summary>
		public static bool AddPlayerChara(CharaData data)
		{
			data.species_name = speciesNameTable[data.species];
			m_playerCharaList.Add(data);
			return true;
		}

		/// <summary>
		/// Adopts the caller's list itself, not a copy, then fills species_name on every entry
		/// under the same key rule as AddPlayerChara.
		/// </summary>
		public static void SetPlayerCharaList(List<CharaData> dataList)
		{
			m_playerCharaList = dataList;
			foreach (CharaData chara in m_playerCharaList) {
				chara.species_name = speciesNameTable[chara.species];
			}
		}

		/// <summary>
		/// Bounds-checked: index -1 or Count returns null. GetEnemyCharaFromIndex has no such
		/// check.
		/// </summary>
		public static CharaData GetPlayerCharaFromIndex(int index)
		{
			if (index >= 0 && index < m_playerCharaList.Count) {
				return m_playerCharaList[index];
			}
			return null;
		}

		/// <summary>
		/// A linear search that returns the first match. With duplicate IDs, later entries are
		/// never returned, and no match returns null.
		/// </summary>
		public static CharaData GetPlayerCharaFromID(long id)
		{
			foreach (CharaData chara in m_playerCharaList) {
				if (chara.id == id) {
					return chara;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on the location slot number and returns the first character found there, or
		/// null.
		/// </summary>
		public static CharaData GetPlayerCharaFromLocation(int no)
		{
			foreach (CharaData chara in m_playerCharaList) {
				if (chara.location == no) {
					return chara;
				}
			}
			return null;
		}

		public static void ClearPlayerChara()
		{
			m_playerCharaList.Clear();
		}

		public static int GetPlayerCharaCount()
		{
			return m_playerCharaList.Count;
		}

		public static bool AddEnemyChara(CharaData data)
		{
			m_enemyCharaList.Add(data);
			return true;
		}

		public static void SetEnemyCharaList(List<CharaData> dataList)
		{
			m_enemyCharaList = dataList;
		}

		public static CharaData GetEnemyCharaFromIndex(int index)
		{
			// No bounds check, so an out-of-range index throws ArgumentOutOfRangeException from
			// the List indexer.
			return m_enemyCharaList[index];
		}

		public static CharaData GetEnemyCharaFromID(long id)
		{
			foreach (CharaData chara in m_enemyCharaList) {
				if (chara.id == id) {
					return chara;
				}
			}
			return null;
		}

		public static CharaData GetEnemyCharaFromMonsterID(CommonID id)
		{
			foreach (CharaData chara in m_enemyCharaList) {
				if (chara.monster_id == id) {
					return chara;
				}
			}
			return null;
		}

		public static void SetEnemyPartyList(List<PartyData> dataList)
		{
			m_enemyPartyList = dataList;
		}

		/// <summary>
		/// A linear search by party id that returns the first match or null. It assumes
		/// SetEnemyPartyList has not stored null.
		/// </summary>
		public static PartyData GetEnemyPartyFromID(int id)
		{
			foreach (PartyData party in m_enemyPartyList) {
				if (party.id == id) {
					return party;
				}
			}
			return null;
		}

		public static CharaData GetEnemyCharaFromLocation(int no)
		{
			foreach (CharaData chara in m_enemyCharaList) {
				if (chara.location == no) {
					return chara;
				}
			}
			return null;
		}

		public static void ClearEnemyChara()
		{
			m_enemyCharaList.Clear();
		}

		public static void SetSkillList(List<SkillData> dataList)
		{
			m_skillList = dataList;
		}

		/// <summary>
		/// Tolerates a null list, which can only come from SetSkillList(null), and returns null in
		/// that case as well as when no ID matches.
		/// </summary>
		public static SkillData GetSkillFromID(int id)
		{
			if (m_skillList != null) {
				foreach (SkillData skill in m_skillList) {
					if (skill.id == id) {
						return skill;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Ignores data whose id is already present, so the first SkillData stored for an ID wins.
		/// When the list is null, nothing is added.
		/// </summary>
		public static void AddSkillData(SkillData addData)
		{
			if (m_skillList != null) {
				foreach (SkillData skill in m_skillList) {
					if (skill.id == addData.id) {
						return;
					}
				}
				m_skillList.Add(addData);
			}
		}

		public static void ClearSkillData()
		{
			if (m_skillList == null) {
				return;
			}
			m_skillList.Clear();
		}

		public static void SetResultMonsterList(List<ResultMonsterData> dataList)
		{
			m_resultMonsterList = dataList;
		}

		/// <summary>
		/// Returns null both while the list is unset and when no entry has the id.
		/// </summary>
		public static ResultMonsterData GetResultMonsterDataFromID(int id)
		{
			if (m_resultMonsterList != null) {
				foreach (ResultMonsterData monster in m_resultMonsterList) {
					if (monster.id == id) {
						return monster;
					}
				}
			}
			return null;
		}

		public static ResultMonsterData GetResultMonsterDataFromMonsterID(CommonID id)
		{
			if (m_resultMonsterList != null) {
				foreach (ResultMonsterData monster in m_resultMonsterList) {
					if (monster.monsterId == id) {
						return monster;
					}
				}
			}
			return null;
		}

		public static void SetItemDataList(List<ResultItemData> dataList)
		{
			m_itemList = dataList;
		}

		/// <summary>
		/// Uses CommonID's == to compare against the initial placeholder entries or whatever list
		/// SetItemDataList stored.
		/// </summary>
		public static ResultItemData GetItemDataFromId(CommonID id)
		{
			if (m_itemList != null) {
				foreach (ResultItemData item in m_itemList) {
					if (item.id == id) {
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// String == compares ordinal content, so itemId must match exactly, including case.
		/// </summary>
		public static NetworkResultHavingItemData GetHavingItemData(string id)
		{
			if (m_havingItemList != null) {
				foreach (NetworkResultHavingItemData item in m_havingItemList) {
					if (item.itemId == id) {
						return item;
					}
				}
			}
			return null;
		}

		public static void SetHavingItemData(List<NetworkResultHavingItemData> data)
		{
			m_havingItemList = data;
		}

		public static void SetMapPointData(List<PointData> dataList)
		{
			m_mapPointData = dataList;
		}

		/// <summary>
		/// キャラリソースのパスを取得する
		/// </summary>
		public static string GetCharaResourcePath(string resName, CharaResourceKind kind)
		{
			// Prepends a folder and file prefix for each kind. For example, IMAGE_S with "123"
			// gives "2DChara/img_s/s123". Any kind not listed returns resName unchanged.
			switch (kind) {
			case CharaResourceKind.IMAGE_S:
				return "2DChara/img_s/s" + resName;
			case CharaResourceKind.IMAGE_L:
				return "2DChara/img/i" + resName;
			case CharaResourceKind.BATTLE_2D:
				return "2DChara/Battle/b" + resName;
			case CharaResourceKind.BATTLE_BOSS:
				return "3DChara/Boss/" + resName;
			case CharaResourceKind.SEARCH_MAP:
				return "2DChara/SearchMap/SearchMap" + resName;
			case CharaResourceKind.ITEM_S:
				return "2DChara/ItemIcon/ItemIcon_s" + resName;
			case CharaResourceKind.ITEM_M:
				return "2DChara/ItemIcon/ItemIcon_m" + resName;
			case CharaResourceKind.ITEM_L:
				return "2DChara/ItemIcon/ItemIcon_l" + resName;
			case CharaResourceKind.SEARCHER:
				return "2DChara/Searcher/Searcher_" + resName;
			case CharaResourceKind.SEARCH_PLACE:
				return "2DChara/SearchPlace/SearchPlace" + resName;
			case CharaResourceKind.BATTLE_BG:
				return "2DChara/BattleBg/" + resName;
			case CharaResourceKind.SUMMON_BANNER:
				return "2DChara/SummonBanner/" + resName;
			case CharaResourceKind.EVENT_BANNER:
				return "2DChara/DungeonEventBanner/" + resName;
			default:
				return resName;
			}
		}

		/// <summary>
		/// マップイベントのスクリプト名を取得する
		/// </summary>
		public static string GetMapEventScriptName()
		{
			// World numbers of 1000 and above select the event prefix. For example, world 1001,
			// area 2, labyrinth 3 gives "map_event_1001_2_3", while world 5 gives "map_5_2_3".
			int world = worldNumber;
			int area = areaNumber;
			int labyrinth = labyrinthNumber;
			if (world >= 1000) {
				return "map_event_" + world.ToString() + "_" + area.ToString() + "_" + labyrinth.ToString();
			}
			return "map_" + world.ToString() + "_" + area.ToString() + "_" + labyrinth.ToString();
		}

		/// <summary>
		/// 経過時間でプレイヤーデータを更新する
		/// </summary>
		public static void UpdatePlayerData()
		{
			// Elapsed time is truncated to whole seconds, and the baseline advances by only that
			// many. A set at 10.0 s followed by a call at 12.7 s subtracts 2 and moves the
			// baseline to 12.0, so the 0.7 s carries into the next call. Each timer is reduced
			// only while it is still positive, and power or BP is recalculated right after its own
			// timer changes.
			DateTime now = DateTime.Now;
			int elapsedSeconds = (int)now.Subtract(m_playerDataSetTime).TotalSeconds;
			if (elapsedSeconds >= 1) {
				if (m_playerData.bonusRestTime > 0) {
					m_playerData.bonusRestTime -= elapsedSeconds;
				}
				if (m_playerData.recoverPowerMaxRestTime > 0) {
					m_playerData.recoverPowerMaxRestTime -= elapsedSeconds;
					m_playerData.UpdatePower();
				}
				if (m_playerData.recoverBpMaxRestTime > 0) {
					m_playerData.recoverBpMaxRestTime -= elapsedSeconds;
					m_playerData.UpdateBp();
				}
				m_playerDataSetTime = m_playerDataSetTime.AddSeconds(elapsedSeconds);
			}
		}

		/// <summary>
		/// For example, "Cave" gives "3DMap/BossStage/Cave/stage". Concatenating a null mapName
		/// yields "3DMap/BossStage//stage".
		/// </summary>
		public static string GetBossStagePath(string mapName)
		{
			return "3DMap/BossStage/" + mapName + "/stage";
		}

		public static string GetBossStagePath()
		{
			return GetBossStagePath(m_mapName);
		}

		public static int GetComboListCount()
		{
			if (m_comboList != null) {
				return m_comboList.Count;
			}
			return 0;
		}

		public static void SetComboDataList(List<ComboData> dataList)
		{
			m_comboList = dataList;
		}

		/// <summary>
		/// Handles a null list but not a bad index, which throws from the List indexer.
		/// </summary>
		public static ComboData GetComboList(int index)
		{
			if (m_comboList != null) {
				return m_comboList[index];
			}
			return null;
		}

		public static void ClearComboDataList()
		{
			// Unlike GetComboListCount, this has no null check, so it needs a non-null list from
			// the constructor or from SetComboDataList.
			m_comboList.Clear();
		}

		public static void SetInformationDataList(List<InformationData> dataList)
		{
			m_infomationList = dataList;
		}

		public static int GetInformationDataListCount()
		{
			if (m_infomationList != null) {
				return m_infomationList.Count;
			}
			return 0;
		}

		public static InformationData GetInformationDataList(int index)
		{
			if (m_infomationList != null) {
				return m_infomationList[index];
			}
			return null;
		}

		/// <summary>
		/// Resets the dungeon state first and then persists it through GlobalSave, so the saved
		/// copy matches the cleared state.
		/// </summary>
		public static void ClearComebackGameData()
		{
			InitGameData();
			GlobalSave.SaveGameData();
		}

		public static void AddDungeonResultData(DungeonResultData data)
		{
			m_gameData.m_dungeon.m_resultList.Add(data);
		}

		public static void ClearBattleManagerWork()
		{
			m_battleManagerWork.Clear();
		}

		public static BattleManagerSaveWork GetBattleManagerSaveWork()
		{
			return m_battleManagerWork;
		}

		/// <summary>
		/// オプション設定でムービーを再生するか判定する
		/// </summary>
		public static bool CheckOptionPlayMovie(string path)
		{
			// Uses case-sensitive substring tests on the path. "movie/summon_01" returns false
			// when summon movies are off, and a path containing both words is blocked if either
			// option is off. A null path throws.
			if (path.Contains("summon") && !userData.m_option.m_summonEnable) {
				return false;
			}
			if (path.Contains("sacrifice") && !userData.m_option.m_sacrificeEnable) {
				return false;
			}
			return true;
		}
	}
}
