// Stand-in for the Unity engine (UnityEngine): the screen and cameras projecting onto it (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
	// Settable by the host or tests.
	public static class Screen
	{
		public static int width = 1024, height = 768;
	}

	// Looks along its transform's +Z; screen origin bottom-left; screen/viewport z is the distance along the forward axis.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		// The enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get { List<Camera> l = new List<Camera>(); foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.enabled) l.Add(c); return l.ToArray(); }
		}

		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half(l.z);
			return new Vector3(0.5f + l.x / h.x / 2, 0.5f + l.y / h.y / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h.x, (v.y - 0.5f) * 2 * h.y, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 a = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(a, ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane + 1)) - a);
		}

		// Whether a world point lies in this camera's view (in front of it, inside the viewport, within the far plane).
		internal bool Sees(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return v.z > 0 && v.z <= farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		}
	}
}
