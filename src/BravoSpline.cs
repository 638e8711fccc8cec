using UnityEngine;

public static class BravoSpline
{
	// Puts a BezierSplineComponent through the points (in world space) on the object
	public static BezierSplineComponent CreateSpline(Vector3[] _points, GameObject _gameObject, BaseSpline.SplineReparamType _reparamType)
	{
		BezierSplineComponent spline = _gameObject.AddComponent<BezierSplineComponent>();
		spline.SetPoints(_points);
		return spline;
	}

	public static BezierSplineComponent CreateSpline(Transform[] _points, GameObject _gameObject, BaseSpline.SplineReparamType _reparamType)
	{
		Vector3[] positions = new Vector3[_points.Length];
		for (int i = 0; i < _points.Length; i++)
		{
			positions[i] = _points[i].position;
		}
		return CreateSpline(positions, _gameObject, _reparamType);
	}

	// Moves the object along the spline, one pass in _time seconds; _startNow false leaves the
	// follower disabled until it is enabled
	public static FollowPathComponent StartFollowing(BezierSplineComponent _spline, GameObject _gameObject, float _time, bool _startNow, Vector3 _up, BaseSpline.SplineWrapMode _wrapMode, bool _orientToPath)
	{
		FollowPathComponent follower = _gameObject.AddComponent<FollowPathComponent>();
		follower.spline = _spline.Spline;
		follower.time = _time;
		follower.up = _up;
		follower.wrapMode = _wrapMode;
		follower.orientToPath = _orientToPath;
		follower.enabled = _startNow;
		return follower;
	}
}
