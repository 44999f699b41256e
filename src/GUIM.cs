/*
 * Shared drawing helpers of the menus and the HUD. Sizes are given for a 768-high screen and YRES
 * scales them to the real height. Text, edit fields and sliders use styles copied from GUI.skin;
 * GUI.skin may only be read inside OnGUI, so the copies are made on the first draw. Buttons are
 * "hidden": the caller draws the picture and HideButton only reports the click. A scroll view keeps
 * its screen position and scroll offset in offsetx/offsety/offsety2 so GUI3D can place a 3D view
 * drawn inside it. The first OnResize (sent once the resources are loaded) starts the watch on the
 * screen size; every later change sends OnResize again to the GUI and Main objects.
 */
using UnityEngine;

public class GUIM : MonoBehaviour
{
	/// <summary>
	/// Indexed by BaseColor. 2 and 4 are the red and blue teams, 5 the yellow highlight, 7 the
	/// green of health and progress, 12 the orange-red of back buttons.
	/// </summary>
	public static Color[] colorlist;

	public static float offsetx = 0;
	public static float offsety = 0;
	public static float offsety2 = 0;

	static Font fnt = null;
	static GUIStyle sText = null;
	static GUIStyle sEdit = null;
	static GUIStyle sSlider = null;
	static GUIStyle sThumb = null;

	int width = 0;
	int height = 0;

	public static void Init()
	{
		colorlist = new Color[13];
		colorlist[0] = Color.white;
		colorlist[1] = Color.black;
		colorlist[2] = new Color(0.9f, 0.2f, 0.15f, 1f);
		colorlist[3] = new Color(0.5f, 0.5f, 0.5f, 1f);
		colorlist[4] = new Color(0.2f, 0.5f, 1f, 1f);
		colorlist[5] = new Color(1f, 0.8f, 0f, 1f);
		colorlist[6] = new Color(1f, 0.55f, 0f, 1f);
		colorlist[7] = new Color(0.45f, 0.85f, 0.2f, 1f);
		colorlist[8] = new Color(0.75f, 0.75f, 0.75f, 1f);
		colorlist[9] = new Color(0.6f, 0.6f, 0.6f, 1f);
		colorlist[10] = new Color(0.55f, 0.8f, 1f, 1f);
		colorlist[11] = new Color(1f, 0.5f, 0.45f, 1f);
		colorlist[12] = new Color(1f, 0.35f, 0.07f, 1f);

		sText = null;
		sEdit = null;
		sSlider = null;
		sThumb = null;
	}

	public static void LoadFont()
	{
		fnt = Resources.Load("GUI/font") as Font;
	}

	static void MakeStyles()
	{
		if(sText != null) return;

		sText = new GUIStyle(GUI.skin.label);
		sText.richText = true;
		sText.wordWrap = false;
		if(fnt != null) sText.font = fnt;

		sEdit = new GUIStyle(GUI.skin.textField);
		sEdit.richText = false;
		sEdit.normal.background = null;
		sEdit.hover.background = null;
		sEdit.active.background = null;
		sEdit.focused.background = null;
		if(fnt != null) sEdit.font = fnt;

		sSlider = new GUIStyle(GUI.skin.horizontalSlider);
		sThumb = new GUIStyle(GUI.skin.horizontalSliderThumb);
	}

	public static float YRES(float v)
	{
		return v * Screen.height / 768f;
	}

	void OnResize()
	{
		width = Screen.width;
		height = Screen.height;
	}

	void Update()
	{
		if(width == 0 && height == 0) return;
		if(width == Screen.width && height == Screen.height) return;
		width = Screen.width;
		height = Screen.height;

		GameObject g = GameObject.Find("GUI");
		if(g != null) g.SendMessage("OnResize", SendMessageOptions.DontRequireReceiver);
		g = GameObject.Find("Main");
		if(g != null) g.SendMessage("OnResize", SendMessageOptions.DontRequireReceiver);
	}

	static Color GetColor(BaseColor c)
	{
		int i = (int)c;
		if(colorlist == null || i < 0 || i >= colorlist.Length) return Color.white;
		return colorlist[i];
	}

	public static void DrawText(Rect r, string text, TextAnchor a, BaseColor c, int font, float size)
	{
		DrawText(r, text, a, c, font, size, false);
	}

	public static void DrawText(Rect r, string text, TextAnchor a, BaseColor c, int font, float size, bool shadow)
	{
		MakeStyles();
		sText.alignment = a;
		sText.fontSize = (int)YRES(size);
		if(shadow)
		{
			float o = Mathf.Max(1f, YRES(2f));
			sText.normal.textColor = Color.black;
			GUI.Label(new Rect(r.x + o, r.y + o, r.width, r.height), text, sText);
		}
		sText.normal.textColor = GetColor(c);
		GUI.Label(r, text, sText);
	}

	public static void DrawEdit(Rect r, ref string text, TextAnchor a, BaseColor c, int font, int size, bool shadow)
	{
		MakeStyles();
		sEdit.alignment = a;
		sEdit.fontSize = (int)YRES(size);
		sEdit.normal.textColor = GetColor(c);
		sEdit.hover.textColor = sEdit.normal.textColor;
		sEdit.active.textColor = sEdit.normal.textColor;
		sEdit.focused.textColor = sEdit.normal.textColor;
		text = GUI.TextField(r, text, sEdit);
	}

	public static float DrawSlider(Rect r, float min, float max, float value)
	{
		MakeStyles();
		return GUI.HorizontalSlider(r, value, min, max, sSlider, sThumb);
	}

	public static Vector2 CalcSize(string text, int font, int size)
	{
		MakeStyles();
		sText.fontSize = (int)YRES(size);
		return sText.CalcSize(new GUIContent(text));
	}

	/// <summary>
	/// True once, on the release of the left button inside r. The event is used up, so a button
	/// checked after this one in the same pass does not fire too.
	/// </summary>
	public static bool HideButton(Rect r)
	{
		Event e = Event.current;
		if(e.type != EventType.MouseUp || e.button != 0) return false;
		if(!r.Contains(e.mousePosition)) return false;
		e.Use();
		return true;
	}

	/// <summary>
	/// True while the left button is held with the pointer inside r, once per frame (on the
	/// repaint pass).
	/// </summary>
	public static bool HideButtonDown(Rect r)
	{
		if(Event.current.type != EventType.Repaint) return false;
		return Input.GetMouseButton(0) && Contains(r);
	}

	public static bool Contains(Rect r)
	{
		return r.Contains(Event.current.mousePosition);
	}

	public static Vector2 BeginScrollView(Rect view, Vector2 scroll, Rect content)
	{
		scroll = GUI.BeginScrollView(view, scroll, content, false, false, GUIStyle.none, GUIStyle.none);
		offsetx = view.x;
		offsety = view.y;
		offsety2 = scroll.y;
		return scroll;
	}

	public static void EndScrollView()
	{
		GUI.EndScrollView();
		offsetx = 0;
		offsety = 0;
		offsety2 = 0;
	}
}
