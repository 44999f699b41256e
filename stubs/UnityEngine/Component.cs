// Part of the engine stand-in (Unity is not available here): Component (attached to a GameObject) and Behaviour (enabled flag).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		// Called once the component is attached, also on the copies made by Instantiate.
		internal virtual void OnAdded() { }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		/// <summary>
		/// Unlike Unity's Component, this stub has no BroadcastMessage(string, SendMessageOptions)
		/// overload; such calls must go through gameObject.BroadcastMessage, which has it.
		/// </summary>
		public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => gameObject.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour b && b.awoken && !destroyed && gameObject.activeInHierarchy) b.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
