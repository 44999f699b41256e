/*
 * The HUD's touch buttons. OnResize lays out rSkill (0 weapon icon, 1 skill icon, 2 special,
 * 3 reload, 4 zoom, 5 menu, 6 class), LoadEnd loads the icons that HUD draws on them, and Update
 * turns a touch that begins on a button into its action while the HUD is shown. Touch positions
 * have their origin at the bottom left, the GUI's at the top left. showdebug outlines the areas.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllTouch : MonoBehaviour
{
	public static Rect[] rSkill = new Rect[7];
	public static Texture2D tBack;
	public static Texture2D tMenu;
	public static Texture2D tClass;
	public static Texture2D tReload;
	public static Texture2D tZoom;
	public static bool showdebug = false;

	Texture2D tWhite;

	void LoadEnd()
	{
		tWhite = TEX.GetTextureByName("white");
		tBack = tWhite;
		tMenu = Resources.Load("GUI/menu/homeicon") as Texture2D;
		tClass = Resources.Load("GUI/touch/class") as Texture2D;
		tReload = Resources.Load("GUI/touch/reload") as Texture2D;
		tZoom = Resources.Load("GUI/touch/zoom") as Texture2D;
	}

	void OnResize()
	{
		// weapon icon and skill icon: the same areas as HUD's rWeapon and rSkillFull1
		float iSBGap = Screen.height - GUIM.YRES(127);
		float iSAGapW = -Screen.width + Screen.width / 2f + GUIM.YRES(380);
		rSkill[0].Set(iSAGapW + Screen.width - GUIM.YRES(200), iSBGap + GUIM.YRES(7), GUIM.YRES(180), GUIM.YRES(90));
		rSkill[1].Set(Screen.width / 2f - GUIM.YRES(45), Screen.height - GUIM.YRES(133), GUIM.YRES(90), GUIM.YRES(90));
		// special: behind HUD's rSpecial
		rSkill[2].Set(Screen.width - GUIM.YRES(132), Screen.height / 2f - GUIM.YRES(78), GUIM.YRES(120), GUIM.YRES(60));
		float size = GUIM.YRES(64);
		rSkill[3].Set(Screen.width - GUIM.YRES(104), Screen.height / 2f, size, size);
		rSkill[4].Set(Screen.width - GUIM.YRES(104), Screen.height / 2f + GUIM.YRES(76), size, size);
		rSkill[5].Set(GUIM.YRES(8), GUIM.YRES(8), size, size);
		rSkill[6].Set(GUIM.YRES(8), GUIM.YRES(84), size, size);
	}

	void Update()
	{
		if (!HUD.show) return;

		List<Touch> touches = InputHelper.GetTouches();
		for (int i = 0; i < touches.Count; i++)
		{
			if (touches[i].phase != TouchPhase.Began) continue;
			Vector2 p = new Vector2(touches[i].position.x, Screen.height - touches[i].position.y);

			if (!HUD.showmenu && rSkill[5].Contains(p)) HUD.cs.ToggleEscapeMenu();
			else if (!HUD.showmenu && rSkill[6].Contains(p)) HUD.cs.ChangeClass();
			else if (rSkill[3].Contains(p)) Shooter.cs.StartReload();
			else if (rSkill[4].Contains(p) && isSniper()) Shooter.HoldZoom = !Shooter.HoldZoom;
			else if (rSkill[2].Contains(p)) Shooter.cs.UseSpecial();
			else if (rSkill[0].Contains(p)) Shooter.cs.SwapWeapon();
			else if (rSkill[1].Contains(p)) Shooter.UseSkill();
		}
	}

	bool isSniper()
	{
		return Shooter.cw != null && (Shooter.cw.idx == 3 || Shooter.cw.idx == 12 || Shooter.cw.idx == 15);
	}

	void OnGUI()
	{
		if (!showdebug || !HUD.show) return;

		GUI.color = Color.green;
		for (int i = 0; i < rSkill.Length; i++)
		{
			Rect r = rSkill[i];
			GUI.DrawTexture(new Rect(r.x, r.y, r.width, 2), tWhite);
			GUI.DrawTexture(new Rect(r.x, r.yMax - 2, r.width, 2), tWhite);
			GUI.DrawTexture(new Rect(r.x, r.y, 2, r.height), tWhite);
			GUI.DrawTexture(new Rect(r.xMax - 2, r.y, 2, r.height), tWhite);
		}
		GUI.color = Color.white;
	}
}
