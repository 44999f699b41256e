/*
 * Draws a name-change panel while the static show flag is set: a title bar, the current player
 * name with an edit button, result messages, and a close button back to the main menu. In edit
 * mode each GUI event's typed character is filtered before the text field edits
 * Controll.playername in place, so the shared name changes live as the player types. Save sends
 * that name through the master client, and errorname chooses which result message appears under
 * the field. LoadEnd and OnResize fill the textures and rectangles that OnGUI draws with.
 */
using UnityEngine;

public class GUIName : MonoBehaviour
{
	private static bool show;

	private Texture2D tGray;

	private Texture2D tBack;

	private Texture2D tBlack;

	private Texture2D tOrange;

	private Texture2D tBlue;

	private Texture2D tClose;

	private Rect rBody;

	private Rect rLine;

	private Rect rClose;

	private Rect rEdit;

	private Rect rNameError;

	private Rect rButton;

	private Rect rApply;

	private Rect rCancel;

	/// <summary>
	/// -1 shows no message, 0 shows the confirmation in green, and 1, 2 and 3 show the length,
	/// invalid-name and name-taken messages in orange; any other value also shows nothing.
	/// </summary>
	public static int errorname = -1;

	/// <summary>
	/// Only the edit and cancel/apply buttons change this, so closing the panel mid-edit leaves
	/// edit mode on when it is reopened.
	/// </summary>
	private static bool inEdit;

	private string sChangeName;

	private string sEdit;

	private string sSave;

	private string sCancel;

	private string sIncorrectLen;

	private string sIncorrectName;

	private string sNameBusy;

	private string sNameConfirmed;

	public static void SetActive(bool v)
	{
		GUIName.show = v;
		if (v)
		{
			GUIName.Load();
		}
		// Resetting here clears an earlier result message both when the panel opens and when it
		// closes.
		GUIName.errorname = -1;
	}

	public static void Load()
	{
	}

	public static void Save()
	{
		MasterClient.cs.send_name(Controll.playername);
	}

	private void OnResize()
	{
		this.rBody = new Rect(0f, GUIM.YRES(154f), Screen.width, GUIM.YRES(480f));
		this.rLine = new Rect(this.rBody.x + GUIM.YRES(13f), this.rBody.y + GUIM.YRES(13f), Screen.width - GUIM.YRES(79f), GUIM.YRES(41f));
		this.rClose = new Rect(Screen.width - GUIM.YRES(54f), this.rLine.y, GUIM.YRES(41f), GUIM.YRES(41f));
		this.rEdit = new Rect(Screen.width / 2f - GUIM.YRES(120f), GUIM.YRES(280f), GUIM.YRES(240f), GUIM.YRES(40f));
		this.rButton = new Rect(Screen.width / 2f - GUIM.YRES(90f), GUIM.YRES(400f), GUIM.YRES(180f), GUIM.YRES(40f));
		this.rNameError = new Rect(Screen.width / 2f - GUIM.YRES(200f), GUIM.YRES(340f), GUIM.YRES(400f), GUIM.YRES(40f));
		// Apply's right edge sits at centre + 300 reference units (x = centre + 180, width 120);
		// Cancel starts at centre + 46 and ends at centre + 166, leaving a 14-unit gap before
		// Apply.
		this.rApply = new Rect(Screen.width / 2f + GUIM.YRES(300f) - GUIM.YRES(120f), this.rBody.y + this.rBody.height - GUIM.YRES(54f), GUIM.YRES(120f), GUIM.YRES(40f));
		this.rCancel = new Rect(Screen.width / 2f + GUIM.YRES(300f) - GUIM.YRES(254f), this.rBody.y + this.rBody.height - GUIM.YRES(54f), GUIM.YRES(120f), GUIM.YRES(40f));
	}

	private void Start()
	{
		this.LoadLang();
	}

	private void LoadLang()
	{
		this.sChangeName = Lang.GetString("_CHANGE_NAME");
		this.sEdit = Lang.GetString("_EDIT");
		this.sSave = Lang.GetString("_SAVE");
		this.sCancel = Lang.GetString("_CANCEL");
		this.sIncorrectLen = Lang.GetString("_INCORRECT_LEN");
		this.sIncorrectName = Lang.GetString("_INCORRECT_NAME");
		this.sNameBusy = Lang.GetString("_NAME_ALREADY_TAKEN");
		this.sNameConfirmed = Lang.GetString("_NAME_CONFIRMED");
	}

	private void LoadEnd()
	{
		this.tGray = TEX.GetTextureByName("scorelabel");
		this.tBlack = TEX.GetTextureByName("scoreback");
		this.tBack = (Resources.Load("GUI/menu/background") as Texture2D);
		this.tOrange = TEX.GetTextureByName("orange");
		this.tBlue = TEX.GetTextureByName("blue");
		this.tClose = (Resources.Load("GUI/close") as Texture2D);
	}

	private void OnGUI()
	{
		if (!GUIName.show)
		{
			return;
		}
		// The shared top menu is drawn first so the panel's textures are painted over it.
		GUITop.cs.DrawMenu();
		GUI.DrawTexture(this.rBody, this.tBlack);
		GUI.DrawTexture(this.rLine, this.tGray);
		GUIM.DrawText(this.rLine, this.sChangeName, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		this.DrawName();
		this.DrawClose();
	}

	private void DrawName()
	{
		if (!GUIName.inEdit)
		{
			GUI.DrawTexture(this.rEdit, this.tGray);
			GUIM.DrawText(this.rEdit, Controll.playername, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			GUI.DrawTexture(this.rButton, this.tBlue);
			GUIM.DrawText(this.rButton, this.sEdit, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			if (GUIM.HideButton(this.rButton))
			{
				GUIName.inEdit = true;
			}
		}
		else
		{
			// Zeroing the event's character before DrawEdit runs at the end of this branch makes a
			// disallowed key reach the field as no character; allowed are the Cyrillic ranges
			// U+0410–U+042F and U+0430–U+044F, Latin letters, digits, space, underscore and dot.
			char character = Event.current.character;
			if ((character < '\u0430' || character > '\u044F') && (character < '\u0410' || character > '\u042F') && (character < 'a' || character > 'z') && (character < 'A' || character > 'Z') && (character < '0' || character > '9') && character != ' ' && character != '_' && character != '.')
			{
				Event.current.character = '\0';
			}
			// Once the name holds 16 characters every typed character is dropped, capping input
			// length at 16.
			if (Controll.playername.Length >= 16)
			{
				Event.current.character = '\0';
			}
			GUI.DrawTexture(this.rApply, this.tBlue);
			GUI.DrawTexture(this.rCancel, this.tOrange);
			GUIM.DrawText(this.rApply, this.sSave, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			GUIM.DrawText(this.rCancel, this.sCancel, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			if (GUIM.HideButton(this.rCancel))
			{
				// Cancel leaves edit mode without sending anything; the typed name stays in
				// Controll.playername.
				GUIName.Load();
				GUIName.inEdit = false;
			}
			if (GUIM.HideButton(this.rApply))
			{
				GUIName.Save();
				GUIName.inEdit = false;
			}
			// Drawn last so the character filtering above has already been applied for this event.
			GUIM.DrawEdit(this.rEdit, ref Controll.playername, TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
		}
		if (GUIName.errorname == 1)
		{
			GUIM.DrawText(this.rNameError, this.sIncorrectLen, TextAnchor.MiddleCenter, BaseColor.Orange, 0, 16f, true);
			return;
		}
		if (GUIName.errorname == 2)
		{
			GUIM.DrawText(this.rNameError, this.sIncorrectName, TextAnchor.MiddleCenter, BaseColor.Orange, 0, 16f, true);
			return;
		}
		if (GUIName.errorname == 3)
		{
			GUIM.DrawText(this.rNameError, this.sNameBusy, TextAnchor.MiddleCenter, BaseColor.Orange, 0, 16f, true);
			return;
		}
		if (GUIName.errorname == 0)
		{
			GUIM.DrawText(this.rNameError, this.sNameConfirmed, TextAnchor.MiddleCenter, BaseColor.Green, 0, 16f, true);
		}
	}

	private void DrawClose()
	{
		GUI.DrawTexture(this.rClose, this.tOrange);
		GUI.DrawTexture(this.rClose, this.tClose);
		// Hides every menu panel, then reopens the main menu.
		if (GUIM.HideButton(this.rClose))
		{
			GUIMain.cs.HideAll();
			GUIMain.SetActive(true);
		}
	}
}
