/*
 * A polyline whose points are kept in local space and turned into world space on every call, so
 * lengths and positions follow the transform's current position, rotation and scale. Distances
 * along it are sums of straight segment lengths, walked in point order.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Line/NoLine")]
public class NoLine : MonoBehaviour
{
	// Points in local space, they follow the transform
	public Vector3[] mPoints = new Vector3[0];

	public float distance
	{
		get
		{
			float dis = 0;
			for (int i = 1; i < mPoints.Length; i++)
			{
				dis += Vector3.Distance(GetPoint(i - 1), GetPoint(i));
			}
			return dis;
		}
	}

	public Vector3 firstPoint
	{
		get
		{
			return GetPoint(0);
		}
	}

	public Vector3 GetPoint(int inIndex)
	{
		return transform.TransformPoint(mPoints[inIndex]);
	}

	// World point at inDistance along the line, clamped to its ends
	public Vector3 GetPointAlongLine(float inDistance)
	{
		Vector3 a = GetPoint(0);
		for (int i = 1; i < mPoints.Length; i++)
		{
			Vector3 b = GetPoint(i);
			float length = Vector3.Distance(a, b);
			// The last segment also takes distances past the end, where Clamp01 holds them at the
			// last point, and negative ones stop at the first. Points (0,0,0),(0,0,3),(0,0,7) at
			// 5: 5 > 3 leaves 2 on the 4-long segment, giving (0,0,5).
			if (inDistance <= length || i == mPoints.Length - 1)
			{
				return (length > 0) ? a + (b - a) * Mathf.Clamp01(inDistance / length) : b;
			}
			inDistance -= length;
			a = b;
		}
		return a;
	}

	public static Vector3 GetClosestPoint(NoLine inLine, Vector3 inPos)
	{
		float dis;
		return GetClosestPoint(inLine, inPos, out dis);
	}

	// outDistance is the distance along the line to the closest point
	public static Vector3 GetClosestPoint(NoLine inLine, Vector3 inPos, out float outDistance)
	{
		Vector3 a = inLine.firstPoint;
		Vector3 closest = a;
		// Seeded with the first point, so a one-point line returns it; the strict < keeps the
		// earlier segment on a tie.
		float closestSqr = (inPos - a).sqrMagnitude;
		float along = 0;
		outDistance = 0;

		for (int i = 1; i < inLine.mPoints.Length; i++)
		{
			Vector3 b = inLine.GetPoint(i);
			float length = Vector3.Distance(a, b);
			if (length > 0)
			{
				Vector3 dir = (b - a) / length;
				// The projection is clamped to the segment, so points beyond its ends map to them.
				float t = Mathf.Clamp(Vector3.Dot(inPos - a, dir), 0, length);
				Vector3 pnt = a + dir * t;
				float sqr = (inPos - pnt).sqrMagnitude;
				if (sqr < closestSqr)
				{
					closestSqr = sqr;
					closest = pnt;
					outDistance = along + t;
				}
			}
			along += length;
			a = b;
		}

		return closest;
	}
}
