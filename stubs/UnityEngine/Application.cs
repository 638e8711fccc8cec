// Stand-in for the Unity engine (UnityEngine): Application (levels, paths, platform, URLs, log callbacks) and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallbacks;

		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) => EngineHost.Load(name, false);
		public static void LoadLevelAdditive(string name) => EngineHost.Load(name, true);

		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistentData");
		public static string dataPath => AppContext.BaseDirectory;
		/// <summary>
		/// Both are fixed values here, unlike Unity, where they report whether the game runs in the
		/// editor and in play mode.
		/// </summary>
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;

		public static readonly List<string> openedURLs = new List<string>();   // every OpenURL, in order
		/// <summary>
		/// Only records the URL in openedURLs; unlike Unity, nothing is opened in a browser or
		/// another app.
		/// </summary>
		public static void OpenURL(string url) => openedURLs.Add(url);
		public static bool quitRequested { get; private set; }
		/// <summary>
		/// Only sets quitRequested; unlike Unity, the process keeps running.
		/// </summary>
		public static void Quit() => quitRequested = true;

		public static void RegisterLogCallback(LogCallback handler) => logCallbacks += handler;

		internal static void Reset()
		{
			loadedLevelName = "";
			platform = RuntimePlatform.Android;
			openedURLs.Clear();
			quitRequested = false;
			logCallbacks = null;
		}
	}

	public static class Debug
	{
		public static void Log(object message, Object context = null) => Write(message, "", LogType.Log);
		public static void LogWarning(object message, Object context = null) => Write(message, "", LogType.Warning);
		public static void LogError(object message, Object context = null) => Write(message, "", LogType.Error);
		public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }

		static void Write(object message, string stackTrace, LogType type)
		{
			var text = message?.ToString() ?? "Null";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
			Application.logCallbacks?.Invoke(text, stackTrace, type);
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { Chinese, English, French, German, Italian, Portuguese, Spanish, Unknown }
}
