/*
 * Small numeric and vector helpers: rounding up to long, long min and max, and extension methods
 * for 2D angles and Vector2/Vector3 conversion.
 */
using System;
using UnityEngine;

public static class PGMath {
	public static long CeilToLong(double value)
    {
		return (long)Math.Ceiling(value);
    }

	public static long Max(long value1, long value2) {
		return (value1 >= value2) ? value1 : value2;
	}

	public static long Min(long value1, long value2) {
		return (value1 >= value2) ? value2 : value1;
	}

	public static float Angle2D (Vector3 a, Vector3 b) {
		return VectorAngle2D(b-a);
	}

	public static float VectorAngle2D(this Vector3 v){
		// Atan gives a value from -π/2 to π/2, and the adjustments map it into 0 to 2π: (-1, -1)
		// gives π/4 + π = 5π/4 and (1, -1) gives -π/4 + 2π = 7π/4.
		float angle = Mathf.Atan (v.y / v.x);
		if(v.x<0)return angle+Mathf.PI;
		if(v.y<0)return angle+Mathf.PI * 2;
		return angle;
	}

	public static Vector2 ToVector2 (this Vector3 v) {
		return new Vector2 (v.x, v.y);
	}
	public static Vector3 ToVector3 (this Vector2 v) {
		return new Vector3 (v.x, v.y);
	}
	public static Vector3 ClearZ (this Vector3 v) {
		// Vector3 is a struct, so only the copy changes and the caller's vector keeps its z.
		v.z = 0;
		return v;
	}
}
