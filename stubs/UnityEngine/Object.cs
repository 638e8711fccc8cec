// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects, with Unity's null, Destroy, Find and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;
		int id;
		static int lastId;
		public int GetInstanceID() => id != 0 ? id : id = ++lastId;
		public virtual string name { get => objName; set => objName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Destroy happens at the end of the frame (or once t seconds have passed).
		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.Kill(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		// Components of active scene objects (Unity: no assets, nothing inactive).
		public static Object[] FindObjectsOfType(Type type) =>
			EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray<Object>();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
		public static Object Instantiate(Object original) => Clone(original, false, default, default);

		// A GameObject (or a component's) is copied with its hierarchy and serialized fields; references into the copied
		// hierarchy point at the copies. The copy joins the scene and gets Awake/OnEnable if active.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var o = (Object)original.MemberwiseClone();
				o.id = 0;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, map);
			foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.SetLocal(place ? position : src.transform.position, place ? rotation : src.transform.rotation, src.transform.localScale);
			copy.EnterScene();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			var st = src.transform;
			map[src] = go;
			map[st] = go.transform;
			go.transform.SetLocal(st.localPosition, st.localRotation, st.localScale);
			foreach (var c in src.comps)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var child in st.children) CloneTree(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}
	}

	// Copies serialized field values (for Instantiate) the way Unity's serializer would.
	static class Serializer
	{
		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(Object).Assembly;

		// Engine types keep their whole state; game and plug-in types their public or [SerializeField] fields.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		internal static object New(Type t) =>
			t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabledField;
			foreach (var f in Fields(src.GetType()))
			{
				var v = Copy(f.GetValue(src), f.DeclaringType.Assembly == engine, map);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		// Unity serializes primitives, strings, enums, engine objects (by reference), engine structs and classes,
		// arrays and List<> of these, and [Serializable] classes; other field types are left as constructed.
		static object Copy(object v, bool engineOwned, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), engineOwned, map); if (e == Skip) return Skip; r.SetValue(e, i); }
				return r;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || engineOwned && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				var r = Activator.CreateInstance(t);
				if (v is IDictionary d)
					foreach (DictionaryEntry e in d) ((IDictionary)r)[Copy(e.Key, true, map)] = Copy(e.Value, true, map);
				else
					foreach (var e in (IList)v) { var c = Copy(e, engineOwned, map); if (c == Skip) return Skip; ((IList)r).Add(c); }
				return r;
			}
			if (t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				if (t.IsValueType && t.Assembly == engine) return v;
				var r = New(t);
				CopyFields(v, r, map);
				return r;
			}
			return engineOwned ? v : Skip;
		}
	}
}
