// Part of the engine stand-in (Unity is not available here): GameObject (scene registry, Find, activation, components, SendMessage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		// Scene objects in creation order (prefab templates are not in it).
		internal static List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, template, keep;

		public Transform transform { get; }
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		// A template (prefab loaded from a file) is never active in the scene.
		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (!template) all.Add(this);
		}

		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !template && !destroyed && ActiveChain;
		internal bool ActiveChain => activeFlag && (transform.parent == null || transform.parent.gameObject.ActiveChain);

		public void SetActive(bool value)
		{
			if (activeFlag != value) ChangeActivity(() => activeFlag = value);
		}

		// Runs a change of the flags or the hierarchy, then wakes, enables or disables what it turned on or off.
		internal void ChangeActivity(Action change)
		{
			var list = new List<GameObject>();
			Collect(list, true);
			var was = new bool[list.Count];
			for (int i = 0; i < list.Count; i++) was[i] = list[i].activeInHierarchy;
			change();
			for (int i = 0; i < list.Count; i++)
			{
				bool now = list[i].activeInHierarchy;
				if (now && !was[i]) list[i].Activated();
				else if (!now && was[i]) list[i].Deactivated();
			}
		}

		internal void Activated()
		{
			if (PlayerLoop.Deferring) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && activeInHierarchy)
				{
					if (!b.awoken) PlayerLoop.Wake(b);
					else if (b.enabled) b.Call("OnEnable");
				}
		}

		internal void Deactivated()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b)
				{
					if (b.awoken && b.enabled) b.Call("OnDisable");
					PlayerLoop.StopCoroutines(b, null);
				}
		}

		// This object and its descendants, parents before children.
		internal void Collect(List<GameObject> list, bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) return;
			list.Add(this);
			foreach (Transform t in transform.children) t.gameObject.Collect(list, includeInactive);
		}

		// "a/b/c": c, whose parent is b, whose parent is a ("/a/b/c": a is a root). Active objects only.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in all)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t != null && t.gameObject.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!rooted || t == null)) return g;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: " + componentType.Name + " is not a component that can be added");
				return null;
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			PlayerLoop.Guard(c.OnAdded);
			if (c is MonoBehaviour b && activeInHierarchy && !PlayerLoop.Deferring) PlayerLoop.Wake(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (Component c in components) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<GameObject>();
			Collect(list, includeInactive);
			var r = new List<T>();
			foreach (GameObject g in list) r.AddRange(g.GetComponents<T>());
			return r.ToArray();
		}

		public void SendMessage(string methodName) => Send(methodName, null, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, object value) => Send(methodName, value, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, options, false);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, options, false);
		public void BroadcastMessage(string methodName) => Send(methodName, null, SendMessageOptions.RequireReceiver, true);
		public void BroadcastMessage(string methodName, object value) => Send(methodName, value, SendMessageOptions.RequireReceiver, true);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Send(methodName, null, options, true);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, options, true);

		void Send(string methodName, object value, SendMessageOptions options, bool children)
		{
			var targets = new List<GameObject>();
			if (children) Collect(targets, false); else targets.Add(this);
			bool received = false;
			foreach (GameObject g in targets)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed && Deliver(b, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> messageCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name with 0 or 1 parameter, of any visibility, on the nearest type declaring one.
		static MethodInfo[] Receivers(Type type, string name)
		{
			if (messageCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
				found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters);
			return messageCache[(type, name)] = found;
		}

		static bool Deliver(MonoBehaviour b, string name, object value)
		{
			MethodInfo[] ms = Receivers(b.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo one = Array.Find(ms, m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			MethodInfo none = Array.Find(ms, m => m.GetParameters().Length == 0);
			MethodInfo target = value != null ? one ?? none : none ?? one;
			object[] args = null;
			if (target == null)
			{
				// A value of another type: converted when it can be (the page sends text).
				target = Array.Find(ms, m => m.GetParameters().Length == 1);
				// A value of a non-matching type is converted with Convert.ChangeType, so the text
				// "3" reaches an int parameter as 3; Unity's SendMessage does no such conversion.
				try { args = new[] { Convert.ChangeType(value, target.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) }; }
				catch (Exception) { Debug.LogError("SendMessage " + name + ": " + b.GetType().Name + " can't take a " + value.GetType().Name); return true; }
			}
			else if (target.GetParameters().Length == 1)
			{
				Type pt = target.GetParameters()[0].ParameterType;
				args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { target.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}
}
