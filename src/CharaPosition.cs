public enum CharaPosition
{
	Invalid = -1,
	SegmentShift = 7,
	SegmentPlayer = 1,
	SegmentEnemy = 2,
	/// <summary>
	/// 128 is SegmentPlayer (1) shifted left by SegmentShift (7); enemy positions start at 2
	/// &lt;&lt; 7 = 256.
	/// </summary>
	PlayerFront1 = 128,
	PlayerFront2 = 129,
	PlayerFront3 = 130,
	PlayerBack4 = 131,
	PlayerBack5 = 132,
	PlayerBack6 = 133,
	EnemyFront1 = 256,
	EnemyFront2 = 257,
	EnemyFront3 = 258,
	EnemyBack3 = 258,
	EnemyBack4 = 259,
	EnemyBack5 = 260,
	PlayerMax = 6,
	EnemyMax = 5,
	// Added to a player slot index (0-5) to give that slot's position, as the leader marker.
	MARKER_LEADERMASK = PlayerFront1
}
