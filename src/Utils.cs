using UnityEngine;

/// <summary>
/// MultiplyVectors scales each axis separately. GetBezier2Point evaluates a quadratic Bézier curve.
/// For example, t 0.5 weights start, control and end by 0.25, 0.5 and 0.25.
/// </summary>
public class Utils
{
	public static Vector3 MultiplyVectors(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	public static Vector3 GetBezier2Point(Vector3 start, Vector3 control, Vector3 end, float t)
	{
		return (1f - t) * (1f - t) * start + 2f * t * (1f - t) * control + t * t * end;
	}
}
