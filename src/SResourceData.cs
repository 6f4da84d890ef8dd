/*
 * Describes one resource entry by path, type, check id and size; a null or empty path marks an
 * unusable entry.
 */
using UnityEngine;

// リソースデータ
public struct SResourceData
{
	public string				path;
	public EResourceDataType	type;
	public long					checkId;
	public long					fileSize;
	public string[]				splitName;

	public SResourceData( string _path )
	{
		path		= _path;
		// The path-only form assumes an asset bundle with zero check id and size.
		type		= EResourceDataType.ASSET_BUNDLE;
		checkId		= 0;
		fileSize	= 0;
		splitName	= null;
	}

	public SResourceData( string _path, EResourceDataType _type, long _checkId, long _fileSize )
	{
		path		= _path;
		type		= _type;
		checkId		= _checkId;
		fileSize	= _fileSize;
		splitName	= null;
	}

	// 有効なデータかを調べる
	public bool IsEnable()
	{
		return !string.IsNullOrEmpty( path );
	}
}
