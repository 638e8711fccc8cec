// Stand-in for the Unity engine (UnityEngine): Resources.Load of JSON prefabs and text files from Resources/ beside the game; TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	// Resources/<path>.json is a prefab, an asset GameObject outside the scene until Instantiate copies it:
	//   {"name":"Bike", "tag":"Player", "layer":0, "active":true,
	//    "components":[{"type":"Transform", "fields":{"localPosition":{"x":0,"y":1,"z":0}}},
	//                  {"type":"BikeScript", "fields":{"speed":3, "wheel":{"ref":"Wheels/Front"}, "body":{"ref":":Rigidbody"}}}],
	//    "children":[ same shape ]}
	// "fields" names fields (any visibility) or settable properties; values are read as the member's type with System.Text.Json
	// (public fields included, enums by name or number). A member holding an engine Object takes {"ref":"child/path[:Type]"}:
	// the object at that path under the prefab root ("" is the root), as a GameObject, or its component of the member's type
	// (or of the named Type); or {"resource":"path"} for another Resources asset. Arrays and lists take lists of these.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool scanned;
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out var o) && o) return o;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".json"))
			{
				using var doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
				var fill = new List<(Component, JsonElement)>();
				var root = Build(doc.RootElement, null, fill);
				foreach (var (c, fields) in fill)
					foreach (var p in fields.EnumerateObject()) Set(c, p.Name, p.Value, root);
				o = root;
			}
			else if (File.Exists(file + ".txt")) o = new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
			else return null;
			return cache[path] = o;
		}

		static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> fill)
		{
			var go = new GameObject(e.TryGetProperty("name", out var v) ? v.GetString() : "GameObject", true);
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("active", out v)) go.activeSelf = v.GetBoolean();
			if (parent != null) go.transform.Attach(parent);
			var listed = new HashSet<Component>();
			if (e.TryGetProperty("components", out v))
				foreach (var ce in v.EnumerateArray())
				{
					var name = ce.GetProperty("type").GetString();
					var type = FindType(name);
					if (type == null) { Debug.LogError("Resources: no component type " + name); continue; }
					// a component already there (the Transform, or one a RequireComponent added) is used once before adding another
					var c = go.comps.FirstOrDefault(x => x.GetType() == type && listed.Add(x)) ?? go.AddComponent(type);
					listed.Add(c);
					if (ce.TryGetProperty("fields", out var f)) fill.Add((c, f));
				}
			if (e.TryGetProperty("children", out v))
				foreach (var ch in v.EnumerateArray()) Build(ch, go.transform, fill);
			return go;
		}

		static void Set(object target, string name, JsonElement value, GameObject root)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Members);
				if (f != null) { f.SetValue(target, Value(value, f.FieldType, root)); return; }
				var p = t.GetProperty(name, Members);
				if (p != null && p.CanWrite) { p.SetValue(target, Value(value, p.PropertyType, root)); return; }
			}
			Debug.LogError("Resources: " + target.GetType().Name + " has no member " + name);
		}

		static object Value(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (typeof(Object).IsAssignableFrom(t)) return Ref(v, t, root);
			var element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (element != null)
			{
				var items = v.EnumerateArray().Select(x => Value(x, element, root)).ToArray();
				var list = (IList)(t.IsArray ? Array.CreateInstance(element, items.Length) : Activator.CreateInstance(t));
				for (int i = 0; i < items.Length; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
				return list;
			}
			if (v.ValueKind == JsonValueKind.Object && !typeof(IDictionary).IsAssignableFrom(t))
			{
				var o = Serializer.New(t);
				foreach (var p in v.EnumerateObject()) Set(o, p.Name, p.Value, root);
				return o;
			}
			return JsonSerializer.Deserialize(v.GetRawText(), t, options);
		}

		static Object Ref(JsonElement v, Type t, GameObject root)
		{
			GameObject go;
			if (v.TryGetProperty("resource", out var res))
			{
				var asset = Load(res.GetString());
				if (!(asset is GameObject) || t.IsInstanceOfType(asset)) return asset;
				go = (GameObject)asset;
			}
			else
			{
				var parts = v.GetProperty("ref").GetString().Split(':');
				go = parts[0] == "" ? root : root.transform.Find(parts[0])?.gameObject;
				if (parts.Length > 1) t = FindType(parts[1]);
			}
			return go == null || t == typeof(GameObject) ? go : go.GetComponent(t);
		}

		// Component types by name in the loaded assemblies; on a miss, the assemblies beside the program are loaded once.
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var type)) return type;
			type = Search(name);
			if (type == null && !scanned)
			{
				scanned = true;
				foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
					try { Assembly.Load(AssemblyName.GetAssemblyName(f)); } catch (Exception) { }
				type = Search(name);
			}
			if (type != null) types[name] = type;
			return type;
		}
		static Type Search(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
			.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
		static IEnumerable<Type> Types(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}
}
