/*
 * Ground-plane (XZ) distance helpers, random picks from arrays, an exponential ease, evenly spread
 * emit points, and Catmull-Rom path sampling. PathControlPointGenerator pads a path with mirrored
 * end points, then Interp evaluates the curve over those padded points, finding its span through
 * Segment. Nothing here keeps state.
 */
using UnityEngine;
using System.Collections.Generic;

public static class IcMathUtil
{
	/// <summary>
	/// y is ignored and no square root is taken, so compare the result against a squared range.
	/// </summary>
	public static float SqrMagnitudeXZ(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return dx * dx + dz * dz;
	}

	public static bool EqualXZ(Vector3 a, Vector3 b)
	{
		return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.z, b.z);
	}

	public static T[] RandomSelect<T>(T[] arr, int count)
	{
		if (arr == null || count <= 0)
		{
			return new T[0];
		}
		// A copy is used, so arr is left unchanged. Each pick leaves the pool, so no element is
		// taken twice, and count is capped at the array length.
		List<T> pool = new List<T>(arr);
		count = Mathf.Min(count, pool.Count);
		T[] selected = new T[count];
		for (int i = 0; i < count; ++i)
		{
			int index = Random.Range(0, pool.Count);
			selected[i] = pool[index];
			pool.RemoveAt(index);
		}
		return selected;
	}

	public static T[] Exclude<T>(T[] arr, T[] excluded)
	{
		if (arr == null)
		{
			return new T[0];
		}
		List<T> left = new List<T>(arr);
		if (excluded != null)
		{
			for (int i = 0; i < excluded.Length; ++i)
			{
				// List.Remove drops only the first match, so a value that appears twice in arr
				// needs two entries in excluded to go entirely.
				left.Remove(excluded[i]);
			}
		}
		return left.ToArray();
	}

	/// <summary>
	/// The path with one control point added at each end (the end points mirrored), as Interp needs.
	/// </summary>
	public static Vector3[] PathControlPointGenerator(Vector3[] path)
	{
		int n = path.Length;
		Vector3[] pts = new Vector3[n + 2];
		System.Array.Copy(path, 0, pts, 1, n);
		// With a single path point the index falls back to 1, so the added end point equals that
		// point.
		pts[0] = pts[1] + (pts[1] - pts[2 < n + 1 ? 2 : 1]);
		pts[n + 1] = pts[n] + (pts[n] - pts[n - 1 > 0 ? n - 1 : n]);
		return pts;
	}

	public static float[] PathControlPointGenerator(float[] path)
	{
		int n = path.Length;
		float[] pts = new float[n + 2];
		System.Array.Copy(path, 0, pts, 1, n);
		pts[0] = pts[1] + (pts[1] - pts[2 < n + 1 ? 2 : 1]);
		pts[n + 1] = pts[n] + (pts[n] - pts[n - 1 > 0 ? n - 1 : n]);
		return pts;
	}

	/// <summary>
	/// The point at t (0 start, 1 end) of the Catmull-Rom curve through the control points of
	/// PathControlPointGenerator.
	/// </summary>
	public static Vector3 Interp(Vector3[] pts, float t)
	{
		int section;
		float u;
		if (!Segment(pts.Length, t, out section, out u))
		{
			// Fewer than four control points give no segment, so the middle point is returned
			// instead.
			return pts[pts.Length / 2];
		}
		Vector3 a = pts[section], b = pts[section + 1], c = pts[section + 2], d = pts[section + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	public static float Interp(float[] pts, float t)
	{
		int section;
		float u;
		if (!Segment(pts.Length, t, out section, out u))
		{
			return pts[pts.Length / 2];
		}
		float a = pts[section], b = pts[section + 1], c = pts[section + 2], d = pts[section + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	private static bool Segment(int count, float t, out int section, out float u)
	{
		// For example, 6 points give 3 sections: t = 0.5 gives section 1 with u = 0.5, and t = 1
		// stays in section 2 with u = 1.
		int sections = count - 3;
		section = 0;
		u = 0f;
		if (sections < 1)
		{
			return false;
		}
		t = Mathf.Clamp01(t);
		section = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		u = t * sections - section;
		return true;
	}

	public static float easeInExpo(float start, float end, float value)
	{
		// A value of 1 gives end, but a value of 0 gives start + (end - start) / 1024, not exactly
		// start.
		return (end - start) * Mathf.Pow(2f, 10f * (value - 1f)) + start;
	}

	/// <summary>
	/// count points at distance in front of origin, spread over angle degrees around forward: a
	/// full circle spreads them evenly, a part of it is centred on forward with both ends taken.
	/// </summary>
	public static Vector3[] CalcEmitTargets(Vector3 origin, Vector3 forward, float angle, float distance, int count)
	{
		if (count < 1)
		{
			return new Vector3[0];
		}
		angle = Mathf.Clamp(angle, 0f, 360f);
		float start = 0f, offset = 0f;
		if (count >= 2)
		{
			// A full circle divides by count because its first and last directions would coincide:
			// 4 points lie at 0, 90, 180 and 270 degrees. A 90-degree arc with 3 points gives -45,
			// 0 and 45.
			if (angle == 360f)
			{
				offset = angle / count;
			}
			else
			{
				start = angle * -0.5f;
				offset = angle / (count - 1);
			}
		}
		Vector3[] targets = new Vector3[count];
		for (int i = 0; i < count; ++i)
		{
			Vector3 dir = Quaternion.Euler(0f, start + offset * i, 0f) * forward;
			targets[i] = origin + dir * distance;
		}
		return targets;
	}
}
