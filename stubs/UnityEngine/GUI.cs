// Part of the engine stand-in (Unity is not available here): IMGUI (GUI, GUIStyle, GUIStyleState, GUISkin, GUIContent, TextAnchor, FontStyle, ScaleMode, Font); draws are recorded as the screen.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Font : Object { }

	public class GUIContent
	{
		public string text = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
		public bool richText, wordWrap;
		public Font font;
		public FontStyle fontStyle;
		public float fixedWidth, fixedHeight;

		public GUIStyle() { }
		public GUIStyle(GUIStyle o)
		{
			name = o.name; normal = Copy(o.normal); hover = Copy(o.hover); active = Copy(o.active); focused = Copy(o.focused);
			fontSize = o.fontSize; alignment = o.alignment; richText = o.richText; wordWrap = o.wordWrap;
			font = o.font; fontStyle = o.fontStyle; fixedWidth = o.fixedWidth; fixedHeight = o.fixedHeight;
		}
		static GUIStyleState Copy(GUIStyleState s) => new GUIStyleState { textColor = s.textColor, background = s.background };

		public static GUIStyle none => new GUIStyle();

		static readonly Regex tags = new Regex("</?(b|i|color|size|material|quad)(=[^>]*)?>");
		// Estimate: 0.55 * fontSize per character of the longest line, 1.3 * fontSize per line.
		public Vector2 CalcSize(GUIContent content)
		{
			float fs = fontSize > 0 ? fontSize : 13;
			string[] lines = tags.Replace(content?.text ?? "", "").Split('\n');
			int longest = 0;
			foreach (var l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * 0.55f * fs, lines.Length * 1.3f * fs);
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle { name = "label", richText = true, normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle textField = new GUIStyle { name = "textfield", normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter, normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter, normal = new GUIStyleState { textColor = Color.white } };
		public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar", fixedWidth = 15 };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider", fixedHeight = 12 };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb", fixedWidth = 10, fixedHeight = 12 };
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool changed { get; set; }
		public static GUISkin skin { get; set; } = new GUISkin();

		// Clip rect and offset of the current group, in absolute screen coordinates.
		struct Clip { public float x, y, w, h, ox, oy; }
		static readonly List<Clip> stack = new List<Clip>();
		static Clip top;
		static Vector2 pointer;     // absolute pointer position of the current pass
		static bool repaint;
		static bool hasFocus, hasDrag;
		static Clip focus, drag;    // keyboard-focused text field, dragged slider (absolute rects)

		internal static void BeginPass(Event e)
		{
			if (e.type == EventType.Repaint || e.type == EventType.Layout) { e.mousePosition = Input.pointer; e.modifiers = Input.Modifiers(); }
			Event.current = e;
			pointer = e.mousePosition;
			color = backgroundColor = contentColor = Color.white;
			stack.Clear();
			top = new Clip { w = Screen.width, h = Screen.height };
			repaint = e.type == EventType.Repaint;
			if (repaint) Host.drawing.Clear();
			if (e.type == EventType.MouseDown) hasFocus = false;
			if (e.type == EventType.MouseUp) hasDrag = false;
		}

		internal static void EndPass()
		{
			if (repaint) Host.Publish();
			repaint = false;
			stack.Clear();
			top = new Clip { w = Screen.width, h = Screen.height };
			if (Event.current != null) Event.current.mousePosition = pointer;
		}

		static Clip Abs(Rect r)
		{
			float x = r.x + top.ox, y = r.y + top.oy, w = r.width, h = r.height;
			if (w < 0) { x += w; w = -w; }
			if (h < 0) { y += h; h = -h; }
			return new Clip { x = x, y = y, w = w, h = h };
		}

		static bool Inside(Rect r, Vector2 m)
		{
			float x = Math.Min(r.x, r.x + r.width), y = Math.Min(r.y, r.y + r.height);
			return m.x >= x && m.x < x + Math.Abs(r.width) && m.y >= y && m.y < y + Math.Abs(r.height);
		}

		static bool Same(Clip a, Clip b) => a.x == b.x && a.y == b.y && a.w == b.w && a.h == b.h;

		static void Record(bool text, Rect r, string s)
		{
			if (!repaint || color.a <= 0f || (text && contentColor.a <= 0f)) return;
			var a = Abs(r);
			if (a.x >= top.x + top.w || a.x + a.w <= top.x || a.y >= top.y + top.h || a.y + a.h <= top.y) return;
			Host.drawing.Add(new Host.Drawn { text = text, x = r.x + top.ox, y = r.y + top.oy, w = r.width, h = r.height, content = s });
		}

		static string Name(Texture t) => t == null || string.IsNullOrEmpty(t.name) ? "-" : t.name;

		public static void DrawTexture(Rect r, Texture t) => Record(false, r, Name(t));
		/// <summary>
		/// The scale mode, alpha blending, aspect and texture coordinates are ignored, and the
		/// whole rect is recorded under the texture's name, whereas Unity fits or crops the image
		/// inside the rect according to them.
		/// </summary>
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode) => Record(false, r, Name(t));
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend) => Record(false, r, Name(t));
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend, float aspect) => Record(false, r, Name(t));
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords) => Record(false, r, Name(t));
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords, bool alphaBlend) => Record(false, r, Name(t));

		public static void Label(Rect r, string text) => Label(r, text, skin.label);
		public static void Label(Rect r, GUIContent content) => Label(r, content?.text, skin.label);
		public static void Label(Rect r, GUIContent content, GUIStyle style) => Label(r, content?.text, style);
		public static void Label(Rect r, string text, GUIStyle style)
		{
			// The style plays no part here: an empty text records nothing and a label keeps no
			// background, alignment, font or color, while Unity draws the style's background even
			// for an empty label and lays the text out by the style.
			if (!string.IsNullOrEmpty(text)) Record(true, r, text);
		}

		public static string TextField(Rect r, string text) => TextField(r, text, -1, skin.textField);
		public static string TextField(Rect r, string text, int maxLength) => TextField(r, text, maxLength, skin.textField);
		public static string TextField(Rect r, string text, GUIStyle style) => TextField(r, text, -1, style);
		public static string TextField(Rect r, string text, int maxLength, GUIStyle style)
		{
			text = text ?? "";
			var e = Event.current;
			if (e.type == EventType.MouseDown && e.button == 0 && Inside(r, e.mousePosition))
			{
				hasFocus = true; focus = Abs(r);
				e.Use();
			}
			else if (e.type == EventType.KeyDown && hasFocus && Same(focus, Abs(r)))
			{
				// Editing only works at the end of the text, where Backspace removes the last
				// character and any other character is appended; there is no caret, selection or
				// arrow-key movement, all of which Unity's TextField has.
				if (e.keyCode == KeyCode.Backspace)
				{
					if (text.Length > 0) { text = text.Substring(0, text.Length - 1); changed = true; }
					e.Use();
				}
				else if (e.character != '\0')
				{
					if (maxLength < 0 || text.Length < maxLength) { text += e.character; changed = true; }
					e.Use();
				}
			}
			Label(r, text, style);
			return text;
		}

		public static float HorizontalSlider(Rect r, float value, float left, float right) => HorizontalSlider(r, value, left, right, skin.horizontalSlider, skin.horizontalSliderThumb);
		/// <summary>
		/// Nothing is recorded for the slider and both styles are ignored, while Unity draws the
		/// track and the thumb; the value changes only on a left-button press or drag inside this
		/// rect.
		/// </summary>
		public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb)
		{
			var e = Event.current;
			bool start = e.type == EventType.MouseDown && e.button == 0 && Inside(r, e.mousePosition);
			if (start) { hasDrag = true; drag = Abs(r); }
			if ((start || (e.type == EventType.MouseDrag && hasDrag && Same(drag, Abs(r)))) && r.width != 0f)
			{
				float t = Math.Clamp((e.mousePosition.x - r.x) / r.width, 0f, 1f);
				value = left + (right - left) * t;
				changed = true;
				e.Use();
			}
			return value;
		}

		public static void BeginGroup(Rect r)
		{
			var a = Abs(r);
			Push(a, a.x, a.y);
		}
		public static void EndGroup() => Pop();

		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) => BeginScrollView(position, scroll, view, false, false);
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, GUIStyle horizontal, GUIStyle vertical) => BeginScrollView(position, scroll, view, false, false);
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysHorizontal, bool alwaysVertical, GUIStyle horizontal, GUIStyle vertical) => BeginScrollView(position, scroll, view, alwaysHorizontal, alwaysVertical);
		/// <summary>
		/// No scrollbars are drawn and the clip area keeps the full position rect, while Unity
		/// draws scrollbars when the content is larger than the view.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysHorizontal, bool alwaysVertical)
		{
			// The scroll position stays within the content, as Unity's scrollbars keep it.
			scroll = new Vector2(Math.Clamp(scroll.x, 0f, Math.Max(0f, view.width - position.width)), Math.Clamp(scroll.y, 0f, Math.Max(0f, view.height - position.height)));
			var a = Abs(position);
			Push(a, a.x - scroll.x - view.x, a.y - scroll.y - view.y);
			return scroll;
		}
		public static void EndScrollView() => Pop();
		/// <summary>
		/// handleScrollWheel is ignored, so wheel events never move the view here, unlike Unity,
		/// which scrolls the view on them when it is true.
		/// </summary>
		public static void EndScrollView(bool handleScrollWheel) => Pop();

		static void Push(Clip a, float ox, float oy)
		{
			stack.Add(top);
			float x = Math.Max(a.x, top.x), y = Math.Max(a.y, top.y);
			top = new Clip { x = x, y = y, w = Math.Max(0f, Math.Min(a.x + a.w, top.x + top.w) - x), h = Math.Max(0f, Math.Min(a.y + a.h, top.y + top.h) - y), ox = ox, oy = oy };
			Pointer();
		}

		static void Pop()
		{
			if (stack.Count == 0) return;
			top = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			Pointer();
		}

		// Inside a group the event's pointer is local; outside its clip rect it is far away.
		static void Pointer()
		{
			var e = Event.current;
			if (e == null) return;
			bool inside = stack.Count == 0 || (pointer.x >= top.x && pointer.x < top.x + top.w && pointer.y >= top.y && pointer.y < top.y + top.h);
			e.mousePosition = inside ? new Vector2(pointer.x - top.ox, pointer.y - top.oy) : new Vector2(-10000f, -10000f);
		}
	}
}
