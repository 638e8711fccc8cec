// Stand-in for the spline package (BaseSpline, BezierSplineComponent, FollowPathComponent): a Bezier path through given world points, and a follower.
using UnityEngine;

public class BaseSpline
{
	public enum SplineReparamType { Simple }
	public enum SplineWrapMode { Once, Loop, PingPong }

	const int Steps = 16;
	Vector3[] samples;
	float[] distances;

	public float Length { get; private set; }

	/// <summary>Cubic Bezier segments between consecutive points, with Catmull-Rom tangents, sampled by arc length (the Simple reparameterisation).</summary>
	public BaseSpline(Vector3[] points)
	{
		int n = points.Length - 1;
		samples = new Vector3[n * Steps + 1];
		distances = new float[samples.Length];
		samples[0] = points[0];
		for (int i = 0; i < n; i++)
		{
			Vector3 p0 = points[i], p3 = points[i + 1];
			Vector3 p1 = p0 + (p3 - points[Mathf.Max(i - 1, 0)]) / 6f;
			Vector3 p2 = p3 - (points[Mathf.Min(i + 2, n)] - p0) / 6f;
			for (int s = 1; s <= Steps; s++)
			{
				float t = s / (float)Steps, u = 1f - t;
				int k = i * Steps + s;
				samples[k] = u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
				distances[k] = distances[k - 1] + Vector3.Distance(samples[k - 1], samples[k]);
			}
		}
		Length = distances[distances.Length - 1];
	}

	int Segment(float distance)
	{
		int i = 0;
		while (i < samples.Length - 2 && distances[i + 1] < distance) i++;
		return i;
	}

	public Vector3 GetPosition(float distance)
	{
		int i = Segment(distance);
		float span = distances[i + 1] - distances[i];
		return Vector3.Lerp(samples[i], samples[i + 1], span > 0f ? (distance - distances[i]) / span : 0f);
	}

	public Vector3 GetTangent(float distance)
	{
		int i = Segment(distance);
		return (samples[i + 1] - samples[i]).normalized;
	}

	public SplineIterator GetIterator() { return new SplineIterator(this, false); }
	public SplineIterator GetReverseIterator() { return new SplineIterator(this, true); }

	/// <summary>A position along the spline in world units of length, from its start (or from its end when reversed).</summary>
	public class SplineIterator
	{
		readonly BaseSpline spline;
		readonly bool reverse;
		float distance;
		float direction = 1f;
		public SplineWrapMode wrapMode;

		public SplineIterator(BaseSpline spline, bool reverse)
		{
			this.spline = spline;
			this.reverse = reverse;
		}

		public void Iterate(float step)
		{
			float length = spline.Length;
			distance += step * direction;
			if (wrapMode == SplineWrapMode.Loop) distance = length > 0f ? Mathf.Repeat(distance, length) : 0f;
			else if (wrapMode == SplineWrapMode.PingPong && (distance > length || distance < 0f))
			{
				distance = distance > length ? 2f * length - distance : -distance;
				direction = -direction;
			}
			distance = Mathf.Clamp(distance, 0f, length);
		}

		float Along { get { return reverse ? spline.Length - distance : distance; } }

		public Vector3 GetPosition() { return spline.GetPosition(Along); }
		public Vector3 GetTangent() { return spline.GetTangent(Along) * (reverse ? -1f : 1f) * direction; }

		/// <summary>The points are kept in world space, so no transform applies.</summary>
		public void SetTransform(Transform transform) { }

		public bool IsOnceOut() { return wrapMode == SplineWrapMode.Once && distance >= spline.Length; }
	}
}

public class BezierSplineComponent : MonoBehaviour
{
	public BaseSpline Spline { get; private set; }

	public void SetPoints(Vector3[] points) { Spline = new BaseSpline(points); }
}

/// <summary>Moves its object along spline: one pass of the whole length takes time seconds, and the pass ends, repeats or turns back as wrapMode says.</summary>
public class FollowPathComponent : MonoBehaviour
{
	public BaseSpline spline;
	public float time = 1f;
	public Vector3 up = Vector3.up;
	public BaseSpline.SplineWrapMode wrapMode;
	public bool orientToPath;
	BaseSpline.SplineIterator current;

	public BaseSpline.SplineIterator iterator
	{
		get
		{
			if (current == null)
			{
				current = spline.GetIterator();
				current.wrapMode = wrapMode;
			}
			return current;
		}
	}

	void Update()
	{
		iterator.Iterate(spline.Length * Time.deltaTime / time);
		transform.position = iterator.GetPosition();
		if (orientToPath) transform.rotation = Quaternion.LookRotation(iterator.GetTangent(), up);
	}
}
