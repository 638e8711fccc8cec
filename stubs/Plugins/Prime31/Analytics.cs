// Stand-in for Prime31's Flurry analytics plug-ins (FlurryAndroid, FlurryBinding): events, their parameters, timed events and the session are recorded.
using System.Collections.Generic;
using Newtonsoft.Json;

public static class FlurryAndroid
{
	/// <summary>"onStartSession key", "logEvent name [parameters as JSON] [timed]", "endTimedEvent name [parameters as JSON]".</summary>
	public static readonly List<string> log = new List<string>();

	public static void onStartSession(string apiKey, bool option1, bool option2) { log.Add("onStartSession " + apiKey); }
	public static void logEvent(string name, bool timed) { log.Add("logEvent " + name + (timed ? " timed" : "")); }
	public static void logEvent(string name, Dictionary<string, string> parameters, bool timed) { log.Add("logEvent " + name + " " + JsonConvert.SerializeObject(parameters) + (timed ? " timed" : "")); }
	public static void endTimedEvent(string name) { log.Add("endTimedEvent " + name); }
	public static void endTimedEvent(string name, Dictionary<string, string> parameters) { log.Add("endTimedEvent " + name + " " + JsonConvert.SerializeObject(parameters)); }
}

public static class FlurryBinding
{
	public static void logEvent(string name, bool timed) { FlurryAndroid.logEvent(name, timed); }
}
