// Stand-in for the Unity engine (UnityEngine): WWW, answered by a stand-in registered for the address's host, else by a real HTTP GET (2 s timeout).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly Dictionary<string, Func<string, string>> hosts = new Dictionary<string, Func<string, string>>();
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
		// The handler gets the whole URL and returns the body text at once; an exception it throws becomes error (text "").
		public static void RegisterHost(string host, Func<string, string> handler) { hosts[host] = handler; }
		// The outside servers' stand-ins (stubs/Plugins) register their hosts from that assembly's module initializer.
		static WWW() { try { RuntimeHelpers.RunModuleConstructor(Assembly.Load("Plugins").ManifestModule.ModuleHandle); } catch (Exception) { } }

		public readonly string url;
		public string text { get; private set; }
		public string error { get; private set; }
		volatile bool done;
		public bool isDone { get { return done; } }
		Texture2D tex;
		// A blank texture.
		public Texture2D texture { get { return tex ?? (tex = new Texture2D(8, 8)); } }

		public WWW(string url)
		{
			this.url = url;
			Uri u;
			Func<string, string> h;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u)) Finish(null, "Bad URL: " + url);
			else if (hosts.TryGetValue(u.Host, out h)) { try { Finish(h(url), null); } catch (Exception e) { Finish(null, e.Message); } }
			else Task.Run(async () => { try { Finish(await http.GetStringAsync(u), null); } catch (Exception e) { Finish(null, e.Message); } });
		}
		void Finish(string body, string err) { text = body ?? ""; error = err; done = true; }
	}
}
