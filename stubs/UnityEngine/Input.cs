// Part of the engine stand-in (Unity is not available here): Input (keys, mouse, axes, touches fed by the host), KeyCode, Touch, TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>
	/// Only position and phase are kept in this stub, while Unity's Touch also carries fingerId,
	/// deltaPosition, tapCount and more.
	/// </summary>
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Vector2 pointer;   // GUI space, origin top left
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mHeld = new bool[3], mDown = new bool[3], mUp = new bool[3];
		static float lookX, lookY;
		static Touch[] touchList = new Touch[0];

		public static string inputString { get; private set; } = "";
		public static Vector3 mousePosition => new Vector3(pointer.x, Screen.height - pointer.y, 0f);
		public static Touch[] touches => (Touch[])touchList.Clone();

		public static bool GetKey(KeyCode k) => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2 ? mHeld[k - KeyCode.Mouse0] : held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2 ? mDown[k - KeyCode.Mouse0] : down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2 ? mUp[k - KeyCode.Mouse0] : up.Contains(k);
		public static bool GetMouseButton(int b) => b >= 0 && b < 3 && mHeld[b];
		public static bool GetMouseButtonDown(int b) => b >= 0 && b < 3 && mDown[b];
		public static bool GetMouseButtonUp(int b) => b >= 0 && b < 3 && mUp[b];

		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Mouse X": return lookX;
				case "Mouse Y": return lookY;
				// Here Horizontal and Vertical jump straight to -1, 0 or 1 from the held keys, so
				// holding D and A together gives 1 - 1 = 0 at once. Unity's default axes ease
				// toward these values over several frames, and only GetAxisRaw jumps like this.
				case "Horizontal": return Dir(KeyCode.D, KeyCode.RightArrow) - Dir(KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Dir(KeyCode.W, KeyCode.UpArrow) - Dir(KeyCode.S, KeyCode.DownArrow);
			}
			// An axis name not listed above gives 0 in this stub, whereas Unity throws an
			// ArgumentException saying the axis is not set up.
			return 0f;
		}
		static float Dir(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

		internal static EventModifiers Modifiers()
		{
			var m = EventModifiers.None;
			if (held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift)) m |= EventModifiers.Shift;
			if (held.Contains(KeyCode.LeftControl) || held.Contains(KeyCode.RightControl)) m |= EventModifiers.Control;
			if (held.Contains(KeyCode.LeftAlt) || held.Contains(KeyCode.RightAlt)) m |= EventModifiers.Alt;
			if (held.Contains(KeyCode.LeftCommand) || held.Contains(KeyCode.RightCommand)) m |= EventModifiers.Command;
			return m;
		}

		// Host side: each call applies to the frame about to run.
		internal static void Key(KeyCode k, bool press)
		{
			if (press) { held.Add(k); down.Add(k); } else { held.Remove(k); up.Add(k); }
			Event.Queue(press ? EventType.KeyDown : EventType.KeyUp).keyCode = k;
		}

		internal static void Char(char c)
		{
			inputString += c;
			Event.Queue(EventType.KeyDown).character = c;
		}

		internal static void Move(float x, float y)
		{
			var old = pointer;
			pointer = new Vector2(x, y);
			var e = Event.Queue(mHeld[0] || mHeld[1] || mHeld[2] ? EventType.MouseDrag : EventType.MouseMove);
			e.delta = new Vector2(x - old.x, y - old.y);
			e.button = mHeld[1] && !mHeld[0] ? 1 : 0;
		}

		internal static void Mouse(int b, bool press)
		{
			mHeld[b] = press;
			if (press) mDown[b] = true; else mUp[b] = true;
			var e = Event.Queue(press ? EventType.MouseDown : EventType.MouseUp);
			e.button = b;
		}

		internal static void Look(float dx, float dy) { lookX = dx; lookY = dy; }

		internal static void TouchAt(float x, float y, TouchPhase phase)
		{
			touchList = new[] { new Touch { position = new Vector2(x, Screen.height - y), phase = phase } };
		}

		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			for (int i = 0; i < 3; i++) mDown[i] = mUp[i] = false;
			lookX = lookY = 0f;
			inputString = "";
			touchList = new Touch[0];
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
		LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
		KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
		PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
		RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
