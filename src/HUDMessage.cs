/*
 * The match's messages, drawn by HUD.OnGUI through _OnGUI: the kill feed (top right: attacker,
 * weapon icon, victim), the chat (bottom left) with its edit line, and the caption of a used skill.
 * HUD.Update opens the edit line when Return is released; typed characters go into it (drawn by
 * GUIM.DrawEdit), and the next release of Return sends the line (if it is not empty) and closes it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds three kinds of state between frames: the capped kill and chat lists, the skill caption
/// with its end time, and the edit line with its text and the frame time it opened. The Add methods
/// only record. _OnGUI runs on every GUI event, hides entries whose time has passed by comparing
/// with Time.time, draws what is left, and takes the keys of the open line. SetChatEdit both opens
/// and closes the line, and _OnGUI closes it itself after a send.
/// </summary>
public static class HUDMessage
{
	private const int MAX_DEATH = 5;
	private const int MAX_CHAT = 6;
	private const float DEATH_TIME = 6f;
	private const float CHAT_TIME = 10f;
	private const int MAX_TEXT = 64;

	private static List<GameClass.DeathData> deathlist = new List<GameClass.DeathData>();
	private static List<GameClass.ChatMsg> chatlist = new List<GameClass.ChatMsg>();
	/// <summary>
	/// Runs parallel to chatlist: entry i is the moment message i stops showing. Both lists are
	/// added to and trimmed together, so their indices stay aligned.
	/// </summary>
	private static List<float> chattime = new List<float>();

	private static string[] sSkill = new string[] { "БОЕЗАПАС ПОПОЛНЕН", "ПРОТИВНИКИ ОБНАРУЖЕНЫ", "РЕГЕНЕРАЦИЯ ЗДОРОВЬЯ" };
	private static string skillmsg = string.Empty;
	private static float skilltime = 0;

	private static bool chatedit = false;
	private static float chatopen = 0;
	private static string chattext = string.Empty;

	public static void AddDeath(int attacker, int victim, int wid)
	{
		GameClass.Player a = PLC.cs.GetPlayer(attacker);
		GameClass.Player v = PLC.cs.GetPlayer(victim);
		deathlist.Add(new GameClass.DeathData(a == null ? string.Empty : a.playername, v == null ? string.Empty : v.playername, wid));
		// Keeps only the newest MAX_DEATH kills: a sixth kill drops the one at index 0.
		if (deathlist.Count > MAX_DEATH) deathlist.RemoveAt(0);
	}

	public static void AddChat(int uid, string text, int type)
	{
		GameClass.Player p = PLC.cs.GetPlayer(uid);
		// A message from an index with no player is dropped, so it never appears in chat.
		if (p == null) return;
		chatlist.Add(new GameClass.ChatMsg(p.team, p.playername, text));
		chattime.Add(Time.time + CHAT_TIME);
		if (chatlist.Count > MAX_CHAT)
		{
			chatlist.RemoveAt(0);
			chattime.RemoveAt(0);
		}
	}

	public static void AddSkill(int n, int time)
	{
		// An index outside sSkill leaves the current caption and its end time unchanged.
		if (n < 0 || n >= sSkill.Length) return;
		skillmsg = sSkill[n];
		// A time of zero or less falls back to 4 seconds, so AddSkill(1, 0) at Time.time 30 shows
		// the caption until 34.
		skilltime = Time.time + (time > 0 ? time : 4);
	}

	public static void SetChatEdit(bool val, int type)
	{
		// Opening is refused while the line is already open or the HUD is hidden. Closing always
		// goes through and clears the text.
		if (val && (chatedit || !HUD.show)) return;
		chatedit = val;
		chatopen = Time.time;
		chattext = string.Empty;
	}

	public static bool isChatEdit()
	{
		return chatedit;
	}

	public static void _OnGUI()
	{
		float time = Time.time;
		float h = GUIM.YRES(24);

		// kill feed
		float y = GUIM.YRES(80);
		for (int i = 0; i < deathlist.Count; i++)
		{
			GameClass.DeathData d = deathlist[i];
			if (time > d.time + DEATH_TIME) continue;
			// The row is laid out from right to left: the victim's name ends 16 scaled units from
			// the right edge, then an 8-unit gap and an icon two rows wide, then the attacker's
			// name.
			float x = Screen.width - GUIM.YRES(16);
			float w = GUIM.CalcSize(d.vname, 0, 14).x;
			GUIM.DrawText(new Rect(x - w, y, w, h), d.vname, TextAnchor.MiddleRight, BaseColor.White, 0, 14, true);
			x -= w + GUIM.YRES(8) + h * 2;
			// A negative or unknown weapon index, or an empty weapon entry, leaves the icon's
			// space blank.
			if (d.wid >= 0 && d.wid < GUIInv.weapon.Length && GUIInv.weapon[d.wid] != null)
			{
				GUI.DrawTexture(new Rect(x, y, h * 2, h), GUIInv.weapon[d.wid].imgwhite);
			}
			w = GUIM.CalcSize(d.aname, 0, 14).x;
			x -= GUIM.YRES(8) + w;
			GUIM.DrawText(new Rect(x, y, w, h), d.aname, TextAnchor.MiddleLeft, BaseColor.White, 0, 14, true);
			y += h;
		}

		// chat
		y = Screen.height - GUIM.YRES(240);
		// Drawn from newest to oldest, moving upward from 240 scaled units above the bottom. While
		// the line is open, expired messages are shown as well.
		for (int i = chatlist.Count - 1; i >= 0; i--)
		{
			if (time > chattime[i] && !chatedit) continue;
			GUIM.DrawText(new Rect(GUIM.YRES(20), y - h, GUIM.YRES(500), h), chatlist[i].fmsg, TextAnchor.MiddleLeft, BaseColor.White, 0, 14, true);
			y -= h;
		}

		if (chatedit)
		{
			Rect r = new Rect(GUIM.YRES(20), Screen.height - GUIM.YRES(232), GUIM.YRES(500), GUIM.YRES(28));
			GUI.color = new Color(1, 1, 1, 0.5f);
			GUI.DrawTexture(r, TEX.GetTextureByName("black"));
			GUI.color = Color.white;
			GUIM.DrawText(new Rect(r.x + GUIM.YRES(4), r.y, GUIM.YRES(60), r.height), "ЧАТ:", TextAnchor.MiddleLeft, BaseColor.Yellow, 0, 14, false);
			Rect rEdit = new Rect(r.x + GUIM.YRES(64), r.y, r.width - GUIM.YRES(68), r.height);

			// the line takes the keys while it is open, also before the field is clicked
			Event e = Event.current;
			// Only printable characters (code ' ' or above) are added, up to MAX_TEXT. Use turns
			// the event into EventType.Used, so DrawEdit and the checks below do not act on the
			// same key again.
			if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Backspace && chattext.Length > 0)
			{
				chattext = chattext.Substring(0, chattext.Length - 1);
				e.Use();
			}
			else if (e.type == EventType.KeyDown && e.character >= ' ' && chattext.Length < MAX_TEXT)
			{
				chattext += e.character;
				e.Use();
			}
			GUIM.DrawEdit(rEdit, ref chattext, TextAnchor.MiddleLeft, BaseColor.White, 0, 14, false);

			// Time.time does not change within a frame. Comparing it with chatopen therefore stops
			// the Return release that opened the line in this frame from closing it at once.
			if (e.type == EventType.KeyUp && e.keyCode == KeyCode.Return && time != chatopen)
			{
				// A line of only spaces is not sent, but the edit line still closes.
				if (chattext.Trim().Length > 0) Client.cs.send_chat(chattext);
				SetChatEdit(false, 0);
				e.Use();
			}
		}

		// skill caption
		if (time < skilltime)
		{
			GUIM.DrawText(new Rect(0, GUIM.YRES(470), Screen.width, GUIM.YRES(32)), skillmsg, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 20, true);
		}
	}
}
