/*
 * Shows the play panel with match-queue buttons and, once a queue is joined, a search screen. In
 * state 0 it draws buttons labelled 5x5, 3x3 and 1x1; a click calls send_play(1, index) and moves
 * to state 1, whose cancel button sends send_play(0, 0) and returns to state 0. UpdateQueue fills
 * the search texts from a queue index and player count, and the static sQueue strings caption each
 * button. Awake stores the instance in the static cs.
 */
using System;
using UnityEngine;

public class GUIPlay : MonoBehaviour
{
	private void Awake()
	{
		GUIPlay.cs = this;
	}

	public static void SetActive(bool v)
	{
		GUIPlay.show = v;
	}

	private void LoadEnd()
	{
		this.tGray = TEX.GetTextureByName("scorelabel");
		this.tBlack = TEX.GetTextureByName("black");
		this.tOrange = TEX.GetTextureByName("orange");
		this.tBlue = TEX.GetTextureByName("blue");
		this.tClose = (Resources.Load("GUI/close") as Texture2D);
	}

	private void OnResize()
	{
		Debug.Log("GUIPlay.OnResize");
		this.rBody = new Rect(0f, GUIM.YRES(154f), Screen.width, GUIM.YRES(480f));
		this.rLine = new Rect(this.rBody.x + GUIM.YRES(13f), this.rBody.y + GUIM.YRES(13f), Screen.width - GUIM.YRES(79f), GUIM.YRES(41f));
		this.rClose = new Rect(Screen.width - GUIM.YRES(54f), this.rLine.y, GUIM.YRES(41f), GUIM.YRES(41f));
		// Scaled sizes are truncated to ints; the first button starts at centre − (140 + 10) · 1.5
		// = centre − 225 reference units and each next one 150 further right.
		int y = (int)GUIM.YRES(300f);
		int width = (int)GUIM.YRES(140f);
		int height = (int)GUIM.YRES(200f);
		int gap = (int)GUIM.YRES(10f);
		this.rButton[0] = new Rect(Screen.width / 2f - (width + gap) * 1.5f, y, width, height);
		this.rButton[1] = new Rect(this.rButton[0].x + this.rButton[0].width + gap, y, width, height);
		this.rButton[2] = new Rect(this.rButton[1].x + this.rButton[1].width + gap, y, width, height);
		this.rButton[3] = new Rect(this.rButton[2].x + this.rButton[2].width + gap, y, width, height);
	}

	private void OnGUI()
	{
		if (!GUIPlay.show)
		{
			return;
		}
		GUITop.cs.DrawMenu();
		if (GUIPlay.state == 0)
		{
			this.DrawButton(0, this.sLabel[0]);
			this.DrawButton(1, this.sLabel[1]);
			this.DrawButton(2, this.sLabel[2]);
			return;
		}
		if (GUIPlay.state == 1)
		{
			GUIM.DrawText(new Rect(0f, GUIM.YRES(320f), Screen.width, GUIM.YRES(32f)), this.sGame, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 20f, true);
			GUIM.DrawText(new Rect(0f, GUIM.YRES(360f), Screen.width, GUIM.YRES(32f)), this.sFind, TextAnchor.MiddleCenter, BaseColor.White, 0, 20f, true);
			Rect rCancel = new Rect(Screen.width / 2f - GUIM.YRES(100f), GUIM.YRES(460f), GUIM.YRES(200f), GUIM.YRES(40f));
			GUI.DrawTexture(rCancel, this.tBlack);
			GUIM.DrawText(rCancel, "ОТМЕНИТЬ ПОИСК", TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
			if (GUIM.HideButton(rCancel))
			{
				GUIPlay.state = 0;
				MasterClient.cs.send_play(0, 0);
			}
		}
	}

	private void DrawButton(int id, string label)
	{
		GUI.DrawTexture(this.rButton[id], this.tGray);
		GUIM.DrawText(this.rButton[id], label, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f, false);
		if (GUIM.HideButton(this.rButton[id]))
		{
			if (id == 0)
			{
				MasterClient.cs.send_play(1, 0);
				GUIPlay.state = 1;
			}
			else if (id == 1)
			{
				MasterClient.cs.send_play(1, 1);
				GUIPlay.state = 1;
			}
			else if (id == 2)
			{
				MasterClient.cs.send_play(1, 2);
				GUIPlay.state = 1;
			}
			else if (id == 3)
			{
				Console.cs.Command("polgion");
			}
		}
		// The queue caption is drawn small and gray along the bottom edge, over the label.
		GUIM.DrawText(this.rButton[id], GUIPlay.sQueue[id], TextAnchor.LowerCenter, BaseColor.Gray, 0, 12f, false);
	}

	/// <summary>
	/// qid indexes both sLabel and maxpl, so it must be 0–2; qid 1 with count 4 gives the label 3x3
	/// and "4/6".
	/// </summary>
	public void UpdateQueue(int qid, int count)
	{
		this.sGame = "ИГРА " + this.sLabel[qid];
		this.sFind = "ПОИСК ИГРОКОВ " + count + "/" + this.maxpl[qid];
	}

	public static bool show = false;

	public static GUIPlay cs = null;

	private Texture2D tGray;

	private Texture2D tBack;

	private Texture2D tBlack;

	private Texture2D tOrange;

	private Texture2D tBlue;

	private Texture2D tClose;

	private Rect rBody;

	private Rect rLine;

	private Rect rClose;

	private Rect[] rButton = new Rect[4];

	public static string[] sQueue = new string[]
	{
		"В ОЧЕРЕДИ N/A",
		"В ОЧЕРЕДИ N/A",
		"В ОЧЕРЕДИ N/A",
		string.Empty
	};

	/// <summary>
	/// 0 shows the queue buttons, 1 the search screen; static so other code can read or reset it.
	/// </summary>
	public static int state = 0;

	/// <summary>
	/// Player totals per mode, aligned by index with sLabel.
	/// </summary>
	private int[] maxpl = new int[]
	{
		10,
		6,
		2
	};

	private string[] sLabel = new string[]
	{
		"5x5",
		"3x3",
		"1x1"
	};

	private string sGame = string.Empty;

	private string sFind = "ПОИСК ИГРОКОВ";
}
