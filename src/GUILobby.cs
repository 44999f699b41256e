/*
 * Draws the pre-match lobby as Unity immediate-mode GUI: a countdown, ten team slots, a weapon
 * picker, a customize panel and a four-line chat. OnGUI runs only while the static show flag is
 * set. It steps through two screens via selectstate: 0 lists weapons and 1 customizes the chosen
 * one. Clicking a weapon card reports the choice through MasterClient and switches to screen 1.
 * The static lists pl and cm are filled from outside, pl with lobby players and cm through
 * AddChat. LoadEnd and OnResize must have run before drawing, since the textures and the layout
 * rects they set are used every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILobby : MonoBehaviour
{
	public static bool show = false;
	/// <summary>
	/// Singleton handle assigned in Awake, so other code can reach the live instance.
	/// </summary>
	public static GUILobby cs = null;
	/// <summary>
	/// Chat history. AddChat caps it at four entries, one per rChatLine row.
	/// </summary>
	public static List<GameClass.ChatMsg> cm = new List<GameClass.ChatMsg>();
	public static List<GameClass.PlayerLobby> pl = new List<GameClass.PlayerLobby>();
	Texture2D tGray;
	Texture2D tBack;
	Texture2D tBlack;
	Texture2D tWhite;
	Texture2D tRed;
	Texture2D tYellow;
	Texture2D tBlue;
	Texture2D tAssault;
	Texture2D tScout;
	Texture2D tDefence;
	Texture2D tSniper;
	public Texture2D tGrenade;
	public Texture2D tMine;
	public Texture2D tTomahawk;
	Texture2D[] tClass2 = new Texture2D[4];
	public Texture2D tSkinBase;
	public Texture2D tSkinBear;
	public static Texture2D[] tClass = new Texture2D[6];
	public static string[] sClass = new string[] { "ШТУРМОВИК", "РАЗВЕДЧИК", "ТАНК", "СНАЙПЕР", "ВТОРИЧНОЕ ОРУЖИЕ", "СПЕЦ ОРУЖИЕ" };
	public static Color32[] cClass = new Color32[4];
	/// <summary>
	/// Index 0 is the bright team/class tint and index 1 is the same hue at about 70% brightness,
	/// for example red 255 becomes 178.
	/// </summary>
	Color32[] cRed = new Color32[2];
	Color32[] cYellow = new Color32[2];
	Color32[] cGreen = new Color32[2];
	Color32[] cBlue = new Color32[2];
	Rect[] rMod = new Rect[8];
	Rect[] rPlayer = new Rect[10];
	Rect[] rButton = new Rect[14];
	Rect[] rWeapon = new Rect[14];
	Rect rSkin;
	Rect rSkinText;
	/// <summary>
	/// Screen selector: 0 shows SelectClass and 1 shows DrawCustomize. Other values show neither.
	/// </summary>
	static int selectstate = 0;
	/// <summary>
	/// Class filter for the weapon list. -1 shows weapons of every class.
	/// </summary>
	static int selectclass = -1;
	static GameClass.WeaponInv selectweapon = null;
	/// <summary>
	/// Time.time when the lobby was last opened. DrawTimer counts 30 seconds from here.
	/// </summary>
	static float tTimer = 0;
	/// <summary>
	/// Last whole-second value shown, cached with sTimeVal so the string is rebuilt only when the
	/// second changes.
	/// </summary>
	static int iTimeVal = 0;
	static string sTimeVal = string.Empty;
	Rect rTimer;
	static Rect rChat;
	static Rect rEdit;
	static Rect rEditText;
	static Rect rEditButton;
	static Rect[] rChatLine;
	static string sEdit = string.Empty;
	static bool showchatedit = false;
	static Color cShade = new Color (0, 0, 0, 0.25f);
	static Color cShadeDark = new Color (0, 0, 0, 0.5f);

	void Awake()
	{
		cs = this;
		cRed [0] = new Color32 (255, 90, 20, 255);
		cYellow [0] = new Color32 (255, 180, 0, 255);
		cGreen [0] = new Color32 (40, 170, 110, 255);
		cBlue [0] = new Color32 (0, 150, 255, 255);
		cRed [1] = new Color32 (178, 63, 14, 255);
		cYellow [1] = new Color32 (178, 126, 0, 255);
		cGreen [1] = new Color32 (28, 119, 77, 255);
		cBlue [1] = new Color32 (0, 105, 178, 255);
		// Same hues as cRed/cYellow/cGreen/cBlue index 0, exposed statically for other screens by
		// class id 0..3.
		cClass [0] = new Color(1, 90f / 255f, 20f / 255f, 1);
		cClass [1] = new Color (1, 180f / 255f, 0f / 255f, 1);
		cClass [2] = new Color (40f / 255f, 170f / 255f, 110f / 255f, 1);
		cClass [3] = new Color (0f / 255f, 150f / 255f, 255f / 255f, 1);
	}

	/// <summary>
	/// Opening or closing the lobby resets it to the weapon picker, collapses the chat editor and
	/// empties the chat. Only opening restarts the countdown.
	/// </summary>
	public static void SetActive(bool v)
	{
		show = v;
		selectstate = 0;
		if (v == true)
			tTimer = Time.time;
		showchatedit = false;
		cm.Clear ();
	}

	void LoadEnd()
	{
		tGray = TEX.GetTextureByName ("gray");
		tBlack = TEX.GetTextureByName ("black");
		tBack = Resources.Load ("GUI/menu/background") as Texture2D;
		tWhite = TEX.GetTextureByName ("white");
		tRed = TEX.GetTextureByName ("red");
		tYellow = TEX.GetTextureByName ("yellow");
		tBlue = TEX.GetTextureByName ("blue");
		
		tAssault = Resources.Load ("GUI/icon/class_assault") as Texture2D;
		tScout = Resources.Load ("GUI/icon/class_scout") as Texture2D;
		tDefence = Resources.Load ("GUI/icon/class_defence") as Texture2D;
		tSniper = Resources.Load ("GUI/icon/class_sniper") as Texture2D;
		
		tGrenade = Resources.Load ("GUI/icon/grenade") as Texture2D;
		tMine = Resources.Load ("GUI/icon/mine") as Texture2D;
		tTomahawk = Resources.Load ("GUI/icon/tomahawk") as Texture2D;
		
		// Only class ids 0..3 get an icon here, so tClass[4] and tClass[5] stay null.
		tClass [0] = tAssault;
		tClass [1] = tScout;
		tClass [2] = tDefence;
		tClass [3] = tSniper;

		tClass2 [0] = Resources.Load ("GUI/icon/class_assault2") as Texture2D;
		tClass2 [1] = Resources.Load ("GUI/icon/class_scout2") as Texture2D;
		tClass2 [2] = Resources.Load ("GUI/icon/class_defence2") as Texture2D;
		tClass2 [3] = Resources.Load ("GUI/icon/class_sniper2") as Texture2D;
		
		tSkinBase = Resources.Load ("GUI/icon_skin/skin_base") as Texture2D;
		tSkinBear = Resources.Load ("GUI/icon_skin/skin_bear") as Texture2D;
	}

	void OnResize()
	{
		int w = (int)GUIM.YRES (200);
		int h = (int)GUIM.YRES (64);
		int d = (int)GUIM.YRES(4);

		float y = GUIM.YRES(270);

		rSkin = new Rect(Screen.width/2f+GUIM.YRES(300), y + GUIM.YRES(40), GUIM.YRES(200), GUIM.YRES(400));
		rSkinText = new Rect(rSkin.x, rSkin.y, rSkin.width, GUIM.YRES (20));

		// Eight module rows stacked under the skin header, each h+d apart. With the base scale
		// that is 64+4 = 68 units per row, starting 20 units below rSkin's top.
		for(int i = 0; i < 8; i++)
		{
			rMod[i] = new Rect(rSkin.x, rSkin.y + GUIM.YRES(20) + (h+d) * i, w, h);
		}

		rTimer = new Rect(Screen.width/2f-GUIM.YRES(20), GUIM.YRES(160), GUIM.YRES(40), GUIM.YRES(20));
		rChat = new Rect(Screen.width/2f-GUIM.YRES(300), Screen.height-GUIM.YRES(170), GUIM.YRES(600), GUIM.YRES(110));
		rEdit = new Rect(rChat.x, rChat.y + rChat.height + GUIM.YRES(4), rChat.width, GUIM.YRES(40));
		rEditText = new Rect(rEdit.x + GUIM.YRES(8), rEdit.y, rEdit.width-GUIM.YRES(8), rEdit.height);
		rEditButton = new Rect(rEdit.x + rEdit.width-GUIM.YRES(120), rEdit.y, GUIM.YRES(120), rEdit.height);

		// Four chat rows of 26 units starting 4 units down fill 108 of the 110-unit chat box.
		rChatLine = new Rect[4];
		for (int i = 0; i < 4; i++) {
			rChatLine[i] = new Rect(rChat.x + GUIM.YRES(8), rChat.y + GUIM.YRES(26) * i + GUIM.YRES(4), rChat.width-GUIM.YRES(16), GUIM.YRES(26));
		}
	}

	void OnGUI()
	{
		if (show == false)
			return;
		
		// Drawing order sets stacking: top menu first, chat box and editor last so they sit over
		// the rest.
		GUITop.cs.DrawMenu ();
		DrawTimer ();
		DrawPlayers ();
		if (selectstate == 0)
			SelectClass ();
		else if (selectstate == 1)
			DrawCustomize ();
		
		DrawChat ();
		DrawChatEdit ();
	}

	/// <summary>
	/// The colour comes from the value cached on the previous frame. Under 5 seconds is red, under
	/// 15 is yellow, otherwise white.
	/// </summary>
	void DrawTimer()
	{
		BaseColor c = BaseColor.White;
		if (iTimeVal < 5)
			c = BaseColor.Red;
		else if (iTimeVal < 15)
			c = BaseColor.Yellow;
		GUIM.DrawText (rTimer, sTimeVal, TextAnchor.MiddleCenter, c, 0, 32, false);

		// Whole seconds left, truncated. For example, 12.7 s elapsed gives 30 - 12 = 18.
		int deltatime = 30 - (int)(Time.time - tTimer);
		// Once time runs out the value is clamped to 0 and Connect is called. This repeats on each
		// frame the lobby stays shown.
		if (deltatime < 0) {
			deltatime = 0;
			GUIMain.cs.Connect ();
		}

		if (iTimeVal == deltatime)
			return;

		iTimeVal = deltatime;
		sTimeVal = deltatime.ToString ();
	}

	void DrawPlayers()
	{
		float y = GUIM.YRES (128);
		float h = GUIM.YRES (96);
		float d = GUIM.YRES (12);
		float v = h + d;
		// Left-team offset from the centre. With v = 96+12 = 108 it is 5*108+40 = 580, so slot 4's
		// right edge lands 52 units left of centre. That mirrors u = 40+12 = 52, where slot 5
		// starts on the right.
		float x = v * 5 + GUIM.YRES (40);
		float u = GUIM.YRES (40) + d;

		for (int i = 0; i < 5; i++) {
			rPlayer [i] = new Rect (Screen.width / 2f - x + v * i, y, h, h);
		}

		for (int i = 0; i < 5; i++) {
			rPlayer [i+5] = new Rect (Screen.width / 2f + u + v * i, y, h, h);
		}

		// Team 0 fills left slots from slot 4, next to the centre, outward. Team 1 fills slots 5,
		// 6, … outward to the right. Players with any other team value are not drawn.
		int redSlot = 4;
		int blueCount = 0;
		for (int i = 0; i < pl.Count; i++) {
			if (pl[i].team == 0)
			{
				DrawPlayer (rPlayer [redSlot], pl[i].playername, pl[i].classid);
				redSlot--;
			}
			else if (pl[i].team == 1)
			{
				DrawPlayer (rPlayer [5 + blueCount], pl[i].playername, pl[i].classid);
				blueCount++;
			}
		}
	}

	void DrawPlayer(Rect r, string playername, int classid)
	{
		GUIM.DrawText (new Rect (r.x, r.y - GUIM.YRES (20), r.width, GUIM.YRES (20)), playername, TextAnchor.MiddleCenter, BaseColor.White, 0, 10, false);
		GUI.DrawTexture (r, tBlack);
		// The icon is tinted by class, and tClass[classid] must be set for that id.
		if (classid == 0)
			GUI.color = cRed[0];
		else if (classid == 1)
			GUI.color = cYellow[0];
		else if (classid == 2)
			GUI.color = cGreen[0];
		else if (classid == 3)
			GUI.color = cBlue[0];
		GUI.DrawTexture (r, tClass[classid]);
		GUI.color = Color.white;
	}

	void DrawCustomize()
	{
		float y = GUIM.YRES (280);
		// Screen 1: shows the chosen weapon, a module column on the left, a button back to screen
		// 0 and the base skin row on the right.
		GUIM.DrawText (new Rect (0, y, Screen.width, GUIM.YRES (32)), "НАСТРОЙТЕ ОРУЖИЕ", TextAnchor.MiddleCenter, BaseColor.White, 0, 20, false);
		DrawPreview ();

		Rect rr = new Rect (Screen.width / 2f - GUIM.YRES (500), y + GUIM.YRES (40), GUIM.YRES (200), GUIM.YRES (400));
		Rect rt = new Rect (rr.x, rr.y, rr.width, GUIM.YRES (20));
		Rect[] rm = new Rect[3];

		int w = (int)GUIM.YRES (200);
		int h = (int)GUIM.YRES (64);
		int d = (int)GUIM.YRES (4);

		GUIM.DrawText (rt, "МОДУЛЬ", TextAnchor.MiddleLeft, BaseColor.White, 0, 16, false);
		for (int i = 0; i < 3; i++) {
			rm[i] = new Rect (rr.x, rr.y + GUIM.YRES (20) + (h + d) * i, w, h);
		}

		Rect rb = new Rect (Screen.width / 2f - GUIM.YRES (100), y + GUIM.YRES (220), GUIM.YRES (200), GUIM.YRES (40));
		GUI.DrawTexture (rb, tBlack);
		GUIM.DrawText (rb, "СМЕНИТЬ ОРУЖИЕ", TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
		// Returning to screen 0 keeps selectweapon, so DrawPreview would still show it on the next
		// visit here.
		if (GUIM.HideButton (rb)) {
			selectstate = 0;
		}
		GUIM.DrawText (rSkinText, "МОДИФИКАЦИЯ", TextAnchor.MiddleRight, BaseColor.White, 0, 16, false);
		DrawSkin(0, rMod[0], tSkinBase, "БАЗОВЫЙ\nЮНИТ");
	}

	/// <summary>
	/// Draws a connect button between two team toggles. The toggle matching Controll.team is filled
	/// with its team colour instead of black.
	/// </summary>
	void DrawDev()
	{
		Rect rb = new Rect (Screen.width / 2f - GUIM.YRES (100), GUIM.YRES (610), GUIM.YRES (200), GUIM.YRES (40));
		GUI.DrawTexture (rb, tBlack);
		GUIM.DrawText (rb, "ПОДКЛЮЧИТЬСЯ", TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
		if (GUIM.HideButton (rb)) {
			selectstate = 0;
			GUIMain.cs.Connect ();
		}

		Rect rt = new Rect (rb.x - GUIM.YRES (300), rb.y, GUIM.YRES (200), GUIM.YRES (32));
		GUI.DrawTexture (rt, Controll.team == 0 ? tRed : tBlack);
		GUIM.DrawText (rt, "КОМАНДА КРАСНЫХ", TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
		if (GUIM.HideButton (rt)) {
			Controll.team = 0;
		}

		Rect ru = new Rect (rb.x + GUIM.YRES (300), rb.y, GUIM.YRES (200), GUIM.YRES (32));
		GUI.DrawTexture (ru, Controll.team == 1 ? tBlue : tBlack);
		GUIM.DrawText (ru, "КОМАНДА СИНИХ", TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
		if (GUIM.HideButton (ru)) {
			Controll.team = 1;
		}
	}

	public void SelectClass()
	{
		float y = GUIM.YRES (280);
		GUIM.DrawText (new Rect (0, y, Screen.width, GUIM.YRES (32)), "ВЫБЕРИТЕ ОРУЖИЕ", TextAnchor.MiddleCenter, BaseColor.White, 0, 20, false);

		// Four 48-unit filter buttons spaced 52 apart and centred. Button i starts at centre - 104
		// + 2 + 52i.
		int d = (int)GUIM.YRES (48);
		int s = (int)GUIM.YRES (4);
		float l = s / 2f;
		float c = d + s;
		for (int i = 0; i < 4; i++) {
			rButton[i] = new Rect (Screen.width / 2f - c * 2 + l + c * i, y + GUIM.YRES (36), d, d);
		}

		DrawClassFilter (0);
		DrawClassFilter (1);
		DrawClassFilter (2);
		DrawClassFilter (3);
		GUI.color = Color.white;

		int w = (int)GUIM.YRES (256);
		int h = (int)GUIM.YRES (120);
		int d2 = (int)GUIM.YRES (4);
		int s2 = w+d2;

		int max = 4;
		float l2 = max / 2f;
		int count = 0;
		// Lists at most four weapons, skipping null entries, unowned ones and class ids 5 and
		// above. When a filter is set, only its class is kept. Cards are 260 units apart, and the
		// first starts 518 units left of centre.
		for (int i = 0; i < GUIInv.weapon.Length; i++) {
			if (GUIInv.weapon [i] == null)
				continue;
			GameClass.WeaponInv weapon = GUIInv.weapon[i];
			if (weapon.purch == false)
				continue;
			if (weapon.classid >= 5)
				continue;
			if (selectclass >= 0 && weapon.classid != selectclass)
				continue;
			
			rWeapon[count] = new Rect (Screen.width / 2f - s2 * l2 + d2 / 2f + s2 * count, rButton[0].y + rButton[0].height + GUIM.YRES(8), w, h);
			DrawWeapon (i, rWeapon [count], GUIInv.weapon[i]);
			count++;

			if (count >= 4)
				break;
		}
	}

	/// <summary>
	/// Leaves GUI.color tinted with the class colour. SelectClass resets it after drawing all four.
	/// </summary>
	void DrawClassFilter(int i)
	{
		if (i == 0)
			GUI.color = cRed[0];
		else if (i == 1)
			GUI.color = cYellow[0];
		else if (i == 2)
			GUI.color = cGreen[0];
		else if (i == 3)
			GUI.color = cBlue[0];
		if (GUIM.HideButton (rButton [i])) {
			selectclass = i;
		}

		// A hovered icon is drawn 3 units higher as a raised effect.
		if (GUIM.Contains (rButton [i])) {
			Rect rRaised = new Rect(rButton[i].x, rButton[i].y - GUIM.YRES(3), rButton[i].width, rButton[i].height);
			GUI.DrawTexture (rRaised, tClass [i]);
		} else {
			GUI.DrawTexture (rButton[i], tClass [i]);
		}
	}

	public void DrawWeapon(int i, Rect r, GameClass.WeaponInv w)
	{
		// The card background darkens from 25% to 50% black while hovered.
		GUI.color = GUIM.Contains (r) ? cShadeDark : cShade;
		GUI.DrawTexture (r, tBlack);
		GUI.color = Color.white;
		GUI.DrawTexture (new Rect (r.x, r.y, r.width, r.height - GUIM.YRES (24)), w.img);
		GUIM.DrawText (new Rect (r.x, r.y + r.height - GUIM.YRES (24), r.width, GUIM.YRES (24)), w.weaponname, TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
		// Clicking a card sends the class and weapon id to the server and opens the customize
		// screen for that weapon.
		if (GUIM.HideButton (r)) {
			MasterClient.cs.send_lobbyplayer (w.classid, 0, 0, w.id);
			selectweapon = w;
			selectstate = 1;
		}
	}

	private void DrawPreview()
	{
		if (selectweapon == null)
			return;
		Rect r = new Rect (Screen.width / 2f - GUIM.YRES (128), GUIM.YRES (320), GUIM.YRES (256), GUIM.YRES (120));
		GUI.DrawTexture (r, selectweapon.img);
		GUIM.DrawText (new Rect (r.x, r.y + r.height + GUIM.YRES (8), r.width, GUIM.YRES (24)), selectweapon.weaponname, TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
	}

	public void DrawSkill(int i, Rect r, Texture2D tex, string label)
	{
	}

	public void DrawSkin(int i, Rect r, Texture2D icon, string label)
	{
		// The icon is a square as tall as the row, and the label starts 8 units to its right.
		GUI.DrawTexture (new Rect (r.x, r.y, r.height, r.height), icon);
		GUIM.DrawText (new Rect (r.x + r.height + GUIM.YRES (8), r.y, r.width - r.height - GUIM.YRES (8), r.height), label, TextAnchor.MiddleLeft, BaseColor.White, 0, 14, false);
	}

	void DrawChat()
	{
		GUI.color = cShade;
		GUI.DrawTexture (rChat, tBlack);
		GUI.color = Color.white;

		// Relies on cm never exceeding the four rChatLine rows, which AddChat keeps.
		for (int i = 0; i < cm.Count; i++) {
			GUIM.DrawText (rChatLine [i], cm [i].fmsg, TextAnchor.MiddleLeft, BaseColor.White, 0, 16, false);
		}
	}

	void DrawChatEdit()
	{
		// While collapsed, the whole edit bar is one button that opens the editor, and nothing
		// else is handled this frame.
		if (showchatedit == false) {
			GUI.color = cShadeDark;
			GUI.DrawTexture (rEdit, tBlack);
			GUI.color = Color.white;
			GUIM.DrawText (rEdit, "НАЖМИТЕ ЧТОБЫ НАПИСАТЬ СООБЩЕНИЕ", TextAnchor.MiddleCenter, BaseColor.LightGray2, 0, 14, false);

			if (GUIM.HideButton (rEdit)) {
				showchatedit = true;
			}

			return;
		}

		if (GUIM.HideButton (rEditButton)) {
			SendMsg ();
			return;
		} else if (Event.current.isKey) {
			switch (Event.current.keyCode) {
			case KeyCode.Return:
			case KeyCode.KeypadEnter:
				SendMsg ();
				Event.current.Use ();
				return;
			default:
				break;
			}
		}

		GUI.color = cShadeDark;
		GUI.DrawTexture (rEdit, tBlack);
		GUI.color = Color.white;
		GUIM.DrawEdit (rEditText, ref sEdit, TextAnchor.MiddleLeft, BaseColor.White, 0, 14, false);
		GUI.DrawTexture (rEditButton, tWhite);
		GUIM.DrawText (rEditButton, "ОТПРАВИТЬ", TextAnchor.MiddleCenter, BaseColor.Black, 0, 14, false);
	}

	public void AddChat(int gid, string msg)
	{
		// A message is added only if gid matches a lobby player, and it is tagged with that
		// player's team and name.
		for (int i = 0; i < pl.Count; i++) {
			if (pl [i].gid == gid) {
				cm.Add (new GameClass.ChatMsg (pl [i].team, pl [i].playername, msg));
				break;
			}
		}
		// Drops the oldest entry once a fifth arrives, so at most four remain.
		if (cm.Count >= 5)
			cm.RemoveAt (0);
	}

	void SendMsg()
	{
		if (sEdit.Length > 0) {
			// Collapses runs of spaces and trims the ends. For example, "  hi   there " becomes
			// "hi there". Angle brackets are then removed. A message that ends up empty is still
			// sent.
			sEdit = string.Join (" ", sEdit.Split (new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries));
			sEdit = sEdit.Replace ("<", string.Empty);
			sEdit = sEdit.Replace (">", string.Empty);

			MasterClient.cs.send_chat (sEdit);
		}
		// The field is cleared whether or not anything was sent.
		sEdit = string.Empty;
	}
}
