// Part of the engine stand-in (Unity is not available here): Event, EventType, EventModifiers (IMGUI events fed by the host).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	[System.Flags]
	public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

	public class Event
	{
		public static Event current { get; set; } = new Event { type = EventType.Layout };
		static List<Event> queued = new List<Event>();

		public EventType type;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public KeyCode keyCode;
		public char character;
		public EventModifiers modifiers;

		public bool control => (modifiers & EventModifiers.Control) != 0;
		public bool command => (modifiers & EventModifiers.Command) != 0;
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;

		public void Use()
		{
			if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used;
		}

		// An event at the current pointer with the current modifier keys, queued for the next GUI passes.
		internal static Event Queue(EventType t)
		{
			var e = new Event { type = t, mousePosition = Input.pointer, modifiers = Input.Modifiers() };
			queued.Add(e);
			return e;
		}

		internal static List<Event> TakeQueued()
		{
			var l = queued;
			queued = new List<Event>();
			return l;
		}
	}
}
