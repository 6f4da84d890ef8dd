/*
 * Plays a movie full-screen on a black background; any input cancels it.
 */
using UnityEngine;

//! モーションムービー
public class CYmMoviePlayer
{
	// ■コンストラクタ
	public CYmMoviePlayer() {}

	public static void Play( string path, string suffix )
	{
		path += suffix;

		if( ResourcePath.IsAssetList( path ) == true )
		{
			// Paths known to the asset list are read from the cache folder as a file URL.
			path = "file://" + SystemIO.GetCacheFolder() + "/" + path;
		}
		if( Debug.isDebugBuild == true )
		{
			Debug.Log( "play movie : " + path );
		}

		Handheld.PlayFullScreenMovie( path, Color.black, FullScreenMovieControlMode.CancelOnInput );
	}
}
