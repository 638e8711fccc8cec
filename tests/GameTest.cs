// The base of every test: a fresh engine, a fresh save folder, the game's statics back to their first values,
// the start's scenes registered, and no exception logged by the game's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static Dictionary<FieldInfo, object> firstValues;
	protected readonly List<string> errors = new List<string>();
	readonly List<string> exceptions = new List<string>();
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		ResetStatics();
		Application.persistentDataPath = saveFolder;
		Application.RegisterLogCallback((text, stack, type) =>
		{
			if (type == LogType.Exception) exceptions.Add(text + "\n" + stack);
			else if (type == LogType.Error) errors.Add(text);
		});
		Scenes.Register();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
		Assert.Empty(exceptions);
	}

	// Every static field of the game and of the plug-in stand-ins gets the value it had before the first test;
	// collections that readonly fields hold are emptied.
	static void ResetStatics()
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in new[] { typeof(GameMode).Assembly, typeof(iTween).Assembly }.SelectMany(a => a.GetTypes()))
			{
				if (type.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral) firstValues[field] = field.GetValue(null);
			}
		}
		foreach (var first in firstValues)
		{
			if (first.Value is IList list && !list.IsFixedSize) list.Clear();
			else if (first.Value is IDictionary dictionary) dictionary.Clear();
			if (!first.Key.IsInitOnly) first.Key.SetValue(null, first.Value);
		}
	}

	protected static void Step(float seconds = 1f / 60f) { EngineHost.Run(seconds); }

	// A tap on a screen point: down for one frame, up the next.
	protected static void Tap(Vector3 screenPoint)
	{
		Input.SetMouse(screenPoint, true);
		EngineHost.Step(1f / 60f);
		Input.SetMouse(screenPoint, false);
		EngineHost.Step(1f / 60f);
	}

	// A tap on the object through the camera that sees it.
	protected static void Tap(Component target, Camera camera)
	{
		Tap(camera.WorldToScreenPoint(target.transform.position));
	}
}
