/*
 * Holds one AssetList per list file name and runs each operation over all of them in the order
 * they were added. Add starts a load from the data folder. IsDone and GetError poll the downloads,
 * SetUpAll runs each list's SetUp coroutine in turn, and GetUpdateList merges the entries that
 * need updating. Lookups by resource ID treat the lists as one continuous index range, while path
 * lookups ask whether any list holds the path. SetupVersionList parses "name,signature" lines into
 * m_versionList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;


/// <summary>
/// アセットリスト管理クラス.
/// </summary>
public class AssetListManager {
	private class AssetListData {
		public string m_filename;
		public AssetList m_asset;
	}
	List<AssetListData>	m_list;

	// リスト署名.
	private WWW				m_versionListReq;
	private Dictionary< string , long >	m_versionList = new Dictionary< string , long >();

	#region モノビヘイビア
	public AssetListManager() {
		m_list = new List<AssetListData>();
	}

	#endregion

	#region インターフェース
	/// <summary>
	/// 解放処理.
	/// </summary>
	public void Clear() {
		m_list.Clear();
	}

	/// <summary>
	/// アセットリスト追加.
	/// </summary>
	/// <param name="path">ファイル名.</param>
	public AssetList Add( string filename , int version ) {
		// Adding a name that already exists replaces its AssetList with a new one and reloads it
		// in the same position. Earlier references to the old AssetList are no longer polled or
		// set up.
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			if( m_list[i].m_filename == filename ) {
				m_list[i].m_asset = new AssetList();
				LoadAssetList( m_list[i].m_asset , filename , version );
				return m_list[i].m_asset;
			}
		}

		// リストにアセットリスト設定.
		AssetListData asset = new AssetListData();
		asset.m_filename = filename;
		asset.m_asset = new AssetList();
		LoadAssetList( asset.m_asset , filename , version );
		m_list.Add( asset );

		return asset.m_asset;
	}

	public List< AssetListInfoData >	CreateAssetListInfo() {
		List< AssetListInfoData > result = new List<AssetListInfoData>();

		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			AssetListInfoData infoData = new AssetListInfoData();
			infoData.filename = m_list[i].m_filename;
			infoData.version = m_list[i].m_asset.GetVersion();
			result.Add( infoData );
		}

		return result;
	}

	/// <summary>
	/// アセットリストを取得する.
	/// </summary>
	/// <param name="path">ファイル名.</param>
	private void LoadAssetList( AssetList list , string filename , int version ) {
		// For filename "list.csv", this loads "<data folder>/list.csv".
		string path = SystemIO.GetDataFolder() + "/" + filename;
		list.Load( path , version );
	}

	/// <summary>
	/// 全てのアセットリストの準備ができているか.
	/// </summary>
	/// <returns>準備できているか.</returns>
	public bool IsDone() {
		// Returns true for an empty manager. A list whose request was never started counts as not
		// done.
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			if( m_list[i].m_asset.isDone == false ) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 全てのアセットリストの中身にエラーがないかチェックする.
	/// </summary>
	/// <returns>エラーがないか.</returns>
	public string GetError() {
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			// Returns the first error in insertion order, so later errors stay hidden until that
			// one is gone.
			if( m_list[i].m_asset.error != null ) {
				return m_list[i].m_asset.error;
			}
		}
		return null;
	}

	/// <summary>
	/// アップデートリスト取得.
	/// </summary>
	/// <returns>アップデートリスト.</returns>
	public List< SResourceData >	GetUpdateList() {
		// Returns null only when no lists were added. Lists with errors add nothing to the result.
		if( m_list.Count == 0 ) {
			return null;
		}
		List< SResourceData >	result = new List< SResourceData >();

		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			if( string.IsNullOrEmpty( m_list[i].m_asset.error ) ) {
				foreach( SResourceData sr in m_list[i].m_asset.updateList ) {
					result.Add( sr );
				}
			} else {
				if( Debug.isDebugBuild ) {
					Debug.LogError( "AssetList Error:" + m_list[i].m_asset.error );
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 全てのアセットリストをキャッシュに保存する.
	/// </summary>
	public void SaveAll() {
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			m_list[i].m_asset.Save();
		}
	}

	/// <summary>
	/// 全てのアセットリストオブジェクトを停止させる.
	/// </summary>
	public void StopAll() {
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			m_list[i].m_asset.Stop();
		}
	}

	/// <summary>
	/// 全てのアセットリストデータをセットアップする.
	/// </summary>
	/// <returns>終了しているかどうか.</returns>
	public IEnumerator SetUpAll() {
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			// Lists already set up are skipped, so calling again after a failed download retries
			// only the unfinished ones.
			if( m_list[i].m_asset.isSetuped == false ) {

				IEnumerator itr = m_list[i].m_asset.SetUp( GetListVersion( m_list[i].m_filename ) );
				// Drives the inner coroutine by hand and yields one frame for each of its steps.
				while( itr.MoveNext() ) {
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// アセットリストのリスト署名データのロード.
	/// </summary>
	public void LoadVersionList()
	{
	}

	/// <summary>
	/// アセットリストのリスト署名データのロードが終了しているか判定.
	/// </summary>
	/// <returns>ロード終了判定結果.</returns>
	public bool IsDoneLoadVersionList() {
		if( m_versionListReq == null ) {
			return true;
		}
		return m_versionListReq.isDone;
	}

	/// <summary>
	/// アセットリストのリスト署名データのセットアップ.
	/// </summary>
	public bool SetupVersionList() {
		// With no pending request this returns true. A pending request returns false until it
		// finishes, so callers can poll this.
		if( m_versionListReq == null ) {
			return true;
		}
		if( m_versionListReq.isDone == false ) {
			return false;
		}
		// 秘密機能 : 全角を半角文字に変換する.
		string list = Common.Utility.Utf8ToAscii( Encoding.UTF8.GetString( m_versionListReq.bytes ) );
		list = Common.Utility.Utf8ToAscii( list );
		// Replaced rather than merged, so names absent from the new text disappear.
		m_versionList = new Dictionary<string, long>();
		string[] array = list.Split( '\n' );

		foreach( string element in array ) {
			if( element.Length == 0 ) {
				continue;
			}
			string[] lisrVersion = element.Split( ',' );
			// A repeated name keeps its last value. A line without a comma, or with a non-numeric
			// signature, throws.
			m_versionList[ lisrVersion[0] ] = long.Parse( lisrVersion[1] );
		}
		// Released and cleared, so later calls return true at once without parsing again.
		m_versionListReq.Dispose();
		m_versionListReq = null;
		return true;
	}

	/// <summary>
	/// アセットリストの更新.
	/// </summary>
	public void SaveListVersion() {
	}

	/// <summary>
	/// アセットリストの更新.
	/// </summary>
	public void DeleteListVersion() {
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			// Deleting the signature file makes a later signature check find no file, so SetUp
			// scans every entry.
			string checkPath = m_list[i].m_asset.listVersionPath;
			if( File.Exists( checkPath ) == true ) {
				File.Delete( checkPath );
			}
		}
	}

	/// <summary>
	/// リスト署名データの取得.
	/// </summary>
	/// <param name="path">リスト署名データのパス.</param>
	/// <returns>リスト署名データ.</returns>
	public long? GetListVersion( string path ) {
		return null;
	}

	/// <summary>
	/// データがアセットリストに存在するかチェック.
	/// </summary>
	/// <param name="path">Path.</param>
	public bool IsAssetList( string path ) {
		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			// isData builds each list's path table on its first call.
			if( m_list[i].m_asset.isData( path ) == true ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// リソース要求.
	/// </summary>
	/// <param name="resourceId">リソースID.</param>
	/// <param name="uiObjId">指定小項目.</param>
	/// <returns>リソースデータ.</returns>
	public SResourceData GetResourceData( EResourceID resourceId , uint uiObjId ) {
		// The lists share one index space. With 5 entries of this ID in list A and 3 in list B,
		// index 6 misses in A, the start shifts to 5, and B is asked for index 1.
		uint					uiStartObjId = 0;

		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			uint uiObjIdTemp = uiObjId - uiStartObjId;
			
			if( uiObjIdTemp < 0 ) {
				return new SResourceData( null );
			}

			// 検索対象のリソースIDのデータを取得.
			SResourceData resource = m_list[i].m_asset.Get( resourceId , uiObjIdTemp );
			if( resource.IsEnable() ) {
				return resource;
			}

			// 次の項目参照用に開始要素数をシフトさせる.
			uiStartObjId += (uint)m_list[i].m_asset.GetNumResources( resourceId );
		}

		return new SResourceData( null );
	}
	
	// アセットリストのデータ数を取得.
	public int GetNumResources( EResourceID resourceId ) {
		int num = 0;

		for( int i = 0 ; i < m_list.Count ; ++ i ) {
			// The total matches the index range that GetResourceData walks across the lists.
			num += m_list[i].m_asset.GetNumResources( resourceId );
		}

		return num;
	}
	#endregion
}
