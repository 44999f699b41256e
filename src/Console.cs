/*
 * The in-game console on the GUI object. Log keeps the last lines and passes each one to Debug.Log;
 * while show is set, OnGUI draws them at the top left over a dark panel. Command runs a typed
 * command: "dropmenu" returns to the menu, anything else goes to the game server.
 */
using UnityEngine;
using System.Collections.Generic;

public class Console : MonoBehaviour
{
	public static Console cs = null;
	public static bool show = false;

	static List<string> lines = new List<string>();
	const int maxlines = 20;

	Texture2D tBlack;

	void Awake()
	{
		cs = this;
	}

	void LoadEnd()
	{
		tBlack = TEX.GetTextureByName("black");
	}

	public static void Log(string msg)
	{
		Debug.Log(msg);
		lock(lines)
		{
			lines.Add(msg);
			if(lines.Count > maxlines) lines.RemoveAt(0);
		}
	}

	public void ToggleActive()
	{
		show = !show;
	}

	public void Command(string cmd)
	{
		Log("> " + cmd);
		if(cmd == "dropmenu")
		{
			Controll.cs.DropMenu();
			return;
		}
		Client.cs.send_command(cmd);
	}

	void OnGUI()
	{
		if(!show) return;

		string[] shown;
		lock(lines) shown = lines.ToArray();

		float h = GUIM.YRES(16);
		Rect r = new Rect(0, 0, Screen.width / 2f - GUIM.YRES(48), h * maxlines + GUIM.YRES(8));
		GUI.color = new Color(1, 1, 1, 0.6f);
		GUI.DrawTexture(r, tBlack);
		GUI.color = Color.white;
		for(int i = 0; i < shown.Length; i++)
			GUIM.DrawText(new Rect(GUIM.YRES(8), GUIM.YRES(4) + h * i, r.width - GUIM.YRES(16), h), shown[i], TextAnchor.MiddleLeft, BaseColor.White, 0, 12, false);
	}
}
