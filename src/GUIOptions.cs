/*
 * Shows the game-settings panel: sliders for mouse sensitivity, zoomed sensitivity and volume,
 * three quality buttons, and a button that swaps the panel to a list of purchases to complete. The
 * settings live in static fields that the controls edit in place each frame; any edit sets
 * changed, which reveals Save and Cancel. Save writes them to PlayerPrefs and Load reads them back
 * and applies the quality's anti-aliasing and vSync, so Cancel restores from what PlayerPrefs last
 * held. SetActive opens the panel by loading settings, clearing the changed, hint and restore
 * flags and unlocking the cursor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIOptions : MonoBehaviour
{
	public static bool show = false;

	private static bool ingame = false;

	private Texture2D tGray;

	private Texture2D tBack;

	private Texture2D tBlack;

	private Texture2D tOrange;

	private Texture2D tBlue;

	private Texture2D tClose;

	private Rect rBody;

	private Rect rLine;

	private Rect rClose;

	/// <summary>
	/// One entry per layout row; row 2 (quality) uses only its label rect, its buttons live in
	/// rButtons.
	/// </summary>
	private Rect[] rRow = new Rect[4];

	private Rect[] rSlider = new Rect[4];

	private Rect[] rValue = new Rect[4];

	/// <summary>
	/// Initial labels are replaced with localized strings by LoadLang at Start; indices must match
	/// the row ids passed to DrawSlider and DrawButtons.
	/// </summary>
	private string[] sLabel = new string[]
	{
		"СКОРОСТЬ МЫШИ",
		"СКОРОСТЬ МЫШИ\n<size=20><color=#555555>(в прицеливание)</color></size>",
		"КАЧЕСТВО ГРАФИКИ",
		"ГРОМКОСТЬ ЗВУКА",
		"УДЕРЖАНИЕ ПРИЦЕЛА"
	};

	private string sGameSettings;

	private string sSave;

	private string sCancel;

	private string sSaved;

	private string sLow;

	private string sMedium;

	private string sHigh;

	private Rect rApply;

	private Rect rCancel;

	private Rect rLabel;

	private Rect[] rButtons = new Rect[3];

	/// <summary>
	/// Volume runs from 0 to 1, matching the slider maximum of 1 used for row 3.
	/// </summary>
	public static float volume = 0.5f;

	public static string sSens = string.Empty;

	public static string sZoomSens = string.Empty;

	public static string sVolume = string.Empty;

	public static int quality = 0;

	/// <summary>
	/// changed shows Save/Cancel, showhint shows the "saved" line after a save, and restoremode
	/// replaces the options with the purchase list.
	/// </summary>
	private static bool changed = false;

	private static bool showhint = false;

	private static bool restoremode = false;

	/// <summary>
	/// Pending purchases shown in restore mode; each entry supplies the title drawn on its button
	/// and the json sent with it.
	/// </summary>
	public static List<GameClass.BuyItem> items = new List<GameClass.BuyItem>();

	public static void SetActive(bool v)
	{
		GUIOptions.show = v;
		if (v)
		{
			GUIOptions.Load();
		}
		GUIOptions.changed = false;
		GUIOptions.showhint = false;
		GUIOptions.restoremode = false;
		if (v)
		{
			// The cursor is unlocked only when opening; closing leaves it as is.
			Controll.lockcursor = false;
		}
	}

	private void Start()
	{
		this.LoadLang();
	}

	private void LoadLang()
	{
		this.sLabel[0] = Lang.GetString("_MOUSE_SENSITIVITY");
		this.sLabel[1] = Lang.GetString("_MOUSE_SENSITIVITY(IN ZOOM)");
		this.sLabel[2] = Lang.GetString("_GRAPHICS_QUALITY");
		this.sLabel[3] = Lang.GetString("_VOLUME");
		this.sLabel[4] = Lang.GetString("_WEAPON_ZOOM");
		this.sGameSettings = Lang.GetString("_GAME_SETTINGS");
		this.sSave = Lang.GetString("_SAVE");
		this.sCancel = Lang.GetString("_CANCEL");
		this.sSaved = Lang.GetString("_SAVED");
		this.sLow = Lang.GetString("_LOW");
		this.sMedium = Lang.GetString("_MEDIUM");
		this.sHigh = Lang.GetString("_HIGH");
	}

	public static void Load()
	{
		// Missing keys fall back to 5, 5, 0.5 and quality 0.
		Controll.sens = PlayerPrefs.GetFloat("sens", 5f);
		Controll.zoomsens = PlayerPrefs.GetFloat("zoomsens", 5f);
		GUIOptions.volume = PlayerPrefs.GetFloat("volume", 0.5f);
		GUIOptions.quality = PlayerPrefs.GetInt("quality");
		GUIOptions.sSens = Controll.sens.ToString("0.0");
		GUIOptions.sZoomSens = Controll.zoomsens.ToString("0.0");
		// Volume uses the default format, so 0.5 shows as "0.5" and 1 as "1" until a slider move
		// reformats it with one decimal.
		GUIOptions.sVolume = GUIOptions.volume.ToString();
		// Quality 0 and 1 set the same values; 2 enables 2x anti-aliasing and vSync on every
		// frame, and values outside 0–2 leave both settings untouched.
		if (GUIOptions.quality == 0)
		{
			QualitySettings.antiAliasing = 0;
			QualitySettings.vSyncCount = 0;
			return;
		}
		if (GUIOptions.quality == 1)
		{
			QualitySettings.antiAliasing = 0;
			QualitySettings.vSyncCount = 0;
			return;
		}
		if (GUIOptions.quality == 2)
		{
			QualitySettings.antiAliasing = 2;
			QualitySettings.vSyncCount = 1;
		}
	}

	private static void Save()
	{
		PlayerPrefs.SetFloat("sens", Controll.sens);
		PlayerPrefs.SetFloat("zoomsens", Controll.zoomsens);
		PlayerPrefs.SetFloat("volume", GUIOptions.volume);
		PlayerPrefs.SetInt("quality", GUIOptions.quality);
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

	private void OnResize()
	{
		this.rBody = new Rect(0f, GUIM.YRES(154f), Screen.width, GUIM.YRES(480f));
		this.rLine = new Rect(this.rBody.x + GUIM.YRES(13f), this.rBody.y + GUIM.YRES(13f), Screen.width - GUIM.YRES(79f), GUIM.YRES(41f));
		this.rClose = new Rect(Screen.width - GUIM.YRES(54f), this.rLine.y, GUIM.YRES(41f), GUIM.YRES(41f));
		// Row i sits at body top + 96 + 70·i reference units, e.g. row 3 at +306; the slider spans
		// centre − 16 to centre + 300, ending where the 600-wide label row ends.
		for (int i = 0; i < 4; i++)
		{
			this.rRow[i] = new Rect(Screen.width / 2f - GUIM.YRES(300f), this.rBody.y + GUIM.YRES(96f) + GUIM.YRES(70f) * i, GUIM.YRES(600f), GUIM.YRES(32f));
			this.rValue[i] = new Rect(Screen.width / 2f - GUIM.YRES(60f), this.rBody.y + GUIM.YRES(96f) + GUIM.YRES(70f) * i, GUIM.YRES(40f), GUIM.YRES(32f));
			this.rSlider[i] = new Rect(Screen.width / 2f - GUIM.YRES(16f), this.rBody.y + GUIM.YRES(96f) + GUIM.YRES(70f) * i + GUIM.YRES(2f), GUIM.YRES(316f), GUIM.YRES(28f));
		}
		// The quality buttons take row 2 from the value box's x, each 116 wide on a 122 step, so
		// the third ends at centre − 60 + 244 + 116 = centre + 300.
		this.rButtons[0] = new Rect(Screen.width / 2f - GUIM.YRES(60f), this.rBody.y + GUIM.YRES(96f) + GUIM.YRES(70f) * 2f, GUIM.YRES(116f), GUIM.YRES(32f));
		this.rButtons[1] = new Rect(Screen.width / 2f - GUIM.YRES(60f) + GUIM.YRES(122f), this.rBody.y + GUIM.YRES(96f) + GUIM.YRES(70f) * 2f, GUIM.YRES(116f), GUIM.YRES(32f));
		this.rButtons[2] = new Rect(Screen.width / 2f - GUIM.YRES(60f) + GUIM.YRES(122f) * 2f, this.rBody.y + GUIM.YRES(96f) + GUIM.YRES(70f) * 2f, GUIM.YRES(116f), GUIM.YRES(32f));
		this.rApply = new Rect(Screen.width / 2f + GUIM.YRES(300f) - GUIM.YRES(120f), this.rBody.y + this.rBody.height - GUIM.YRES(54f), GUIM.YRES(120f), GUIM.YRES(40f));
		this.rCancel = new Rect(Screen.width / 2f + GUIM.YRES(300f) - GUIM.YRES(254f), this.rBody.y + this.rBody.height - GUIM.YRES(54f), GUIM.YRES(120f), GUIM.YRES(40f));
	}

	private void OnGUI()
	{
		if (!GUIOptions.show)
		{
			return;
		}
		GUITop.cs.DrawMenu();
		GUI.DrawTexture(this.rBody, this.tBlack);
		GUI.DrawTexture(this.rLine, this.tGray);
		GUIM.DrawText(this.rLine, this.sGameSettings, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		GUI.DrawTexture(this.rClose, this.tOrange);
		GUI.DrawTexture(this.rClose, this.tClose);
		if (GUIM.HideButton(this.rClose))
		{
			Debug.Log("HUD.show = " + HUD.show);
			// Outside a match the close button returns to the main menu; with the HUD showing it
			// only closes the escape menu.
			if (!HUD.show)
			{
				GUIMain.cs.HideAll();
				GUIMain.SetActive(true);
			}
			else
			{
				HUD.SetEscapeMenu(false);
			}
		}
		// restoremode is set by the restore button and cleared only by SetActive, so the purchase
		// list stays until the panel is reopened.
		if (GUIOptions.restoremode)
		{
			this.DrawRestore();
			return;
		}
		this.DrawOptions();
	}

	private void DrawRestore()
	{
		float x = Screen.width / 2f - GUIM.YRES(200f);
		float y = GUIM.YRES(260f);
		// Buttons stack 88 reference units apart starting at 260; a tap sends the item's title and
		// json to the master client without removing it from the list.
		for (int i = 0; i < GUIOptions.items.Count; i++)
		{
			Rect rItem = new Rect(x, y, GUIM.YRES(400f), GUIM.YRES(80f));
			GUI.DrawTexture(rItem, this.tGray);
			GUIM.DrawText(rItem, "ЗАВЕРШИТЬ ПОКУПКУ\n" + GUIOptions.items[i].title, TextAnchor.MiddleCenter, BaseColor.Orange, 0, 16f, false);
			y += GUIM.YRES(88f);
			if (GUIM.HideButton(rItem))
			{
				Console.Log("MasterClient.cs.send_purchasegoogle " + GUIOptions.items[i].title);
				MasterClient.cs.send_purchasegoogle(GUIOptions.items[i].title, GUIOptions.items[i].json);
			}
		}
	}

	private void DrawOptions()
	{
		this.DrawSlider(0, ref Controll.sens, ref GUIOptions.sSens, 10f);
		this.DrawSlider(1, ref Controll.zoomsens, ref GUIOptions.sZoomSens, 10f);
		this.DrawButtons(2);
		this.DrawSlider(3, ref GUIOptions.volume, ref GUIOptions.sVolume, 1f);
		if (GUIOptions.changed)
		{
			GUI.DrawTexture(this.rApply, this.tBlue);
			GUI.DrawTexture(this.rCancel, this.tOrange);
			GUIM.DrawText(this.rApply, this.sSave, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			GUIM.DrawText(this.rCancel, this.sCancel, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			if (GUIM.HideButton(this.rCancel))
			{
				GUIOptions.Load();
				GUIOptions.changed = false;
			}
			if (GUIM.HideButton(this.rApply))
			{
				GUIOptions.Save();
				// Reloading right after saving reapplies the quality settings and reformats the
				// display strings from the stored values.
				GUIOptions.Load();
				GUIOptions.changed = false;
				GUIOptions.showhint = true;
			}
		}
		Rect rRestore = new Rect(Screen.width / 2f - GUIM.YRES(150f), GUIM.YRES(520f), GUIM.YRES(300f), GUIM.YRES(32f));
		GUI.DrawTexture(rRestore, this.tGray);
		GUIM.DrawText(rRestore, "ВОССТАНОВИТЬ ПОКУПКИ", TextAnchor.MiddleCenter, BaseColor.Orange, 0, 16f, false);
		if (GUIM.HideButton(rRestore))
		{
			GUIOptions.restoremode = true;
		}
		if (GUIOptions.showhint)
		{
			this.rLabel = new Rect(0f, GUIM.YRES(580f), Screen.width, GUIM.YRES(32f));
			GUIM.DrawText(this.rLabel, this.sSaved, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 16f, false);
		}
	}

	private void DrawSlider(int id, ref float v, ref string sv, float maxv)
	{
		GUIM.DrawText(this.rRow[id], this.sLabel[id], TextAnchor.MiddleLeft, BaseColor.White, 0, 16f, false);
		GUI.DrawTexture(this.rValue[id], this.tGray);
		GUI.DrawTexture(this.rSlider[id], this.tGray);
		GUIM.DrawText(this.rValue[id], sv, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		v = GUIM.DrawSlider(this.rSlider[id], 0f, maxv, v);
		// Rounds to the nearest tenth: a drag to 3.27 gives (int)(3.32 · 10) = 33, so 3.3; since
		// 3.3 differs, the value snaps and the change is flagged. Next frame 3.3 rounds to itself
		// and nothing is flagged.
		int tenths = (int)((v + 0.05f) * 10f);
		float rounded = tenths / 10f;
		if (rounded != v)
		{
			v = rounded;
			sv = rounded.ToString("0.0");
			GUIOptions.changed = true;
			GUIOptions.showhint = false;
			return;
		}
	}

	private void DrawButtons(int id)
	{
		GUIM.DrawText(this.rRow[id], this.sLabel[id], TextAnchor.MiddleLeft, BaseColor.White, 0, 16f, false);
		// The selected quality is drawn in blue; unlike a slider move, picking one sets changed
		// but leaves showhint as is.
		GUI.DrawTexture(this.rButtons[0], (GUIOptions.quality == 0) ? this.tBlue : this.tGray);
		GUI.DrawTexture(this.rButtons[1], (GUIOptions.quality == 1) ? this.tBlue : this.tGray);
		GUI.DrawTexture(this.rButtons[2], (GUIOptions.quality == 2) ? this.tBlue : this.tGray);
		GUIM.DrawText(this.rButtons[0], this.sLow, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		GUIM.DrawText(this.rButtons[1], this.sMedium, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		GUIM.DrawText(this.rButtons[2], this.sHigh, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		if (GUIM.HideButton(this.rButtons[0]))
		{
			GUIOptions.quality = 0;
			GUIOptions.changed = true;
		}
		if (GUIM.HideButton(this.rButtons[1]))
		{
			GUIOptions.quality = 1;
			GUIOptions.changed = true;
		}
		if (GUIM.HideButton(this.rButtons[2]))
		{
			GUIOptions.quality = 2;
			GUIOptions.changed = true;
		}
	}

	private void DrawButtonsSwitch(int id)
	{
		GUIM.DrawText(this.rRow[id], this.sLabel[id], TextAnchor.MiddleLeft, BaseColor.White, 0, 16f, false);
	}
}
