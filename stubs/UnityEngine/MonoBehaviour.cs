// Part of the engine stand-in (Unity is not available here): MonoBehaviour (life callbacks, coroutines) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = null;
			for (Type t = GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == methodName && typeof(IEnumerator).IsAssignableFrom(x.ReturnType) && x.GetParameters().Length == (value == null ? 0 : 1));
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, method = methodName, routine = routine };
			c.stack.Push(routine);
			PlayerLoop.coroutines.Add(c);
			PlayerLoop.Step(c);
			return c;
		}

		// As in Unity, a name stops only the coroutines started by that name.
		public void StopCoroutine(string methodName) => PlayerLoop.StopCoroutines(this, c => c.method == methodName);
		public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => PlayerLoop.StopCoroutines(this, c => c == routine);

		static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

		// An engine callback (Awake, Update, ...): a parameterless method of the script, any visibility.
		internal bool Has(string method)
		{
			Type type = GetType();
			if (!callbacks.TryGetValue((type, method), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				callbacks[(type, method)] = m;
			}
			return m != null;
		}

		// Runs the callback if the script has it; an exception is logged. An IEnumerator result runs as a coroutine.
		internal void Call(string method)
		{
			if (!Has(method)) return;
			object r;
			try { r = callbacks[(GetType(), method)].Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			if (r is IEnumerator routine && !destroyed && gameObject.activeInHierarchy) StartCoroutine(routine);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator routine;
		internal bool done;
		internal int frame;        // yielded in this frame: resumes in a later one
		internal float until;      // WaitForSeconds: resumes once Time.time reaches it
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Waits while keepWaiting is true (checked once a frame).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
}
