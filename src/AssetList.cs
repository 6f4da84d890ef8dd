/*
 * Downloads a comma-separated asset list, groups its entries by resource ID, and decides which
 * entries need downloading. It does this by comparing each entry's check ID with a ".v" file
 * cached next to that asset. Load starts the request. SetUp runs as a coroutine once isDone is
 * true and error is empty, and it fills m_pathData, m_updateList and the path lookup table. The
 * lookup methods read m_pathData either by resource ID and index or by path through the reverse
 * table, which is rebuilt on demand if it is missing. Until SetUp has parsed data, lookups give
 * empty entries, null or zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;

/// <summary>
/// アセットリスト.
/// </summary>
public class AssetList {
	/// <summary>
	/// データ構造体.
	/// </summary>
	private struct SData {
		public EResourceID resourceId;
		public SResourceData[] resourceData;
		public SData( EResourceID _id , SResourceData[] _data ) {
			resourceId = _id;
			resourceData = _data;
		}
		/// <summary>
		/// Copies the list into an array of the same length, so an empty list gives an empty array
		/// rather than null.
		/// </summary>
		public SData( EResourceID _id , List<SResourceData> _resourceList ) {
			int num = _resourceList.Count;
			resourceId = _id;
			resourceData = new SResourceData[num];
			for( int i = 0 ; i < num ; ++ i ) {
				resourceData[i] = _resourceList[i];
			}
		}
	};

	/// <summary>
	/// ヘッダー構造体.
	/// </summary>
	private struct SHeader {
		public int version;
		public EAssetListType assetListType;
	};

	/// <summary>
	/// リスト構造体.
	/// </summary>
	private struct SList {
		public EResourceID id;
		public List<SResourceData> resourceList;
	};

	/// <summary>
	/// 高速逆参照リンク用.
	/// </summary>
	private struct SReverseReferenceData {
		public int dataIndex;//m_pathData配列の添え字.
		public int resourceIndex;//resourceData配列の添え字.
	};

	private WWW					m_serverData;				// サーバーデータ.
	private SData[]				m_pathData;					// アセットデータ.
	/// <summary>
	/// Holds the entries whose cached file or ".v" file is missing, or whose stored check ID
	/// differs from the list. Only SetUp fills it.
	/// </summary>
	private List< SResourceData >	
								m_updateList;				// アセットリスト.
	/// <summary>
	/// Maps an entry path to its group index and entry index in m_pathData. When a path appears
	/// twice, the later entry wins.
	/// </summary>
	private Dictionary< string , SReverseReferenceData >
								m_reverseReferenceTable;	// アセットリンクテーブル.
	private SHeader				m_serverHeader;				// サーバーヘッダー.
	private SHeader				m_localHeader;				// ローカルヘッダー.
	/// <summary>
	/// Load clears this flag and SetUp sets it, so a list whose download failed is set up again by
	/// a later SetUpAll.
	/// </summary>
	private bool				m_isSetuped = false;		// セットアップ済みフラグ.
	private string				m_fileName;					// ファイル名.


	#region アクセッサ
	public bool isDone {
		get { return m_serverData != null ? m_serverData.isDone : false; }
	}
	public string error {
		get { return m_serverData != null ? m_serverData.error : null; }
	}
	public List< SResourceData > updateList {
		get { return m_updateList; }
	}
	public bool isSetuped {
		get { return m_isSetuped; }
	}
	public string listVersionPath {
		get {
			// This is the signature file for the whole list. For serverPath "x/list.csv",
			// m_fileName is "list" and this gives the cache path for "list.v".
			return SystemIO.GetCachePath( Path.GetFileNameWithoutExtension( m_fileName ) + ".v" );
		}
	}
	#endregion

	#region インターフェース
	/// <summary>
	/// ロード.
	/// </summary>
	/// <param name="serverPath">サーバーパス.</param>
	public void Load( string serverPath , int version ) {
		// Starts the request without waiting. SetUp does nothing until isDone is true, so callers
		// poll isDone first.
		m_serverData = SystemIO.LoadFileWWW( serverPath , false );
		m_fileName = Path.GetFileNameWithoutExtension( serverPath );
		m_isSetuped = false;
	}
	/// <summary>
	/// ストップ.
	/// </summary>
	public void Stop() {
		if( m_serverData != null )
			m_serverData.Dispose();
	}
	/// <summary>
	/// 検査.
	/// </summary>
	/// <param name="listCheck">リスト署名.</param>
	public IEnumerator SetUp( long? listCheck ) {
		// An unfinished or failed download ends the coroutine at once and leaves m_isSetuped
		// false.
		if( isDone && string.IsNullOrEmpty( error ) ) {
			// This is the per-frame time budget: at a target of 60 frames it is about 0.0167 s,
			// and the scan yields once more than that has passed since the last yield.
			float	fWaitTime = 1.0f / (float)Application.targetFrameRate;
			float	fTime = Time.realtimeSinceStartup;

			// アップデート対象リソースリスト初期化.
			m_updateList = new List< SResourceData >();

			// ファイルリストをシリアライズ.
			m_pathData = setUpPathData( Encoding.UTF8.GetString( m_serverData.bytes ) , out m_serverHeader );
			// Cleared so that stale indices from earlier data are never used; the table is rebuilt
			// below or on the next path lookup.
			m_reverseReferenceTable = null;
			// An ignored version drops all data, yet the list is still marked as set up, so every
			// lookup returns empty.
			if( m_serverHeader.version <= PlatformConstraint.IGNORE_ASSET_LIST_VERSION ) {
				// 古いアセットリストの場合は無視する.
				m_pathData = null;
			}
			if( m_pathData != null ) {
				// True means every entry is checked against its cached ".v" file.
				bool	listUpdate = true;
				if( listCheck != null ) {
					// ローカルファイルと比較する.
					string listCheckPath = listVersionPath;
					if( File.Exists( listCheckPath ) == true ) {
						long checkId = 0;
						try {
							string checkStr = File.ReadAllText( listCheckPath );
							if( string.IsNullOrEmpty( checkStr ) == false ) {
								// A missing, empty or unparsable file leaves checkId at 0; a parse
								// failure is only logged.
								checkId = long.Parse( checkStr );
							}
						}
						catch( System.Exception e ) {
							if( Debug.isDebugBuild ) {
								Debug.Log( e.Message );
							}
						}
	
						if ((long)listCheck == checkId && listCheck != null) 
						{
							// A matching whole-list signature skips the per-entry scan, so
							// m_updateList stays empty.
							listUpdate = false;
						}
					}
				}

				// ディレクトリ単位は強制的に更新に入れない.
				if( m_serverHeader.assetListType == EAssetListType.FILE_LIST ) {
					// FILE_LIST lists never run the per-entry scan, so they add nothing to
					// m_updateList.
					listUpdate = false;
				}

				// 最新のチェック.
				if( listUpdate == true ) {
					// updateList 作成.
					int num0 = m_pathData.Length;
					for( int i = 0 ; i < num0 ; ++ i ) {
						int num1 = m_pathData[i].resourceData.Length;
						for( int j = 0 ; j < num1 ; ++ j ) {
							if( Time.realtimeSinceStartup > ( fTime + fWaitTime ) ) {
								fTime = Time.realtimeSinceStartup;
								yield return null;
							}
							bool update = true;
							// This is the cached asset file, with the extension for its type
							// appended.
							string tempPath = SystemIO.GetCachePath( m_pathData[i].resourceData[j].path );
							//	拡張子.
							tempPath += SystemIO.GetFileTypeExtension( m_pathData[i].resourceData[j].type );
							string checkPath = m_pathData[i].resourceData[j].path;
							// 拡張子を削除.
							if( !string.IsNullOrEmpty( Path.GetExtension( checkPath ) ) ) {
								// The ".v" name replaces the entry's own extension:
								// "data/chara.png" becomes "data/chara.v", and "data/chara" also
								// becomes "data/chara.v".
								string dirName = Path.GetDirectoryName( checkPath );
								checkPath = dirName + "/" + Path.GetFileNameWithoutExtension( checkPath );
							}
							//	拡張子.
							checkPath += ".v";

							checkPath = SystemIO.GetCachePath( checkPath );
							// If either file is missing, update stays true and the entry is
							// queued.
							if( File.Exists( tempPath ) && File.Exists( checkPath ) ) {
								long checkId = 0;
								try {
									string checkStr = File.ReadAllText( checkPath );
									if( !string.IsNullOrEmpty( checkStr ) ) {
										checkId = long.Parse( checkStr );
									}
								} catch( System.Exception e ) {
									if( Debug.isDebugBuild ) {
										Debug.Log( e.Message );
									}
								}
									
								if( m_pathData[i].resourceData[j].checkId == (long)checkId ) {
									update = false;
								}
							}
							if( update == true ) {
								// 更新対象.
								m_updateList.Add( m_pathData[i].resourceData[j] );
							}
						}
					}
				}
				// 逆参照リンク.
				createReverseReferenceData();
			}
			// セットアップ完了.
			m_isSetuped = true;
		}
	}
	/// <summary>
	/// セーブ.
	/// </summary>
	public void Save() {
	}

	// リソース個別要求.
	public SResourceData Get( EResourceID resourceId , uint uiObjId ) {
		// The default empty entry is returned when no group has this ID or the index is out of
		// range. Only the first group with the ID is checked.
		SResourceData resourceData = new SResourceData( null );

		if( m_pathData != null ) {
			int num0 = m_pathData.Length;
			for( int i = 0 ; i < num0 ; ++ i ) {
				if( m_pathData[i].resourceId != resourceId ) {
					continue;
				}
				if( uiObjId < m_pathData[i].resourceData.Length ) {
					resourceData = m_pathData[i].resourceData[uiObjId];
				}
				break;
			}
		}

		return resourceData;
	}

	// リソースパスに紐づくデータが存在するか.
	public bool isData( string path ) {
		// Built on first use, so this works before SetUp; with no data the table is empty and the
		// result is false.
		if( m_reverseReferenceTable == null ) {
			createReverseReferenceData();
		}
		if( m_reverseReferenceTable.ContainsKey( path ) == true ) {
			return true;
		}
		return false;
	}

	// リソースパス個別要求.
	public SResourceData Get( string path ) {
		if( m_reverseReferenceTable == null ) {
			createReverseReferenceData();
		}
		SReverseReferenceData revRef;
		if( m_reverseReferenceTable.TryGetValue( path , out revRef ) == true ) {
			// The table stores indices rather than entries, so this reads the current element of
			// m_pathData.
			return m_pathData[revRef.dataIndex].resourceData[revRef.resourceIndex];
		}
		return new SResourceData( null );
	}

	#endregion


	// アセットリストの数を取得する.
	public int GetNumResources( EResourceID resourceId ) {
		if( m_pathData != null ) {
			int num0 = m_pathData.Length;
			for( int i = 0 ; i < num0 ; ++ i ) {
				if( m_pathData[i].resourceId != resourceId ) {
					continue;
				}
				// Returns the count of the first group with this ID; an absent ID gives 0.
				return m_pathData[i].resourceData.Length;
			}
		}
		return 0;
	}

	// アセットリストのカテゴリ数を数取得する.
	public int GetNumResourceCategory() {
		if( m_pathData != null ) {
			return m_pathData.Length;
		}
		return 0;
	}

	// アセットリストを取得する.
	public SResourceData[] GetResourceDataArray( int no ) {
		if( m_pathData != null ) {
			if( no >= m_pathData.Length ) {
				return null;
			}
			return m_pathData[no].resourceData;
		}
		return null;
	}

	/// <summary>
	/// アセットパスデータセットアップ.
	/// </summary>
	/// <param name="assetList">アセットリスト.</param>
	/// <returns>アセットパスデータ.</returns>
	private SData[] setUpPathData( string assetList , out SHeader header ) {
		// The first non-empty line is the header "version,type". Each later line is
		// "resourceId,path,type[,checkId[,fileSize]]".
		header = new SHeader();
		// 秘密機能 : 全角を半角文字に変換する.
		assetList = Common.Utility.Utf8ToAscii( assetList );
		string[] array = assetList.Split( '\n' );

		// ファイル毎にリソースを区切って格納する.
		List< SList > iList = new List<SList>();
		// tt is the group being filled. SList holds a List reference, so adding through a copy of
		// tt still fills the list stored in iList.
		SList	tt;
		bool	headerCheck = true;

		tt.id = EResourceID.CHARA_2D;

		tt.resourceList = null;
		string[]	element;
		int		i;
		// 配列の要素数分だけ回す
		for( i = 0 ; i < array.Length ; ++ i ) {
			if( array[i].Length == 0 ) {
				continue;
			}
			element = array[i].Split( ',' );
			if( headerCheck == true ) {
				// ヘッダ解析.
				header.version = int.Parse( element[0] );
				header.assetListType = EAssetListType.NORMAL;
				try {
					header.assetListType = (EAssetListType)uint.Parse( element[1] );
				}
				catch( System.Exception e ) {
					Debug.Log( e.Message );
				}
				headerCheck = false;
			} else {
				// リソースIDを書き換えたら新規リスト作成 或いは 検索.
				EResourceID id = (EResourceID)uint.Parse( element[0] );
			
				bool bNewList = false;

				if( iList.Count == 0 ) {
					// 最初の新規リスト作成.
					bNewList = true;
				} else {
					// リソース名を置き換える必要が出たら.
					if( tt.id != id ) {
						// A changed ID first looks for an existing group, so interleaved IDs
						// merge, and groups keep the order in which their IDs first appear.
						bNewList = true;
						foreach( SList sl in iList ) {
							// リソース別リストを検索する.
							if( sl.id == id ) {
								tt = sl;
								bNewList = false;
								break;
							}
						}
					}
				}

				if( bNewList == true ) {
					// 新規リスト作成.
					tt = new SList();
					tt.id = id;
					tt.resourceList = new List<SResourceData>();
					iList.Add( tt );
				}

				// 格納するリソースデータ作成.
				SResourceData resource = new SResourceData();
				resource.path = element[1];
				resource.type = (EResourceDataType)uint.Parse( element[2] );
				// Missing or empty fourth and fifth columns give 0: "3,a/b.png,1,,120" yields
				// checkId 0 and fileSize 120.
				if( element.Length >= 4 ) {
					if(element[3] == string.Empty){
						resource.checkId = 0;
					}else{
						resource.checkId = Int64.Parse (element[3]);
					}
				} else {
					resource.checkId = 0;
				}

				if( element.Length >= 5 ) {
					if(element[4] == string.Empty){
						resource.fileSize = 0;
					}else{
						resource.fileSize = Int64.Parse (element[4]);
					}
				} else {
					resource.fileSize = 0;
				}
			
				//	リストにデータ追加
				tt.resourceList.Add (resource);
			}
		}

		// Text with only a header, or none, returns null, which later code treats the same as an
		// ignored list.
		if( iList.Count == 0 ) {
			// 終了.
			return null;
		}

		SData[]	data = new SData[iList.Count];
		for( i = 0 ; i < iList.Count ; ++ i ){
			data[i] = new SData( iList[i].id , iList[i].resourceList );
		}
			return data;
	}

	/// <summary>
	/// 逆参照用テーブル作成.
	/// </summary>
	private void createReverseReferenceData() {
		// Recreated each time, so it always reflects the current m_pathData.
		m_reverseReferenceTable = new Dictionary< string , SReverseReferenceData >();
		if( m_pathData != null ) {
			SReverseReferenceData revRef;
			int num0 = m_pathData.Length;
			for( int i = 0 ; i < num0 ; ++ i ) {
				int num1 = m_pathData[i].resourceData.Length;
				for( int j = 0 ; j < num1 ; ++ j ) {
					revRef.dataIndex = i;
					revRef.resourceIndex = j;
					m_reverseReferenceTable[ m_pathData[i].resourceData[j].path ] = revRef;
				}
			}
		}
	}

	/// <summary>
	/// Stays 0 until SetUp parses a header.
	/// </summary>
	public int GetVersion() {
		return m_serverHeader.version;
	}

	public int GetLocalVersion() {
		return m_localHeader.version;
	}
}
