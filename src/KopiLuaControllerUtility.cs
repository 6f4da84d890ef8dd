/*
 * Gives Lua scripts a single object of C# entry points for the game. It covers dungeon and
 * labyrinth state, server requests, sound, asset loading, GameObject and UI component setup, and
 * time, random and format helpers. Most methods either forward to Common.GlobalWork, to the active
 * director from SystemManager, or to a component found on a passed GameObject, and many return
 * null, false, zero or -1 when that target is missing instead of throwing. Server reads come in
 * pairs: a NetRequest* method opens a table on a NetReqParam, registers field names and returns
 * the table id, and the matching NetResult* method later reads the same names with that id and
 * stores the values. Loads started through the RequestLoad* helpers are recorded on
 * KopiLuaController.currentLua until ReleaseLoadData drops them. One instance is made by Create
 * and reached through Instance, and its constructor captures the sound manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Text;

using UnityEngine;

using LuaInterface;
using static SystemTask;

using Common;
//----------------------------
public class KopiLuaControllerUtility
{
    /// <summary>
    /// Returned in place of a table or request id when the NetReqParam passed in is null, so Lua
    /// can test the result against -1 instead of handling an exception.
    /// </summary>
    private const int LUA_UTIL_NET_INVALID_ID = (-1);
    /// <summary>
    /// Marker bit (bit 28) that NetRequestSkillData ORs onto a skill id when the skill is already
    /// cached and no request is needed; NetResultSkillData tests for it and masks it off again. The
    /// scheme depends on real table ids and skill ids never having this bit set, or a fetched
    /// result would be mistaken for a cached one.
    /// </summary>
    private const int NO_REQUEST_ID_ADD = 0x10000000;
    /// <summary>
    /// Sound manager taken once in the constructor through InitSoundUtility; every Sound* method
    /// goes through this field, and nothing here refreshes it afterwards.
    /// </summary>
    private SoundManager m_sound;

    /// <summary>
    /// Single shared instance; it stays null until Create runs, so Instance returns null before
    /// that.
    /// </summary>
    private static KopiLuaControllerUtility s_m_instance = null;

    //------------------------------
    // コンストラクタ
    public KopiLuaControllerUtility()
    {
        // Reads the sound manager at construction time, so SystemManager.Instance must already
        // exist when Create is first called, otherwise construction throws a
        // NullReferenceException.
        InitSoundUtility();
    }

    //------------------------------
    public static string LUA_DIR = "Res/";

    /// <summary>
    /// Builds a CharaManager from a position-keyed table of battle characters. Entries in the
    /// player segment become players with a small image path, entries in the enemy segment become
    /// enemies with a battle image path and their aiType, and entries in any other segment are
    /// skipped. leaderPos is added to CharaPosition.MARKER_LEADERMASK to mark the leader, and
    /// formation is cast to CharaManager.Formation unchecked.
    /// </summary>
    public CharaManager     createReplayCharaManager(Dictionary<CharaPosition,BattleCharaData> characters,int formation,int leaderPos)
    {
        // The new GameObject has no parent, so the manager sits at scene root until a caller
        // attaches it.
        GameObject charaManagerObj = new GameObject("CharaManager");
        CharaManager charaManager = charaManagerObj.AddComponent<CharaManager>();
        List<CharaManager.AddPlayerInf> players = new List<CharaManager.AddPlayerInf>();
        List<CharaManager.AddEnemyInf>  enemys = new List<CharaManager.AddEnemyInf>();

        foreach( KeyValuePair<CharaPosition,BattleCharaData> character in characters )
        {
            // getSegment maps each position to its side, and that side alone decides which of the
            // two lists the entry joins.
            switch( CharaManager.getSegment(character.Key) )
            {
                case CharaPosition.SegmentPlayer:
                    {
                        // The image path is the fixed prefix plus resource_name, so a
                        // resource_name of "001" gives "2DChara/img_s/s001".
                        players.Add(new CharaManager.AddPlayerInf(	character.Key,character.Value,"2DChara/img_s/s" + character.Value.resource_name) );
                        break;
                    }
                case CharaPosition.SegmentEnemy:
                    {
                        // Enemy images come from the battle folder, e.g. "2DChara/Battle/b001" for
                        // "001"; the true argument and aiType are passed through as given.
                        enemys.Add(new CharaManager.AddEnemyInf( character.Key,character.Value, true, "2DChara/Battle/b" + character.Value.resource_name,character.Value.aiType) );
                        break;
                    }
            }
        }

        // Players are added before enemies; with leaderPos 2 the leader marker is
        // MARKER_LEADERMASK + 2.
        charaManager.Add(players,(CharaPosition)(CharaPosition.MARKER_LEADERMASK + leaderPos) );
        charaManager.Add(enemys,(CharaManager.Formation)formation );

        return charaManager;
    }
    /// <summary>
    /// Each call creates another root GameObject named "BattleManager" carrying a fresh
    /// BattleManager and returns that component.
    /// </summary>
    public BattleManager    createBattleManager()
    {
        GameObject battleManagerObj = new GameObject("BattleManager");
        return battleManagerObj.AddComponent<BattleManager>();
    }

    // ドロップアイテム情報を一時的に持つオブジェクトを作成する
    public ResultItemDropData CreateResultItemDropData(CommonID id, int num)
    {
        // Returns a plain data holder only; nothing is added to the global temporary result list
        // here.
        return new ResultItemDropData() { id = id, num = num};
    }

    public List<ResultItemDropData> GetTempResultItemList()
    {
        // Returns the shared list itself, not a copy, so changes made by Lua are seen by every
        // later reader of GlobalWork.tempResultItemList.
        return Common.GlobalWork.tempResultItemList;
    }

    // アクティブラビリンス情報生成
    public bool ExecCreateActiveLabyrinthInfo()
    {
        // Always reports false and performs no work.
        return false;
    }

    // ダンジョン初期化
    public void InitDungeon()
    {
        // The active director is cast with as; outside a dungeon the cast yields null and the call
        // quietly does nothing. The other dungeon helpers below use the same lookup and the same
        // silent skip.
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            dungeonDir.InitDungeon();
        }
    }

    // ダンジョンのエントリー情報をリセット
    public void ResetDungeonEntry()
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            dungeonDir.ResetDungeonEntry();
        }
    }

    // ダンジョンポイント情報のクリア
    public void ClearDungeonPointData()
    {
        // Each of the three point containers is emptied only when it exists; the container objects
        // themselves are kept, so later loads can fill them again.
        if (null != Common.GlobalWork.gameData.m_dungeon.m_pointData)
        {
            Common.GlobalWork.gameData.m_dungeon.m_pointData.Clear();
        }

        if (null != Common.GlobalWork.gameData.m_dungeon.m_roomPointData)
        {
            Common.GlobalWork.gameData.m_dungeon.m_roomPointData.Clear();
        }

        if (null != Common.GlobalWork.mapPointData)
        {
            Common.GlobalWork.mapPointData.Clear();
        }
    }

    // ダンジョン継続データを保存する
    public void SaveDungeonContinueGameData()
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            dungeonDir.SaveDungeonContinueGameData();
        }
    }

    // ダンジョンエントリー情報を取得
    public DungeonEntry GetDungeonEntry()
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            // Returns the director's own entry object, not a copy; callers get null outside a
            // dungeon and must allow for it, as EntryDungeonEventFunction does.
            return dungeonDir.dungeonEntry;
        }

        return null;
    }

    // ダンジョンイベント関数の実行を開始
    public void EntryDungeonEventFunction(int eventType, string funcName, int funcType)
    {
        // Goes through GetDungeonEntry so the no-director case is handled in one place; without an
        // entry the event function is not registered at all.
        DungeonEntry dungeonEntry = GetDungeonEntry();
        if (null != dungeonEntry)
        {
            dungeonEntry.EntryEventFunc(eventType, funcName, funcType);
        }
    }

    // ボスステージパス取得
    public string GetBossStagePath()
    {
        return Common.GlobalWork.GetBossStagePath();
    }

    // ダンジョン終了フラグセット
    public void SetDungeonExit()
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            // Only raises the EXIT_REQ local flag on the dungeon's Lua object; nothing else about
            // the dungeon is changed here.
            dungeonDir.GetLua().lua.SetLocalFlag((int)DungeonDirector.DungeonLua.LocalFlagType.EXIT_REQ, true);
        }
    }

    // リザルトデータ保存をセット
    public void SetDungeonSaveResultData()
    {
        // The comeback state is set before saving so the stored game data records that the run
        // reached the result stage.
        Common.GlobalWork.gameData.m_comebackState = ComeBackState.RESULT;
        Common.GlobalSave.SaveGameData();
    }

    // ダンジョンフラグ取得
    public bool GetDungeonFlag(int index)
    {
        // index is one-based: 1 to 32 map to flag slots 0 to 31. index 1 reads slot 0 and index 32
        // reads slot 31, while 0 or 33 fall into the else branch and return false.
        if ((0 <= (index-1)) && ((index-1) < 32))
        {
            return Common.GlobalWork.gameData.m_dungeon.m_mapFlags.GetFlag(index-1);
        }
        else
        {
            DebugString("GetDungeonFlag() index over");
        }
        return false;
    }

    // ダンジョンフラグセット
    public void SetDungeonFlag(int index, bool flag)
    {
        // Uses the same one-based mapping as GetDungeonFlag; an out-of-range index leaves every
        // flag unchanged.
        if ((0 <= (index-1)) && ((index-1) < 32))
        {
            Common.GlobalWork.gameData.m_dungeon.m_mapFlags.SetFlag(index-1, flag);
        }
        else
        {
            DebugString("SetDungeonFlag() index over");
        }
    }

    // ダンジョングローバルフラグ取得
    public bool GetDungeonGlobalFlag(string name)
    {
        // Global flags are keyed by name rather than by slot, and come from the list loaded by
        // NetResultLabyrinthGlobalFlags.
        return Common.GlobalWork.gameData.m_dungeon.m_mapGlobalFlags.GetFlag(name);
    }

    // ダンジョングローバルフラグセット
    public void SetDungeonGlobalFlag(string name, bool flag)
    {
        Common.GlobalWork.gameData.m_dungeon.m_mapGlobalFlags.SetFlag(name, flag);
    }

    //----------------------------

    //------------------------------
    // ラビリンスリクエスト決定
    public NetworkRequestLabyrinthDecision NetRequestLabyrinthDecision(string labyrinthId, string friendId)
    {
        // フォーメーションをクリアして、復帰データをクリア(格納し直す)
        Common.GlobalWork.ClearComebackGameData();

        // long.Parse throws on non-numeric or out-of-range text, by which point the comeback data
        // has already been cleared. The parsed id becomes the current labyrinth that the
        // GetNowLabyrinth and SetNowLabyrinth helpers read and rewrite.
        Common.GlobalWork.gameData.m_dungeon.m_labyrinthId = new CommonID(long.Parse(labyrinthId));

        // The request object is returned so the caller can track its progress.
        return new NetworkRequestLabyrinthDecision(labyrinthId, friendId);
    }

    // ラビリンス開始情報取得リクエスト
    public int NetRequestLabyrinthInfo(NetReqParam req)
    {
        // リクエストを登録
        int id = req.beginTable ("ActiveLabyrinthInfo");
        // Fourteen fields are registered on one table so they arrive in a single response, and
        // each name must match a key read back in NetResultLabyrinthInfo. The false argument is
        // the non-forced form that NetTableGetRequest also uses.
        req.getRequest(id, "json_map_data", false);
        req.getRequest(id, "json_map_info_data", false);
        req.getRequest(id, "json_event_data", false);
        req.getRequest(id, "json_friend_data", false);
        req.getRequest(id, "json_battle_data", false);
        req.getRequest(id, "json_boss_data", false);
        req.getRequest(id, "map_num", false);
        req.getRequest(id, "active_num", false);
        req.getRequest(id, "json_party_data", false);
        req.getRequest(id, "json_monster_data", false);
        req.getRequest(id, "json_player_monster_data", false);
        req.getRequest(id, "json_skill_data", false);
        req.getRequest(id, "json_drop_monster_data", false);
        req.getRequest(id, "json_item_data", false);
        // endTable closes registration for this id; the id is returned so the caller can hand it
        // to NetResultLabyrinthInfo once the response has arrived.
        req.endTable(id);

        return id;
    }

    // ラビリンス開始情報取得結果
    public void NetResultLabyrinthInfo(NetReqParam req, int id)
    {

        // Results are stored only while a DungeonDirector is active; without one, neither the map
        // data nor the global lists below are written.
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            // Each getResult call converts the stored result for one key into the requested type;
            // the keys mirror those in NetRequestLabyrinthInfo.
            dungeonDir.SetDungeonMapData(      req.getResult<MapBlockData[]>(id, "json_map_data"));
            dungeonDir.SetDungeonMapInfoData(  req.getResult<MapInfoData>(   id, "json_map_info_data"));
            dungeonDir.SetDungeonMapEventData( req.getResult<MapEventData[]> (id, "json_event_data"));
            dungeonDir.SetDungeonMapFriendData(req.getResult<MapFriendData[]>(id, "json_friend_data"));
            dungeonDir.SetDungeonMapBattleData(req.getResult<MapBattleData[]>(id, "json_battle_data"));
            dungeonDir.SetDungeonMapBossData(  req.getResult<MapBossData[]>(  id, "json_boss_data"));
            dungeonDir.SetDungeonMapMapNum(    req.getResult<int>(id, "map_num"));
            dungeonDir.SetDungeonMapActiveNum( req.getResult<int>(id, "active_num"));

            // ダンジョングローバルデータにセット
            Common.GlobalWork.SetEnemyPartyList(   req.getResult<List<PartyData>>(     id, "json_party_data"));
            // These lists go to Common.GlobalWork instead of the director, so they stay readable
            // through GlobalWork getters after the director changes; the player monster list goes
            // through the same setter NetResultALLPlayerCharaData uses.
            Common.GlobalWork.SetEnemyCharaList(   req.getResult<List<CharaData>>(     id, "json_monster_data"));
            Common.GlobalWork.SetPlayerCharaList(  req.getResult<List<CharaData>>(     id, "json_player_monster_data"));
            Common.GlobalWork.SetSkillList(    req.getResult<List<SkillData>>(    id, "json_skill_data"));
            Common.GlobalWork.SetResultMonsterList(req.getResult<List<ResultMonsterData>>(id, "json_drop_monster_data"));
            Common.GlobalWork.SetItemDataList( req.getResult<List<ResultItemData>>(id, "json_item_data"));
        }

    }

    // ラビリンスマッピングデータ取得リクエスト送信
    public int NetRequestLabyrinthMappingData(NetReqParam req)
    {
        // Uses the same "DungeonProgressActive" table name as NetRequestLabyrinthLocalFlags but
        // asks only for json_mapping.
        int id = req.beginTable("DungeonProgressActive");
        req.getRequest(id, "json_mapping", false);
        req.endTable(id);

        return id;
    }

    // ラビリンスマッピングデータ取得結果
    public void NetResultLabyrinthMappingData(NetReqParam req, int id)
    {
        // The point list goes to SetMapPointData as returned, with no null check here.
        Common.GlobalWork.SetMapPointData(req.getResult<List<PointData>>(id, "json_mapping"));
    }

    // ラビリンスローカルフラグデータ取得リクエスト送信
    public int NetRequestLabyrinthLocalFlags(NetReqParam req)
    {
        // Same table name as the mapping request but a different field, "flags", which
        // NetResultLabyrinthLocalFlags reads back as one unsigned 32-bit value.
        int id = req.beginTable("DungeonProgressActive");
        req.getRequest(id, "flags", false);
        req.endTable(id);

        return id;
    }

    // ラビリンスローカルフラグデータ取得結果
    public void NetResultLabyrinthLocalFlags(NetReqParam req, int id)
    {
        // 結果はとりあえず、そのまま32bit値
        Common.GlobalWork.gameData.m_dungeon.m_mapFlags.m_flags = req.getResult<uint>(id, "flags");
    }

    // グローバルフラグデータ取得リクエスト送信
    public int NetRequestLabyrinthGlobalFlags(NetReqParam req)
    {
        // The LabyrinthGlobalFlagList table returns its flags in a single "value" field, which the
        // result method reads as a string array.
        int id = req.beginTable("LabyrinthGlobalFlagList");
        req.getRequest(id, "value", false);
        req.endTable(id);

        return id;
    }

    // グローバルフラグデータ取得結果
    public void NetResultLabyrinthGlobalFlags(NetReqParam req, int id)
    {
        // A missing or null value leaves the existing global flags as they are; otherwise Init
        // rebuilds them from the returned names.
        string[] globalStrFlags = req.getResult<string[]>(id, "value");
        if (null != globalStrFlags)
        {
            // 初期化
            Common.GlobalWork.gameData.m_dungeon.m_mapGlobalFlags.Init(globalStrFlags);
        }
    }

    // ラビリンスバトルスキップチケット消費リクエスト送信
    public NetworkRequestGeneral NetRequestLabyrinthPayCost()
    {
        // The null argument sends no JSON body; false is the same third argument
        // CreateNetworkRequestGeneral passes.
        return new NetworkRequestGeneral("LABYRINTH_PAY_COST", null, false);
    }

    //----------------------------

    // ダンジョンリザルトEXP獲得数取得
    public int GetDungeonResultExp()
    {
        // The result getters below each scan m_resultList from start to end. Every entry has a
        // type and two long parameters whose meaning depends on that type.
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == (int)DungeonResultItemType.EXP)
            {
                // For EXP entries param0 is the amount, cast to int before adding; EXP entries of
                // 100 and 250 give 350.
                num += (int)resultData.m_param0;
            }
        }
        return num;
    }

    // ダンジョンリザルトゴールド獲得数取得
    public int GetDungeonResultGold()
    {
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == (int)DungeonResultItemType.MONEY)
            {
                // Same summation as GetDungeonResultExp, restricted to MONEY entries.
                num += (int)resultData.m_param0;
            }
        }
        return num;
    }

    // ダンジョンリザルトフレンドポイント獲得数取得
    public int GetDungeonResultFriendPoint()
    {
        int point = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == (int)DungeonResultItemType.FRIEND_POINT)
            {
                // Same summation for FRIEND_POINT entries.
                point += (int)resultData.m_param0;
            }
        }
        return point;
    }

    // ダンジョンリザルトアイテム獲得数取得
    public int GetDungeonResultItemNum()
    {
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == (int)DungeonResultItemType.ITEM)
            {
                // For ITEM entries param0 is the item id and param1 the quantity, and only
                // non-event items count here. Entries (normal item, 3) and (event item, 2) give 3.
                if (!IsEventItem(new CommonID(resultData.m_param0)))
                {
                    num += (int)resultData.m_param1;
                }
            }
        }
        return num;
    }

    // ダンジョンリザルトイベントアイテム獲得数取得
    public int GetDungeonResultEventItemNum()
    {
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == (int)DungeonResultItemType.ITEM)
            {
                // Mirror of GetDungeonResultItemNum over the same ITEM entries, keeping only event
                // items, so the two totals together equal all item quantities.
                if (IsEventItem(new CommonID(resultData.m_param0)))
                {
                    num += (int)resultData.m_param1;
                }
            }
        }
        return num;
    }

    // ダンジョンリザルトモンスター取得数取得
    public int GetDungeonResultMonster(int rarity)
    {
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == (int)DungeonResultItemType.MONSTER)
            {
                // For MONSTER entries param1 is the rarity; entries are counted, not summed, so
                // three rarity-4 monsters and one rarity-5 monster give 3 for rarity 4.
                if (rarity == (int)resultData.m_param1)
                {
                    num++;
                }
            }
        }
        return num;
    }

    // ダンジョンリザルトから指定識別子の獲得数取得
    public int GetDungeonResultDataNum(int type)
    {
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == type)
            {
                // Counts matching entries whatever their parameters hold.
                num++;
            }
        }
        return num;
    }

    // ダンジョンリザルトから指定識別子の獲得数取得
    public int GetDungeonResultDataNumRefParam(int type, int paramIndex)
    {
        int num = 0;

        foreach (DungeonResultData resultData in Common.GlobalWork.gameData.m_dungeon.m_resultList)
        {
            if (resultData.m_type == type)
            {
                // paramIndex 0 sums param0; any other value, negative ones included, sums param1.
                // Each long is cast to int before adding.
                if (0 == paramIndex)
                {
                    num += (int)resultData.m_param0;
                }
                else
                {
                    num += (int)resultData.m_param1;
                }
            }
        }
        return num;
    }

    public List<DungeonResultData> GetDungeonResultDataList()
    {
        // Returns the live list, not a copy.
        return Common.GlobalWork.gameData.m_dungeon.m_resultList;
    }

    // ダンジョンリザルトデータを追加
    public void AddDungeonResultData(int type, long param0, long param1)
    {
        // The type should be a DungeonResultItemType value, since the getters above compare m_type
        // against those values to find entries.
        Common.GlobalWork.AddDungeonResultData(new DungeonResultData() { m_type = type, m_param0 = param0, m_param1 = param1 });
    }
    public void AddDungeonResultDataCommonID(int type, CommonID param0, long param1)
    {
        // Stores the id's ReplaceType value as param0; the item getters rebuild a CommonID from
        // that long before calling IsEventItem.
        Common.GlobalWork.AddDungeonResultData(new DungeonResultData() { m_type = type, m_param0 = param0.ReplaceType, m_param1 = param1 });
    }

    public bool IsEventItem(CommonID id)
    {
        // イベント情報取得
        int labyrinth = id.GetData(40, 16);
        // GetData(40, 16) reads a number out of the id, and only values from 2 to 999 mark an
        // event item: 1 gives false, 2 gives true, 999 gives true and 1000 gives false.
        if ((1 >= labyrinth) ||
            (1000 <= labyrinth))
        {
            return false;
        }
        return true;
    }

    public  void NetworkRequestNextRandomLabyrinth()
    {
        // Only constructs the request and drops the reference, so nothing is returned for Lua to
        // poll.
        new NetworkRequestNextRandomLabyrinth();
    }
    //----------------------------
    public void SetOpenLabyrinth( int world,int area,int labyrinth )
    {

        // A fresh CommonID is filled by SetLabyrinthID from the three numbers and then added to
        // the open-labyrinth collection.
        CommonID openLabyrinth = new CommonID();
        Common.Utility.SetLabyrinthID( openLabyrinth,world,area,labyrinth );

        Common.GlobalWork.gameData.m_dungeon.m_openLabyrinthId.Add( openLabyrinth );
    }
    //----------------------------
    public NetworkRequestLabyrinthResult NetRequsetLabyrinthResult()
    {
        // リクエストを登録
        return new NetworkRequestLabyrinthResult();
    }
    //----------------------------
    public NetworkRequestLabyrinthRetire NetRequsetLabyrinthRetire()
    {
        // リクエストを登録
        return new NetworkRequestLabyrinthRetire();
    }
    //----------------------------
    // 現在の挑戦中のラビリンスのワールド取得
    public int GetNowLabyrinthWorld()
    {
        // The GetNowLabyrinth and SetNowLabyrinth pairs all work on the same m_labyrinthId that
        // NetRequestLabyrinthDecision stores, reading or writing one part of it through
        // Common.Utility.
        return Common.Utility.GetLabyrinthWorldNumber(Common.GlobalWork.gameData.m_dungeon.m_labyrinthId);
    }
    //----------------------------
    // 現在の挑戦中のラビリンスのワールド設定
    public void SetNowLabyrinthWorld(int world)
    {
        Common.Utility.SetLabyrinthWorldNumber(Common.GlobalWork.gameData.m_dungeon.m_labyrinthId,world);
    }

    //----------------------------
    // 現在の挑戦中のラビリンスのエリア取得
    public int GetNowLabyrinthArea()
    {
        return Common.Utility.GetLabyrinthAreaNumber(Common.GlobalWork.gameData.m_dungeon.m_labyrinthId);
    }
    //----------------------------
    // 現在の挑戦中のラビリンスのエリア設定
    public void SetNowLabyrinthArea(int area)
    {
        Common.Utility.SetLabyrinthAreaNumber(Common.GlobalWork.gameData.m_dungeon.m_labyrinthId,area);
    }

    //----------------------------
    // 現在の挑戦中のラビリンスのラビリンス取得
    public int GetNowLabyrinthLabyrinth()
    {
        return Common.Utility.GetLabyrinthLabyrinthNumber(Common.GlobalWork.gameData.m_dungeon.m_labyrinthId);
    }
    //----------------------------
    // 現在の挑戦中のラビリンスのラビリンス設定
    public void SetNowLabyrinthLabyrinth(int labyrinth)
    {
        Common.Utility.SetLabyrinthLabyrinthNumber(Common.GlobalWork.gameData.m_dungeon.m_labyrinthId,labyrinth);
    }

    //------------------------------
    // リクエストアイコン読み込み
    public void LoadRequestChara2DDungeonMonsterIcon(GameObject obj, int type)
    {
        // Loads one of three fixed item icons into the Chara2D on obj; the resource names are
        // passed unchanged to GetCharaResourcePath with the ITEM_M kind. A null obj, a missing
        // Chara2D or an unknown type loads nothing.
        if (null != obj)
        {
            Chara2D chara = obj.GetComponent<Chara2D>();
            if (null != chara)
            {
                switch (type)
                {
                    case (int)Common.DungeonDefine.DUNGEON_RESULT_ICON.GOLD:
                        chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath("_22", CharaResourceKind.ITEM_M));
                        break;
                    case (int)Common.DungeonDefine.DUNGEON_RESULT_ICON.ITEM:
                        chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath("_24", CharaResourceKind.ITEM_M));
                        break;
                    case (int)Common.DungeonDefine.DUNGEON_RESULT_ICON.EVENT_ITEM:
                        chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath("_23", CharaResourceKind.ITEM_M));
                        break;
                    default:
                        // DebugString has an empty body, so this message and every other one sent
                        // to it is discarded.
                        DebugString("LoadRequestChara2DDungeonMonsterIcon:DungeonMonsterResultIcon に未定義の値が設定されました( " + type + " )");
                        break;
                }
            }
        }
    }

    //------------------------------
    // 戦闘結果：獲得EXP取得
    public int GetBattleResultExp()
    {
        // Each battle-result getter needs an active DungeonDirector and returns 0 or null without
        // one; dungeonEntry is used without a null check, so it must be set whenever such a
        // director is active.
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            return dungeonDir.dungeonEntry.GetBattleResultExp();
        }

        return 0;
    }

    // 戦闘結果：獲得ゴールド取得
    public int GetBattleResultGold()
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            return dungeonDir.dungeonEntry.GetBattleResultGold();
        }

        return 0;
    }

    // 戦闘結果：モンスター獲得数取得
    public int GetBattleResultMonster(int rarity)
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            return dungeonDir.dungeonEntry.GetBattleResultMonster(rarity);
        }

        return 0;
    }

    // ダンジョン戦闘中のパーティーデータ取得
    public PartyData GetBattlePartyData()
    {
        DungeonDirector dungeonDir = SystemManager.Instance.GetActiveDirector() as DungeonDirector;
        if (null != dungeonDir)
        {
            return dungeonDir.dungeonEntry.GetBattlePartyData();
        }

        return null;
    }

    public PartyData GetEnemyPartyFromID(int partyId)
    {
        return Common.GlobalWork.GetEnemyPartyFromID(partyId);
    }

    //------------------------------
    // 戦闘結果データ取得
    public List<BattleResultData> GetDungeonBattleResultDataList()
    {
        // Returns the live battle result list.
        return Common.GlobalWork.gameData.m_dungeon.m_battleResultData;
    }
    //------------------------------
    // ネットキャッシュクリア
    public void NetClearCache()
    {
        // Clears every cached table result held by NetReqParam; NetRemoveCache drops one table by
        // name instead.
        NetReqParam.ClearCache();
    }

    // ネットキャッシュ単体クリア
    public void NetRemoveCache(string table)
    {
        NetReqParam.RemoveCache(table);
    }

    // ネットリクエストインスタンス生成
    public NetReqParam NetCreateReqest()
    {
        // Lua obtains its NetReqParam here and passes it back as req to the table helpers and
        // result readers below.
        return NetReqParam.ShareNetReqParam();
    }

    // ネットリクエスト存在チェック
    public bool NetRequestExist()
    {
        // Returns the negation of isEnd: true while the network manager has not reached its end
        // state.
        if (NetworkManager.Instance.isEnd) { return false; }
        return true;
    }

    // ネットリクエスト中断チェック
    public bool NetRequestSuspend()
    {
        // Returns false while the manager is suspended and true otherwise, so true means not
        // suspended.
        if (NetworkManager.Instance.suspend){ return false; }
        return true;
    }

    // ネットリクエストクリア
    public void NetClearRequest()
    {
        // Clears the manager's pending requests.
        NetworkManager.Instance.ClearRequest(); // リクエストキャンセル
    }

    // ネットリクエストリトライ
    public void NetRequestRetry()
    {
        // The shared cache is emptied before Retry, so the retry starts with no cached table
        // results.
        NetReqParam.ClearCache(); // キャッシュをクリア
        NetworkManager.Instance.Retry();
    }

    // 直近のネットリクエスト番号の取得
    public int GetNetResponseId()
    {
        // responseId is cast to int.
        return (int)NetworkWork.Instance.responseId;
    }

    public string GetNetUrl(string key)
    {
        return NetworkWork.Instance.GetUrl(key);
    }

    public string GetNetHelpUrl()
    {
        return NetworkWork.Instance.GetUrl(NETWORK_URL.HELP);
    }

    public string GetNetInformationUrl()
    {
        return NetworkWork.Instance.GetUrl(NETWORK_URL.INFORMATION_INDEX);
    }

    //------------------------------
    // ネットワーク一般リクエスト
    public NetworkRequestGeneral CreateNetworkRequestGeneral(string urlType, JsonTable table)
    {
        return new NetworkRequestGeneral(urlType, table, false);
    }

    //------------------------------
    // テーブル開始
    public int NetTableBegin(NetReqParam req, string tableName)
    {
        // beginTable opens a request table by name and returns its id, which every other NetTable*
        // helper and result reader then takes.
        if (null != req)
        {
            return req.beginTable(tableName);
        }
        return LUA_UTIL_NET_INVALID_ID;
    }

    // テーブル終了
    public bool NetTableEnd(NetReqParam req, int id)
    {
        if (null != req)
        {
            // Closes the table for id; false when req is null.
            return req.endTable(id);
        }
        return false;
    }

    // テーブル中身のパラメータ設定
    public bool NetTableSetArg(NetReqParam req, int id, string argName, object argParam)
    {
        if (null != req)
        {
            // Sets one argument on the open table, as NetRequestLeaderFriendCharaData does with
            // player_id.
            return req.setTableArg(id, argName, argParam);
        }
        return false;
    }

    // テーブル結果取得リクエスト送信
    public bool NetTableGetRequest(NetReqParam req, int id, string paramName)
    {
        if (null != req)
        {
            // false asks for the field without forcing; NetTableGetRequestForce passes true so the
            // field is requested even when a cached copy exists.
            return req.getRequest(id, paramName, false);
        }
        return false;
    }

    // テーブル結果取得リクエスト送信（キャッシュがあっても上書き）
    public bool NetTableGetRequestForce(NetReqParam req, int id, string paramName)
    {
        if (null != req)
        {
            return req.getRequest(id, paramName, true);
        }
        return false;
    }

    // テーブル中身の存在確認
    public bool NetTableIsResult(NetReqParam req,int id, string name)
    {
        // Unlike the builders above, these readers do not check req, so a null req throws a
        // NullReferenceException.
        return req.isResult(id , name);
    }

    // テーブル結果取得
    public bool NetTableGetResultBool(NetReqParam req, int id, string name)
    {
        return req.getResultBool(id, name);
    }

    public int NetTableGetResultInt(NetReqParam req, int id, string name)
    {
        return req.getResultInt(id, name);
    }

    public double NetTableGetResultDouble(NetReqParam req, int id, string name)
    {
        return req.getResultDouble(id, name);
    }

    public string NetTableGetResultString(NetReqParam req, int id, string name)
    {
        return req.getResultString(id, name);
    }

    public Dictionary<string, object> NetTableGetResultTable(NetReqParam req, int id, string name)
    {
        // result の取得
        return req.getResult<Dictionary<string, object>>(id, name);
    }

    public void NetTableGetResultTableArray(LuaTable table, NetReqParam req, int id, string name)
    {
        // Copies the result list into a Lua table at keys 1 to Count to match Lua's one-based
        // arrays; [a, b] becomes [1]=a and [2]=b. Keys beyond Count that already existed keep
        // their values.
        List<object> src = req.getResult<List<object>>(id,name);
        for (int i=0;i<src.Count;i++){
            table[i+1] = src[i];
        }
    }

    //------------------------------
    // ネットリクエスト送信
    public int NetRequest(NetReqParam req, string name)
    {
        if(null != req)
        {
            // Sends the named request with no arguments and returns its request id, or -1 for a
            // null req.
            return req.request(name, null);
        }
        return LUA_UTIL_NET_INVALID_ID;
    }

    public int NetRequest(NetReqParam req, string name, string argName, object argValue)
    {
        if(null != req)
        {
            // Wraps one argument name and value in a new JsonTable that becomes the request body.
            return req.request(name, new JsonTable(argName, argValue));
        }
        return LUA_UTIL_NET_INVALID_ID;
    }

    public JsonTable CreateJsonTable()
    {
        return new JsonTable();
    }

    public JsonTable CreateJsonTableArgument(object arg)
    {
        // Builds a table from an object; SetJsonTableValue and AddJsonTableValue then add named or
        // unnamed entries before NetRequestArg sends it.
        return new JsonTable(arg);
    }

    public void SetJsonTableValue(JsonTable arg, string name, object val)
    {
        arg.SetValue(name, val);
    }

    public void AddJsonTableValue(JsonTable arg, object val)
    {
        arg.Add(val);
    }

    public int NetRequestArg(NetReqParam req, string name, JsonTable jsonTable)
    {
        if(null != req)
        {
            // Like NetRequest but with a JsonTable built by the caller.
            return req.request(name, jsonTable);
        }
        return LUA_UTIL_NET_INVALID_ID;
    }

    //---

    // リクエスト結果取得
    public bool NetIsResult(NetReqParam req, int id)
    {
        // These readers take a request id from NetRequest or NetRequestArg rather than a table id,
        // and also do not check req.
        return req.isResult(id);
    }

    public bool NetGetResultBool(NetReqParam req, int id)
    {
        return req.getResultBool(id);
    }

    public int NetGetResultInt(NetReqParam req, int id)
    {
        return req.getResultInt(id);
    }

    public double NetGetResultDouble(NetReqParam req, int id)
    {
        return req.getResultDouble(id);
    }

    public string NetGetResultString(NetReqParam req, int id)
    {
        return req.getResultString(id);
    }

    public Dictionary<string, object> NetGetResultTable(NetReqParam req, int id)
    {
        // result の取得
        return req.getResult<Dictionary<string, object>>(id);
    }

    public void NetGetResultTableArray(LuaTable table, NetReqParam req, int id)
    {
        // Same one-based copy into the Lua table as NetTableGetResultTableArray.
        List<object> src = req.getResult<List<object>>(id);
        for (int i=0;i<src.Count;i++){
            table[i+1] = src[i];
        }
    }

    // アイテム受け取り可能フラグ取得
    public bool NetGetTableGetReturnValue(NetReqParam req, int id)
    {
        return req.getTableGetReturnValue(id);
    }

    //----------------------------
    // ユーザ認証リクエスト
    public void NetworkRequestAuth()
    {
        // Constructs the auth request and drops the reference; nothing is returned for Lua to
        // track.
        new NetReqAuth();
    }

    // ユーザ認証通信
    public void NetReqPlayerCreate(string nickname, string password, int first_mosnter, string invitor = null)
    {
        // invitor defaults to null when Lua leaves it out.
        new NetReqPlayerCreate(nickname, password, first_mosnter, invitor);
    }

    // プレイヤー引継ぎ通信
    public void NetReqPlayerMigration(string zaltevik_id)
    {
        new NetReqPlayerMigration(zaltevik_id);
    }

    // 家情報取得通信
    public object NetReqPlayerHomeInfo()
    {
        // The request is returned typed as object.
        return new NetReqPlayerHomeInfo();
    }

    // ログイン通信
    public object NetReqPlayerLogin()
    {
        return new NetReqPlayerLogin();
    }

    // ログイン通信 ログインIDから
    public void NetReqPlayerZaltevikIdLogin(string zaltevik_id)
    {
        new NetReqPlayerZaltevikIdLogin(zaltevik_id);
    }

    // プレイヤーデータ取得
    public int NetRequestPlayerData(NetReqParam req)
    {
        // リクエストを登録
        int reqtableId = req.beginTable ("PlayerData");
        // "all" asks for the whole PlayerData record in one field, which NetResultPlayerData reads
        // back with the same key.
        req.getRequest(reqtableId, "all", false);
        req.endTable(reqtableId);

        return reqtableId;
    }

    // プレイヤーデータ取得
    public void NetResultPlayerData(NetReqParam req, int id)
    {
        PlayerData playerData = req.getResult<PlayerData>(id, "all");

        // A null result logs and returns, leaving the previous GlobalWork.playerData in place.
        if (playerData == null)
        {
            UnityEngine.Debug.Log("PlayerData is Null");
            return;
        }

        // Replaces the shared player data object as a whole.
        Common.GlobalWork.playerData = playerData;

        return;
    }

    // プレイヤーのモンスター一覧データ取得
    public int NetRequestALLPlayerCharaData(NetReqParam req)
    {
        // リクエストを登録
        int reqtableId = req.beginTable ("SummonMonsters");
        // Same SummonMonsters table as the friend-leader request, but asks for all of the player's
        // monsters.
        req.getRequest(reqtableId, "all", false);
        req.endTable(reqtableId);

        return reqtableId;
    }

    // プレイヤーのモンスターの一覧データ取得
    public void NetResultALLPlayerCharaData(NetReqParam req,int id)
    {
        List<CharaData> charaInfoList = req.getResult<List<CharaData>>(id, "all");

        // The list is passed to SetPlayerCharaList as returned, without the null check
        // NetResultPlayerData makes.
        Common.GlobalWork.SetPlayerCharaList(charaInfoList);
        return;
    }

    // フレンドのリーダーのモンスターデータ取得（プレイヤーIDから）
    public int NetRequestLeaderFriendCharaData(NetReqParam req, string playerId)
    {
        // リクエストを登録
        int reqtableId = req.beginTable ("SummonMonsters");
        // player_id selects whose monsters are read, and the "leader" field returns a list.
        req.setTableArg(reqtableId, "player_id", playerId);
        req.getRequest(reqtableId, "leader", false);
        req.endTable(reqtableId);

        return reqtableId;
    }

    // フレンドのリーダーのモンスターデータ取得
    public CharaData NetResultLeaderFriendCharaData(NetReqParam req,int id)
    {
        List<CharaData> charaInfo = req.getResult<List<CharaData>>(id, "leader");

        // Returns the first element; an empty list throws ArgumentOutOfRangeException and a null
        // list throws NullReferenceException.
        return charaInfo[0];
    }

    // 召喚（ガチャの抽選）通信
    public NetReqSummon NetRequestSummon(string summonType, int summonNum)
    {
        return new NetReqSummon(summonType, summonNum);
    }

    // コンボ情報取得
    public int NetRequestComboData(NetReqParam req, long[] formIDData)
    {
        // リクエストを登録
        int reqtableId = req.beginTable ("PartyCombos");

        // The field name is the JSON text of the id array, so NetResultComboData must receive the
        // same array to rebuild an identical key.
        string str = JsonTable.CreateJsonText(formIDData,true);

        req.getRequest(reqtableId, str, false);
        req.endTable(reqtableId);

        return reqtableId;
    }

    // コンボ情報取得
    public void NetResultComboData(NetReqParam req, int netReqId, long[] formIDData )
    {
        string str = JsonTable.CreateJsonText(formIDData,true);
        // Rebuilds the key from formIDData; a different array, or the same ids in another order,
        // names a different field.
        List<ComboData> comboList = req.getResult<List<ComboData>>(netReqId, str);

        if ( comboList!=null )
        {
            // A null list leaves the stored combo list unchanged.
            Common.GlobalWork.SetComboDataList(comboList);
        }
    }

    // モンスタースキル情報取得リクエスト送信
    public int NetRequestSkillData(NetReqParam req, int skillId)
    {
        // When the skill is already in the global list no request is made, and the id is returned
        // with the marker bit instead of a table id.
        SkillData skillData = Common.GlobalWork.GetSkillFromID(skillId);

        if (null != skillData)
        {
            // For skillId 12 this returns 0x1000000C.
            return NO_REQUEST_ID_ADD | skillId;
        }

        // Otherwise a MonsterSkill table is opened with skill_id as its argument, and the skill is
        // read from its "data" field.
        int id = req.beginTable("MonsterSkill");
        req.setTableArg(id, "skill_id", skillId);
        req.getRequest(id, "data", false);
        req.endTable(id);

        return id;
    }
    // モンスタースキル情報取得結果
    public SkillData NetResultSkillData(NetReqParam req, int netReqId)
    {
        // リクエストが不要なデータだった場合の処理
        if ((netReqId & NO_REQUEST_ID_ADD) != 0)
        {
            // Clearing the marker restores the skill id, e.g. 0x1000000C & ~0x10000000 gives 12,
            // and the cached skill is returned.
            return Common.GlobalWork.GetSkillFromID(netReqId & ~NO_REQUEST_ID_ADD);
        }

        {
            // 結果、スキルデータを返す（手持ちじゃないデータも照会するので）
            SkillData skillData = req.getResult<SkillData>(netReqId, "data");
            // The fetched skill is returned but not added to the global list; AddSkillData does
            // that when needed.
            return skillData;
        }
    }
    // モンスターコモンスキル情報取得リクエスト送信
    public int NetRequestCommonSkillData(NetReqParam req)
    {
        int id = req.beginTable("MonsterCommonSkillList");
        req.getRequest(id, "data", false);
        req.endTable(id);

        return id;
    }

    // モンスターコモンスキル情報取得結果
    public void NetResultCommonSkillData(NetReqParam req, int netReqId)
    {
        // Hands the common skill list to SetSkillList, the same setter NetResultLabyrinthInfo uses
        // for the labyrinth's skills.
        Common.GlobalWork.SetSkillList(req.getResult<List<SkillData>>(netReqId, "data"));
    }

    public SkillData GetSkillFromID(int id)
    {
        return Common.GlobalWork.GetSkillFromID(id);
    }

    public void AddSkillData(SkillData data)
    {
        Common.GlobalWork.AddSkillData(data);
    }

    // モンスターの種族名取得
    public string GetSpeciesName(int id)
    {
        string name;
        // Both a null table and an unknown id give the placeholder "???".
        if (Common.GlobalWork.speciesNameTable != null && Common.GlobalWork.speciesNameTable.TryGetValue(id, out name))
        {
            return name;
        }
        return "???";
    }

    // モンスターの系統名取得
    public string GetTribeName(int id)
    {
        string name;
        // Same lookup and "???" fallback as GetSpeciesName, on the tribe table.
        if (Common.GlobalWork.tribeNameTable != null && Common.GlobalWork.tribeNameTable.TryGetValue(id, out name))
        {
            return name;
        }
        return "???";
    }

    //---アイテムリストデータ取得状態への対処
    public NetReqHavingItemDataList NetRequestHavingItemDataList()
    {// 取得状態ごとにリストを取得出来る。
        return new NetReqHavingItemDataList();
    }

    public void NetResultHavingItemDataList(List<NetworkResultHavingItemData> data)
    {
        // Stores the item list that Lua obtained from NetRequestHavingItemDataList.
        Common.GlobalWork.SetHavingItemData(data);
    }

    //  アイテム使用（回復アイテム・イベントアイテム　Type 0~3）状態
    public NetReqUseItem NetRequestUseItem(string useItemId)
    {
        return new NetReqUseItem(useItemId);
    }

    // フレンド申請通信（IDを複数指定可能）
    public NetReqFriendRequest NetRequestFriendRequestFromString(string friendId)
    {
        // uint.Parse throws FormatException for non-numeric text and OverflowException for
        // negative or too large values; the one id is wrapped in a list because the request takes
        // a list.
        uint playerId = uint.Parse(friendId);
        List<uint> idList = new List<uint>();
        idList.Add(playerId);
        return new NetReqFriendRequest(idList);
    }

    // フレンド除外通信（idを指定）
    // フレンドを除外or除外の解除する
    public NetReqIgnoreFriend NetRequestIgnoreFriend(string friendId, bool flag)
    {
        return new NetReqIgnoreFriend(friendId, flag);
    }

    // フレンド情報の詳細リクエスト送信（idを指定）
    public NetReqFriendDetailData NetRequestFriendDetailData(string friendId)
    {
        return new NetReqFriendDetailData(friendId);
    }

    // 掲示板情報取得通信（idを指定）
    public NetReqGetBbsMessage NetRequestGetBbsMessage(string friendId, int startIndex, int getCount)
    {
        return new NetReqGetBbsMessage(friendId, startIndex, getCount);
    }

    // 掲示板情報送信通信（idを指定）
    // 自分にフレンド申請が来て許可をしている場合のみ可能
    public NetReqWriteBbsMessage NetRequestWriteBbsMessage(string friendId, string message)
    {
        return new NetReqWriteBbsMessage(friendId, message);
    }

    // 掲示板情報門前払い通信（idを指定）
    public NetReqDeleteBbsMessage NetRequestDeleteBbsMessage(string friendId, string messageId)
    {
        return new NetReqDeleteBbsMessage(friendId, messageId);
    }

    // お知らせ情報を取得する
    public NetReqInformationData NetRequestInformationData()
    {
        return new NetReqInformationData();
    }

    // 設定情報セット通信（push, twitter, facebook の状態が選択可能）
    public NetworkRequestSetOption NetRequestSetOption(int push, int twitter, int facebook)
    {
        // Each option is tri-state: 1 means on, 2 means off, and any other value leaves it null.
        // push 1, twitter 0, facebook 2 give true, null, false.
        bool? pushBool;
        bool? twitterBool;
        bool? facebookBool;
        pushBool = null;
        twitterBool = null;
        facebookBool = null;
        if (push == 1) {
            pushBool = true;
        } else if (push == 2) {
            pushBool = false;
        }
        if (twitter == 1) {
            twitterBool = true;
        } else if (twitter == 2) {
            twitterBool = false;
        }
        if (facebook == 1) {
            facebookBool = true;
        } else if (facebook == 2) {
            facebookBool = false;
        }

        return new NetworkRequestSetOption(pushBool, twitterBool, facebookBool);
    }

    // 設定情報リクエスト通信
    public NetworkRequestGetOption NetRequestGetOption()
    {
        return new NetworkRequestGetOption();
    }

    public NetReqDistributeStatusPoint NetRequestDistributeStatusPoint(int pw, int bp)
    {
        return new NetReqDistributeStatusPoint(pw, bp);
    }

    // ショップアイテム取得（種類指定）
    public NetReqShopItemAll NetRequestShopItemAll(string type)
    {
        return new NetReqShopItemAll(type);
    }

    // ショップアイテム取得リクエストの結果を取得する（リクエスト送信後, OnEnd内で呼び出す）
    public NetworkGetShopItemAll NetGetResultShopItemAll(NetReqShopItemAll netReq)
    {
        // Reads the result stored on the request object; the comment above says to call it from
        // OnEnd after sending.
        return netReq.GetResult();
    }

    // SP支払い（課金アイテム購入のみ支払い有り）
    public NetReqPurchaseShopItem NetRequestPurchaseShopItem(string packageId, string shopType)
    {
        return new NetReqPurchaseShopItem(packageId, shopType);
    }

    // SP支払い通信結果の取得
    public NetworkGetPurchaseShopItem NetGetResultPurchaseShopItem(NetReqPurchaseShopItem netReq)
    {
        return netReq.GetResult();
    }

    // ItemPackageDataへの変換
    public ItemPackageData JsonTableToItemPackageData(JsonTable table)
    {
        // Reads the table's "result" key as an ItemPackageData.
        return table.GetObject<ItemPackageData>("result");
    }

    // 探索者一覧通信
    public NetworkRequestGetSearcherList NetworkRequestGetSearcherList()
    {
        return new NetworkRequestGetSearcherList();
    }

    // 探索場所一覧通信
    public NetworkRequestGetSearchPlace NetworkRequestGetSearchPlace(int index)
    {
        return new NetworkRequestGetSearchPlace(index);
    }

    // 探索指示通信
    public void NetworkRequestSearchDecision(string seracherId, string areaId)
    {
        // Constructed and dropped, like the other requests here that return nothing.
        new NetworkRequestSearchDecision(seracherId,areaId);
    }

    // 探索確認通信
    public NetworkRequestGetSearchStatus NetworkRequestGetSearchStatus()
    {
        return new NetworkRequestGetSearchStatus();
    }

    public NetworkRequestGetSearchPlaceAll NetworkRequestGetSearchPlaceAll()
    {
        return new NetworkRequestGetSearchPlaceAll();
    }

    public NetworkRequestSearchResult NetworkRequestSearchResult()
    {
        return new NetworkRequestSearchResult();
    }

    public List<CommandOder> JsonTableToCommandOderList(JsonTable table)
    {
        // Converts the whole table rather than one key.
        return table.ConvertObject<List<CommandOder>>();
    }

    public Dictionary<CharaPosition , BattleCharaData> JsonTableToBattleCharaDataTable(JsonTable table)
    {
        // Converts the whole table to a position-keyed character table, the input shape
        // createReplayCharaManager expects.
        return table.ConvertObject<Dictionary<CharaPosition , BattleCharaData>>();
    }

    // アセットリストバージョン通信
    public NetworkRequestResistAssetListVersion NetworkRequestResistAssetListVersion()
    {
        return new NetworkRequestResistAssetListVersion();
    }

    // チュートリアルフラグ一括取得の場合
    public NetworkRequestGetTutorialFlagAll NetworkRequestGetTutorialFlagAll()
    {
        return new NetworkRequestGetTutorialFlagAll();
    }

    // APIからのチュートリアルフラグ一括取得結果の取得
    public void NetworkRequestSetTutorialFlagAll(NetworkRequestGetTutorialFlagAll req)
    {
        // Reads the request's result and stores it as the global tutorial data; it should run
        // after the request has completed.
        TutorialData data = req.GetResult();

        Common.GlobalWork.SetTutorialData(data);
    }

    // チュートリアルフラグ単体の取得もある
    public NetworkRequestGetTutorialFlag NetworkRequestGetTutorialFlag(string name)
    {
        return new NetworkRequestGetTutorialFlag(name);
    }

    // チュートリアルフラグ単体のセットもある
    public void NetworkRequestSetTutorialFlag(string name, int value)
    {
        new NetworkRequestSetTutorialFlag(name, value);
    }

    // チュートリアル報酬取得リクエスト送信
    public int NetRequestAllTutorialRewardData(NetReqParam req)
    {
        int id = req.beginTable("TutorialRewards");
        req.getRequest(id, "all", false);
        req.endTable(id);

        return id;
    }
    // チュートリアル報酬取得結果
    public void NetResultAllTutorialRewardData(NetReqParam req, int id)
    {
        // The "all" field of TutorialRewards holds the full reward list.
        List<TutorialRewardData> data = req.getResult<List<TutorialRewardData>>(id, "all");
        Common.GlobalWork.SetTutorialRewardList(data);
    }

    //----------------------------
    private void InitSoundUtility()
    {
        // Called once from the constructor; m_sound is not refreshed afterwards.
        m_sound = SystemManager.Instance.GetSoundManager();
    }

    //----------------------------
    // BGMロード
    public void SoundLoadBGM(string bgmName)
    {
        m_sound.LoadBGMFromFilename(bgmName);
    }
    // BGM閉じる
    public void SoundCloseBGM(string bgmName)
    {
        m_sound.CloseBGMFromFilename(bgmName);
    }
    // BGM全て閉じる
    public void SoundCloseAllBGM()
    {

        m_sound.CloseAllBGM();
    }
    // BGMを再開する
    public void SoundPlayBGMRestart()
    {
        m_sound.PlayBGM();
    }
    // BGMを再生する
    public void SoundPlayBGM(string bgmName)
    {
        // Fade time 0 and looping on; the other PlayBGM variants differ only in these two
        // arguments.
        m_sound.PlayBGMFromFilename(bgmName, 0f, true);
    }
    // BGMをフェードして再生する
    public void SoundPlayBGMFade(string bgmName, float fTime)
    {

        // fTime is passed as the fade time, with looping on.
        m_sound.PlayBGMFromFilename(bgmName, fTime, true);
    }
    // BGMを再生する(ループしない)
    public void SoundPlayBGMNoLoop(string bgmName)
    {
        // No fade and looping off.
        m_sound.PlayBGMFromFilename(bgmName, 0f, false);
    }
    // BGMをフェードして再生する(ループしない)
    public void SoundPlayBGMFadeNoLoop(string bgmName, float fTime)
    {
        m_sound.PlayBGMFromFilename(bgmName, fTime, false);
    }
    // BGMを停止する
    public void SoundStopBGM()
    {
        m_sound.StopBGM();
    }
    // BGMをフェードして停止する
    public void SoundStopBGMFade(float fTime)
    {
        // Passes fTime to the StopBGM overload that takes a time.
        m_sound.StopBGM(fTime);
    }
    // BGMを一時停止する
    public void SoundPauseBGM()
    {
        m_sound.PauseBGM();
    }
    // BGMが再生終了したかどうか
    public bool SoundIsEndBGM()
    {
        return m_sound.isEndBGM();
    }
    // BGMが再生中かどうか
    public bool SoundIsPlayingBGM()
    {
        return m_sound.isPlayingBGM();
    }

    // ジングル再生（BGMに挿入して音楽が流れる仕組み）
    public void SoundPlayJingle(string bgmName)
    {
        // Jingles have their own play and stop calls, separate from the BGM ones; this one uses a
        // fade time of 0.
        m_sound.PlayJingleFromFilename(bgmName, 0f);
    }

    public void SoundPlayJingleFade(string bgmName, float fTime)
    {
        // fTime is passed as the jingle's fade time.
        m_sound.PlayJingleFromFilename(bgmName, fTime);
    }

    public void SoundStopJingle()
    {
        m_sound.StopJingle();
    }

    public void SoundStopJingleFade(float fTime)
    {
        m_sound.StopJingle(fTime);
    }

    // SEロード
    public void SoundLoadSE(string seName)
    {
        m_sound.LoadSEFromFilename(seName);
    }

    // SE閉じる
    public void SoundCloseSE(string seName)
    {
        m_sound.CloseSEFromFilename(seName);
    }
    // SEを全て閉じる
    public void SoundCloseAllSE()
    {
        m_sound.CloseAllSE();
    }

    // SE再生
    public void SoundPlaySE(string seName)
    {
        m_sound.PlaySEFromFilename(seName);
    }
    // ループSE再生
    public void SoundPlayLoopSE(string seName)
    {
        // Loop SEs are stopped by name through SoundStopLoopSE.
        m_sound.PlayLoopSEFromFilename(seName);
    }
    // ループSE停止
    public void SoundStopLoopSE(string seName)
    {
        m_sound.StopLoopSEFromFilename(seName);
    }

    //----------------------------
    public static KopiLuaControllerUtility Instance
    {
        get { return s_m_instance; }
    }
    public static void Create()
    {
        // Creates the instance only on the first call; later calls keep the existing one.
        if (s_m_instance == null)
        {
            s_m_instance = new KopiLuaControllerUtility();
        }
    }

    //----------------------------
    private void DebugString(string text)
    {
    }
    //----------------------------
    public int GetTime()
    {
        // DateTime.Now.Ticks counts 100-nanosecond units, and the cast to int keeps only the low
        // 32 bits, so the value wraps about every seven minutes and can be negative.
        return (int)DateTime.Now.Ticks;
    }
    //----------------------------
    public SystemIO.UniqueID RequestLoadAssetbundle(string path)
    {
        SystemManager systemManager = SystemManager.Instance;
        // Asset bundles load from the ASSET_LIST location, while prefabs, Lua and animation clips
        // below use OVER_RIDE.
        SystemIO.UniqueID luaLoadID = systemManager.GetIO().RequestLoad(	path,EResourceDataType.ASSET_BUNDLE,EResourceLocation.ASSET_LIST,false);

        // The id is recorded on the currently running Lua controller until ReleaseLoadData removes
        // it; currentLua must not be null here.
        KopiLuaController.currentLua.AddLoadID(luaLoadID);
        return luaLoadID;
    }
    //----------------------------
    public SystemIO.UniqueID RequestLoadPrefab(string path)
    {
        SystemManager systemManager = SystemManager.Instance;
        // Prefab loads use the PREFAB data type; InstantiatePrefab and InstantiatePrefabChild read
        // the result by this id.
        SystemIO.UniqueID luaLoadID = systemManager.GetIO().RequestLoad(	path,EResourceDataType.PREFAB,EResourceLocation.OVER_RIDE,false);

        KopiLuaController.currentLua.AddLoadID(luaLoadID);
        return luaLoadID;
    }
    //----------------------------
    public SystemIO.UniqueID RequestLoadLua(string path)
    {
        SystemManager systemManager = SystemManager.Instance;
        StringBuilder builder = new StringBuilder(path);
        // The Replace is limited to the first four characters, so only a leading "Lua/" is
        // rewritten: "Lua/title.lua" becomes "Res/title.lua", while "data/Lua/x.lua" stays as it
        // is.
        builder.Replace("Lua/", LUA_DIR, 0, 4);
        path = builder.ToString();
        SystemIO.UniqueID luaLoadID = systemManager.GetIO().RequestLoad(	path,EResourceDataType.LUA,EResourceLocation.OVER_RIDE,false);

        // LuaDoCode later runs the bytes loaded for this id.
        KopiLuaController.currentLua.AddLoadID(luaLoadID);
        return luaLoadID;
    }
    //----------------------------
    public SystemIO.UniqueID RequestLoadAnimationClip(string path)
    {
        SystemManager systemManager = SystemManager.Instance;
        // Same pattern for animation clips; GetAnimationClip reads the loaded clip by this id.
        SystemIO.UniqueID animLoadID = systemManager.GetIO().RequestLoad(path, EResourceDataType.ANIMATION_CLIP, EResourceLocation.OVER_RIDE, false);
        
        KopiLuaController.currentLua.AddLoadID(animLoadID);
        return animLoadID;
    }
    //----------------------------
    public bool RequestLoadExist()
    {
        // Asks the IO system as a whole whether any load request is outstanding; it is not tied to
        // one id.
        bool bLoad = SystemManager.Instance.GetIO().RequestExist();

        return bLoad;
    }

    //----------------------------
    public void ReleaseLoadData(SystemIO.UniqueID uniID)
    {
        // Releases the data in the IO system first and then drops the id from currentLua's list.
        SystemManager.Instance.GetIO().Release(uniID,true);
        KopiLuaController.currentLua.RemoveLoadID(uniID);
    }

    //----------------------------
    public GameObject InstantiatePrefab(SystemIO.UniqueID uniID)
    {
        UnityEngine.Object obj;
        // GetPrefab returns the loaded object for the id; when it gives null nothing is
        // instantiated.
        obj = SystemManager.Instance.GetIO().GetPrefab(uniID);
        if (obj != null)
        {
            // The clone is cast with as, so a loaded object that is not a GameObject gives null.
            GameObject newObj = UnityEngine.Object.Instantiate(obj) as GameObject;
            if (newObj)
            {
                return newObj;
            }
            else
            {
                DebugString("InstantiatePrefab() not GameObject");
            }
        }
        else
        {
            DebugString("InstantiatePrefab() args error");
        }
        return null;
    }

    //----------------------------
    public GameObject InstantiatePrefabChild(SystemIO.UniqueID uniID, string name)
    {
        UnityEngine.Object obj;
        obj = SystemManager.Instance.GetIO().GetPrefab(uniID);
        if (obj != null)
        {
            GameObject gameObj = obj as GameObject;
            if (gameObj != null)
            {
                // Find takes a child name, or a slash-separated path below the prefab root, and
                // only that child is cloned, not the whole prefab.
                Transform child = gameObj.transform.Find(name);
                if (child != null)
                {
                    return Instantiate(child.gameObject);
                }
                else
                {
                    DebugString("InstantiatePrefabChild() " + name + " is not child");
                }

            }
            else
            {
                DebugString("InstantiatePrefabChild() no GameObject");
            }

        }
        else
        {
            DebugString("InstantiatePrefabChild() no data");
        }
        return null;
    }

    //----------------------------
    public GameObject Instantiate(GameObject originalObj)
    {
        if (null != originalObj)
        {
            // The clone has no parent and sits at scene root.
            GameObject newObj = UnityEngine.Object.Instantiate(originalObj) as GameObject;
            if (null != newObj)
            {
                return newObj;
            }
            else
            {
                DebugString("Instantiate() not GameObject");
            }
        }
        else
        {
            DebugString("Instantiate() args error");
        }
        return null;
    }


    //----------------------------
    public AnimationClip GetAnimationClip(SystemIO.UniqueID uniID)
    {
        AnimationClip clip = null;
        // Returns the loaded clip, or null when the id has none.
        clip = SystemManager.Instance.GetIO().GetAnimationClip(uniID);
        if (clip != null)
        {
            return clip;
        }
        else
        {
            DebugString("GetAnimationClip() no data");
        }
        return null;
    }


    //------------------------------
    public UIAtlas GetUIAtlasPrefab(SystemIO.UniqueID uniID)
    {
        // Reads the UIAtlas from the object returned by GetPrefabHideInstance; the atlas is null
        // when that object has no such component.
        GameObject gameObj = SystemManager.Instance.GetIO().GetPrefabHideInstance(uniID);
        if (gameObj != null)
        {
            UIAtlas atlas = gameObj.GetComponent<UIAtlas>();
            return atlas;
        }
        else
        {
            DebugString("GetUIAtlasPrefab() no data");
        }
        return null;
    }
    //----------------------------
    // 列挙子キャスト
    public object EnumCast(int label, string typeName)
    {
        // Type.GetType needs a namespace-qualified name, and an assembly-qualified one for types
        // outside the calling assembly and mscorlib; an unresolved name gives null and
        // Enum.ToObject then throws ArgumentNullException. Integers not declared in the enum are
        // still converted.
        Type type = Type.GetType(typeName);
        return Enum.ToObject(type, label);
    }

    // 配列読み込み
    public object GetArrayValue(Array array, int index)
    {
        // index is zero-based here, unlike Lua tables.
        return array.GetValue(index);
    }

    // 配列書き込み
    public void SetArrayValue(Array array, int index, object value)
    {
        // The value must be assignable to the array's element type, or SetValue throws.
        array.SetValue(value, index);
    }

    // 時刻取得
    public DateTime ParseTime(string str)
    {
        DateTime result;
        if (DateTime.TryParse(str, out result))
        {
            return result;
        }
        // Unparsable text gives DateTime.MinValue instead of an exception, so callers can compare
        // against it.
        return DateTime.MinValue;
    }

    // 時間から日付取得
    public string GetDateTimeToDateString(DateTime t)
    {
        // Month and day with two digits each, e.g. 3 July gives "07/03"; the "/" in a custom
        // format is the culture's date separator.
        return t.Date.ToString("MM/dd");
    }
    // 時間から時刻取得
    public string GetDateTimeToTimeString(DateTime t)
    {
        TimeSpan ymdhms = t.TimeOfDay;
        int hour = ymdhms.Hours;
        int min = ymdhms.Minutes;
        // Hours and minutes are joined without padding, so 9:05 gives "9:5" and 14:30 gives
        // "14:30".
        return hour + ":" + min;
    }

    // 数値から文字列へ変換
    public string IntToString(int value, string format)
    {
        // format is a .NET numeric format string, e.g. "D3" turns 7 into "007".
        return value.ToString(format);
    }

    public Dictionary<string, object> FreeTable()
    {
        return new Dictionary<string, object>();
    }
    // 内容確認
    public void VarDump(object obj)
    {
    }

    public bool CheckRangeTime(DateTime check, DateTime min, DateTime max)
    {
        // Both bounds are inclusive, so check equal to min or to max returns true.
        if ((min <= check) && (check <= max))
        {
            return true;
        }

        return false;
    }

    //----------------------------
    public void InitGameObject(GameObject obj)
    {
        if (obj != null)
        {
            // Position is set in world space and then in local space, leaving the object at its
            // parent's origin with unit scale.
            obj.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
            obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else
        {
            DebugString("InitGameObject() no GameObject");
        }
    }


    //----------------------------
    private GameObject _GetLayerObject(SystemSceneInfo.ELayer layer)
    {
        SystemManager systemManager = SystemManager.Instance;
        // Layer lookups go through SystemSceneInfo; a missing layer gives null from every
        // Get*LayerObject wrapper below.
        GameObject layerObject = systemManager.GetSystemSceneInfo().GetLayerObject(layer);
        if (layerObject == null)
        {
            DebugString("_GetLayerObject() no layer " + layer.ToString());
            return null;
        }
        return layerObject;
    }

    //----------------------------
    public GameObject GetUIRootLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_ROOT);
    }

    //----------------------------
    public GameObject GetUIBGLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_BG);
    }

    //----------------------------
    public GameObject GetBGLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.BG);
    }

    //----------------------------
    public GameObject GetCharaLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.CHARA);
    }

    //----------------------------
    public GameObject GetEffectLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.EFFECT);
    }

    //----------------------------
    public GameObject GetUIMainLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_MAIN);
    }

    //----------------------------
    public GameObject GetSubLayerObjectUI()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_SUB);
    }

    //----------------------------
    public GameObject GetUIEffectLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_EFFECT);
    }

    //----------------------------
    public GameObject GetUIsystemLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_SYSTEM);
    }
    //------------------------------
    public GameObject GetUIWindowLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_WINDOW);
    }
    //------------------------------
    public GameObject GetUITutorialLayerObject()
    {
        return _GetLayerObject(SystemSceneInfo.ELayer.UI_TUTORIAL);
    }

    //----------------------------
    private void _AttachGameObjectToLayerObject(GameObject obj, SystemSceneInfo.ELayer layer)
    {
        SystemManager systemManager = SystemManager.Instance;
        GameObject layerObject = systemManager.GetSystemSceneInfo().GetLayerObject(layer);
        if (layerObject == null)
        {
            DebugString("_AttachGameObjectToLayerObject() no layer " + layer.ToString());
            return;
        }
        // obj is used without a null check. Only obj's own layer is changed here, while
        // _AttachGameObjectToPanel applies the panel layer through Utility.setLayerChild.
        obj.transform.parent = layerObject.transform;
        obj.layer = layerObject.layer;
    }

    //----------------------------
    public void AttachGameObjectToBGLayerObject(GameObject obj)
    {
        _AttachGameObjectToLayerObject(obj, SystemSceneInfo.ELayer.BG);
    }

    //----------------------------
    public void AttachGameObjectToCharaLayerObject(GameObject obj)
    {
        _AttachGameObjectToLayerObject(obj, SystemSceneInfo.ELayer.CHARA);
    }

    //----------------------------
    public void AttachGameObjectToEffectLayerObject(GameObject obj)
    {
        _AttachGameObjectToLayerObject(obj, SystemSceneInfo.ELayer.EFFECT);
    }

    //----------------------------
    private void _AttachGameObjectToPanel(GameObject obj, SystemSceneInfo.ELayer layer)
    {
        SystemManager systemManager = SystemManager.Instance;
        GameObject panel = systemManager.GetSystemSceneInfo().GetPanel(layer);
        if (panel == null)
        {
            DebugString("_AttachGameObjectToPanel() no panel " + layer.ToString());
            return;
        }
        // Assigning transform.parent keeps the object's world position, so its local position
        // changes with the new parent.
        obj.transform.parent = panel.transform;
        // Unlike the layer-object attach, the layer is applied through Utility.setLayerChild with
        // the panel's layer.
        Utility.setLayerChild(obj, panel.layer);
    }

    //----------------------------
    public void AttachGameObjectToPanel(GameObject obj)
    {
        // The generic panel attach goes to the UI_MAIN panel.
        AttachGameObjectToUIMainPanel(obj);
    }

    //----------------------------
    public void AttachGameObjectToUIMainPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_MAIN);
    }

    //------------------------------
    public void AttachGameObjectToUIRootPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_ROOT);
    }

    //----------------------------
    public void AttachGameObjectToUIBGPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_BG);
    }

    //----------------------------
    public void AttachGameObjectToUISubPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_SUB);
    }

    //----------------------------
    public void AttachGameObjectToUIEffectPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_EFFECT);
    }

    //----------------------------
    public void AttachGameObjectToUISystemPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_SYSTEM);
    }

    //------------------------------
    public void AttachGameObjectToUIWindow(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_WINDOW);
    }

    //----------------------------
    public void AttachGameObjectToUITutorialPanel(GameObject obj)
    {
        _AttachGameObjectToPanel(obj, SystemSceneInfo.ELayer.UI_TUTORIAL);
    }

    //----------------------------
    private GameObject _GetCameraObject(SystemSceneInfo.ELayer layer)
    {
        SystemManager systemManager = SystemManager.Instance;
        // Camera lookups mirror the layer lookups and give null for a layer without a camera
        // object.
        GameObject layerObject = systemManager.GetSystemSceneInfo().GetCameraObject(layer);
        if (layerObject == null)
        {
            DebugString("_GetCameraObject() no layer " + layer.ToString());
            return null;
        }
        return layerObject;
    }

    //----------------------------
    public GameObject GetUIRootCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_ROOT);
    }

    //----------------------------
    public GameObject GetUIBGCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_BG);
    }

    //----------------------------
    public GameObject GetBGCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.BG);
    }

    //----------------------------
    public GameObject GetCharaCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.CHARA);
    }

    //----------------------------
    public GameObject GetEffectCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.EFFECT);
    }

    //----------------------------
    public GameObject GetUIMainCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_MAIN);
    }

    //----------------------------
    public GameObject GetSubCameraObjectUI()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_SUB);
    }

    //----------------------------
    public GameObject GetUIEffectCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_EFFECT);
    }
    //----------------------------
    public GameObject GetUIsystemCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_SYSTEM);
    }
    //----------------------------
    public GameObject GetUIWindowCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_WINDOW);
    }
    //----------------------------
    public GameObject GetUITutorialCameraObject()
    {
        return _GetCameraObject(SystemSceneInfo.ELayer.UI_TUTORIAL);
    }

    //----------------------------
    public void AttachGameObject(GameObject obj, GameObject parent)
    {
        // Both objects must be non-null; otherwise nothing changes.
        if (obj != null && parent != null)
        {
            obj.transform.parent = parent.transform;
            Utility.setLayerChild(obj, parent.layer);
        }
        else
        {
            DebugString("AttachGameObject() args error");
        }
    }

    //----------------------------
    public void SetGameObjectName(GameObject obj, string name)
    {
        if (obj != null)
        {
            obj.name = name;
        }
        else
        {
            DebugString("SetGameObjectName() args error");
        }
    }

    //----------------------------
    public void SetGameObjectPosition(GameObject obj, float x, float y, float z)
    {
        if (obj != null)
        {
            // The world position is first set to zero and then overwritten by the local position,
            // so the final placement is x, y, z relative to the parent.
            obj.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
            obj.transform.localPosition = new Vector3(x, y, z);
        }
        else
        {
            DebugString("SetGameObjectPosition() args error");
        }
    }

    //------------------------------
    public void SetGameObjectPositionX(GameObject obj, float x)
    {
        if (obj != null)
        {
            Transform ts = obj.transform;
            // Only one axis changes; the other two are copied from the current local position.
            ts.localPosition = new Vector3(x, ts.localPosition.y, ts.localPosition.z);
        }
        else
        {
            DebugString("SetGameObjectPositionX args error");
        }
    }

    //------------------------------
    public void SetGameObjectPositionY(GameObject obj, float y)
    {
        if (obj != null)
        {
            Transform ts = obj.transform;
            ts.localPosition = new Vector3(ts.localPosition.x, y, ts.localPosition.z);
        }
        else
        {
            DebugString("SetGameObjectPositionY() args error");
        }
    }
    //------------------------------
    public void SetGameObjectPositionZ(GameObject obj, float z)
    {
        if (obj != null)
        {
            Transform ts = obj.transform;
            ts.localPosition = new Vector3(ts.localPosition.x, ts.localPosition.y, z);
        }
        else
        {
            DebugString("SetGameObjectPositionY() args error");
        }
    }
    //----------------------------
    public Vector3 GetGameObjectPosition(GameObject obj)
    {
        if (obj != null)
        {
            // Returns the local, not world, position, and Vector3.zero for a null obj.
            return obj.transform.localPosition;
        }
        else
        {
            DebugString("GetGameObjectPosition() args error");
        }
        return Vector3.zero;
    }
    //----------------------------
    public void SetGameObjectScale(GameObject obj, float x, float y, float z)
    {
        if (obj != null)
        {
            obj.transform.localScale = new Vector3(x, y, z);
        }
        else
        {
            DebugString("SetGameObjectPosition() args error");
        }
    }

    //------------------------------
    public void SetGameObjectScaleX(GameObject obj, float x)
    {
        if (obj != null)
        {
            Transform ts = obj.transform;
            // Only the x scale changes; y and z are kept.
            ts.localScale = new Vector3(x, ts.localScale.y, ts.localScale.z);
        }
        else
        {
            DebugString("SetGameObjectPosition() args error");
        }
    }

    //------------------------------
    public void SetGameObjectScaleY(GameObject obj, float y)
    {
        if (obj != null)
        {
            Transform ts = obj.transform;
            ts.localScale = new Vector3(ts.localScale.x, y, ts.localScale.z);
        }
        else
        {
            DebugString("SetGameObjectPosition() args error");
        }
    }

    //------------------------------
    public void SetGameObjectScaleZ(GameObject obj, float z)
    {
        if (obj != null)
        {
            Transform ts = obj.transform;
            ts.localScale = new Vector3(ts.localScale.x, ts.localScale.y, z);
        }
        else
        {
            DebugString("SetGameObjectPosition() args error");
        }
    }


    //----------------------------
    public void SetGameObjectRatationEulerAngles(GameObject obj, float x, float y, float z)
    {
        if (null != obj)
        {
            // Builds a rotation from Euler angles in degrees and applies it locally, relative to
            // the parent; SetGameObjectEulerAngles below sets the world rotation instead.
            Quaternion ot = Quaternion.identity;
            ot.eulerAngles = new Vector3(x, y, z);
            obj.transform.localRotation = ot;
        }
        else
        {
            DebugString("SetGameObjectRatationEulerAngles() args error");
        }
    }

    //----------------------------
    public void SetGameObjectEulerAngles(GameObject obj, float x, float y, float z)
    {
        if (null != obj)
        {
            obj.transform.eulerAngles = new Vector3(x, y, z);
        }
        else
        {
            DebugString("SetGameObjectPosition() args error");
        }
    }

    //----------------------------
    public GameObject CreateGameObjectToPanel(string name)
    {
        SystemManager systemManager = SystemManager.Instance;
        GameObject panel = systemManager.GetSystemSceneInfo().UIMainPanel;
        if (panel == null)
        {
            DebugString("CreateGameObjectToPanel() no panel");
            return null;
        }

        // The nested object initializer sets transform.parent and layer, so the object is created
        // under the UI main panel with that panel's layer, without changing any children's layers.
        return new GameObject(name) { transform = { parent = panel.transform }, layer = panel.layer };
    }

    //----------------------------
    public GameObject CreateGameObject(string name, GameObject parent)
    {
        // With a null parent the object stays at scene root on its default layer.
        GameObject newObj = new GameObject(name);
        if (null != parent)
        {
            newObj.transform.parent = parent.transform;
            newObj.layer = parent.layer;
        }
        return newObj;
    }

    //----------------------------
    public void DeleteGameObject(GameObject obj)
    {
        if (null != obj)
        {
            // Destroy takes effect at the end of the current frame, so the object is still
            // reachable until then.
            UnityEngine.Object.Destroy(obj);
        }
    }

    //----------------------------
    public void DeleteAllChildGameObject(GameObject obj)
    {
        if (null != obj)
        {
            Transform ts = obj.transform;
            // Destroying children while iterating the transform works because Destroy is deferred;
            // the children, and childCount, remain until the frame ends.
            foreach (Transform child in ts)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }

    //------------------------------
    public void SetActiveAllChildGameObject(GameObject obj, bool enable)
    {
        if (null != obj)
        {
            Transform ts = obj.transform;
            // Only direct children are switched, not deeper descendants.
            foreach (Transform child in ts)
            {
                child.gameObject.SetActive(enable);
            }
        }
        else
        {
            DebugString("SetActiveAllChildGameObject() arg error");
        }
    }

    //------------------------------
    public void SetActivePartChildGameObject(GameObject obj, string name, bool enable)
    {
        if (null != obj)
        {
            Transform ts = obj.transform;
            foreach (Transform child in ts)
            {
                // Every direct child except those named name is switched; the named child keeps
                // its state.
                if (child.gameObject.name != name)
                {
                    child.gameObject.SetActive(enable);
                }
            }
        }
        else
        {
            DebugString("SetActivePartChildGameObject() arg error");
        }
    }

    //------------------------------
    public void SetActiveChildGameObject(GameObject obj, string name, bool enable)
    {
        if (null != obj)
        {
            Transform ts = obj.transform;
            foreach (Transform child in ts)
            {
                // Every direct child with exactly that name is switched, so duplicates are all
                // affected.
                if (child.gameObject.name == name)
                {
                    child.gameObject.SetActive(enable);
                }
            }
        }
        else
        {
            DebugString("SetActiveChildGameObject() arg error");
        }
    }

    //------------------------------
    public void SetGameObjectLayer(GameObject obj, string layerName)
    {
        if (null != obj)
        {
            // The layer name is handed to Utility.setLayerChild; the overload below passes the
            // parent's numeric layer instead.
            Common.Utility.setLayerChild(obj, layerName);
        }
    }

    //------------------------------
    public void SetGameObjectLayer(GameObject obj, GameObject parent)
    {
        if (null != obj && null != parent)
        {
            Common.Utility.setLayerChild(obj, parent.layer);
        }
    }

    //----------------------------
    public GameObject FindGameObjectChild(GameObject obj, string name)
    {
        if (null != obj)
        {
            // transform.Find matches a direct child by name, or a deeper one by a slash-separated
            // path.
            Transform child = obj.transform.Find(name);
            if (child != null)
            {
                return child.gameObject;
            }
            else
            {
                DebugString("FindGameObjectChild() not find" + name);
            }
        }
        else
        {
            DebugString("FindGameObjectChild() arg error");
        }
        return null;
    }

    //------------------------------
    public KopiLuaController FindKopiLuaController(string name)
    {
        // GameObject.Find searches only active objects, by name, and returns the first match it
        // finds.
        GameObject obj = GameObject.Find(name);
        if (null != obj)
        {
            KopiLuaController lua = obj.GetComponent<KopiLuaController>();
            return lua;
        }
        else
        {
            DebugString("FindKopiLuaController() not find" + name);
        }

        return null;
    }
    //------------------------------
    public GameObject FindUIMainLayerObjectChild(string name)
    {
        // The UI main panel serves as a template store: the named child is cloned, reset by
        // InitGameObject and returned without a parent, while the template stays in place.
        GameObject uiMainLayerObj = SystemManager.Instance.GetSystemSceneInfo().GetPanel(SystemSceneInfo.ELayer.UI_MAIN);
        GameObject childObj = FindGameObjectChild(uiMainLayerObj, name);
        if (null != childObj)
        {
            GameObject newObj = Instantiate(childObj);
            if (null != newObj)
            {
                InitGameObject(newObj);
                return newObj;
            }
            else
            {
                DebugString("FindUIMainLayerObjectChild failed copy " + name);
            }
        }
        else
        {
            DebugString("UIMainLayerObject dosen't have " + name);
        }
        return null;
    }

    //------------------------------
    public GameObject FindUIWindowLayerObjectChild(string name)
    {
        // Same clone-from-template pattern as FindUIMainLayerObjectChild, using the UI window
        // panel.
        GameObject uiWindowLayerObj = SystemManager.Instance.GetSystemSceneInfo().GetPanel(SystemSceneInfo.ELayer.UI_WINDOW);
        GameObject childObj = FindGameObjectChild(uiWindowLayerObj, name);
        if (null != childObj)
        {
            GameObject newObj = Instantiate(childObj);
            if (null != newObj)
            {
                InitGameObject(newObj);
                return newObj;
            }
            else
            {
                DebugString("FindUIWindowLayerObjectChild failed copy " + name);
            }
        }
        else
        {
            DebugString("UIWindowLayerObject dosen't have " + name);
        }
        return null;
    }
    //------------------------------
    public GameObject FindUISubLayerObjectChild(string name)
    {
        // Same pattern for the UI sub panel.
        GameObject uiSubLayerObj = SystemManager.Instance.GetSystemSceneInfo().GetPanel(SystemSceneInfo.ELayer.UI_SUB);
        GameObject childObj = FindGameObjectChild(uiSubLayerObj, name);
        if (null != childObj)
        {
            GameObject newObj = Instantiate(childObj);
            if (null != newObj)
            {
                InitGameObject(newObj);
                return newObj;
            }
            else
            {
                DebugString("FindUISubLayerObjectChild failed copy " + name);
            }
        }
        else
        {
            DebugString("UISubLayerObject dosen't have " + name);
        }
        return null;
    }

    //----------------------------
    private void _UICameraSetEnabled(SystemSceneInfo.ELayer layer, bool enable)
    {
        // A layer without a UICamera is skipped without a message.
        UICamera uiCam = SystemManager.Instance.GetSystemSceneInfo().GetUICamera(layer);
        if (uiCam == null)
        {
            return;
        }
        uiCam.enabled = enable;
    }

    //----------------------------
    public void UIMainCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_MAIN, enable);
    }

    //----------------------------
    public void UIRootCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_ROOT, enable);
    }

    //----------------------------
    public void UIBGCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_BG, enable);
    }

    //------------------------------
    public void UISubCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_SUB, enable);
    }

    //----------------------------
    public void UIEffectCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_EFFECT, enable);
    }

    //------------------------------
    public void UISystemCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_SYSTEM, enable);
    }

    //------------------------------
    public void UIWindowCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_WINDOW, enable);
    }
    //------------------------------
    public void UITutorialCameraSetEnabled(bool enable)
    {
        _UICameraSetEnabled(SystemSceneInfo.ELayer.UI_TUTORIAL, enable);
    }
    //------------------------------
    public void UIAllCameraSetEnabled(bool enable)
    {
        // Walks every layer value from 0 up to MAX - 1, so any layer declared before MAX is
        // included without changing this loop.
        for (int i = 0; i < (int)SystemSceneInfo.ELayer.MAX; i++)
        {
            UICamera uiCam = SystemManager.Instance.GetSystemSceneInfo().GetUICamera((SystemSceneInfo.ELayer)i);
            if (uiCam != null)
            {
                uiCam.enabled = enable;
            }
        }
    }

    //----------------------------
    public void InputManagerSetEnabled(bool enable)
    {
        InputManager input = SystemManager.Instance.GetInputManager();
        if (input != null)
        {
            // Disabling the InputManager component is a no-op when the manager is missing.
            input.enabled = enable;
        }
    }

    //----------------------------
    public BoxCollider AddComponentBoxCollider(GameObject obj, float cx, float cy, float sx, float sy, bool isTrigger = true)
    {
        if (null != obj)
        {
            // The collider is flat in depth: center z is 0 and size z is 1; isTrigger defaults to
            // true.
            BoxCollider col = obj.AddComponent<BoxCollider>();
            col.center = new Vector3(cx, cy, 0);
            col.size = new Vector3(sx, sy, 1);
            col.isTrigger = isTrigger;
            return col;
        }
        else
        {
            DebugString("AddComponentBoxCollider() arg error");
        }
        return null;
    }

    //--------------------
    public BoxCollider GetComponentBoxCollider(GameObject obj)
    {
        if (null != obj)
        {
            BoxCollider col = obj.GetComponent<BoxCollider>();
            if (null != col)
            {
                return col;
            }
            else
            {
                DebugString("GetComponentBoxCollider() no Component");
            }
        }
        else
        {
            DebugString("GetComponentBoxCollider() arg error");
        }
        return null;
    }

    //--------------------
    public void SetComponentBoxCollider(GameObject obj, float cx, float cy, float sx, float sy, float sz = 1.0f, bool isTrigger = true)
    {
        if (null != obj)
        {
            BoxCollider col = obj.GetComponent<BoxCollider>();
            // Requires an existing BoxCollider on obj; keeps the current center z and sets size z
            // from sz.
            col.center = new Vector3(cx, cy, col.center.z);
            col.size = new Vector3(sx, sy, sz);
            col.isTrigger = isTrigger;
        }
        else
        {
            DebugString("AddComponentBoxCollider() arg error");
        }
    }

    //----------------------------
    public UIBoxColliderDepthController AddComponentUIBoxColliderDepthController(GameObject obj)
    {
        if (null != obj)
        {
            UIBoxColliderDepthController col = obj.AddComponent<UIBoxColliderDepthController>();
            return col;
        }
        else
        {
            DebugString("AddComponentUIBoxColliderDepthController() arg error");
        }
        return null;
    }

    //------------------------------
    public void DeleteComponentBoxCollider(GameObject obj)
    {
        if (null != obj)
        {
            UnityEngine.Object.Destroy(obj.GetComponent<BoxCollider>());
        }
        else
        {
            DebugString("DeleteComponentUIBoxCollider() arg error");
        }
    }

    //----------------------------
    public UIButton AddComponentUIButton(GameObject obj, GameObject target)
    {
        if (null != obj)
        {
            // Defaults: white on hover, grey when pressed or disabled, and a 0.1 second
            // transition.
            UIButton but = obj.AddComponent<UIButton>();
            but.tweenTarget = target;
            but.hover = Color.white;
            but.pressed = Color.grey;
            but.duration = 0.1f;
            but.disabledColor = Color.grey;
            return but;
        }
        else
        {
            DebugString("AddComponentUIButton() arg error");
        }
        return null;
    }

    //----------------------------
    public UIButton AddComponentUIButton(GameObject obj, GameObject target, float prs_r, float prs_g, float prs_b, float duration, float dis_r, float dis_g, float dis_b)
    {
        if (null != obj)
        {
            UIButton but = obj.AddComponent<UIButton>();
            but.tweenTarget = target;
            but.hover = Color.white;
            // Colours are built with alpha 1, so the arguments set only red, green and blue.
            but.pressed = new Color(prs_r, prs_g, prs_b, 1.0f);
            but.duration = duration;
            but.disabledColor = new Color(dis_r, dis_g, dis_b, 1.0f);
            return but;
        }
        else
        {
            DebugString("AddComponentUIButton() arg error");
        }
        return null;
    }

    //----------------------------
    public UIButtonScale AddComponentUIButtonScale(GameObject obj, Transform target, float prs_sx, float prs_sy, float prs_sz, float duration)
    {
        if (null != obj)
        {
            UIButtonScale but = obj.AddComponent<UIButtonScale>();
            but.tweenTarget = target;
            // Hover scale stays 1 on every axis; only the pressed scale and duration are
            // configurable.
            but.hover = new Vector3(1.0f, 1.0f, 1.0f);
            but.pressed = new Vector3(prs_sx, prs_sy, prs_sz);
            but.duration = duration;
            return but;
        }
        else
        {
            DebugString("AddComponentUIButtonScale() arg error");
        }
        return null;
    }

    // UIButtonScaleコンポーネント取得
    public UIButtonScale GetComponentUIButtonScale(GameObject obj)
    {
        if (null != obj)
        {
            return obj.GetComponent<UIButtonScale>();
        }
        else
        {
            DebugString("GetComponentUIButtonScale() arg error");
        }
        return null;
    }

    //----------------------------
    // ボタンスケール情報の削除
    public void RemoveComponentUIButtonScale(GameObject obj)
    {
        if (null != obj)
        {
            UnityEngine.Object.Destroy(obj.GetComponent<UIButtonScale>());
        }
        else
        {
            DebugString("RemoveComponentUIButtonScale() arg error");
        }
    }

    //----------------------------
    // ボタンスケール情報の削除
    public void RemoveComponentTweenScale(GameObject obj)
    {
        if (null != obj)
        {
            UnityEngine.Object.Destroy(obj.GetComponent<TweenScale>());
        }
        else
        {
            DebugString("RemoveComponentTweenScale() arg error");
        }
    }

    //----------------------------
    // ボタンのタップ制御
    public void SetEnableComponentTweenScale(GameObject obj, bool enable)
    {
        // obj is used before any null check, so it must not be null.
        TweenScale ts = obj.GetComponent<TweenScale>();
        if (null != ts)
        {
            ts.enabled = enable;
        }
        else
        {
            DebugString("SetEnableComponentTweenScale() arg error");
        }
    }

    //----------------------------
    // ボタンのタップ制御
    public void ButtonScriptEnable(GameObject obj, bool isEnable)
    {
        if (null != obj)
        {
            // スケール演出変更用スクリプトがあれば、スケーリングの演出も一緒に禁止する
            UIButtonScale uiButtonScale = obj.GetComponent<UIButtonScale>();
            // The scale script is optional; without it only the button messages are switched.
            if (null != uiButtonScale)
            {
                uiButtonScale.enabled = isEnable;
            }

            // UIメッセージ処理スクリプトを検索して、有効無効をセット
            UIButtonMessage[] uiButtonMessage = obj.GetComponents<UIButtonMessage>();
            // Every UIButtonMessage on the object is switched, since the
            // AddComponentUIButtonMessageOn* helpers can add several to one object.
            foreach (UIButtonMessage uiButtonMsg in uiButtonMessage)
            {
                if (null != uiButtonMsg)
                {
                    uiButtonMsg.enabled = isEnable;
                }
            }
        }
        else
        {
            DebugString("ButtonScriptEnable() arg error");
        }

    }

    //-----------------
    // ボタンの呼び出しと、ボタンの背景にくっついてるフォアグラウンドを取得できるよ
    public UIButtonEnableDisable GetComponentUIButtonEnableDisable(GameObject obj)
    {
        if (null != obj)
        {
            UIButtonEnableDisable com = obj.GetComponent<UIButtonEnableDisable>();
            if (null != com)
            {
                return com;
            }
            else
            {
                DebugString(obj.name + " is havn't UIButtonEnableDisable()");
            }
        }
        else
        {
            DebugString("GetComponentUIButtonEnableDisable() arg error");
        }
        return null;
    }

    //--------------------
    // ボタン演出用のコライダーを取得
    public BoxCollider GetButtonBoxCollider(GameObject obj)
    {
        if (null != obj)
        {
            BoxCollider col = obj.GetComponent<BoxCollider>();
            if (null != col)
            {
                return col;
            }
        }
        else
        {
            DebugString("GetButtonBoxCollider() arg error");
        }
        return null;
    }

    //----------------------------
    public UISlicedSprite AddComponentUISlicedSprite(GameObject obj, UIAtlas atlas, string spriteName, int depth, bool fillCenter = true)
    {
        if (null != obj)
        {
            // depth has no default here, while the Set* variants below default it to 0.
            UISlicedSprite sprite = obj.AddComponent<UISlicedSprite>();
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            sprite.fillCenter = fillCenter;
            sprite.depth = depth;
            return sprite;
        }
        else
        {
            DebugString("AddComponentUISlicedSprite() arg error");
        }
        return null;
    }

    //----------------------------
    public void RemoveComponentUISlicedSprite(GameObject obj)
    {
        if (null != obj)
        {
            UISlicedSprite sprite = obj.GetComponent<UISlicedSprite>();
            if (null != sprite)
            {
                UnityEngine.Object.Destroy(sprite);
            }
        }
        else
        {
            DebugString("RemoveComponentUISlicedSprite() arg error");
        }
    }

    //----------------------------
    // 外部から使うのってこれぐらいだと思う
    public void SetComponentUISlicedSprite(GameObject obj, UIAtlas atlas, string spriteName, int depth = 0, bool fillCenter = true)
    {
        if (null != obj)
        {
            UISlicedSprite sprite = obj.GetComponent<UISlicedSprite>();
            // Does nothing when obj carries no UISlicedSprite.
            if (null != sprite)
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                sprite.fillCenter = fillCenter;
                sprite.depth = depth;
            }
        }
        else
        {
            DebugString("SetComponentUISlicedSprite() arg error");
        }
    }

    //----------------------------
    // スプライトの取得
    public UISlicedSprite GetComponentUISlicedSprite(GameObject obj)
    {
        if (null != obj)
        {
            UISlicedSprite com = obj.GetComponent<UISlicedSprite>();
            if (null != com)
            {
                return com;
            }
            else
            {
                DebugString(obj + "dont have UISlicedSprite");
            }
        }
        else
        {
            DebugString("GetComponentUISlicedSprite() arg error");
        }
        return null;
    }

    //--------------------
    public float GetComponentUISlicedSpriteGrayscaleColor(GameObject obj)
    {
        if (null != obj)
        {
            UISlicedSprite sprite = obj.GetComponent<UISlicedSprite>();
            if (null != sprite)
            {
                // grayscale is Unity's luminance of the colour; 0 is also returned for a missing
                // obj or sprite, which looks the same as a black colour.
                return sprite.color.grayscale;
            }
        }
        else
        {
            DebugString("GetComponentUISlicedSpriteGrayscaleColor() arg error");
        }
        return 0;
    }

    //----------------------------
    public void SetComponentUISprite(GameObject obj, UIAtlas atlas, string spriteName, int depth = 0, bool fillCenter = true)
    {
        if (null != obj)
        {
            // The fillCenter argument is not used for UISprite.
            UISprite sprite = obj.GetComponent<UISprite>();
            if (null != sprite)
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                sprite.depth = depth;
            }
        }
        else
        {
            DebugString("SetComponentUISprite() arg error");
        }
    }

    //----------------------------
    public void SetComponentUITiledSprite(GameObject obj, UIAtlas atlas, string spriteName, int depth = 0, bool fillCenter = true)
    {
        if (null != obj)
        {
            UITiledSprite sprite = obj.GetComponent<UITiledSprite>();
            if (null != sprite)
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                sprite.fillCenter = fillCenter;
                sprite.depth = depth;
            }
        }
        else
        {
            DebugString("SetComponentUITiledSprite() arg error");
        }
    }

    //----------------------------
    public UITiledSprite AddComponentUITiledSprite(GameObject obj, UIAtlas atlas, string spriteName, int depth, bool fillCenter = true)
    {
        if (null != obj)
        {
            UITiledSprite sprite = obj.AddComponent<UITiledSprite>();
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            sprite.fillCenter = fillCenter;
            sprite.depth = depth;
            return sprite;
        }
        else
        {
            DebugString("AddComponentUISlicedSprite() arg error");
        }
        return null;
    }

    //----------------------------
    public UISysLabel GetComponentUISysLabel(GameObject obj)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                return uiLabel;
            }
        }
        else
        {
            DebugString("GetComponentUISysLabelText() arg error");
        }
        return null;
    }

    //----------------------------
    // 新規作成
    public UISysLabel AddComponentUISysLabelText(GameObject obj, string txt, int depth = 0, int lineWide = 0, int lineMax = 0)
    {
        if (null != obj)
        {
            // lineWide sets lineWidth and lineMax sets maxLineCount; SetComponentUISysLabelText
            // takes these two in the opposite order.
            UISysLabel uiLabel = obj.AddComponent<UISysLabel>();
            if (uiLabel != null)
            {
                uiLabel.text = txt;
                uiLabel.depth = depth;
                uiLabel.lineWidth = lineWide;
                uiLabel.maxLineCount = lineMax;
                return uiLabel;
            }
        }
        else
        {
            DebugString("SetComponentUILabelText() arg error");
        }
        return null;
    }

    //----------------------------
    public void SetComponentUILabelText(GameObject obj, string txt, int depth = 0, int lineWide = 0, int lineMax = 0)
    {
        if (null != obj)
        {
            // Works on UILabel, not UISysLabel, so an object carrying only a UISysLabel is left
            // unchanged.
            UILabel uiLabel = obj.GetComponent<UILabel>();
            if (uiLabel != null)
            {
                uiLabel.text = txt;
                uiLabel.depth = depth;
                uiLabel.lineWidth = lineWide;
                uiLabel.maxLineCount = lineMax;
            }
        }
        else
        {
            DebugString("SetComponentUILabelText() arg error");
        }
    }

    //----------------------------
    // 情報の変更（生成ではなく、変更はテキストデータのだけや）
    public void ComponentUISysLabelChangeText(GameObject obj, string txt)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (uiLabel != null)
            {
                // Changes only the text; depth and line settings stay as they were.
                uiLabel.text = txt;
            }
        }
        else
        {
            DebugString("ComponentUISysLabelChangeText() arg error");
        }
    }

    //----------------------------
    // 情報の変更
    public void ChangeComponentUISysLabelText(GameObject obj, string txt)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (uiLabel != null)
            {
                uiLabel.text = txt;
            }
        }
        else
        {
            DebugString("ChangeComponentUISysLabelText() arg error");
            DebugString("text:" + txt);
        }
    }
    //----------------------------
    // 外部から管理ね
    public void SetComponentUISysLabelText(GameObject obj, string txt, int depth = 0, int lineCnt = 0, int lineWidth = 0)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (uiLabel != null)
            {
                // lineCnt goes to maxLineCount and lineWidth to lineWidth, the reverse of the
                // argument order in AddComponentUISysLabelText.
                uiLabel.text = txt;
                uiLabel.depth = depth;
                uiLabel.maxLineCount = lineCnt;
                uiLabel.lineWidth = lineWidth;
            }
        }
        else
        {
            DebugString("SetComponentUISysLabelText() arg error");
            DebugString("text:" + txt);
        }
    }

    //--------------------
    // テキストの取得
    public string GetComponentUISysLabelText(GameObject obj)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                return uiLabel.text;
            }
        }
        else
        {
            DebugString("GetComponentUISysLabelText() arg error");
        }
        // string.Empty for a missing obj or label.
        return string.Empty;
    }

    //----------------------------
    public void SetComponentUILabelSysFont(GameObject obj)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                // 現行だと0~2の3種類だそうだ
                uiLabel.font = SystemManager.Instance.GetSysFont((int)SysFontType.TYPE_0);
                Color newColor = Color.white;
                // Font TYPE_0 and white are applied whatever was set before.
                uiLabel.color = newColor;
            }
        }
        else
        {
            DebugString("SetComponentUISysLabelSysFont() arg error");
        }
    }

    //--------------------
    // シンボルデータを操作しよう！
    public void SetComponentUISysLabelSymbol(GameObject obj, int symbol)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                // symbol is cast directly to UISysFont.SymbolStyle, so values outside the enum are
                // stored unchanged.
                uiLabel.symbolStyle = (UISysFont.SymbolStyle)symbol;
            }
        }
        else
        {
            DebugString("SetComponentUISysLabelSymbol() arg error");
        }
    }

    //--------------------
    // シャドウ、アウトライン用のセットだよ
    public void SetComponentUISysLabelEffect(GameObject obj, int efc)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                // efc is cast to UISysLabel.Effect; the overloads below also set the effect colour
                // and then its offset.
                uiLabel.effectStyle = (UISysLabel.Effect)efc;
            }
        }
        else
        {
            DebugString("SetComponentUISysLabelFontEffect() arg error");
        }
    }

    //--------------------
    // カラーも弄りたいの！
    public void SetComponentUISysLabelEffect(GameObject obj, int efc, float r, float g, float b, float a)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                uiLabel.effectStyle = (UISysLabel.Effect)efc;
                Color newColor;
                newColor = new Color(r, g, b, a);
                uiLabel.effectColor = newColor;
            }
        }
        else
        {
            DebugString("SetComponentUISysLabelFontEffect() arg error");
        }
    }
    //--------------------
    // カラーも位置も弄りたいの！
    public void SetComponentUISysLabelEffect(GameObject obj, int efc, float r, float g, float b, float a, float effDisX, float effDisY)
    {
        if (null != obj)
        {
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null != uiLabel)
            {
                uiLabel.effectStyle = (UISysLabel.Effect)efc;
                Color newColor;
                newColor = new Color(r, g, b, a);
                uiLabel.effectColor = newColor;
                // Offsets the shadow or outline by effDisX and effDisY.
                uiLabel.effectDistance = new Vector2(effDisX, effDisY);
            }
        }
        else
        {
            DebugString("SetComponentUISysLabelFontEffect() arg error");
        }
    }

    //----------------------------
    public UISysLabel AddComponentUISysLabel(GameObject obj)
    {
        if (null != obj)
        {
            // Returns an existing UISysLabel when there is one, so repeated calls never add a
            // second.
            UISysLabel uiLabel = obj.GetComponent<UISysLabel>();
            if (null == uiLabel)
            {
                return obj.AddComponent<UISysLabel>();
            }
            else
            {
                return uiLabel;
            }
        }
        else
        {
            DebugString("AddComponentUISysLabel() arg error");
        }
        return null;
    }


    //----------------------------
    public string FormatString(string str, string arg00 = "", string arg01 = "", string arg02 = "", string arg03 = "")
    {
        string text;
        object[] argList = { arg00, arg01, arg02, arg03 };
        // str uses {0} to {3}; omitted arguments become empty strings, so FormatString("{0}-{1}",
        // "a") gives "a-". A placeholder above {3} throws FormatException.
        text = string.Format(str, argList);
        return text;
    }

    //----------------------------
    public void AddButtonCallback(KopiLuaController obj)
    {
        // Adds the controller to the shared button callback's Lua list; the UIButtonMessage and
        // drag-drop helpers below all send to that callback's GameObject. RemoveButtonCallback
        // undoes this.
        SystemManager.Instance.GetButtonCallback().AddLua(obj);
    }

    //----------------------------
    public void RemoveButtonCallback(KopiLuaController obj)
    {
        SystemManager.Instance.GetButtonCallback().RemoveLua(obj);
    }

    //----------------------------
    //ボタンを押したときに送る情報をこんぽーねんとの第二を用いて書いてほしい
    public UIButtonMessage AddComponentUIButtonMessageOnClick(GameObject obj)
    {
        if (null != obj)
        {
            //新たにコンポーネントを追加していく
            UIButtonMessage but = obj.AddComponent<UIButtonMessage>();
            // Messages go to the shared callback object, not to a Lua controller directly, with
            // the function name matching the trigger.
            but.target = SystemManager.Instance.GetButtonCallbackGameObject();
            but.functionName = "OnClick";
            but.trigger = UIButtonMessage.Trigger.OnClick;
            return but;
        }
        else
        {
            DebugString("AddComponentUIButtonMessageOnClick() arg error");
        }
        return null;
    }

    // Pressした時
    public UIButtonMessage AddComponentUIButtonMessageOnPress(GameObject obj)
    {
        if (null != obj)
        {
            //新たにコンポーネントを追加していく
            UIButtonMessage but = obj.AddComponent<UIButtonMessage>();
            but.target = SystemManager.Instance.GetButtonCallbackGameObject();
            but.functionName = "OnPress";
            but.trigger = UIButtonMessage.Trigger.OnPress;
            return but;
        }
        else
        {
            DebugString("AddComponentUIButtonMessageOnPress() arg error");
        }
        return null;
    }

    // Releaseした時
    public UIButtonMessage AddComponentUIButtonMessageOnRelease(GameObject obj)
    {
        if (null != obj)
        {
            //新たにコンポーネントを追加していく
            UIButtonMessage but = obj.AddComponent<UIButtonMessage>();
            but.target = SystemManager.Instance.GetButtonCallbackGameObject();
            but.functionName = "OnRelease";
            but.trigger = UIButtonMessage.Trigger.OnRelease;
            return but;
        }
        else
        {
            DebugString("AddComponentUIButtonMessageOnRelease() arg error");
        }
        return null;
    }

    //----------------------------
    public UIButtonMessage AddComponentUIButtonMessageOnDoubleClick(GameObject obj)
    {
        if (null != obj)
        {
            //新たにコンポーネントを追加していく
            UIButtonMessage but = obj.AddComponent<UIButtonMessage>();
            but.target = SystemManager.Instance.GetButtonCallbackGameObject();
            // Double click uses the name "OnDoubleClick", which SendButtonMessageDoubleClick also
            // drives.
            but.functionName = "OnDoubleClick"; // ダブルクリックだから DoubleClick にしないとダメみたい
            but.trigger = UIButtonMessage.Trigger.OnDoubleClick;
            return but;
        }
        else
        {
            DebugString("AddComponentUIButtonMessageOnDoubleClick() arg error");
        }
        return null;
    }
    //------------------------------
    public void ConsolePrintString(string str)
    {
        // Prints only in development builds.
        if (Debug.isDebugBuild)
        {
            Debug.Log("lua :" + str);
        }
    }

    //------------------------------
    public void ErrorPrintString(string str)
    {
                if (Debug.isDebugBuild)
                {
            Debug.LogError("luaError :" + str);
                }
    }

    //------------------------------
    public KopiLuaController CreateLua(string gameObjectName, GameObject parentObject, string resourcePath = null)
    {
        // The controller's GameObject is exposed to its own Lua under the object's name before it
        // is parented; with a null parent it stays at scene root.
        GameObject gameObj = new GameObject(gameObjectName);
        KopiLuaController luaObj = gameObj.AddComponent<KopiLuaController>();
        luaObj.resourcePath = resourcePath;
        LuaAppendGameObjectVariable(luaObj, gameObjectName, gameObj);
        if (parentObject != null)
        {
            gameObj.transform.parent = parentObject.transform;
            gameObj.layer = parentObject.layer;
        }
        return luaObj;
    }

    //------------------------------
    public void LuaAppendGameObjectVariable(KopiLuaController lua, string variableName, GameObject obj)
    {
        lua.AddVariable<GameObject>(variableName, obj);
    }

    //------------------------------
    public void LuaAppendVariable(KopiLuaController lua, string variableName, object obj)
    {
        lua.AddVariable<object>(variableName, obj);
    }

    //------------------------------
    public void LuaDoCode(KopiLuaController lua, SystemIO.UniqueID luaLoadID)
    {
        SystemIO systemIO = SystemManager.Instance.GetIO();
        // The Lua code is the byte data loaded for luaLoadID, so the RequestLoadLua load must have
        // finished first.
        lua.DoCodeByte(systemIO.GetLua(luaLoadID));
    }

    //------------------------------
    public void SetNextLuaName(string luaName)
    {
        DirectorBase director = SystemManager.Instance.GetActiveDirector();
        if (director != null)
        {
            // Without an active director the name is dropped.
            director.LuaName = luaName;
        }
    }

    //------------------------------
    public bool GetServerFlags(int index)
    {
        return Common.GlobalWork.GetServerFlags(index);
    }

    //------------------------------
    public int GetServerState(int index)
    {
        // index is cast to ServerStateType and the state back to int.
        return (int)Common.GlobalWork.GetServerState((ServerStateType)index);
    }

    //------------------------------
    public bool IsEnablePurchase()
    {
        return Common.GlobalWork.enablePurchase;
    }

    public UserData GetUserData()
    {
        return Common.GlobalWork.userData;
    }

    //------------------------------
    public void SetServerFlags(int index, bool enable)
    {
        // index is cast to ServerFlagType.
        Common.GlobalWork.SetServerFlags((ServerFlagType)index, enable);
    }
    //------------------------------

    //----------------------------
    public Animation AddComponentAnimation(GameObject obj)
    {
        if (null != obj)
        {
            Animation anim = obj.AddComponent<Animation>();
            return anim;
        }
        else
        {
            DebugString("AddComponentAnimation() arg error");
        }
        return null;
    }

    //----------------------------
    public Animation AddComponentAnimation(GameObject obj, string animName)
    {
        if (null != obj)
        {
            Animation anim = obj.AddComponent<Animation>();
            // A new empty clip is registered under animName so later calls can refer to that name;
            // the clip has no curves.
            AnimationClip clip = new AnimationClip();
            anim.AddClip(clip, animName);
            return anim;
        }
        else
        {
            DebugString("AddComponentAnimation() arg error");
        }
        return null;
    }

    //----------------------------
    public void SetComponentAnimation(GameObject obj, string animName)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            // Requires an Animation component on obj; PlayComponentAnimation below checks for one
            // first.
            anim.Play(animName);
        }
        else
        {
            DebugString("SetComponentAnimation() arg error");
        }

    }

    //----------------------------
    // 再生です。
    public void PlayComponentAnimation(GameObject obj, string animName)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            if(null != anim)
            {
                anim.Play(animName);
            }
        }
        else
        {
            DebugString("PlayComponentAnimation() arg error");
        }

    }

    //----------------------------
    // 止めます。
    public void StopComponentAnimation(GameObject obj, string animName)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            // Requires an Animation component on obj.
            anim.Stop(animName);
        }
        else
        {
            DebugString("StopComponentAnimation() arg error");
        }
    }

    //----------------------------
    // アニメーションが動いているのか？
    public bool IsAnimationPlaying(GameObject obj)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            // Requires an Animation component; isPlaying is true while any clip on it plays.
            bool playing = anim.isPlaying;
            return playing;
        }
        else
        {
            DebugString("IsAnimationPlaying() arg error");
        }
        return false;
    }
    //----------------------------
    // Animation コンポーネントの取得てす
    public Animation GetComponentAnimation(GameObject obj)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            if (null != anim)
            {
                return anim;
            }
            else
            {
                DebugString(obj.name + " is havn't Animation");
            }
        }
        else
        {
            DebugString("GetComponentAnimation() arg error");
        }
        return null;
    }

    //----------------------------
    public AnimationClip GetComponentAnimationClip(Animation anim, string animName)
    {
        if (null != anim)
        {
            AnimationClip clip = anim.GetClip(animName);
            return clip;
        }
        else
        {
            DebugString("GetComponentAnimationClip() arg error");
        }
        return null;
    }

    //----------------------------
    public AnimationClip AddComponentAnimationClip(GameObject obj)
    {
        // Returns null in every case; no clip is added.
        if (null != obj)
        {
        }
        else
        {
            DebugString("AddComponentAnimationClip() arg error");
        }
        return null;
    }

    //----------------------------
    public void SetComponentAnimationClip(Animation anim, AnimationClip clip, string animName)
    {
        if (null != anim)
        {
            // Adds clip to anim under animName.
            anim.AddClip(clip, animName);
        }
        else
        {
            DebugString("AddComponentAnimationClip() arg error");
        }
    }

    //----------------------------
    public void AddAnimationClip(GameObject obj, AnimationClip clip, string animName)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            if (null != anim)
            {
                anim.AddClip(clip, animName);
            }
            else
            {
                DebugString(obj.name + " is havn't Animation");
            }
        }
        else
        {
            DebugString("AddAnimationClip() arg error");
        }
    }

    //----------------------------
    public void RemoveComponentAnimation(GameObject obj)
    {
        if (null != obj)
        {
            Animation anim = obj.GetComponent<Animation>();
            if (null != anim)
            {
                UnityEngine.Object.Destroy(anim);
            }
        }
        else
        {
            DebugString("SetComponentAnimation() arg error");
        }
    }

    //----------------------------
    // ダウンロードコネクション検査
    public bool DownLoadRequestExist()
    {
        return SystemManager.Instance.GetIO().DownLoadRequestExist();
    }

    //----------------------------
    // ダウンロードリクエスト率
    public int GetDownLoadRequestRate(GameObject obj)
    {
        int data_rate = 0;
        long requestByte = SystemManager.Instance.GetIO().GetDownLoadRequestByte();
        // Gives 0 when nothing is requested or obj is null; obj is not otherwise used. The
        // percentage is completed plus in-progress bytes over requested bytes: 500 + 300 of 2000
        // gives 40.
        if (requestByte > 0 && obj != null)
        {
            data_rate = (int)((SystemManager.Instance.GetIO().GetDownLoadByte()
                             + SystemManager.Instance.GetIO().GetNowDownLoadByte())
                             / (float)requestByte * 100.0f);
        }

        return data_rate;
    }

    //----------------------------
	public void SetGaugePercent(int percent, GameObject obj) {
		// obj and its Animation component must both exist.
		Animation ani = obj .GetComponent<Animation>();
		// percent maps to a normalized time, 50 to 0.5, and every state is frozen at speed 0, so
		// the gauge shows a fixed frame instead of playing.
		float tmpTime = percent / 100.0f;
		foreach (AnimationState state in ani) {
			state.speed = 0;
			state.normalizedTime = tmpTime;
		}
	}

    //----------------------------
    // UIWidget が Componentに所有してるPivot値の設定をする
    public void SetComponentUIWidgetPivot(GameObject obj, int pivot)
    {
        if (null != obj)
        {
            UIWidget widget = obj.GetComponent<UIWidget>();
            if (null != widget)
            {
                // pivot is cast straight to UIWidget.Pivot.
                widget.pivot = (UIWidget.Pivot)pivot;
            }
        }
        else
        {
            DebugString("SetComponentUIWidgetPivot() arg error");
        }
    }

    //----------------------------
    // UIWidget が Componentに所有してるColor値の設定をする
    public void SetComponentUIWidgetColor(GameObject obj, float r, float g, float b, float a = 1.0f)
    {
        if (null != obj)
        {
            UIWidget widget = obj.GetComponent<UIWidget>();
            if (null != widget)
            {
                widget.color = new Color(r, g, b, a);
            }
            else
            {
                DebugString(obj.name + " is havn't UIWidget");
            }
        }
        else
        {
            DebugString("SetComponentUIWidgetColor() arg error");
        }
    }
    //----------------------------
    // UIWidget が Componentに所有してるColor値の取得をする
    public Color GetComponentUIWidgetColor(GameObject obj)
    {
        if (null != obj)
        {
            UIWidget widget = obj.GetComponent<UIWidget>();
            if (null != widget)
            {
                // Copies the components into a new Color; missing obj or widget gives Color.clear,
                // all zero.
                float r = widget.color.r;
                float g = widget.color.g;
                float b = widget.color.b;
                float a = widget.color.a;

                Color colValue = new Color(r, g, b, a);
                return colValue;
            }
        }
        else
        {
            DebugString("SetComponentUIWidgetColor() arg error");
        }
        return Color.clear;
    }

    //----------------------------
    public void SetComponentUIWidgetDepth(GameObject obj, int depth)
    {
        if (null != obj)
        {
            UIWidget widget = obj.GetComponent<UIWidget>();
            if (null != widget)
            {
                widget.depth = depth;
            }
        }
        else
        {
            DebugString("SetComponentUIWidgetDepth() arg error");
        }
    }

    // アプリケーションのQuit通信だよ
    public void ApplicationQuit()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    //------------------------------
    // -0.0f ~ 1.0f のランダム実行だよ
    public float GetRandomValue()
    {
        // UnityEngine.Random.value lies between 0 and 1, both inclusive.
        return UnityEngine.Random.value;
    }

    //------------------------------
    // 整数値でRangingのランダム値を求めるよ
    public int GetRandomRange(int min, int max)
    {
        // With int arguments max is exclusive: GetRandomRange(1, 7) gives 1 to 6.
        return UnityEngine.Random.Range(min, max);
    }

    //------------------------------
    // 当選確率の入力をしてみるよ
    public bool percent(int val)
    {
        // 値が不正な場合は落選扱いに
        if (val <= 0)
        {
            // A chance of zero or less never wins, without drawing a number.
            return false;
        }
        return GetPercent(val);
    }

    //------------------------------
    // 当選確率の入力をしてみるよ
    public static bool GetPercent(int val)
    {
        //0~99
        if (val > UnityEngine.Random.Range(0, 100))
        {
            // Random.Range(0, 100) gives 0 to 99, so val wins in val of 100 draws: 30 wins on
            // draws 0 to 29, and 100 or more always wins.
            return true;
        }
        return false;
    }

    //------------------------------
    // 当選確率の入力をしてみるよ
    public int randCent()
    {
        // The integer Range excludes its upper bound, so results run from 0 to 98.
        return UnityEngine.Random.Range(0, 99);
    }

    //------------------------------
    // componentを追加するよ。
    public UISysInput AddComponentUISysInput(GameObject obj, GameObject uiLabel, int maxChars)
    {
        if (null != obj)
        {
            // The input is linked to a UISysLabel on uiLabel, added there when absent; uiLabel
            // must not be null.
            UISysInput uiInput = obj.AddComponent<UISysInput>();
            UISysLabel label = uiLabel.GetComponent<UISysLabel>();
            if (null == label)
            {
                label = uiLabel.AddComponent<UISysLabel>();
            }
            uiInput.label = label;
            uiInput.maxChars = maxChars;
            return uiInput;
        }
        else
        {
            DebugString("AddComponentUISysInput() arg error");
        }
        return null;
    }

    //----------------------------
    // キーボードのタイプなのじゃ
    public void SetComponentUISysInputType(GameObject obj, int type)
    {
        if (null != obj)
        {
            UISysInput uiInput = obj.GetComponent<UISysInput>();
            if (null != uiInput)
            {
                // type is cast to UISysInput.KeyboardType.
                uiInput.type = (UISysInput.KeyboardType)type;
            }
        }
        else
        {
            DebugString("SetComponentUISysInputType() arg error");
        }
    }

    //----------------------------
    public void SetComponentUISysInputText(GameObject obj, string text)
    {
        if (null != obj)
        {
            UISysInput uiInput = obj.GetComponent<UISysInput>();
            if (null != uiInput)
            {
                uiInput.text = text;
            }
        }
        else
        {
            DebugString("SetComponentUISysInputText() arg error");
        }
    }
    //----------------------------
    public string GetComponentUISysInputText(GameObject obj)
    {
        if (null != obj)
        {
            UISysInput uiInput = obj.GetComponent<UISysInput>();
            if (null != uiInput)
            {
                return uiInput.text;
            }
        }
        else
        {
            DebugString("GetComponentUISysInputText() arg error");
        }
        return string.Empty;
    }

    //----------------------------
    // Component追加合わせてバリデーションチェックも追加するかってことだよ、入力制限とも言う。
    public void AddComponentUISysInputValidation(GameObject obj, int validation)
    {
        if (null != obj)
        {
            UISysInput uiInput = obj.GetComponent<UISysInput>();
            if (null != uiInput)
            {
                // The validator is added only when a UISysInput exists, and each call adds another
                // validator.
                UISysInputValidator uiValidator = obj.AddComponent<UISysInputValidator>();
                uiValidator.logic = (UISysInputValidator.Validation)validation;
            }
        }
        else
        {
            DebugString("AddComponentUISysInputValidation() arg error");
        }
    }

    //----------------------------
    public string GetComponentUISysLInputCaratChar(GameObject obj)
    {
        if (null != obj)
        {
            UISysInput uiInput = obj.GetComponent<UISysInput>();
            if (null != uiInput)
            {
                return uiInput.caratChar;
            }
        }
        else
        {
            DebugString("GetComponentUISysLInputCaratChar() arg error");
        }
        return string.Empty;
    }

    //----------------------------
    public UISysInput GetComponentUISysInput(GameObject obj)
    {
        if (null != obj)
        {
            UISysInput uiInput = obj.GetComponent<UISysInput>();
            if (null != uiInput)
            {
                return uiInput;
            }
        }
        else
        {
            DebugString("GetComponentUISysInput() arg error");
        }
        return null;
    }
//---

	public UISwipeMenu GetComponentUISwipeMenu(GameObject obj)
	{
		if ( obj != null )
		{
			UISwipeMenu component = obj.GetComponent<UISwipeMenu>();

			if ( component != null )
			{
				return( component );
			}
			else
			{
				DebugString( obj.name + " is not have UISwipeMenu" );
			}
		}
		else
		{
			DebugString( "GetComponentUISwipeMenu() arg error" );
		}

		return( null );
	}

	public void	SetUISwipeMenuEnbale( UISwipeMenu menu, bool enable )
	{
		if ( menu != null )
		{
			menu.enabled = enable;
		}
		else
		{
			DebugString( "SetUISwipeMenuEnbale() arg error" );
		}
	}

//---

	public UICharaDragDrop GetComponentUICharaDragDrop(GameObject obj)
	{
		if ( obj != null )
		{
			UICharaDragDrop component = obj.GetComponent<UICharaDragDrop>();

			if ( component != null )
			{
				return( component );
			}
			else
			{
				DebugString( obj.name + " is not have UICharaDragDrop" );
			}
		}
		else
		{
			DebugString( "GetComponentUICharaDragDrop() arg error" );
		}

		return( null );
	}

	public void	SetButtonMessageUICharaDragDrop( UICharaDragDrop obj )
	{
		if ( obj != null )
		{
			// Drag-drop press, release and click are routed to the shared callback object under
			// the same function names the UIButtonMessage helpers use.
			obj.buttonMesasgeTarget = SystemManager.Instance.GetButtonCallbackGameObject();

			obj.PressFunctionName	= "OnPress";
			obj.ReleaseFunctionName	= "OnRelease";
			obj.ClickFunctionName	= "OnClick";
		}
		else
		{
			DebugString( "SetButtonMessageUICharaDragDrop() arg error" );
		}
	}

	public void	UICharaDragDropAllEnable( GameObject obj, bool enable )
	{
		if ( obj != null )
		{
			// GetComponentsInChildren includes obj itself and, by default, only active children.
			UICharaDragDrop[]	uiObjs = obj.GetComponentsInChildren<UICharaDragDrop>();

			foreach ( UICharaDragDrop _obj in uiObjs )
			{
				_obj.enabled = enable;
			}
		}
		else
		{
			DebugString( "UICharaDragDropAllEnable() arg error" );
		}
	}

	public void	SetCharaDragTextureColorToneDown( GameObject chara )
	{
		if ( chara != null )
		{
			UICharaDragDrop obj = chara.GetComponent<UICharaDragDrop>();

			// The UICharaDragDrop and its chara2D are used without checks, so both must be
			// present.
			if ( obj.chara2D.texture != null )
			{
				obj.chara2D.texture.color = Color.gray;
			}
			else
			{
				DebugString( obj.chara2D + "don't have texture data" );
			}
		}
		else
		{
			DebugString( "SetCharaDragTextureColorToneDown() arg error" );
		}
	}

//---

	public UIJsonTableDragDrop GetComponentUIJsonTableDragDrop(GameObject obj)
	{
		if ( obj != null )
		{
			UIJsonTableDragDrop component = obj.GetComponent<UIJsonTableDragDrop>();

			if ( component != null )
			{
				return( component );
			}
			else
			{
				DebugString( obj.name + " is not have UIJsonTableDragDrop" );
			}
		}
		else
		{
			DebugString( "GetComponentUIJsonTableDragDrop() arg error" );
		}

		return( null );
	}

	public void	SetButtonMessageUIJsonTableDragDrop( UIJsonTableDragDrop obj )
	{
		if ( obj != null )
		{
			obj.buttonMesasgeTarget = SystemManager.Instance.GetButtonCallbackGameObject();

			obj.PressFunctionName	= "OnPress";
			obj.ReleaseFunctionName	= "OnRelease";
			obj.ClickFunctionName	= "OnClick";
		}
		else
		{
			DebugString( "SetButtonMessageUIJsonTableDragDrop() arg error" );
		}
	}

	public void	UIJsonTableDragDropAllEnable( GameObject obj, bool enable )
	{
		if ( obj != null )
		{
			// Same recursive switch as UICharaDragDropAllEnable, for UIJsonTableDragDrop.
			UIJsonTableDragDrop[]	uiObjs = obj.GetComponentsInChildren<UIJsonTableDragDrop>();

			foreach ( UIJsonTableDragDrop _obj in uiObjs )
			{
				_obj.enabled = enable;
			}
		}
		else
		{
			DebugString( "UIJsonTableDragDropAllEnable() arg error" );
		}
	}

	public void	SetJsonTableDragTextureColorToneDown( GameObject chara )
	{
		if ( chara != null )
		{
			UIJsonTableDragDrop obj = chara.GetComponent<UIJsonTableDragDrop>();

			// The UIJsonTableDragDrop and its chara2D must both be present.
			if ( obj.chara2D.texture != null )
			{
				obj.chara2D.texture.color = Color.gray;
			}
			else
			{
				DebugString( obj.chara2D + "don't have texture data" );
			}
		}
		else
		{
			DebugString( "SetJsonTableDragTextureColorToneDown() arg error" );
		}
	}

//---

	public Chara2D GetComponentChara2D(GameObject obj)
	{
		if ( obj != null )
		{
			Chara2D component = obj.GetComponent<Chara2D>();

			if ( component != null )
			{
				return( component );
			}
			else
			{
				DebugString( obj.name + " is not have Chara2D" );
			}
		}
		else
		{
			DebugString( "GetComponentChara2D() arg error" );
		}

		return( null );
	}

    //----------------------------
    public void SetComponentChara2DTextureColorToneDown(GameObject obj)
    {
        if (obj != null)
        {
            Chara2D chara2D = null;
            // コンポーネントの取得
            chara2D = obj.GetComponent<Chara2D>();
            if (chara2D != null)
            {
                // Greys the texture only when it exists; unlike SetCharaDragTextureColorToneDown,
                // the component is checked first.
                if (chara2D.texture != null)
                {
                    // テクスチャカラーの設定
                    chara2D.texture.color = Color.gray;
                }
                else
                {
                    DebugString("SetComponentChara2DTextureColorToneDown() texture arg error");
                }
            }
            else
            {
                DebugString(obj.name + " is not have Chara2D");
            }
        }
    }

    //----------------------------
    public void SetComponentChara2DTextureColor(GameObject obj, float r, float g, float b, float a)
    {
        if (obj != null)
        {
            Chara2D chara2D = null;
            // コンポーネントの取得
            chara2D = obj.GetComponent<Chara2D>();
            if (chara2D != null)
            {
                if (chara2D.texture != null)
                {
                    // テクスチャカラーの設定
                    chara2D.texture.color = new Color(r, g, b, a);
                }
                else
                {
                    DebugString("SetComponentChara2DTextureColor() texture arg error");
                }
            }
            else
            {
                DebugString(obj.name + " is not have Chara2D");
            }
        }
    }

    //----------------------------
    public void SetComponentChara2DImage(GameObject obj, string resName)
    {
        if (null != obj)
        {
            Chara2D chara = obj.GetComponent<Chara2D>();
            if (null != chara)
            {
                // resName is resolved to a small-image path through GetCharaResourcePath; the L
                // variant below uses IMAGE_L.
                chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath(resName, CharaResourceKind.IMAGE_S));
            }
            else
            {
                DebugString(obj.name + " is not have Chara2D");
            }
        }
        else
        {
            DebugString("SetComponentChara2DImage() arg error");
        }
    }

    //----------------------------
    public void SetComponentChara2DImageL(GameObject obj, string resName)
    {
        if (null != obj)
        {
            Chara2D chara = obj.GetComponent<Chara2D>();
            if (null != chara)
            {
                chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath(resName, CharaResourceKind.IMAGE_L));
            }
            else
            {
                DebugString(obj.name + " is not have Chara2D");
            }
        }
        else
        {
            DebugString("SetComponentChara2DImageL() arg error");
        }
    }

    //----------------------------
    // Chara2D専用、パスから読み込み
    public void LoadRequestChara2DResourcePath(string path, GameObject obj, int type)
    {
        if (path != null && obj != null)
        {
            Chara2D chara = obj.GetComponent<Chara2D>();
            if (null != chara)
            {
                // type is cast to CharaResourceKind, so Lua passes that enum's numeric value.
                chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath(path, (CharaResourceKind)type));
            }
        }
    }

    //----------------------------
    // Chara2D専用、事前にロード
    public void LoadRequestChara2DResource(CharaData data, GameObject obj, int type)
    {
        if (data != null && obj != null)
        {
            Chara2D chara = obj.GetComponent<Chara2D>();
            if (null != chara)
            {
                // The path is built from the chara's resource_name and the kind given by type.
                chara.RequestLoad(Common.GlobalWork.GetCharaResourcePath(data.resource_name, (CharaResourceKind)type));
            }
        }
    }

    //----------------------------
    public Chara2D AddComponentChara2D(GameObject obj)
    {
        if (null != obj)
        {
            Chara2D ch2d = obj.AddComponent<Chara2D>();
            return ch2d;
        }
        else
        {
            DebugString("AddComponentChara2D() arg error");
        }
        return null;
    }

    //----------------------------
    public void ReleaseRequestChara2D(GameObject obj)
    {
        Chara2D chara = obj.GetComponent<Chara2D>();
        // obj and its Chara2D must exist; only a valid loadID is released, and the component
        // itself is kept.
        if (chara.loadID.IsValid())
        {
            SystemManager.Instance.GetIO().Release(chara.loadID, true);
        }
    }

    //----------------------------
    // Textureロード
    public SystemIO.UniqueID LoadTexture(string path)
    {
        SystemManager systemManager = SystemManager.Instance;
        // Unlike the RequestLoad* helpers, the id is not recorded on currentLua, so the caller
        // keeps it and releases it.
        return systemManager.GetIO().RequestLoad(path, EResourceDataType.TEXTURE, EResourceLocation.ASSET_LIST, false);
    }

    // タイプ指定ありのアセットリスト用のロードリクエスト
    public SystemIO.UniqueID LoadTextureFromType(string path, int type)
    {
        // The path is first resolved through GetCharaResourcePath with the given kind.
        return LoadTexture(Common.GlobalWork.GetCharaResourcePath(path, (CharaResourceKind)type));
    }

    //----------------------------
    public MyPageFormationMenu GetComponentMyPageFormationMenu(GameObject obj)
    {
        if (null != obj)
        {
            MyPageFormationMenu uiMenu = obj.GetComponent<MyPageFormationMenu>();
            if (null != uiMenu)
            {
                return uiMenu;
            }
            else
            {
                DebugString(obj.name + " is not have MyPageFormationMenu");
            }
        }
        else
        {
            DebugString("GetComponentMyPageFormationMenu() arg error");
        }
        return null;
    }

    //----------------------------
    public MyPageFriendMenu GetComponentMyPageFriendMenu(GameObject obj)
    {
        if (null != obj)
        {
            MyPageFriendMenu uiMenu = obj.GetComponent<MyPageFriendMenu>();
            if (null != uiMenu)
            {
                return uiMenu;
            }
            else
            {
                DebugString(obj.name + " is not have MyPageFriendMenu");
            }
        }
        else
        {
            DebugString("GetComponentMyPageFriendMenu() arg error");
        }
        return null;
    }

    //----------------------------
    public NetReqFriendRequest createNetReqFriendRequestOne(string friendId)
    {
        List<uint> idList = new List<uint>();
        // Same parse rules and one-element list as NetRequestFriendRequestFromString.
        idList.Add(uint.Parse(friendId));
        return new NetReqFriendRequest(idList);
    }

    //----------------------------
    public MyPageShopItemMenu GetComponentMyPageShopItemMenu(GameObject obj)
    {
        if (null != obj)
        {
            MyPageShopItemMenu uiMenu = obj.GetComponent<MyPageShopItemMenu>();
            if (null != uiMenu)
            {
                return uiMenu;
            }
            else
            {
                DebugString(obj.name + " is not have MyPageShopItemMenu");
            }
        }
        else
        {
            DebugString("GetComponentMyPageShopItemMenu() arg error");
        }
        return null;
    }

    //----------------------------
    public MyPageShopSoulPointMenu GetComponentMyPageShopSoulPointMenu(GameObject obj)
    {
        if (null != obj)
        {
            MyPageShopSoulPointMenu uiMenu = obj.GetComponent<MyPageShopSoulPointMenu>();
            if (null != uiMenu)
            {
                return uiMenu;
            }
            else
            {
                DebugString(obj.name + " is not have MyPageShopSoulPointMenu");
            }
        }
        else
        {
            DebugString("GetComponentMyPageShopSoulPointMenu() arg error");
        }
        return null;
    }

    //----------------------------
    public MyPageMissionMenu GetComponentMyPageMissionMenu(GameObject obj)
    {
        if (null != obj)
        {
            MyPageMissionMenu uiMenu = obj.GetComponent<MyPageMissionMenu>();
            if (null != uiMenu)
            {
                return uiMenu;
            }
            else
            {
                DebugString(obj.name + " is not have MyPageMissionMenu");
            }
        }
        else
        {
            DebugString("GetComponentMyPageMissionMenu() arg error");
        }
        return null;
    }

    //----------------------------
    public SaleMenu GetComponentSaleMenu(GameObject obj)
    {
        if (null != obj)
        {
            SaleMenu uiMenu = obj.GetComponent<SaleMenu>();
            if (null != uiMenu)
            {
                return uiMenu;
            }
            else
            {
                DebugString(obj.name + " is not have GetComponentSaleMenu");
            }
        }
        else
        {
            DebugString("GetComponentSaleMenu() arg error");
        }
        return null;
    }

    //----------------------------
    public UIScrollClippingMenu GetUIScrollClippingMenu(GameObject obj)
    {
        if (null != obj)
        {
            UIScrollClippingMenu menu = obj.GetComponent<UIScrollClippingMenu>();
            if (null != menu)
            {
                return menu;
            }
            else
            {
                DebugString(obj.name + " is not have UIScrollClippingMenu");
            }
        }
        else
        {
            DebugString("GetUIScrollClippingMenu() arg error");
        }
        return null;
    }

    //------------------------------
    // 作成
    public UIScrollClippingMenu AddUIScrollClippingMenu(GameObject obj)
    {
        if (null != obj)
        {
            UIScrollClippingMenu menu = obj.AddComponent<UIScrollClippingMenu>();
            return menu;
        }
        else
        {
            DebugString("AddUIScrollClippingMenu() arg error");
        }
        return null;
    }

    //------------------------------
    // 矩形を設定
    public void SetUIScrollClippingMenuRectangle(UIScrollClippingMenu menu, float posX, float posY, float width, float height)
    {
        if (null != menu)
        {
            // Stores the clipping rectangle as given.
            menu.rect_x = posX;
            menu.rect_y = posY;
            menu.rect_width = width;
            menu.rect_height = height;
        }
        else
        {
            DebugString("SetUIScrollClippingMenuRectangle() arg error");
        }
    }

    //------------------------------
    // スクロール設定
    public void SetUIScrollClippingMenu(UIScrollClippingMenu menu, int space, int val)
    {
        if (null != menu)
        {
            menu.scrollSpace = space;
            menu.scrollValue = val;
        }
        else
        {
            DebugString("SetUIScrollClippingMenu() arg error");
        }
    }

    //------------------------------
    // 有効無効フラグ
    public void SetUIScrollClippingMenuEnbale(UIScrollClippingMenu menu, bool enable)
    {
        if (null != menu)
        {
            menu.enable = enable;
        }
        else
        {
            DebugString("SetUIScrollClippingMenuEnbale() arg error");
        }
    }

    //------------------------------
    // UIScrollBar 取得
    public UIScrollBar GetUIScrollBar(GameObject obj)
    {
        if (null != obj)
        {
            UIScrollBar menu = obj.GetComponent<UIScrollBar>();
            if (null != menu)
            {
                return menu;
            }
            else
            {
                DebugString(obj.name + " is not have UIScrollBar");
            }
        }
        else
        {
            DebugString("GetSetUIScrollBar() arg error");
        }
        return null;
    }

    //------------------------------
    // UIスクロールバー設定
    public UIScrollBar SetUIScrollBar(UIScrollBar obj, GameObject bg, GameObject fore, float val = 1.0f, float size = 1.0f)
    {
        if (null != obj)
        {
            // bg and fore must not be null; the bar is fixed to vertical, not inverted, with alpha
            // 1.
            UISprite bgSpr = bg.GetComponent<UISprite>();
            UISprite foreSpr = fore.GetComponent<UISprite>();

            obj.background = bgSpr;
            obj.foreground = foreSpr;
            obj.direction = UIScrollBar.Direction.Vertical;   // スクロールバー方向
            obj.inverted = false;                             // スクロールバーが上下逆かどうか
            obj.scrollValue = val;                            // スクロールバーの表示的な位置情報
            obj.barSize = size;                               // スクロールバーのサイズ
            obj.alpha = 1.0f;                                 // スクロールバーの透明度
            obj.inverted = false;                             // スクロールバーが上下逆かどうか
            return obj;
        }
        else
        {
            DebugString("SetSetUIScrollBar() arg error");
        }
        return null;
    }

    //--------------------
    // 値だけ動かしたいときがある
    public void UpdateUIScrollBarValue(UIScrollBar obj, float val)
    {
        if (null != obj)
        {
            // Moves the bar without touching its size or sprites.
            obj.scrollValue = val;
        }
        else
        {
            DebugString("UpdateUIScrollBar() arg error");
        }
    }

    //--------------------
    // アクティブ状態を変更するよ
    public void SetActiveObject(GameObject obj, bool flag)
    {
        if (null != obj)
        {
            obj.SetActive(flag);
        }
        else
        {
            DebugString("SetActiveObject() arg error");
        }
    }

	public SacrificeHome GetComponentSacrificeHome(GameObject obj)
	{
		if ( obj != null )
		{
			SacrificeHome component = obj.GetComponent<SacrificeHome>();

			if ( component != null )
			{
				return( component );
			}
			else
			{
				DebugString( obj.name + " is not have SacrificeHome" );
			}
		}
		else
		{
			DebugString( "GetComponentSacrificeHome() arg error" );
		}

		return( null );
	}

    //------------------------------
    // UIPageIcon
    public UIPageIcon AddComponentUIPageIcon(GameObject obj, UIAtlas selectAtlas, string selectSpriteName, UIAtlas normalAtlas, string normalSpriteName)
    {
        if (null != obj)
        {
            // Stores the selected and normal atlas and sprite names on a new UIPageIcon.
            UIPageIcon pageIcon = obj.AddComponent<UIPageIcon>();
            pageIcon.selectAtlas = selectAtlas;
            pageIcon.selectSpriteName = selectSpriteName;
            pageIcon.normalAtlas = normalAtlas;
            pageIcon.normalSpriteName = normalSpriteName;
            return pageIcon;
        }
        else
        {
            DebugString("GetComponentSacrificeHome() arg error");
        }
        return null;
    }

    public int GetPlayerCharaCount()
    {
        return Common.GlobalWork.GetPlayerCharaCount();
    }

    //----------------------------
    // Movie再生
    public void PlayMovie(string path, string suffix)
    {
        // The movie plays only when CheckOptionPlayMovie allows this path.
        if( !Common.GlobalWork.CheckOptionPlayMovie(path) ){
            return;
        }

        CYmMoviePlayer.Play(path, suffix);
    }

    //----------------------------
    public Color GetColor(float r,float g, float b, float a)
    {
        return new Color(r, g, b, a);
    }

    //----------------------------
    // ShowClanInfoSync.lua
    public TweenColor AddComponentTweenColor(GameObject obj,Color fromColor,Color toColor)
    {
        if (null != obj)
        {
            // The from and to colours are set; duration and style come from SetComponentTweener.
            TweenColor comp = obj.AddComponent<TweenColor>();
            if (null != comp)
            {
                comp.from = fromColor;
                comp.to = toColor;
                return comp;
            }
            else
            {
                DebugString(obj.name + " is not have TweenColor");
            }
        }
        else
        {
            DebugString("AddComponentTweenColor() arg error");
        }
        return null;
    }

    //------------------------------
    public void SetComponentTweener(GameObject obj, int method, int style, float duration )
    {
        if (null != obj)
        {
            UITweener comp = obj.GetComponent<UITweener>();
            if (null != comp)
            {
                // method and style are cast to the UITweener enums, applied to the first UITweener
                // on obj.
                comp.method = (UITweener.Method)method;
                comp.style = (UITweener.Style)style;
                comp.duration = duration;
            }
            else
            {
                DebugString(obj.name + " is not have UITweener");
            }
        }
        else
        {
            DebugString("SetComponentTweener() arg error");
        }
    }
    //------------------------------
    //TweenColor削除
    public void RemoveComponentTweenColor(GameObject obj)
    {
        if (null != obj)
        {
            TweenColor comp = obj.GetComponent<TweenColor>();
            if (null != comp)
            {
                UnityEngine.Object.Destroy(obj.GetComponent<TweenColor>());
            }
            else
            {
                DebugString("RemoveComponentTweenColor() don't have TweenColor");
            }
        }
        else
        {
            DebugString("RemoveComponentTweenColor() arg error");
        }
    }

    //------------------------------
    // missionDungeonObject GetComponent化　 MissionDungeonMenuSync
    public MissionDungeonObject GetComponentMissionDungeon(GameObject obj)
    {
        if (null != obj)
        {
            MissionDungeonObject missionObj = obj.GetComponent<MissionDungeonObject>();
            if (null != missionObj)
            {
                return missionObj;
            }
            else
            {
                DebugString(obj.name + " is not have MissionDungeonObject");
            }
        }
        else
        {
            DebugString("GetComponentMissionDungeon() arg error");
        }
        return null;
    }

    //------------------------------
    // missionFriendObject GetComponent化　 MissionFriendMenuSync
    public MissionFriendObject GetComponentMissionFriend(GameObject obj)
    {
        if (null != obj)
        {
            MissionFriendObject missionObj = obj.GetComponent<MissionFriendObject>();
            if (null != missionObj)
            {
                return missionObj;
            }
            else
            {
                DebugString(obj.name + " is not have MissionFriendObject");
            }
        }
        else
        {
            DebugString("GetComponentMissionFriend() arg error");
        }
        return null;
    }

    //------------------------------
    // missionFriendSort GetComponent化　 MissionFriendMenuSync
    public MissionFriendSort GetComponentMissionFriendSort(GameObject obj)
    {
        if (null != obj)
        {
            MissionFriendSort missionObj = obj.GetComponent<MissionFriendSort>();
            if (null != missionObj)
            {
                return missionObj;
            }
            else
            {
                DebugString(obj.name + " is not have MissionFriendSort");
            }
        }
        else
        {
            DebugString("GetComponentMissionFriendSort() arg error");
        }
        return null;
    }

    //------------------------------
    // CollectionTitle GetComponent化　 CollectionTiltleSync
    public CollectionTitleObject GetComponentCollectionTitle(GameObject obj)
    {
        if (null != obj)
        {
            CollectionTitleObject titleObj = obj.GetComponent<CollectionTitleObject>();
            if (null != titleObj)
            {
                return titleObj;
            }
            else
            {
                DebugString(obj.name + " is not have CollectionTitleObject");
            }
        }
        else
        {
            DebugString("GetComponentCollectionTitle() arg error");
        }
        return null;
    }

    //------------------------------
    // SacrificeNetData GetComponent化　 SacrificeMonsterSync
    public SacrificeNetData GetComponentSacrificeNetData(GameObject obj)
    {
        if (null != obj)
        {
            SacrificeNetData d = obj.GetComponent<SacrificeNetData>();
            if (null != d)
            {
                return d;
            }
            else
            {
                DebugString(obj.name + " is not have SacrificeNetData");
            }
        }
        else
        {
            DebugString("GetComponentSacrificeNetData() arg error");
        }
        return null;
    }

//---

	public int	GetComboDataListCount()
	{
		return Common.GlobalWork.GetComboListCount();
	}

	public ComboData	GetComboData( int index )
	{
		return( Common.GlobalWork.GetComboList( index ) );
	}

	public long[]	GetPartyFormationID( int max )
	{
		// Slot ii holds the id of the chara found by GetPlayerCharaFromID(ii), or -1 when none.
		// For max 3 with charas only for 0 and 2 the result is [id0, -1, id2].
		long[]	data = new long[max];

		for ( int ii=0 ; ii<max ; ii++ )
		{
			data[ii] = -1;

			CharaData chara = Common.GlobalWork.GetPlayerCharaFromID( ii );

			if ( chara != null )
			{
				data[ii] = chara.id;
			}
		}

		return( data );
	}

	public void	ClearComboDataList()
	{
		Common.GlobalWork.ClearComboDataList();
	}

	public PartyStatus	GetPartyStatus()
	{
		PartyStatus	data = new PartyStatus();

		// Starts the totals from zero before adding.
		data.setZero();

		foreach ( CharaData ch in Common.GlobalWork.playerCharaList )
		{
			// A location of 0 or more marks a chara placed in the party; its atk, def, hpMax and
			// bp are added to the totals.
			if( ch.location >= 0 )
			{
				data.atk += ch.atk;
				data.def += ch.def;
				data.hp  += ch.hpMax;
				data.bp  += ch.bp;
			}
		}

		return( data );
	}

	public long[]	GetPartyIdList()
	{
		int	num = 0;

		// Two passes: the first counts party members to size the array exactly, the second fills
		// it in list order.
		foreach ( CharaData _ch in Common.GlobalWork.playerCharaList )
		{
			if( _ch.location >= 0 )
			{
				num++;
			}
		}

		int		ii = 0;
		long[]	data = new long[num];

		foreach ( CharaData ch in Common.GlobalWork.playerCharaList )
		{
			if( ch.location >= 0 )
			{
				data[ii++] = ch.id;
			}
		}

		return( data );
	}

	public int	GetLeaderPos()
	{
		int	pos = 0;

		// Checks locations 0 to 5 and returns the first leader; 0 is returned both for a leader at
		// location 0 and for no leader.
		for ( int ii=0 ; ii<6 ; ii++ )
		{
			CharaData	chara = Common.GlobalWork.GetPlayerCharaFromLocation(ii);

			if ( (chara != null ) && chara.is_leader == true )
			{
				pos = ii;
				break;
			}
		}

		return( pos );
	}

    //------------------------------
    // プレイヤーデータ取得
	public PlayerData GetPlayerData() {
        return Common.GlobalWork.playerData;
    }

    // ボーナスRestタイム
	public int GetPlayerDataBonusRestTime() {
        // playerData must already be set, e.g. by NetResultPlayerData.
        return Common.GlobalWork.playerData.bonusRestTime;
    }

    // プレイヤーデータ更新
	public void UpdatePlayerData() {
        Common.GlobalWork.UpdatePlayerData();
    }

    //----------------------------
    // ポジションキャスト用
	public int GetSide(CharaPosition pos) {
        CharaPosition side = CharaManager.getSegment(pos);

        // The player side maps to LEFT, the enemy side to RIGHT, and any other segment to -1.
        if (side == CharaPosition.SegmentPlayer) {
            return (int)Common.CharaDefine.SIDE.LEFT;
        }
        else if (side == CharaPosition.SegmentEnemy) {
            return (int)Common.CharaDefine.SIDE.RIGHT;
        }

        return -1;
    }

    //----------------------------
    // 手持ちの情報から取得　インデックスから
	public CharaData GetCharaDataFormIndex(int index) {
        CharaData data = Common.GlobalWork.GetPlayerCharaFromIndex(index);
        return data;
    }

    // 手持ちの情報から取得　ユニークIDから
	public CharaData GetCharaDataFormId(int id) {
        CharaData data = Common.GlobalWork.GetPlayerCharaFromID(id);
        return data;
    }

    // 手持ちの情報から取得　配置場所から
	public CharaData GetCharaDataFormLocation(int index) {
        CharaData data = Common.GlobalWork.GetPlayerCharaFromLocation(index);
        return data;
    }

    //----------------------------
    // プレイヤー側のキャラクターのスキル最大数を取得
	public int GetCharaDataSkillMax(CharaData chara) {
        if (null != chara) {
            // The length of skill_id is the slot count; -1 for a null chara.
            return chara.skill_id.Length;
        }

        return -1;
    }

    //----------------------------
    // プレイヤー側のキャラクターのスキルを取得
	public int GetCharaDataSkill(CharaData chara, int index) {
        if (null != chara) {
            return chara.GetSkill(index);
        }

        return -1;
    }

    //----------------------------
    // プレイヤー側のキャラクターのスキルレベルを取得
	public int GetCharaDataSkillLv(CharaData chara, int index) {
        if (null != chara) {
            return chara.GetSkillLv(index);
        }

        return -1;
    }

    //----------------------------
    // スキルのデータを取得
	public SkillData GetSkillData(int skillId) {
        SkillData data = Common.GlobalWork.GetSkillFromID(skillId);
        return data;
    }

    //----------------------------
    // 敵側にだけ存在している可能性もあるので、そこで確認を取る
	public CharaData GetEnemyCharaDataFromMonsterID(CommonID id) {
        CharaData data = Common.GlobalWork.GetEnemyCharaFromMonsterID(id);

        return data;
    }

    //-----------------------------
    // UNIX時間から日時分秒にして返す
	public string ConvUnixTimeToString(int unixTime) {

        return Common.Utility.ConvUnixTimeToString(unixTime);
    }

    // UNIX時間から日付で返す
	public string ConvUnixTimeToDateString(long unixTime) {

        return Common.Utility.ConvUnixTimeToDateString(unixTime);
    }

    // UNIX時間からDateTimeで返す
	public DateTime ConvUnixTimeToDateTime(long unixTime) {

        // unixTime is cast to int before conversion.
        return Common.Utility.GetDateTime((int)unixTime);
    }

    // 現在時刻 - UNIX時間。経過している時間を時分にして返す
	public string ConvUnixTimeToElapsedTimeDateString(int unixTime) {
        // Elapsed seconds since unixTime. Under an hour gives whole minutes after "00:", e.g. 1800
        // gives "00:30" and 300 gives "00:5"; under a day gives whole hours before ":00", e.g.
        // 7200 gives "2:00"; otherwise it gives the month and day of unixTime as "MM:dd".
        long elapsedTime = Common.Utility.GetUnixTime(System.DateTime.Now) - unixTime;
        string result = string.Empty;

        if (elapsedTime < 3600) {
            elapsedTime /= 60;
            // 秒を分に変換
            result = "00:" + elapsedTime;
        }
        else if (elapsedTime < 86400) {
            elapsedTime /= 3600;
            // 秒を時間に変換
            result = elapsedTime + ":00";
        }
        else {
            result = Common.Utility.GetDateTime(unixTime).ToString("MM:dd");
        }

        return result;
    }

    // 現在時刻をUNIX時間で返す
	public long GetNowTimeToUnixTime() {
        return Common.Utility.GetUnixTime(System.DateTime.Now);
    }

    //-----------------------------
    // 現在時刻を取得する
    public DateTime GetNowDateTime()
    {
        return System.DateTime.Now;
    }

    //-----------------------------
    public string DateTimeTryToString(DateTime dateTime, string format)
    {
        string str;
        try
        {
            // An invalid format yields null instead of an exception.
            str = dateTime.ToString(format);
        }
        catch (FormatException)
        {
            str = null;
        }
        return str;
    }

	public string GetPlayerId()
	{
		return( NetworkWork.Instance.playerId );
	}

    //------------------------------
    // DungeonNetwork コンポーネント化　DungeonNetworkSync
    public DungeonNetwork AddComponentDungeonNetwork(GameObject obj)
    {
		if ( null != obj )
		{
			DungeonNetwork dn = obj.AddComponent<DungeonNetwork>();
			if ( null != dn )
			{
				return dn;
			}
		}
		else
		{
			DebugString("AddComponentDungeonNetwork() arg error");
		}
		return null;
    }

    //------------------------------
    // DungeonNetwork コンポーネント取得　DungeonNetworkSync
    public DungeonNetwork GetComponentDungeonNetwork(GameObject obj)
    {
		if ( null != obj )
		{
			DungeonNetwork dn = obj.GetComponent<DungeonNetwork>();
			if ( null != dn )
			{
				return dn;
			}
			else
			{
				DebugString(obj.name + " is not have DungeonNetwork");
			}
        }
        else
        {
			DebugString("GetComponentDungeonNetwork() arg error");
        }
		return null;
    }

    //------------------------------
    // CollectionNetwork　コンポーネント化　CollectionNetworkSync
    public CollectionNetwork AddComponentCollectionNetwork(GameObject obj)
    {
		if ( null != obj )
		{
			CollectionNetwork cn = obj.AddComponent<CollectionNetwork>();
			if ( null != cn )
			{
				return cn;
			}
		}
		else
		{
			DebugString("AddComponentCollectionNetwork() arg error");
		}
		return null;
    }

    //------------------------------
    // CollectionComboObject コンポーネント化　CollectionComboSync
    public CollectionComboObject GetComponentCollectionComboObject(GameObject obj)
    {
        if (null != obj)
        {
            CollectionComboObject cb = obj.GetComponent<CollectionComboObject>();
            if (null != cb)
            {
                return cb;
            }
            else
            {
                DebugString(obj.name + " is not have CollectionComboObject");
            }
        }
        else
        {
            DebugString("GetComponentCollectionComboObject() arg error");
        }
        return null;
    }

	//------------------------------
    public int GetInformationDataListCount()
    {
        return Common.GlobalWork.GetInformationDataListCount();
    }

	//------------------------------
    public InformationData GetInformationData( int index )
    {
        return Common.GlobalWork.GetInformationDataList( index );
    }

	//------------------------------
    public List<InformationData> GetInformationDataList()
    {
        return Common.GlobalWork.InformationDataList;
    }

	//------------------------------
    // メニューのコンポーネント取得で、オプション関係呼び出す情報を送る。
    public OptionMenu GetComponentOptionMenu(GameObject obj)
    {
        if (null != obj)
        {
            OptionMenu om = obj.GetComponent<OptionMenu>();
            if (null != om)
            {
                return om;
            }
            else
            {
                DebugString(obj.name + " is not have GetComponentOptionMenu");
            }
        }
        else
        {
            DebugString("GetComponentOptionMenu() arg error");
        }
        return null;
    }

    //------------------------------
    // タイトル経由でのオプションを色々と設定するよ
    public void SetTitleOptionData(bool bgm, bool se)
    {
        // Writes both mute flags and saves the user data at once.
        Common.GlobalWork.userData.m_option.m_bgmMute = bgm;
        Common.GlobalWork.userData.m_option.m_seMute = se;
        Common.GlobalSave.SaveUserData();
    }

    //------------------------------
    // オプション情報の取得
    public OptionData GetTitleOptionData()
    {
        return Common.GlobalWork.userData.m_option;
    }

    //------------------------------
    // ユーザーデータロード
    public void LoadUserData()
    {
        Common.GlobalSave.LoadUserData();
    }

    //------------------------------
    // ユーザーデータセーブ
    public void SaveUserData()
    {
        Common.GlobalSave.SaveUserData();
    }

    //------------------------------
    // セーブデータ中断状態（通信失敗後のリトライ）
    public int GetSaveDataComebackState()
    {
        // The comeback state is returned as its integer value.
        return (int)Common.GlobalWork.gameData.m_comebackState;
    }

    //------------------------------
    // セーブデータ中断状態クリア
    public void ClearSaveDataComebackData()
    {
        Common.GlobalWork.ClearComebackGameData();
    }

    //------------------------------
    // CollectionMonsterData コンポーネント化　CollectionMonsterDataSync
    public CollectionMonsterData GetComponentCollectionMonsterData(GameObject obj)
    {
        if (null != obj)
        {
            CollectionMonsterData cmsData = obj.GetComponent<CollectionMonsterData>();
            if (null != cmsData)
            {
                return cmsData;
            }
            else
            {
                DebugString(obj.name + " is not GetComponentCollectionMonsterData CollectionMonsterData");
            }
        }
        else
        {
            DebugString("GetComponentDungeonNetwork() arg error");
        }
        return null;
    }

    //------------------------------
    // コンポーネント化　UITextureSync
    public UITexture AddComponentUITexture(GameObject obj)
    {
		if ( null != obj )
		{
			UITexture uiTex = obj.AddComponent<UITexture>();
			if ( null != uiTex )
			{
				return uiTex;
			}
		}
		else
		{
            DebugString("AddComponentUITexture() arg error");
        }
        return null;
    }

    //------------------------------
    // コンポーネント取得　UITextureSync
    public UITexture GetComponentUITexture(GameObject obj)
    {
        UITexture uiTex;

        // A null obj gives null silently, while a missing component is also reported through
        // DebugString.
        if (null == obj)
        {
            return null;
        }

        uiTex = obj.GetComponent<UITexture>();
        if (null == uiTex)
        {
            DebugString("GetComponentUITexture() arg error");
            return null;
        }

        return uiTex;
    }

    //------------------------------
    // Color設定　UITextureSync
    public void SetColorUITexture(UITexture uiTex, float r, float g, float b, float a)
    {
        if (null == uiTex)
        {
            return;
        }

        uiTex.color = new Color(r, g, b, a);
    }

    //------------------------------
    // 指定ゲームオブジェクトについているUITweener系で動いている物が終了したかどうかTutorialDialog
    public bool IsFinishTween(GameObject obj)
    {
        UITweener tw;

        if (null != obj)
        {
            tw = obj.GetComponent<UITweener>();
            if (null != tw)
            {
                // Checks only the first UITweener; a missing tweener or null obj reports true, so
                // a loop waiting on this ends instead of blocking.
                return tw.IsFinished;
            }
            else
            {
                DebugString("IsFinishTween() no UITweener");
            }
        }
        else
        {
            DebugString("IsFinishTween() arg error");
        }
        return true;
    }

    //------------------------------
    // WebMediator
    public void AddWebMediator(string url, float leftMagin, float topMargin, float rightMagin, float bottomMagin)
    {
        // Installs the web view, loads url and then shows it with margins converted from
        // design-space values.
        WebMediator.Install();
        WebMediator.LoadUrl(url);
        SystemManager systemManager = SystemManager.Instance;
        // UIルートのホームサイズ
        Vector2 uiSize = systemManager.GetUiSceneScreenSize();
        // 配色比から、画面サイズを取得
        Vector2 uiHomeSize = systemManager.GetUiSceneScreenSizeMargin(uiSize);
        // 幅の中心（半分の位置に配置用）
        int xCenter = (int)(uiHomeSize.x * 0.5f);
        // スタートは上から
        int yTop = 0;
        // UI全体の拡大率
        float scale = systemManager.GetUiSceneScreenScale();
        // 上部マージン
        int mt = (int)(topMargin * ((Screen.height*scale)/(float)systemManager.GetBaseScreenHeight()));
        // 下部マージン
        int mb = (int)(bottomMagin * ((Screen.height*scale)/(float)systemManager.GetBaseScreenHeight()));
        // 右サイドマージン
        int mr = (int)(rightMagin * (Screen.width/(float)systemManager.GetBaseScreenWidth()));
        // 左サイドマージン
        int ml = (int)(leftMagin * (Screen.width/(float)systemManager.GetBaseScreenWidth()));
        // Top and bottom margins scale by Screen.height times the UI scale over the base height;
        // left and right scale by Screen.width over the base width. Both horizontal values also
        // get xCenter, half the margin-adjusted UI width: base width 640, Screen.width 1280,
        // leftMagin 10 and xCenter 320 give 340.
        WebMediator.SetMargin(
            xCenter + ml,
            yTop    + mt,
            xCenter + mr,
            yTop    + mb);
        WebMediator.Show();
    }

    //------------------------------
    // WebMediator WebMediatorを非アクティブ
    public void DeactivateWebMediator()
    {
        //WebMediatorを非表示
        WebMediator.Hide();
        // WebView破棄は時間がかかるので、破棄できる状態にしておくだけにしておく
        WebMediator.LoadUrl("about:blank");
    }

    //------------------------------
    // WebMediator WebMediatorを解放
    public void ReleaseWebMediator()
    {
        // Uninstalls only a hidden view, so DeactivateWebMediator must run first; a visible view
        // is left installed.
        bool bVisible = WebMediator.IsVisible();
        if (bVisible == false)
        {
            WebMediator.unInstall();
        }
    }

    //------------------------------
    // WebView解放してよいかチェック
    public string CheckWebMediatorMessage()
    {
        // Polls one message per call; "/openBrowser" opens its url argument in the system browser
        // and returns empty, any other path is returned to Lua, and no message gives empty.
        WebMediatorMessage msg = WebMediator.PollMessage();
        if (msg == null)
        {
            return string.Empty;
        }

        string message = string.Empty;

        switch (msg.path)
        {
            case "/openBrowser":
                // The url argument is cast with as, so a non-string value becomes null.
                string url = msg.args["url"] as string;
                Application.OpenURL(url);
                break;
            default:
                message = msg.path;
                break;
        }

        return message;
    }
    //----------------------------
    // アプリのクリップボードに文字列をコピー
    public void CopyClipboard( string str )
    {
        // The clipboard copy goes through the Android binding.
        AndroidBinding.CopyClipboard(str);
    }

    //------------------------------
    // InputFinishNotify
    public InputFinishNotify AddComponentInputFinishNotify(GameObject obj)
    {
		if ( null != obj )
		{
			InputFinishNotify ifNotify = obj.AddComponent<InputFinishNotify>();
			if ( null != ifNotify )
			{
				return ifNotify;
			}
		}
		else
		{
			DebugString("AddComponentInputFinishNotify() arg error");
		}
		return null;
    }

	public ResultMonsterData GetResultMonsterDataFromId(int id)
	{
		return( Common.GlobalWork.GetResultMonsterDataFromID(id) );
	}

	public ResultMonsterData GetResultMonsterDataFromMonsterId(CommonID id)
	{
		return( Common.GlobalWork.GetResultMonsterDataFromMonsterID(id) );
	}

	public ResultItemData	GetItemDataFromId(CommonID id)
	{
		return( Common.GlobalWork.GetItemDataFromId(id) );
	}

	public NetworkResultHavingItemData GetHavingItemData(string id)
	{
		return( Common.GlobalWork.GetHavingItemData(id) );
	}

	public int  GetIdKind(CommonID id)
	{
		return( Common.Utility.GetIdKind( id ) );
	}

	public CommonID GetSpecificId(CommonID id)
	{
		return( Common.Utility.GetSpecificId( id ) );
	}

	public int	GetLabyrinthWorld(CommonID id)
	{
		return( Common.Utility.GetLabyrinthWorldNumber(id) );
	}

	public int	GetLabyrinthArea(CommonID id)
	{
		return( Common.Utility.GetLabyrinthAreaNumber(id) );
	}

	public int	GetLabyrinthLabyrinth(CommonID id)
	{
		return( Common.Utility.GetLabyrinthLabyrinthNumber(id) );
	}

	public CommonID	ConvertCommonId(string id)
	{
		CommonID cId = new CommonID();
		// Fills a new CommonID from its string form.
		cId.SetString(id);
		return( cId );
	}

	public CommonID	GetTableCommonId(JsonTable table, string key)
	{
		return( table.GetObject<CommonID>(key) );
	}

	public CommonID	ConvertTableCommonId(JsonTable table)
	{
		return( table.ConvertObject<CommonID>() );
	}

    //------------------------------
    //　ダンジョンのメニューにかかる。
	public void SetScreenOffsetPosition( GameObject obj , double mag ) {
        // Picks the direction from the current local y: above zero moves up through the Top
        // variant, below zero moves down through the Bottom variant, and exactly zero leaves the
        // object alone.
        if( obj != null ){
            Transform trans = obj.transform;

            if( trans.localPosition.y > 0 ){
                SetScreenOffsetPositionTop( obj,mag );
            }
            else if( trans.localPosition.y < 0 ){
                SetScreenOffsetPositionBottom( obj,mag );
            }
        }
        else{
            DebugString("SetScreenMenuPosition() arg error");
        }
    }

	public void SetScreenOffsetPositionBottom( GameObject obj , double mag ) {
        if( obj != null ){
        	// offset is the menu offset times mag, e.g. 40 and 0.5 give 20. For a UISwipeMenu with
        	// isStart set, the stored initPos moves instead of the transform; areaY shifts by the
        	// same amount either way.
        	float offset = (float)(SystemManager.Instance.GetScreenMenuOffsetY() * mag);
            UISwipeMenu menu = obj.GetComponent<UISwipeMenu>();
			if ( menu != null ) {
				if ( menu.isStart ) {
					menu.initPos = new Vector2(menu.initPos.x, menu.initPos.y - offset);
				}
				else {
	            	Transform trans = obj.transform; 
	            	trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y - offset,trans.localPosition.z);
				}

				menu.areaY = menu.areaY - offset;
			}
			else {
	           	Transform trans = obj.transform; 
	           	trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y - offset,trans.localPosition.z);
			}
        }
        else{
            DebugString("SetScreenMenuPositionBottom() arg error");
        }
    }

	public void SetScreenOffsetPositionTop( GameObject obj , double mag ) {
        if( obj != null ){
        	// Same as the Bottom variant with the sign reversed.
        	float offset = (float)(SystemManager.Instance.GetScreenMenuOffsetY() * mag);
            UISwipeMenu menu = obj.GetComponent<UISwipeMenu>();
			if ( menu != null ) {
				if ( menu.isStart ) {
					menu.initPos = new Vector2(menu.initPos.x, menu.initPos.y + offset);
				}
				else {
	            	Transform trans = obj.transform;
	            	trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y + offset,trans.localPosition.z);
				}

				menu.areaY = menu.areaY + offset;
			}
			else {
            	Transform trans = obj.transform;
            	trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y + offset,trans.localPosition.z);
			}
        }
        else{
            DebugString("SetScreenMenuPositionTop() arg error");
        }
    }
    
    public void SetScreenOffsetScale( GameObject obj ) {
        if( obj != null ){
        	// Multiplies the x and y scale by the menu scale; z is kept.
        	float offset = SystemManager.Instance.GetScreenMenuScale();
            Transform trans = obj.transform;
            trans.localScale = new Vector3(trans.localScale.x * offset , trans.localScale.y * offset,trans.localScale.z);
        }
        else{
            DebugString("SetSceenMenuScale() arg error");
        }
    }

    public void SetScreenOffsetScaleY( GameObject obj ) {
        if( obj != null ){
        	// Multiplies only the y scale.
        	float offset = SystemManager.Instance.GetScreenMenuScale();
            Transform trans = obj.transform;
            trans.localScale = new Vector3(trans.localScale.x , trans.localScale.y * offset,trans.localScale.z);
        }
        else{
            DebugString("SetSceenOffsetScaleY() arg error");
        }
    }

    public void SetScreenOffsetScaleSize( GameObject obj ,double mag ) {
        if( obj != null ){
        	// Adds rather than multiplies: twice the menu offset times mag goes onto the x and y
        	// scale, so offset 10 and mag 0.5 add 10.
        	float offset = (float)(SystemManager.Instance.GetScreenMenuOffsetY() * 2 * mag);
            Transform trans = obj.transform;
            trans.localScale = new Vector3(trans.localScale.x + offset, trans.localScale.y + offset,trans.localScale.z);
        }
        else{
            DebugString("SetSceenOffsetScaleY() arg error");
        }
    }

	public void SetScreenOffsetScaleSizeY( GameObject obj ,double mag) {
        if( obj != null ){
        	// Same addition as SetScreenOffsetScaleSize, on the y scale only.
        	float offset = (float)(SystemManager.Instance.GetScreenMenuOffsetY() * 2 * mag);
            Transform trans = obj.transform;
            trans.localScale = new Vector3(trans.localScale.x, trans.localScale.y + offset,trans.localScale.z);
        }
        else{
            DebugString("SetSceenOffsetScaleY() arg error");
        }
    }

    //------------------------------
    // ボタンのClickの送信
	public void SendButtonMessageClick(string name)
	{
		// Sends a click for name through the shared callback object without any UI event.
		SystemManager.Instance.GetButtonCallback().SendClick(name);
	}

    //------------------------------
    // ボタンのPressの送信
	public void SendButtonMessagePress(string name)
	{
		SystemManager.Instance.GetButtonCallback().SendPress(name);
	}
	//------------------------------
    // ボタンのReleaseの送信
	public void SendButtonMessageRelease(string name)
	{
		SystemManager.Instance.GetButtonCallback().SendRelease(name);
	}

    //------------------------------
    // ボタンのdoubleClickの送信
    public void SendButtonMessageDoubleClick(string name)
    {
        SystemManager.Instance.GetButtonCallback().SendDoubleClick(name);
    }
    
    //----------------------------
    // チュートリアルフラグ
    public TutorialData GetTutorialData()
    {
        return Common.GlobalWork.GetTutorialData();
    }

    public void SetTutorialData(TutorialData data)
    {
        Common.GlobalWork.SetTutorialData(data);
    }

    //----------------------------
    // チュートリアルスキルフラグ
    public bool GetTutorialDungeonBattleSkillFlag()
    {
        return Common.GlobalWork.GetTutorialDungeonBattleSkillFlag();
    }
    // チュートリアルPlayerが死んだ？
    public bool GetTutorialDungeonBattlePlayerUnDead()
    {
        return Common.GlobalWork.GetTutorialDungeonBattlePlayerUnDead();
    }
    // チュートリアルPlayerが死んだ？
    public void SetTutorialDungeonBattlePlayerUnDead( bool flag )
    {
        Common.GlobalWork.SetTutorialDungeonBattlePlayerUnDead( flag );
    }
    // チュートリアルPlayerが死んだクリア
    public void ClearTutorialDungeonBattlePlayerUnDead()
    {
        Common.GlobalWork.ClearTutorialDungeonBattlePlayerUnDead();
    }

    // チュートリアル報酬リストの取得
    public List<TutorialRewardData> GetTutorialRewardList() {
        return Common.GlobalWork.GetTutorialRewardList();
    }
    public int GetTutorialRewardListCount() {
        return Common.GlobalWork.GetTutorialRewardListCount();
    }
    // ソーシャルネットワークマネージャーの取得
    public SocialNetworkingManager GetSocialNetwork() {
        return SocialNetworkingManager.Instance;
    }
    // ソーシャルネットワーク情報
    public JsonTable GetSocialData() {
        return Common.GlobalWork.socialTable;
    }
    // スワイプメニュー
    public CollectionSwipeMenu AddComponentCollectionSwipeMenu(GameObject obj)
    {
		if ( null != obj )
		{
			CollectionSwipeMenu csMenu = obj.AddComponent<CollectionSwipeMenu>();
			return csMenu;
		}
		else
		{
			DebugString("AddComponentCollectionSwipeMenu() arg error");
		}
		return null;
    }

    public BossChara GetComponentInChildrenBossChara(GameObject obj)
    {
        if (obj != null)
        {
            // GetComponentInChildren searches obj and then its children, active ones by default.
            BossChara boss = obj.GetComponentInChildren<BossChara>();
            return boss;
        }

        DebugString("GetComponentInChildrenBossChara() args error");
        return null;
    }

    public void SetBossCharaAnimationState(BossChara boss, int state)
    {
        if (boss != null)
        {
            // state is converted to BossAnmState; integers outside the enum pass through
            // unchanged.
            boss.SetAnimationState((BossAnmState)(int)Enum.ToObject(typeof(BossAnmState), state));
        }
        
    }

    public Camera GetComponentInChildrenCamera(GameObject obj)
    {
        if (obj != null)
        {
            return obj.GetComponentInChildren<Camera>();
        }

        DebugString("GetComponentInChildrenCamera() args error");
        return null;
    }

    public int GetBattleManagerSaveWorkTurnCount()
    {
        // GetBattleManagerSaveWork must not return null here.
        return Common.GlobalWork.GetBattleManagerSaveWork().m_turnCount;
    }

    public BattleManagerSaveWork GetBattleManagerSaveWork()
    {
        return Common.GlobalWork.GetBattleManagerSaveWork();
    }

	public int	GetClanSortType()
	{
		return( Common.GlobalWork.userData.m_option.m_clanSortType );
	}

	public void	SetClanSortType(int sortType)
	{
		// Writes the sort type and saves user data at once; SetClanBattleSortType does the same
		// for battle sorting.
		Common.GlobalWork.userData.m_option.m_clanSortType = sortType;

        Common.GlobalSave.SaveUserData();
	}

	public int	GetClanBattleSortType()
	{
		return( Common.GlobalWork.userData.m_option.m_clanBattleSortType );
	}

	public void	SetClanBattleSortType(int sortType)
	{
		Common.GlobalWork.userData.m_option.m_clanBattleSortType = sortType;
		
        Common.GlobalSave.SaveUserData();
	}

	public void SetPlayerCharaList(JsonTable request, string keyName) {
		// Reads a chara list from request under keyName and passes it to SetPlayerCharaList.
		Common.GlobalWork.SetPlayerCharaList(request.GetObject<List<CharaData>>(keyName));
	}
}
