using UnityEngine;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// A vector's x and y with z at 0.
	/// </summary>
	public struct Vector3ExceptZ
	{
		public float x, y;

		public Vector3ExceptZ(Vector3 v)
		{
			x = v.x;
			y = v.y;
		}

		public static implicit operator Vector3(Vector3ExceptZ v) => new Vector3(v.x, v.y, 0);
	}
}
