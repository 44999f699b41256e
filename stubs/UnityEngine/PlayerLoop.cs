// Part of the engine stand-in (Unity is not available here): the frame driver (life callbacks, coroutines, destruction, GUI passes) and Host.BuildScene.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		// Builds startup objects as a scene load does: no Awake until all exist, then Awake in creation order.
		public static void BuildScene(Action build) => PlayerLoop.Build(build);
	}

	internal static class PlayerLoop
	{
		internal static readonly List<(float when, Object obj)> destroyQueue = new List<(float, Object)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static bool quitSent;
		static int deferring;

		internal static bool Deferring => deferring > 0;

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Build(Action build)
		{
			deferring++;
			try { build(); }
			finally { deferring--; }
			if (deferring > 0) return;
			foreach (GameObject g in GameObject.all.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.awoken && !b.destroyed && g.activeInHierarchy) Wake(b);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			b.Call("Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) b.Call("OnEnable");
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		static void EnsureStarted(MonoBehaviour b)
		{
			if (!b.awoken) Wake(b);
			if (b.started || !Runs(b)) return;
			b.started = true;
			b.Call("Start");
		}

		// Behaviours of active objects in scene order.
		static List<MonoBehaviour> Live()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.all)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is MonoBehaviour b) l.Add(b);
			return l;
		}

		internal static void RunFrame()
		{
			Time.Advance();
			foreach (Action a in Host.TakePosted()) Guard(a);
			foreach (MonoBehaviour b in Live()) if (Runs(b)) EnsureStarted(b);
			foreach (MonoBehaviour b in Live())
				if (Runs(b) && b.Has("Update"))
				{
					EnsureStarted(b);
					if (Runs(b)) b.Call("Update");
				}
			// Each frame calls only Update and OnGUI. Unity also calls FixedUpdate and LateUpdate,
			// and runs its fixed-step physics before Update rather than after Update and
			// coroutines as here.
			RunCoroutines();
			Guard(() => Physics.Step(Time.deltaTime));
			FlushDestroyed();
			List<Event> events = Event.TakeQueued();
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events)
			{
				Guard(() => GUI.BeginPass(e));
				foreach (MonoBehaviour b in Live())
					if (Runs(b) && b.Has("OnGUI"))
					{
						EnsureStarted(b);
						if (Runs(b)) b.Call("OnGUI");
					}
				Guard(GUI.EndPass);
			}
			Guard(Input.EndFrame);
			FlushDestroyed();
			Guard(SceneManagement.SceneManager.LoadPending);
		}

		internal static void Quit()
		{
			if (quitSent) return;
			quitSent = true;
			foreach (GameObject g in GameObject.all.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.destroyed) b.Call("OnApplicationQuit");
		}

		// Coroutines: resumed once a frame after Update, until done; those of destroyed or inactive objects stop.
		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.frame >= Time.frameCount || (c.waitFor != null && !c.waitFor.done) || Time.time < c.until) continue;
				c.waitFor = null;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Runs the coroutine up to its next wait: nested IEnumerators (and CustomYieldInstructions) run inside it.
		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine sub && sub.done) continue;
				c.frame = Time.frameCount;
				c.waitFor = y as Coroutine;
				// Only WaitForSeconds and unfinished Coroutine yields are waited on. Any other
				// yield, such as WaitForEndOfFrame or WaitForFixedUpdate, resumes on the next
				// frame after Update. Unity resumes those at the end of the frame or after the
				// physics step.
				c.until = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner) && (match == null || match(c))) c.done = true;
		}

		// Destroy() requests that are due; OnDestroy may ask for more.
		static void FlushDestroyed()
		{
			while (true)
			{
				float now = Time.time;
				var due = destroyQueue.FindAll(d => d.when <= now);
				if (due.Count == 0) return;
				destroyQueue.RemoveAll(d => d.when <= now);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) DestroyTree(g);
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.awoken && b.enabled && c.gameObject.activeInHierarchy) b.Call("OnDisable");
					if (b.awoken) b.Call("OnDestroy");
					StopCoroutines(b, null);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			var list = new List<GameObject>();
			g.Collect(list, true);
			foreach (GameObject x in list) if (x.activeInHierarchy) x.Deactivated();
			foreach (GameObject x in list)
				foreach (Component c in x.components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.destroyed) b.Call("OnDestroy");
			g.transform.Detach();
			foreach (GameObject x in list)
			{
				x.destroyed = true;
				foreach (Component c in x.components) c.destroyed = true;
			}
			GameObject.all.RemoveAll(x => x.destroyed);
		}
	}
}
