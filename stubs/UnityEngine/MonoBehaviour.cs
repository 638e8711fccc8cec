// Stand-in for the Unity engine (UnityEngine): Behaviour (enabled, the lifecycle state) and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledField = true, awoken, started, isOn;   // isOn: OnEnable called and not yet OnDisable

		public bool enabled
		{
			get => enabledField;
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (go != null && !go.asset && go.activeInHierarchy) { if (value) Wake(); else Sleep(false); }
			}
		}

		internal void Wake()
		{
			if (EngineHost.building > 0 || !go.activeInHierarchy) return;
			if (!awoken) { awoken = true; EngineHost.Call(this, "Awake"); }
			if (enabledField && !isOn && !destroyed && go.activeInHierarchy) { isOn = true; EngineHost.Call(this, "OnEnable"); }
		}

		// Deactivating the object also ends the behaviour's coroutines; disabling it does not.
		internal void Sleep(bool deactivate)
		{
			if (deactivate) EngineHost.StopRoutines(this, null);
			if (isOn) { isOn = false; EngineHost.Call(this, "OnDisable"); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => EngineHost.StopRoutines(this, routine);
		public void StopAllCoroutines() => EngineHost.StopRoutines(this, null);

		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);

		public static void print(object message) => Debug.Log(message);
	}
}
