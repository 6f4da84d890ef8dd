// Stand-in for UnityEngine.Matrix4x4: 4x4 float matrix (mRC = row R, column C; column vectors).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity
		{
			get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; }
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			return new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1f };
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}
	}
}
