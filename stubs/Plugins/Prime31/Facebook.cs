// Stand-in for Prime31's Facebook plug-in (FacebookAndroid, FacebookBinding, FacebookManager, Prime31.Facebook, HTTPVerb, Utils): a local sign-in with no real account; scores stay on this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Prime31;

public static class FacebookAndroid
{
	public static readonly List<string> log = new List<string>();

	public static void init(string appId)
	{
		log.Add("init " + appId);
		FacebookManager.Get();
	}

	public static bool isSessionValid() { return Facebook.instance.signedIn; }

	/// <summary>Signs in the local player at once.</summary>
	public static void loginWithRequestedPermissions(string[] permissions)
	{
		log.Add("login " + string.Join(",", permissions));
		FacebookManager.Get().facebookLoginSucceeded(string.Empty);
	}

	public static void logout()
	{
		log.Add("logout");
		FacebookManager.Get().facebookDidLogout(string.Empty);
	}

	/// <summary>Records the dialog; it completes on the manager's next update (FacebookPost subscribes after the call).</summary>
	public static void showDialog(string dialog, Dictionary<string, string> parameters)
	{
		log.Add("showDialog " + dialog + " " + JsonConvert.SerializeObject(parameters));
		FacebookManager.Get().pendingDialogs++;
	}
}

public static class FacebookBinding
{
	public static void logout() { FacebookAndroid.logout(); }
}

/// <summary>The object the Facebook platform reports to; its public methods are the platform's callbacks.</summary>
public class FacebookManager : MonoBehaviour
{
	public static event Action loginSucceededEvent, loggedOutEvent, facebookReauthorizationWithPublishPermissionsSucceededEvent, dialogCompletedEvent, dialogDidNotCompleteEvent;
	public static event Action<string> dialogFailedEvent;

	internal int pendingDialogs;

	internal static FacebookManager Get()
	{
		FacebookManager m = (FacebookManager)FindObjectOfType(typeof(FacebookManager));
		if (m != null) return m;
		GameObject go = new GameObject("FacebookManager");
		DontDestroyOnLoad(go);
		return go.AddComponent<FacebookManager>();
	}

	public void facebookLoginSucceeded(string empty)
	{
		Facebook.instance.signedIn = true;
		loginSucceededEvent?.Invoke();
	}

	/// <summary>Reports a logout once: a second report while signed out does nothing.</summary>
	public void facebookDidLogout(string empty)
	{
		if (!Facebook.instance.signedIn) return;
		Facebook.instance.signedIn = false;
		loggedOutEvent?.Invoke();
	}

	public void facebookReauthorizationWithPublishPermissionsSucceeded(string empty)
	{
		facebookReauthorizationWithPublishPermissionsSucceededEvent?.Invoke();
	}

	void Update()
	{
		for (; pendingDialogs > 0; pendingDialogs--) dialogCompletedEvent?.Invoke();
	}
}

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public class Facebook
	{
		public const string PlayerId = "10000", PlayerName = "Local Player";
		public static readonly Facebook instance = new Facebook();

		public bool debugRequests;
		public bool signedIn;
		/// <summary>Graph requests asked, as "VERB path".</summary>
		public readonly List<string> log = new List<string>();
		/// <summary>The scores postScore stored, by user id.</summary>
		public readonly Dictionary<string, int> scores = new Dictionary<string, int>();

		public void graphRequest(string path, Action<string, object> completion) { graphRequest(path, HTTPVerb.GET, completion); }

		/// <summary>Answers "me", "&lt;appId&gt;/scores" and "&lt;id&gt;?fields=picture" for a signed-in player, as the graph would.</summary>
		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completion)
		{
			log.Add(verb + " " + path);
			if (!signedIn) completion("not signed in", null);
			else if (path == "me") completion(null, new Hashtable { { "id", PlayerId }, { "name", PlayerName }, { "first_name", "Local" } });
			else if (path.EndsWith("/scores"))
			{
				List<KeyValuePair<string, int>> sorted = new List<KeyValuePair<string, int>>(scores);
				sorted.Sort((x, y) => y.Value.CompareTo(x.Value));
				ArrayList data = new ArrayList();
				foreach (KeyValuePair<string, int> s in sorted)
					data.Add(new Hashtable { { "user", new Hashtable { { "id", s.Key }, { "name", s.Key == PlayerId ? PlayerName : s.Key } } }, { "score", s.Value } });
				completion(null, new Hashtable { { "data", data } });
			}
			else if (path.EndsWith("?fields=picture"))
			{
				string id = path.Substring(0, path.IndexOf('?'));
				Hashtable url = new Hashtable { { "url", "http://" + ServiceHosts.Pictures + "/" + id + ".jpg" } };
				completion(null, new Hashtable { { "id", id }, { "picture", new Hashtable { { "data", url } } } });
			}
			else completion("unknown request " + path, null);
		}

		/// <summary>A token when the app id and secret are both set, else null.</summary>
		public void getAppAccessToken(string appId, string secret, Action<string> completion)
		{
			completion(string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(secret) ? null : appId + "|local");
		}

		public void postScore(string userId, int score, Action<bool> completion)
		{
			log.Add("postScore " + userId + " " + score);
			if (signedIn) scores[userId] = score;
			completion(signedIn);
		}
	}

	public static class Utils
	{
		public static void logObject(object value) { Debug.Log(JsonConvert.SerializeObject(value)); }
	}
}
