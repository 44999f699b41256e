/*
 * Draws the end-of-match results screen from OnGUI while the static show flag is set: a dark band,
 * the scoreboard through HUD and HUDScore, a reward strip with the sExp and sGold strings, and two
 * buttons. CopyData copies up to ten players from PLC.cs into new objects in the static pl array,
 * which GetPlayer then serves, so the results keep the scores as they were at copy time. The
 * textures drawn are set only in LoadEnd, and the button labels in LoadLang at Start.
 */
using UnityEngine;

public class GUIResult : MonoBehaviour
{
    /// <summary>
    /// Set to the last instance that ran Awake; other code reaches this screen through it.
    /// </summary>
    static public GUIResult cs = null;
    /// <summary>
    /// Drawn as-is in the reward strip; being strings, any number formatting is up to whoever sets
    /// them.
    /// </summary>
    static public string sGold = "0";
    static public string sExp = "0";

    public static bool show = false;

    private Texture2D tBlack;
    private Texture2D tBlue;

    private Texture2D tGray0;
    private Texture2D tGray1;
    private Texture2D tYellow;
    private Texture2D tRed;
    private Texture2D tSlide;

    private Texture2D tExp;
    private Texture2D tGold;

    private string sReward;
    private string sContinuePlay;
    private string sExitToMenu;

    static public GameClass.Player[] pl;

    /// <summary>
    /// Time.time at which the next sheen pass over the continue button starts; 0 makes the first
    /// pass start at once.
    /// </summary>
    float slidetime = 0f;
    /// <summary>
    /// Horizontal texture-coordinate offset of the sheen, moving from 0.75 down to -0.75.
    /// </summary>
    float slidex = 0.75f;

    //================================================================
    void Awake()
    {
        cs = this;
    }

    //================================================================
    void Start()
    {
        LoadLang();
    }

    //================================================================
    private void LoadLang()
    {
        sReward = Lang.GetString("_REWARD");
        sContinuePlay = Lang.GetString("_CONTINUE_PLAY");
        sExitToMenu = Lang.GetString("_EXIT_TO_MENU");
    }

    //================================================================
    static public void SetActive(bool v)
    {
        show = v;
    }

    //================================================================
    private void LoadEnd()
    {
        tBlack = TEX.GetTextureByName("black");
        tBlue = TEX.GetTextureByName("blue");
        tYellow = TEX.GetTextureByName("yellow");

        tGray0 = TEX.GetTextureByName("scoreback");
        tGray1 = TEX.GetTextureByName("scorelabel");
        tRed = TEX.GetTextureByName("red");
        tSlide = Resources.Load("GUI/slide") as Texture2D;

        tExp = Resources.Load("GUI/exp_icon") as Texture2D;
        tGold = Resources.Load("GUI/money") as Texture2D;
    }

    //==========================================================================================
    void OnGUI()
    {
        if (show == false) { return; }

        DrawResult();
    }

    static public void CopyData()
    {
        // Ten fixed slots; an index whose player GetPlayer returns null stays null here, so
        // readers must check each entry.
        pl = new GameClass.Player[10];
        for (int i = 0; i < 10; i++)
        {
            GameClass.Player p = PLC.cs.GetPlayer(i);
            if (p == null) { continue; }

            // New objects rather than references, so later changes to the live players do not
            // alter the results.
            pl[i] = new GameClass.Player(p.index, p.playername, p.level, p.team);
            pl[i].sDamage = p.sDamage;
            pl[i].sDeaths = p.sDeaths;
            pl[i].sFrags = p.sFrags;
            pl[i].sScore = p.sScore;

            pl[i].classid = p.classid;
        }
    }

    /// <summary>
    /// Returns null before the first CopyData; an id outside 0 to 9 throws
    /// IndexOutOfRangeException.
    /// </summary>
    static public GameClass.Player GetPlayer(int id)
    {
        if (pl == null) { return null; }

        return pl[id];
    }

    //==========================================================================================
    private void DrawResult()
    {
        GUI.DrawTexture(new Rect(0, GUIM.YRES(120), Screen.width, GUIM.YRES(40)), tBlack);

        HUD.cs.DrawScoreName();

        HUDScore.cs.DrawScore();

        //=========================================================================================
        //REWARD
        Rect rReward = new Rect(Screen.width / 2f - GUIM.YRES(493), Screen.height - GUIM.YRES(160), GUIM.YRES(140), GUIM.YRES(48));
        GUI.DrawTexture(rReward, tGray0);
        GUIM.DrawText(rReward, sReward, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);

        //exp
        Rect rRewardBar = new Rect(rReward.x + rReward.width, rReward.y, GUIM.YRES(786) - rReward.width, rReward.height);
        GUI.DrawTexture(rRewardBar, tGray1);

        Rect rExp = new Rect(rReward.x + rReward.width + GUIM.YRES(8), rReward.y, GUIM.YRES(64), GUIM.YRES(48));
        GUIM.DrawText(rExp, sExp, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 24f);

        Rect rExpIcon = new Rect(rExp.x + rExp.width, rExp.y + GUIM.YRES(8), GUIM.YRES(32), GUIM.YRES(32));
        GUI.DrawTexture(rExpIcon, tExp);

        //gold
        Rect rGold = new Rect(rReward.x + rReward.width + GUIM.YRES(110), rReward.y, GUIM.YRES(64), GUIM.YRES(48));
        GUIM.DrawText(rGold, sGold, TextAnchor.MiddleCenter, BaseColor.Yellow, 0, 24f);

        Rect rGoldIcon = new Rect(rGold.x + rGold.width, rGold.y + GUIM.YRES(8), GUIM.YRES(32), GUIM.YRES(32));
        GUI.DrawTexture(rGoldIcon, tGold);

        //=========================================================================================
        //CONTINUE PLAY
        Rect rContinue = new Rect(Screen.width / 2f + GUIM.YRES(273), Screen.height - GUIM.YRES(160), GUIM.YRES(220), GUIM.YRES(48));
        GUI.DrawTexture(rContinue, tYellow);

        // Every 3.5 seconds the sheen restarts at 0.75; each repaint then subtracts deltaTime,
        // so after about 1.5 seconds it passes -0.75 and the button stays plain until the next
        // restart.
        if (Time.time > slidetime)
        {
            slidex = 0.75f;
            slidetime = Time.time + 3.5f;
        }

        if (slidex > -0.75f)
        {
            if (Event.current.type == EventType.Repaint) slidex -= Time.deltaTime;
            Rect rSlide = new Rect(slidex, 0, 1f, 1f);
            // Slightly transparent so the yellow shows through; the color is reset afterwards so
            // later draws are not tinted.
            GUI.color = new Color(1, 1, 1, 0.9f);
            GUI.DrawTextureWithTexCoords(rContinue, tSlide, rSlide);
            GUI.color = Color.white;
        }

        GUIM.DrawText(rContinue, sContinuePlay, TextAnchor.MiddleCenter, BaseColor.Black, 0, 16f);
        if (GUIM.HideButton(rContinue))
        {
            // Leaves the match, brings back the main menu with the score name cleared, then
            // Connect starts a new connection.
            Controll.cs.DropMenu();
            GUIMain.cs.HideAll();
            GUIMain.SetActive(true);

            HUD.cs.SetScoreName(string.Empty, 1f);

            GUIMain.cs.Connect();
        }

        //EXIT TO MENU
        Rect rExit = new Rect(Screen.width / 2f + GUIM.YRES(109), Screen.height - GUIM.YRES(160), GUIM.YRES(160), GUIM.YRES(48));
        GUI.DrawTexture(rExit, tRed);
        GUIM.DrawText(rExit, sExitToMenu, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);
        if (GUIM.HideButton(rExit))
        {
            // Same return to the menu as Continue Play, but without DropMenu or a new connection.
            GUIMain.cs.HideAll();
            GUIMain.SetActive(true);

            HUD.cs.SetScoreName(string.Empty, 1f);
        }
    }
}
