/*
 * Draws the ranking screen from OnGUI while the static show flag is set: the top menu, a header
 * and one row per ranked player sorted by experience (place, name, experience, matches,
 * plus/minus, kills), the line with the player's own place and the back button. Showing the
 * screen empties tp and asks the lobby for the first page; MasterClient.recv_rank fills tp,
 * position, progress and sProgress when the answer arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIRank : MonoBehaviour {

    static bool show = false;
    public static GUIRank cs;

    /// <summary>
    /// Ranked players keyed by account.
    /// </summary>
    public static Dictionary<int, GameClass.TopPlayer> tp = new Dictionary<int, GameClass.TopPlayer>();
    public static int position = 0;
    public static float progress = 0;
    public static string sProgress = string.Empty;

    // textures
    Texture2D tSBack;
    Texture2D tSLabel;

    Rect rHead;
    Rect rProgress;

    /// <summary>
    /// Rows that fit between the header and the progress line.
    /// </summary>
    const int maxrows = 12;

    // column widths for a 768-high screen: place, name, exp, matches, plus/minus, kills
    static float[] colw = new float[] { 80, 380, 132, 132, 132, 132 };
    static string[] sHead = new string[] { "МЕСТО", "ИМЯ", "ОПЫТ", "МАТЧИ", "+ / -", "УБИЙСТВА" };

    List<GameClass.TopPlayer> rows = new List<GameClass.TopPlayer>();
    string[] sCell = new string[6];

    void Awake () {
        cs = this;
    }

    public static void SetActive (bool v) {
        show = v;
        if (v) {
            tp.Clear();
            MasterClient.cs.send_rank(0);
        }
    }

    void LoadEnd () {
        tSBack = TEX.GetTextureByName("scoreback");
        tSLabel = TEX.GetTextureByName("scorelabel");
    }

    void OnResize () {
        rHead = new Rect(
        Screen.width / 2f - GUIM.YRES(494), GUIM.YRES(130),
        GUIM.YRES(988), GUIM.YRES(36));
        rProgress = new Rect(rHead.x, rHead.y + GUIM.YRES(40) + GUIM.YRES(32) * maxrows + GUIM.YRES(8),
        rHead.width, GUIM.YRES(32));
    }

    void OnGUI () {
        if (!show) return;

        GUITop.cs.DrawMenu();
        DrawTable();
        GUIM.DrawText(rProgress, sProgress, TextAnchor.MiddleCenter,
        BaseColor.White, 0, 20, false);
        GUIServer.cs.DrawBack();
    }

    void DrawTable () {
        GUI.DrawTexture(rHead, tSLabel);
        DrawRow(rHead, sHead, BaseColor.Gray);

        // Highest experience first; equal experience keeps the account order.
        rows.Clear();
        rows.AddRange(tp.Values);
        rows.Sort((a, b) => a.xp != b.xp ? b.xp.CompareTo(a.xp) : a.acc.CompareTo(b.acc));

        Rect r = new Rect(rHead.x, rHead.y + GUIM.YRES(40), rHead.width, GUIM.YRES(30));
        for (int i = 0; i < rows.Count && i < maxrows; i++) {
            GUI.DrawTexture(r, tSBack);

            sCell[0] = (i + 1).ToString();
            sCell[1] = rows[i].name;
            sCell[2] = rows[i].sXp;
            sCell[3] = rows[i].sMatchcount;
            sCell[4] = rows[i].sPlusMinus;
            sCell[5] = rows[i].sKill;
            DrawRow(r, sCell, BaseColor.White);

            r.y += GUIM.YRES(32);
        }
    }

    void DrawRow (Rect r, string[] cell, BaseColor c) {
        Rect rc = new Rect(r.x, r.y, 0, r.height);
        for (int i = 0; i < 6; i++) {
            rc.width = GUIM.YRES(colw[i]);
            // the name is left-aligned, every number is centred in its column
            GUIM.DrawText(i == 1 ? new Rect(rc.x + GUIM.YRES(8), rc.y, rc.width - GUIM.YRES(8), rc.height) : rc,
            cell[i], i == 1 ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter, c, 0, 16, false);
            rc.x += rc.width;
        }
    }
}
