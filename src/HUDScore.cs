/*
 * Draws a two-team scoreboard with immediate-mode GUI calls each frame while both its own show
 * flag and HUD.show are set. DrawScore scans player slots 0 to 9 three times, taking them from
 * GUIResult when that is shown and from PLC.cs otherwise. It draws team 0 in the left panel, team
 * 1 mirrored in the right panel, and team 2 as one line of spectator names below. Rects come from
 * OnResize and textures from LoadEnd, so both must have run before the first draw. The static
 * tshowlevel timer is shared by every row, so all rows swap between level number and class icon
 * together.
 */
using UnityEngine;

public class HUDScore : MonoBehaviour
{
    /// <summary>
    /// Static, so any code can open or close the scoreboard without a reference to the instance;
    /// OnGUI draws nothing while it is false.
    /// </summary>
    public static bool show = false;
    /// <summary>
    /// Set in Awake to the instance that woke last, so other code can reach the scoreboard through
    /// the class.
    /// </summary>
    public static HUDScore cs;
    Texture2D tBlack;
    Texture2D tScoreBack;
    Texture2D tScoreLabel;
    Texture2D tWhite;
    Texture2D tBlue;
    Texture2D tRed;

    Rect rBack;
    Rect[] rSide = new Rect[2];

    string sPlayer = "";
    string sFrags = "";
    string sDeaths = "";
    string sPoints = "";
    string sDamage = "";
    string sSpectators;

    /// <summary>
    /// End time of the current class-icon showing; DrawPlayer reads it and resets it, so every
    /// drawn row follows one shared cycle.
    /// </summary>
    float tshowlevel;

    void Awake()
    {
        cs = this;
    }

    // Use this for initialization
    void Start()
    {
        LoadLang();
    }

    void LoadLang()
    {
        // Header captions are read once, at Start, so they keep whatever language was loaded at
        // that moment.
        sPlayer = Lang.GetString("_PLAYER");
        sFrags = Lang.GetString("_FRAGS");
        sDeaths = Lang.GetString("_DEATHS");
        sPoints = Lang.GetString("_POINTS");
        sDamage = Lang.GetString("_DAMAGE");
        sSpectators = Lang.GetString("_SPECTATORS");
    }

    void LoadEnd()
    {
        // DrawScore and DrawPlayer draw these textures without null checks, so this must run
        // before the scoreboard is shown.
        tBlack = TEX.GetTextureByName("black");
        tWhite = TEX.GetTextureByName("white");
        tScoreBack = TEX.GetTextureByName("scoreback");
        tScoreLabel = TEX.GetTextureByName("scorelabel");
        tBlue = TEX.GetTextureByName("blue");
        tRed = TEX.GetTextureByName("red");
    }

    void OnResize()
    {
        // Panel is 986 by 338 units and is centred on the screen.
        rBack = new Rect(0, 0, GUIM.YRES(986), GUIM.YRES(338));
        rBack.center = new Vector2(Screen.width, Screen.height) / 2.0f;

        // Each side is 488 units wide; the right one starts 498 units in, which leaves a 10-unit
        // gap between the teams.
        rSide[0] = new Rect(rBack.x, rBack.y, GUIM.YRES(488), rBack.height);
        rSide[1] = new Rect(rBack.x + GUIM.YRES(498), rBack.y, GUIM.YRES(488), rBack.height);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        if (!show)
        {
            return;
        }
        if (!HUD.show)
        {
            return;
        }
        DrawScore();
    }

    public void DrawScore()
    {
        GUI.DrawTexture(rSide[0], tScoreBack);
        GUI.DrawTexture(rSide[1], tScoreBack);

        // Header strip inset 13 units from the panel edges, with a 6-unit red marker at its left
        // end for team 0.
        GUI.DrawTexture(new Rect(rSide[0].x + GUIM.YRES(13), rSide[0].y + GUIM.YRES(13), rSide[0].width - GUIM.YRES(26), GUIM.YRES(42)), tScoreLabel);
        GUI.DrawTexture(new Rect(rSide[0].x + GUIM.YRES(13), rSide[0].y + GUIM.YRES(13), GUIM.YRES(6), GUIM.YRES(42)), tRed);

        // Column widths are 136 for the player and 82 for each stat, laid end to end from the
        // left; DrawPlayer uses the same widths so the stats sit under their captions.
        Rect[] labels = new Rect[5];

        labels[0] = new Rect(rSide[0].x + GUIM.YRES(13), rSide[0].y + GUIM.YRES(13), GUIM.YRES(136), GUIM.YRES(42));
        labels[1] = new Rect(labels[0].x + labels[0].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));
        labels[2] = new Rect(labels[1].x + labels[1].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));
        labels[3] = new Rect(labels[2].x + labels[2].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));
        labels[4] = new Rect(labels[3].x + labels[3].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));

        GUIM.DrawText(labels[0], sPlayer, TextAnchor.MiddleCenter, BaseColor.Black, 0, 14, false);
        GUIM.DrawText(labels[1], sPoints, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 14, false);
        GUIM.DrawText(labels[2], sFrags, TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
        GUIM.DrawText(labels[3], sDeaths, TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
        GUIM.DrawText(labels[4], sDamage, TextAnchor.MiddleCenter, BaseColor.Black, 0, 14, false);
        // Counts only the rows actually drawn, so players that are skipped leave no gaps.
        int row = 0;
        for (int c = 0; c < PLC.MAX_PLAYERS; c++)
        {
            // Rows are 42 units tall on a 54-unit step under the header; for example, the third
            // team-0 player drawn (row = 2) lands 162 units below the header's top.
            Rect rPlayer = new Rect(labels[0].x, labels[0].y + GUIM.YRES(54) * (row + 1), rSide[0].width - GUIM.YRES(26), GUIM.YRES(42));
            GameClass.Player pl = null;
            // While the results screen is up, rows come from its data instead of the live player
            // list.
            if (GUIResult.show)
            {
                pl = GUIResult.GetPlayer(c);
            }
            else
            {
                pl = PLC.cs.GetPlayer(c);
            }
            if (pl == null)
            {
                continue;
            }
            // Empty slots and players of other teams are skipped; team 0 goes on the left.
            if (pl.team != 0)
            {
                continue;
            }
            DrawPlayer(pl, rPlayer, false);
            row++;
        }

        // Right header mirrors the left one, with the blue marker at the outer right end.
        GUI.DrawTexture(new Rect(rSide[1].x + GUIM.YRES(13), rSide[0].y + GUIM.YRES(13), rSide[0].width - GUIM.YRES(26), GUIM.YRES(42)), tScoreLabel);
        GUI.DrawTexture(new Rect(rSide[1].x + rSide[1].width - GUIM.YRES(13) - GUIM.YRES(6), rSide[0].y + GUIM.YRES(13), GUIM.YRES(6), GUIM.YRES(42)), tBlue);

        labels = new Rect[5];

        // Columns are reversed so this panel reads damage, deaths, frags, points and then player,
        // inward to outward.
        labels[0] = new Rect(rSide[1].x + GUIM.YRES(13), rSide[1].y + GUIM.YRES(13), GUIM.YRES(82), GUIM.YRES(42));
        labels[1] = new Rect(labels[0].x + labels[0].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));
        labels[2] = new Rect(labels[1].x + labels[1].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));
        labels[3] = new Rect(labels[2].x + labels[2].width, labels[0].y, GUIM.YRES(82), GUIM.YRES(42));
        labels[4] = new Rect(labels[3].x + labels[3].width, labels[0].y, GUIM.YRES(136), GUIM.YRES(42));

        GUIM.DrawText(labels[0], sDamage, TextAnchor.MiddleCenter, BaseColor.Black, 0, 14, false);
        GUIM.DrawText(labels[1], sDeaths, TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
        GUIM.DrawText(labels[2], sFrags, TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
        GUIM.DrawText(labels[3], sPoints, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 14, false);
        GUIM.DrawText(labels[4], sPlayer, TextAnchor.MiddleCenter, BaseColor.Black, 0, 14, false);

        row = 0;
        for (int c = 0; c < PLC.MAX_PLAYERS; c++)
        {
            Rect rPlayer = new Rect(labels[0].x, labels[0].y + GUIM.YRES(54) * (row + 1), rSide[0].width - GUIM.YRES(26), GUIM.YRES(42));
            GameClass.Player pl = null;
            if (GUIResult.show)
            {
                pl = GUIResult.GetPlayer(c);
            }
            else
            {
                pl = PLC.cs.GetPlayer(c);
            }
            if (pl == null)
            {
                continue;
            }
            if (pl.team != 1)
            {
                continue;
            }
            DrawPlayer(pl, rPlayer, true);
            row++;
        }

        // Team 2 players are joined into one string, with a space after each name.
        string spectators = string.Empty;
        bool ok = false;
        for (int c = 0; c < PLC.MAX_PLAYERS; c++)
        {
            GameClass.Player pl = null;
            if (GUIResult.show)
            {
                pl = GUIResult.GetPlayer(c);
            }
            else
            {
                pl = PLC.cs.GetPlayer(c);
            }
            if (pl == null)
            {
                continue;
            }
            if (pl.team != 2)
            {
                continue;
            }
            spectators += pl.playername + " ";
            ok = true;
        }

        // The spectator line is drawn only when at least one spectator was found; it sits 16 units
        // below the left panel.
        if (ok)
        {
            Rect rtext = new Rect(rSide[0].x, rSide[0].y + rSide[0].height + GUIM.YRES(16), GUIM.YRES(400), GUIM.YRES(32));
            GUIM.DrawText(rtext, sSpectators + " " + spectators, TextAnchor.MiddleLeft, BaseColor.White, 0, 14, false);
        }
    }

    void DrawPlayer(GameClass.Player p, Rect r, bool invert)
    {
        // The local player's row gets the highlight strip behind it.
        if (p.index == PLC.cs.localID)
        {
            GUI.DrawTexture(r, tScoreLabel);
        }

        if (!invert)
        {
            // rLevelIn is rLevel shrunk by this border on every side, 42 minus 6 units square, so
            // a frame of the label texture shows around it.
            int border = (int)GUIM.YRES(3);
            Rect rLevel = new Rect(r.x, r.y, GUIM.YRES(42), GUIM.YRES(42));
            Rect rLevelIn = new Rect(rLevel.x + border, rLevel.y + border, rLevel.width - border * 2, rLevel.height - border * 2);
            // Class and name share one column, shifted 8 units up and down, so they appear as two
            // stacked lines.
            Rect rClass = new Rect(r.x + GUIM.YRES(48), r.y - GUIM.YRES(8), GUIM.YRES(88), GUIM.YRES(42));
            Rect rPlayer = new Rect(r.x + GUIM.YRES(48), r.y + GUIM.YRES(8), GUIM.YRES(88), GUIM.YRES(42));
            Rect rPoints = new Rect(r.x + GUIM.YRES(48 + 88), r.y, GUIM.YRES(82), GUIM.YRES(42));
            Rect rFrags = new Rect(r.x + GUIM.YRES(48 + 88 + 82), r.y, GUIM.YRES(82), GUIM.YRES(42));
            Rect rDeaths = new Rect(r.x + GUIM.YRES(48 + 88 + 82 + 82), r.y, GUIM.YRES(82), GUIM.YRES(42));
            Rect rDamage = new Rect(r.x + GUIM.YRES(48 + 88 + 82 + 82 + 82), r.y, GUIM.YRES(82), GUIM.YRES(42));

            GUI.DrawTexture(rLevel, tScoreLabel);
            GUI.DrawTexture(rLevelIn, tScoreBack);

            GUIM.DrawText(rLevelIn, p.sLevel, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 18, false);
            // Alpha ramps from 0 to 1 over the first 0.25 s, holds, then falls to 0 over the last
            // 0.25 s; for example, with 2.4 s remaining, alpha is 1 − 0.15 × 4 = 0.4.
            if (Time.time < tshowlevel)
            {
                float a = tshowlevel - Time.time;
                if (a > 2.25f)
                {
                    a = 1.0f - (a - 2.25f) * 4;
                }
                else if (a < 0.25f)
                {
                    a *= 4;
                }
                else
                {
                    a = 1;
                }
                // The shared class colour takes this alpha only for this draw and is put back to 1
                // below, so the change does not stay in the array.
                GUIMain.cClass[p.classid].a = a;
                // The background is drawn again over the level number so the class icon replaces
                // it instead of overlapping it.
                GUI.DrawTexture(rLevelIn, tScoreBack);
                GUI.color = GUIMain.cClass[p.classid];
                GUI.DrawTexture(rLevelIn, GUIMain.tClass[p.classid]);
                GUI.color = Color.white;
                GUIMain.cClass[p.classid].a = 1.0f;
            }
            else if (Time.time > tshowlevel + 2.5f)
            {
                tshowlevel = Time.time + 2.5f;
            }
            GUIM.DrawText(rClass, GUIMain.sClass[p.classid], TextAnchor.MiddleLeft, BaseColor.White, 0, 14, false);
            GUIM.DrawText(rPlayer, p.playername, TextAnchor.MiddleLeft, BaseColor.Gray, 0, 12, false);
            GUIM.DrawText(rPoints, p.sScore, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 14, false);
            GUIM.DrawText(rFrags, p.sFrags, TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
            GUIM.DrawText(rDeaths, p.sDeaths, TextAnchor.MiddleCenter, BaseColor.LightGray2, 0, 14, false);
            GUIM.DrawText(rDamage, p.sDamage, TextAnchor.MiddleCenter, BaseColor.LightGray, 0, 14, false);
        }
        else
        {
            // Mirrored layout for the right panel: the level box sits at the row's right edge,
            // with class and name right-aligned just inside it.
            int border = (int)GUIM.YRES(3);
            Rect rLevel = new Rect(r.x + r.width - GUIM.YRES(42), r.y, GUIM.YRES(42), GUIM.YRES(42));
            Rect rLevelIn = new Rect(rLevel.x + border, rLevel.y + border, rLevel.width - border * 2, rLevel.height - border * 2);
            Rect rClass = new Rect(r.x + r.width - GUIM.YRES(48) - GUIM.YRES(88), r.y - GUIM.YRES(8), GUIM.YRES(88), GUIM.YRES(42));
            Rect rPlayer = new Rect(r.x + r.width - GUIM.YRES(48) - GUIM.YRES(88), r.y + GUIM.YRES(8), GUIM.YRES(88), GUIM.YRES(42));
            // These rects keep the left-side names but hold, from left to right, damage, deaths,
            // frags and score, matching the reversed header.
            Rect rPoints = new Rect(r.x + GUIM.YRES(0), r.y, GUIM.YRES(82), GUIM.YRES(42));
            Rect rFrags = new Rect(r.x + GUIM.YRES(0 + 82), r.y, GUIM.YRES(82), GUIM.YRES(42));
            Rect rDeaths = new Rect(r.x + GUIM.YRES(0 + 82 + 82), r.y, GUIM.YRES(82), GUIM.YRES(42));
            Rect rDamage = new Rect(r.x + GUIM.YRES(0 + 82 + 82 + 82), r.y, GUIM.YRES(82), GUIM.YRES(42));

            GUI.DrawTexture(rLevel, tScoreLabel);
            GUI.DrawTexture(rLevelIn, tScoreBack);

            GUIM.DrawText(rLevelIn, p.sLevel, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 18, false);
            if (Time.time < tshowlevel)
            {
                float a = tshowlevel - Time.time;
                if (a > 2.25f)
                {
                    a = 1.0f - (a - 2.25f) * 4;
                }
                else if (a < 0.25f)
                {
                    a *= 4;
                }
                else
                {
                    a = 1;
                }
                GUIMain.cClass[p.classid].a = a;
                GUI.DrawTexture(rLevelIn, tScoreBack);
                GUI.color = GUIMain.cClass[p.classid];
                GUI.DrawTexture(rLevelIn, GUIMain.tClass[p.classid]);
                GUI.color = Color.white;
                GUIMain.cClass[p.classid].a = 1.0f;
            }
            else if (Time.time > tshowlevel + 2.5f)
            {
                tshowlevel = Time.time + 2.5f;
            }
            GUIM.DrawText(rClass, GUIMain.sClass[p.classid], TextAnchor.MiddleRight, BaseColor.White, 0, 14, false);
            GUIM.DrawText(rPlayer, p.playername, TextAnchor.MiddleRight, BaseColor.Gray, 0, 12, false);
            GUIM.DrawText(rPoints, p.sDamage, TextAnchor.MiddleCenter, BaseColor.LightGray, 0, 14, false);
            GUIM.DrawText(rFrags, p.sDeaths, TextAnchor.MiddleCenter, BaseColor.LightGray2, 0, 14, false);
            GUIM.DrawText(rDeaths, p.sFrags, TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
            GUIM.DrawText(rDamage, p.sScore, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 14, false);
        }
    }
}
