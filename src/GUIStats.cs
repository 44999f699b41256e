/*
 * Draws the player profile screen: a level panel with a circular progress ring and experience
 * figures, beside a table of six statistics. Layout rects are built in OnResize, and textures and
 * localized labels are loaded in LoadEnd and Start. Every shown value is a preformatted string
 * read from GUIInv.cs.sStats, and the progress step comes from GUIInv.progress. OnGUI draws only
 * while show is set, and it finishes with the back control from GUIServer.
 */
using UnityEngine;

public class GUIStats : MonoBehaviour {

    /// <summary>
    /// Toggled only through SetActive; OnGUI returns at once while it is false.
    /// </summary>
    static bool show = false;
    public static GUIStats cs;

    // textures
    Texture2D tGray;
    Texture2D tBlack;
    Texture2D tBlue;

    Texture2D tSBack;
    Texture2D tSLabel;

    // rects for class select area
    Rect rLeft;
    Rect rLeftLabel;
    Rect[] rClass;
    Rect[] rClassLabel;

    // profile area
    Rect rLeftBody;
    Rect rLeft2;
    Rect rLeft2Body;
    Rect rLeft2Label;

    string sProfile;
    string sStat;
    string sFrags;
    string sDeaths;
    string sKD;
    string sGames;
    string sWinrate;
    string sExp;

    /// <summary>
    /// Ring images for steps 0 to 20; step 0 is drawn as the gray track behind the filled arc.
    /// </summary>
    Texture2D[] tProgress = new Texture2D[21];

    public static void SetActive (bool v) {
        show = v;
    }

    void Start () {
        LoadLang();	
	}

    void LoadLang() {
        sProfile = Lang.GetString("_PROFILE");
        sStat = Lang.GetString("_STATS");
        sFrags = Lang.GetString("_FRAGS");
        sDeaths = Lang.GetString("_DEATHS");
        sKD = Lang.GetString("_KD");
        sGames = Lang.GetString("_GAMES_TOTAL");
        sWinrate = Lang.GetString("_WIN_RATE");
        sExp = Lang.GetString("_EXP");
    }

    void LoadEnd () {
        tGray = TEX.GetTextureByName("gray");
        tBlack = TEX.GetTextureByName("black");
        tBlue  = TEX.GetTextureByName("blue");

        tSBack = TEX.GetTextureByName("scoreback");
        tSLabel = TEX.GetTextureByName("scorelabel");

        // Loads progress_circle_0 through progress_circle_20 by index, so GUIInv.progress must
        // stay within 0 to 20.
        for (int i = 0; i < 21; i++) {
            tProgress[i] = Resources.Load("GUI/progress/progress_circle_"+i)
            as Texture2D;
        }
    }

    /// <summary>
    /// All rects derive from rLeft, which is centered horizontally from the screen width and fixed
    /// at 240 units down.
    /// </summary>
    void OnResize () {
        rLeft = new Rect(
        Screen.width / 2f - GUIM.YRES(494), GUIM.YRES(240),
        GUIM.YRES(241), GUIM.YRES(40));
        rLeftLabel = new Rect(rLeft.x + GUIM.YRES(16), rLeft.y,
        rLeft.width, rLeft.height);
        rClass = new Rect[5];
        rClassLabel = new Rect[5];
        for (int i = 0; i < 5; i++) {
            rClass[i] = new Rect(
                rLeft.x, 
                rLeft.y + GUIM.YRES(54) + (rLeft.height + 1) * i,
                rLeft.width, rLeft.height);
            rClassLabel[i] = rClass[i];
            rClassLabel[i].x += GUIM.YRES(16);
        }

        // The profile body starts at the header's own y and spans 220 units.
        rLeftBody = new Rect(rLeft.x, rLeft.y,
        rLeft.width, GUIM.YRES(220));

        rLeft2 = new Rect(
        rLeft.x + rLeft.width + GUIM.YRES(16), GUIM.YRES(240),
        GUIM.YRES(731), rLeft.height);

        // Matches the profile body's height so both panels share a bottom edge.
        rLeft2Body = new Rect(rLeft2.x, rLeft2.y, rLeft2.width,
        rLeftBody.height);

        rLeft2Label = new Rect(rLeft2.x + GUIM.YRES(16), 
        rLeft2.y, rLeft2.width, rLeft2.height);
    }

    /// <summary>
    /// Draw order matters here: the top menu first, then the profile and stats panels, then the
    /// back control on top.
    /// </summary>
    void OnGUI () {
        if (!show) return;

        GUITop.cs.DrawMenu();
        DrawProfile();
        DrawStats();
        GUIServer.cs.DrawBack();
    }

    void DrawProfile () {
        GUI.DrawTexture(rLeftBody, tSBack);
        Rect name = new Rect(rLeftBody.x, rLeftBody.y,
        rLeftBody.width, GUIM.YRES(32));
        GUIM.DrawText(name, Controll.playername, TextAnchor.MiddleCenter,
        BaseColor.White, 0, 16, false);

        // A square (both sides are the body width minus 100) centered horizontally, 42 units below
        // the top so it clears the name strip.
        Rect rLevel = new Rect(rLeftBody.x + GUIM.YRES(50), 
        rLeftBody.y + GUIM.YRES(42), 
        rLeftBody.width - GUIM.YRES(100), 
        rLeftBody.width - GUIM.YRES(100));
        // The full ring is tinted gray as a track, and the arc for the current step is drawn over
        // it in colorlist[7].
        GUI.color = Color.gray;
        GUI.DrawTexture(rLevel, tProgress[0]);
        GUI.color = GUIM.colorlist[7];
        // Step 0 draws no arc, since the gray track already shows the empty ring.
        if (GUIInv.progress > 0)
            GUI.DrawTexture(rLevel, tProgress[GUIInv.progress]);
        // Resetting the tint keeps it from coloring the text and textures drawn after this.
        GUI.color = Color.white;

        // sStats[5] is drawn large at the center of the ring.
        GUIM.DrawText(rLevel, GUIInv.cs.sStats[5], TextAnchor.MiddleCenter,
        BaseColor.Yellow, 0, 48, false);

        // The bottom row, 188 units down, reads sStats[0] / sStats[6]: the left value is
        // right-aligned up to 8 units before the center, and the slash sits in a 16-unit slot
        // across the midpoint.
        Rect pexp = new Rect (rLeftBody.x, rLeftBody.y + GUIM.YRES(188),
        rLeftBody.width / 2 - GUIM.YRES(8), GUIM.YRES(32));

        Rect rSlash = new Rect (rLeftBody.x + rLeftBody.width / 2 - GUIM.YRES(8),
        rLeftBody.y + GUIM.YRES(188),
        GUIM.YRES(16), GUIM.YRES(32));

        Rect sexp = new Rect (rLeftBody.x + rLeftBody.width / 2 + GUIM.YRES(8),
        rLeftBody.y + GUIM.YRES(188),
        rLeftBody.width / 2 - GUIM.YRES(8), GUIM.YRES(32));

        GUIM.DrawText(pexp, GUIInv.cs.sStats[0], TextAnchor.MiddleRight,
        BaseColor.White, 0, 16, false);
        GUIM.DrawText(rSlash, "/", TextAnchor.MiddleCenter,
        BaseColor.Gray, 0, 16, false);
        GUIM.DrawText(sexp, GUIInv.cs.sStats[6], TextAnchor.MiddleLeft,
        BaseColor.Orange, 0, 16, false);
    }

    /// <summary>
    /// Six rows, each 32 units tall, start 12 units below the top and are inset 16 on each side;
    /// the rects are rebuilt every frame from rLeft2Body.
    /// </summary>
    void DrawStats () {
        GUI.DrawTexture(rLeft2Body, tSBack);
        Rect[] sl = new Rect[6];
        sl[0] = new Rect(
        rLeft2Body.x + GUIM.YRES(16), rLeft2Body.y + GUIM.YRES(12),
        rLeft2Body.width - GUIM.YRES(32), GUIM.YRES(32));
        sl[1] = new Rect(sl[0].x, sl[0].y + GUIM.YRES(32),
        sl[0].width, GUIM.YRES(32));
        sl[2] = new Rect(sl[0].x, sl[0].y + GUIM.YRES(32) * 2,
        sl[0].width, GUIM.YRES(32));
        sl[3] = new Rect(sl[0].x, sl[0].y + GUIM.YRES(32) * 3,
        sl[0].width, GUIM.YRES(32));
        sl[4] = new Rect(sl[0].x, sl[0].y + GUIM.YRES(32) * 4,
        sl[0].width, GUIM.YRES(32));
        sl[5] = new Rect(sl[0].x, sl[0].y + GUIM.YRES(32) * 5,
        sl[0].width, GUIM.YRES(32));

        GUIM.DrawText(sl[0], sFrags, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);
        GUIM.DrawText(sl[1], sDeaths, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);
        GUIM.DrawText(sl[2], sKD, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);
        GUIM.DrawText(sl[3], sGames, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);
        GUIM.DrawText(sl[4], sWinrate, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);
        GUIM.DrawText(sl[5], sExp, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);

        // Each value is right-aligned in the same rect as its label. The sStats indices are not in
        // row order: frags 1, deaths 2, K/D 7, games 4, win rate 3, exp 8.
        GUIM.DrawText(sl[0], GUIInv.cs.sStats[1], TextAnchor.MiddleRight,
        BaseColor.Orange, 0, 16, false);
        GUIM.DrawText(sl[1], GUIInv.cs.sStats[2], TextAnchor.MiddleRight,
        BaseColor.Orange, 0, 16, false);
        GUIM.DrawText(sl[2], GUIInv.cs.sStats[7], TextAnchor.MiddleRight,
        BaseColor.Orange, 0, 16, false);
        GUIM.DrawText(sl[3], GUIInv.cs.sStats[4], TextAnchor.MiddleRight,
        BaseColor.Orange, 0, 16, false);
        GUIM.DrawText(sl[4], GUIInv.cs.sStats[3], TextAnchor.MiddleRight,
        BaseColor.Orange, 0, 16, false);
        GUIM.DrawText(sl[5], GUIInv.cs.sStats[8], TextAnchor.MiddleRight,
        BaseColor.Orange, 0, 16, false);
    }
}
