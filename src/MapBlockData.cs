//=========================================================================//
/*! @brief	マップブロック情報のデータテーブル
 */
//=========================================================================//
using System;
using System.Collections.Generic;

public class MapBlockData : JsonTable
{
	// 読み込みデータ
	public int panel = 0;
	/// <summary>
	/// Bit flags; several directions can be set at once and are tested with bitwise AND.
	/// </summary>
	public MapBlockArrowAttr arw = 0;
	public bool stop = false;
	public bool noEnemy = false;
	public int startId = 0;
	public int goalId = 0;
	public int doorId = 0;
	/// <summary>
	/// These lists can be null when absent; DungeonBlock checks warpId for null and emptiness
	/// before reading it.
	/// </summary>
	public List<Int32> eventId;
	public List<Int32> afterEventId;
    public List<Int32> warpId;
	public int bossId = 0;
	public int evtObjId = 0;

	//! 矢印方向をカメラの方向にマッピング
	public Int32 ArrowAttrToCameraDir()
	{
		// Directions are checked in the order UP, RIGHT, DOWN, LEFT, so the first set flag wins;
		// no flag returns -1.
		if ((arw & MapBlockArrowAttr.UP_ARROW) != 0) {
			return (int)DungeonCameraDir.UP;
		}
		if ((arw & MapBlockArrowAttr.RIGHT_ARROW) != 0) {
			return (int)DungeonCameraDir.RIGHT;
		}
		if ((arw & MapBlockArrowAttr.DOWN_ARROW) != 0) {
			return (int)DungeonCameraDir.DOWN;
		}
		if ((arw & MapBlockArrowAttr.LEFT_ARROW) != 0) {
			return (int)DungeonCameraDir.LEFT;
		}
		return -1;
	}
}
