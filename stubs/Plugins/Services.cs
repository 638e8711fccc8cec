// Stand-in for the servers the game reaches through WWW (Mobpartner's tracking page, the IP check page, Facebook's profile pictures): answered here, with no network.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ServiceHosts
{
	public const string Tracking = "iphone.mobpartner.mobi", IpCheck = "checkip.dyndns.org", Pictures = "profile.pictures.example";

	/// <summary>Every address asked of these hosts.</summary>
	public static readonly List<string> log = new List<string>();

	/// <summary>Runs when the Plugins assembly is first touched; WWW must make sure that has happened before it looks a host up.</summary>
	[ModuleInitializer]
	internal static void Register()
	{
		WWW.RegisterHost(Tracking, Track);
		WWW.RegisterHost(IpCheck, url => Log(url, "<html><head><title>Current IP Check</title></head><body>Current IP Address: 127.0.0.1</body></html>"));
		// The picture's body is empty: WWW.texture is a blank texture.
		WWW.RegisterHost(Pictures, url => Log(url, string.Empty));
	}

	static string Log(string url, string body)
	{
		log.Add(url);
		return body;
	}

	/// <summary>OK for a request that carries app_id and campaign_action_id; any other request is refused (WWW.error).</summary>
	static string Track(string url)
	{
		Log(url, null);
		Dictionary<string, string> query = new Dictionary<string, string>();
		foreach (string pair in new Uri(url).Query.TrimStart('?').Split('&'))
		{
			string[] kv = pair.Split('=');
			query[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
		}
		string appId, actionId;
		if (!query.TryGetValue("app_id", out appId) || appId == string.Empty || !query.TryGetValue("campaign_action_id", out actionId) || actionId == string.Empty)
			throw new Exception("400 Bad Request: app_id and campaign_action_id are required");
		return "OK";
	}
}
