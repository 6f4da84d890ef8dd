//=========================================================================//
/*! @brief		カメラ(位置計算)
*/
//=========================================================================//
using UnityEngine;

//! ダンジョンカメラ
public partial class DungeonCamera : MonoBehaviour
{
	//! 向きごとの前方向(UPはYが減る向き、マップのXはワールドの-X、YはワールドのZ)
	private static Vector3 DirToForward(DungeonCameraDir dir)
	{
		switch (dir) {
		// The default case falls through to UP, so any unlisted direction faces world -Z.
		default:
		case DungeonCameraDir.UP   : return new Vector3( 0f, 0f, -1f);
		case DungeonCameraDir.RIGHT: return new Vector3(-1f, 0f,  0f);
		case DungeonCameraDir.DOWN : return new Vector3( 0f, 0f,  1f);
		case DungeonCameraDir.LEFT : return new Vector3( 1f, 0f,  0f);
		}
	}

	//------------------------------------------------------------
	/**	@brief	ポイント(pointX, pointY)で現在の向きのときのカメラ位置と注視点
	*/
	private void CalcEndPosTarget(ref Vector3 endPos, ref Vector3 endTarget, int pointX, int pointY)
	{
		// Map X runs toward world -X and map Y toward world +Z, both scaled by block size; point
		// (2,3) with blockSize 4 gives center (-8, CAMERA_INIT_Y, 12).
		Vector3 center = new Vector3(-(pointX * this.m_map.blockSize), CAMERA_INIT_Y, pointY * this.m_map.blockSize);
		Vector3 forward = DirToForward(this.m_cameraDir);

		// 初期位置と同じ関係: 中心から m_posOffset 後ろ、注視点は m_targetDistance 前の床
		endPos = center + forward * this.m_posOffset;
		endTarget = center + forward * this.m_targetDistance;
		// Only the target is flattened to y 0; the position keeps CAMERA_INIT_Y.
		endTarget.y = 0f;
	}

	//------------------------------------------------------------
	/**	@brief	ベクトルの球面補間(向きを角度で、長さを線形で補間)
	*/
	private void SlerpVector3(out Vector3 result, ref Vector3 from, ref Vector3 to, float t)
	{
		t = Mathf.Clamp01(t);
		float fromMag = from.magnitude;
		float toMag = to.magnitude;
		// A near-zero vector has no direction, so the result falls back to a plain linear blend.
		if (fromMag < 1e-6f || toMag < 1e-6f) {
			result = from * (1f - t) + to * t;
			return;
		}
		Vector3 a = from / fromMag;
		Vector3 b = to / toMag;
		// Clamped because rounding can push the dot of two unit vectors just outside Acos's range
		// of -1 to 1.
		float dot = Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f);
		float theta = Mathf.Acos(dot);
		float sinTheta = Mathf.Sin(theta);
		Vector3 dir;
		// When sinTheta is near zero the division is skipped, and the directions are blended
		// linearly and renormalised.
		if (sinTheta < 1e-5f) {
			dir = (a * (1f - t) + b * t).normalized;
		} else {
			dir = a * (Mathf.Sin((1f - t) * theta) / sinTheta) + b * (Mathf.Sin(t * theta) / sinTheta);
		}
		// Length blends linearly: from length 2 to length 4 at t 0.5 gives length 3.
		result = dir * (fromMag + (toMag - fromMag) * t);
	}
}
