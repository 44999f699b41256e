// Part of the engine stand-in (Unity is not available here): Object, the base of every engine object (identity, destroyed-is-null, Instantiate, Destroy, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// As in Unity: a destroyed object equals null, two destroyed objects are equal.
		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		// Removed at the end of the frame (after t seconds when t > 0).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (Dead(obj)) return;
			PlayerLoop.destroyQueue.Add((t > 0 ? Time.time + t : 0f, obj));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

		internal Object Copy()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++lastId;
			o.destroyed = false;
			return o;
		}

		// A component is copied with its whole GameObject; the copy of the component is returned.
		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object o = original.Copy();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, made);
			root.name = source.name + "(Clone)";
			Transform st = source.transform, rt = root.transform;
			rt.localPosition = position ?? st.position;
			rt.localRotation = position.HasValue ? rotation : st.rotation;
			foreach (GameObject g in made)
				foreach (Component c in g.components)
					if (c is not Transform) Remap(c, map);
			foreach (GameObject g in made)
				foreach (Component c in g.components.ToArray()) PlayerLoop.Guard(c.OnAdded);
			if (!PlayerLoop.Deferring)
				foreach (GameObject g in made)
					if (g.activeInHierarchy) g.Activated();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var g = new GameObject(src.name, false) { layer = src.layer };
			g.activeFlag = src.activeFlag;
			made.Add(g);
			map[src] = g;
			Transform st = src.transform, t = g.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.Attach(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				// Copy is a MemberwiseClone, so every field keeps the source's value, private and
				// non-serialized ones included. Class instances other than engine objects, arrays
				// and lists stay shared with the source, since Remap replaces only those. Unity's
				// Instantiate copies only serialized fields, and it gives a serialized plain class
				// its own copy.
				var n = (Component)c.Copy();
				n.gameObject = g;
				if (n is MonoBehaviour mb) mb.awoken = mb.started = false;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map, made);
			return g;
		}

		// Fields of game scripts that point into the copied hierarchy point to the copies; arrays and
		// lists are copied. Engine components keep their fields (their owners fix copies in OnAdded).
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o) { if (map.TryGetValue(o, out Object r)) f.SetValue(c, r); }
					else if (v is Array a)
					{
						a = (Array)a.Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object r)) a.SetValue(r, i);
						f.SetValue(c, a);
					}
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var copy = (IList)Activator.CreateInstance(v.GetType(), v);
						for (int i = 0; i < copy.Count; i++)
							if (copy[i] is Object e && map.TryGetValue(e, out Object r)) copy[i] = r;
						f.SetValue(c, copy);
					}
				}
		}
	}
}
