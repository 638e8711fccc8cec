using UnityEngine;

public static class BravoMaths
{
	// 1 when the turn about _axis that takes _a onto _b is less than half a turn one way (positive
	// by Unity's rule), -1 the other way, 0 when they are in line. DaredevilBike passes its up
	// vector and the previous frame's: 1 counts a flip, -1 a back-flip.
	public static float AngleDir(Vector3 _a, Vector3 _b, Vector3 _axis)
	{
		float side = Vector3.Dot(Vector3.Cross(_a, _b), _axis);
		return side > 0.0f ? 1.0f : side < 0.0f ? -1.0f : 0.0f;
	}

	// The turn about _axis that takes _a onto _b, from 0 to 360 degrees, measured on the plane
	// across _axis: 10 one way is 10, 10 the other way is 350.
	public static float ContAngle(Vector3 _a, Vector3 _b, Vector3 _axis)
	{
		Vector3 axis = _axis.normalized;
		Vector3 a = _a - axis * Vector3.Dot(_a, axis);
		Vector3 b = _b - axis * Vector3.Dot(_b, axis);
		float angle = Vector3.Angle(a, b);
		return AngleDir(a, b, axis) < 0.0f ? 360.0f - angle : angle;
	}

	// The angle taken to -180..180 and clamped between _min and _max
	public static float ClampAngle(float _angle, float _min, float _max)
	{
		return Mathf.Clamp(Mathf.DeltaAngle(0.0f, _angle), _min, _max);
	}

	// Where the line through _a0 and _a1 meets the line through _b0 and _b1; zero when they are parallel
	public static Vector2 LineIntersection(Vector2 _a0, Vector2 _a1, Vector2 _b0, Vector2 _b1)
	{
		Vector2 a = _a1 - _a0;
		Vector2 b = _b1 - _b0;
		float cross = a.x * b.y - a.y * b.x;
		if (cross == 0.0f)
		{
			return Vector2.zero;
		}
		float t = ((_b0.x - _a0.x) * b.y - (_b0.y - _a0.y) * b.x) / cross;
		return _a0 + a * t;
	}
}
