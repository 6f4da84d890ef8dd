/*
 * Static facade over one shared AssetListManager, so every caller sees the same asset lists and
 * version data. Each member forwards directly to the manager and adds no logic of its own. The
 * version-list steps run in order: LoadVersionList starts the load, IsDoneLoadVersionList is
 * polled until true, SetupVersionList parses the result, and SaveListVersion stores it. SetUp is a
 * coroutine that runs the manager's setup across frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public static class ResourcePath
{
	/// <summary>
	/// Created by the static initializer; the shown code never replaces it, and ClearAssetList
	/// clears this same instance.
	/// </summary>
	private static AssetListManager	m_assetManager = new AssetListManager();

	public static bool						isDone	{ get{ return m_assetManager.IsDone(); } }
	public static string					error	{ get{ return m_assetManager.GetError(); } }
	public static List<SResourceData>		updateList	{ get{ return m_assetManager.GetUpdateList(); } }

	// リソースパスを取得する
	public static SResourceData Get( EResourceID resourceId, uint uiObjId ) { return m_assetManager.GetResourceData( resourceId, uiObjId ); }

	// リソースパスを取得する
	public static int GetNumResources( EResourceID resourceId ) { return m_assetManager.GetNumResources( resourceId ); }	
	

	// アセットリストを追加する
	public static AssetList AddAssetList( string assetListFileName, int assetListVersion ) { return m_assetManager.Add( assetListFileName, assetListVersion ); }

	// サーバー通信を中断する
	public static void Stop() { m_assetManager.StopAll(); }

	// すべてのリストのセットアップ
	public static IEnumerator SetUp(){ IEnumerator itr=m_assetManager.SetUpAll();while( itr.MoveNext() ){ yield return null; } }

	// すべてのリストの情報を保存する
	public static void Save()
	{
		// Saves the information of every list the manager holds.
		m_assetManager.SaveAll();
	}

	////------------------------------------
	//// バージョンリストの読み込みを開始する
	public static void LoadVersionList() { m_assetManager.LoadVersionList(); }

	// バージョンリストの読み込みが完了したかを調べる
	public static bool IsDoneLoadVersionList() { return m_assetManager.IsDoneLoadVersionList(); }

	// バージョンリストを解析する
	public static bool SetupVersionList() { return m_assetManager.SetupVersionList(); }

	// 解析したバージョンリストを保存する(後でDeleteListVersionすること)
	public static void SaveListVersion() { m_assetManager.SaveListVersion(); }

	// 解析したバージョンリストを削除する
	public static void DeleteListVersion() { m_assetManager.DeleteListVersion(); }


	////------------------------------------
	//// リストのバージョンを取得する
	public static long? GetListVersion( string path ) { return m_assetManager.GetListVersion( path ); }

	////------------------------------------
	//// バージョンリスト保存フォルダにパスがある場合はTrueを返す(AssetList含む)
	public static bool IsAssetList( string path ) { return m_assetManager.IsAssetList( path ); }

	////------------------------------------
	//// バージョンリスト情報を作成する
	public static List<AssetListInfoData> CreateAssetListInfo() { return m_assetManager.CreateAssetListInfo(); }

	////------------------------------------
	//// クリアする
	public static void ClearAssetList() { m_assetManager.Clear(); }
}
