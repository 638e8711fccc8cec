/*
 * Static helpers hand analytics events, timed-event ends and session starts straight to the
 * FlurryAndroid plugin, so callers need no component instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BravoFlurry : MonoBehaviour {

	public static void LogEvent(string _eventName, bool _isTimed){
		FlurryAndroid.logEvent(_eventName, _isTimed);
	}

	public static void LogEventWithParameters(string _eventName, Dictionary<string, string> _parameters, bool _isTimed){
		FlurryAndroid.logEvent(_eventName, _parameters, _isTimed);
	}

	public static void EndTimedEvent(string _eventName){
		FlurryAndroid.endTimedEvent(_eventName);
	}

	public static void EndTimedEventWithParameters(string _eventName, Dictionary<string, string> _parameters){
		FlurryAndroid.endTimedEvent(_eventName, _parameters);
	}

	public static void StartSession(){
		// The API key comes from the Blackboard singleton, so it has to be set there before a
		// session is started.
		FlurryAndroid.onStartSession(Blackboard.Instance.flurryAndroidApiKey, false, false);
	}

}
