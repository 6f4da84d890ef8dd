using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// ダンジョンのキャラとデータを管理するディレクター
/// </summary>
public class DungeonDirector : DirectorBase
{
	// ダンジョンLuaのローカルフラグ
	public static class DungeonLua
	{
		public enum LocalFlagType
		{
			EXIT_REQ,
		}
	}

	private CharaManager m_charaManager = null;
	private DungeonEntry m_dungeonEntry = null;
	
	/// <summary>
	/// ダンジョンエントリ
	/// </summary>
	/// <returns>DungeonEntry</returns>
	public DungeonEntry dungeonEntry {
		get { return this.m_dungeonEntry; }
	}

	// override
	// -------------------------------------------------------
	/// <summary>
	/// 初期化1段目
	/// </summary>
	protected override void awake()
	{
		GameObject obj = null;
		// Both managers are created as new root objects when the director wakes.
		obj = new GameObject("CharaManager");
		this.m_charaManager = obj.AddComponent<CharaManager>();

		obj = new GameObject("DungeonEntry");
		this.m_dungeonEntry = obj.AddComponent<DungeonEntry>();
	}

	/// <summary>
	/// 初期化2段目
	/// </summary>
	protected override void start()
	{
	}
	
	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	protected override void update()
	{
	}
	
	// function
	// -------------------------------------------------------


	/// <summary>
	/// マップ内のブロックの情報を保持
	/// </summary>
	/// <param name="data">ブロック情報</param>
	public void SetDungeonMapData(MapBlockData[] data)
	{
		this.m_dungeonEntry.mapData = data;
	}
	
	/// <summary>
	/// マップ情報を保持
	/// </summary>
	/// <param name="data">マップ情報</param>
	public void SetDungeonMapInfoData(MapInfoData data)
	{
		this.m_dungeonEntry.mapInfo = data;
	}
	
	/// <summary>
	/// イベント情報を保持
	/// </summary>
	/// <param name="data">イベント情報</param>
	public void SetDungeonMapEventData(MapEventData[] data)
	{
		this.m_dungeonEntry.SetEventData(data);
	}
	
	/// <summary>
	/// 仲間情報を保持
	/// </summary>
	/// <param name="data">仲間情報</param>
	public void SetDungeonMapFriendData(MapFriendData[] data)
	{
		this.m_dungeonEntry.SetFriendData(data);
	}
	
	/// <summary>
	/// バトル情報を保持
	/// </summary>
	/// <param name="data">バトル情報</param>
	public void SetDungeonMapBattleData(MapBattleData[] data)
	{
		this.m_dungeonEntry.SetBattleData(data);
	}
	
	/// <summary>
	/// ボス情報を保持
	/// </summary>
	/// <param name="data">ボス情報</param>
	public void SetDungeonMapBossData(MapBossData[] data)
	{
		this.m_dungeonEntry.SetBossData(data);
	}

	/// <summary>
	/// このまっぷの通りぬけ階数
	/// </summary>
	public void SetDungeonMapMapNum(int data){
		this.m_dungeonEntry.mapNum = data;
	}
	
	/// <summary>
	/// 有効な階数
	/// </summary>
	public void SetDungeonMapActiveNum(int data){
		this.m_dungeonEntry.activeNum = data;
	}

	/// <summary>
	/// セーブデータの準備
	/// </summary>
	public void InitDungeon()
	{
		this.m_dungeonEntry.Init();

		// The party is built only on a fresh entry; when coming back, none is built here.
		if (GlobalWork.gameData.m_comebackState == ComeBackState.NONE) {
			int i = 0;
			List<CharaData> pList = new List<CharaData>();
			// Location slots 0 to 5 are read, and empty slots are skipped, so the array size
			// equals the filled slots.
			for (i = 0; i < 6; i++) {
				CharaData cData = Common.GlobalWork.GetPlayerCharaFromLocation(i);
				if (cData != null) {
					pList.Add(cData);
				}
			}

			CharaManager.AddPlayerInf[] playerInfs = new CharaManager.AddPlayerInf[pList.Count];
			// PlayerFront1 is used when no member is the leader; if several are, the last one
			// wins.
			CharaPosition playerLeader = CharaPosition.PlayerFront1;
			int num = pList.Count;
			for (i = 0; i < num; i++) {
				// Combo totals are applied before AddPlayerInf reads the data.
				pList[i].ApplyTotalComboData();
				playerInfs[i] = new CharaManager.AddPlayerInf(pList[i]);
				if (pList[i].is_leader) {
					playerLeader = playerInfs[i].pos;		// リーダーの座標を記録
				}

			}
			this.m_charaManager.Add(playerInfs, playerLeader);
			this.m_charaManager.setVisible(true);
		}
		// On the next floor the party held here goes on; after a new start none is held (no leader yet), and
		// the party saved for that floor comes back.
		else if (GlobalWork.gameData.m_comebackState == ComeBackState.DUNGEON_CONTINUE && this.m_charaManager.leaderPos == 0) {
			this.m_charaManager.Load();
		}
	}
	
	public void ResetDungeonEntry()
	{
		// Destroy is deferred, so old and new entries coexist this frame, and the data set through
		// the Set methods must be applied again.
		Destroy(this.m_dungeonEntry.gameObject);
		
		GameObject obj = new GameObject("DungeonEntry");
		this.m_dungeonEntry = obj.AddComponent<DungeonEntry>();
	}
	
	
	public void SaveDungeonContinueGameData()
	{
		// システム上は継続する
		Common.GlobalWork.gameData.m_comebackState = ComeBackState.DUNGEON_CONTINUE;
		
		// 状態を保存
		if (this.m_charaManager != null) {
			this.m_charaManager.Save();
		}
		
		// バトル情報の退避データを消す（途中から始める場合も各バトルの情報は残っているので）
		GlobalWork.ClearBattleManagerWork();
		
		GlobalSave.SaveGameData();
	}
}
