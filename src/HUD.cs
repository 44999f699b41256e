/*
 * Draws the in-match IMGUI overlay: health, ammo, weapon, crosshair, skill cooldown, team progress
 * bars, round timer, capture-point marker, name tags, timed banners, fades and the touch buttons.
 * Other code pushes state in through the public setters (SetHealth, SetDamage, SetKillName,
 * SetTimer, SetPrepare, UpdatePoints, UpdateScore, SetFade, SetHint and others), which mostly
 * store a value plus a Time.time deadline. OnGUI then calls the Draw methods in a fixed order each
 * pass; each one compares Time.time with its deadline and clears its flag once it expires. Update
 * handles the input keys, refreshes the round clock every half second and runs the line-of-sight
 * checks that set the Player.visible flags DrawNames reads. Layout rectangles are computed in
 * OnResize and scaled with GUIM.YRES; textures are loaded in Awake and localized strings in Start.
 */
using UnityEngine;
using System.Text;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other code can reach the live instance as HUD.cs; if several HUD objects
    /// wake, the last one wins.
    /// </summary>
    public static HUD cs = null;
    /// <summary>
    /// Gates everything drawn in OnGUI; changed through SetActive, which also toggles HUDIndicator.
    /// </summary>
    public static bool show = false;
    /// <summary>
    /// When true, OnGUI draws GUITop's mobile menu in place of the menu and class buttons; changed
    /// through SetEscapeMenu.
    /// </summary>
    public static bool showmenu = false;

    private static bool spliteffect = false;
    /// <summary>
    /// Indexed by the local player's classid in DrawSkill, so only class ids 0 to 2 have an icon;
    /// filled in LoadEnd.
    /// </summary>
    public static Texture2D[] tSkill = new Texture2D[3];
    /// <summary>
    /// Nonzero while the preparation phase runs: DrawPrepare shows its banner and UpdateTimer stops
    /// recounting the round clock.
    /// </summary>
    public static int TimerPrepare = 0;
    private static string sRoundTime = "00:00";
    private static string sPrepareTime = "ОЖИДАНИЕ СТАРТА";
    private static int iPrepareTime = 0;
    /// <summary>
    /// Zero means idle; otherwise it is the Time.time at which UpdateDevDropMenu leaves the match
    /// for the results screen.
    /// </summary>
    private static float tDevDropMenu = 0;
    /// <summary>
    /// Indexed by lead: 0 means the local team is ahead, 1 behind, 2 level or no local player;
    /// LoadLang replaces these defaults with localized text.
    /// </summary>
    private static string[] sLead = new string[]{"ВЫ ВЫИГРЫВАЕТЕ", "ВЫ ПРОИГРЫВАЕТЕ", "НИЧЬЯ"};
    public static bool showshield = false;
    /// <summary>
    /// Deadline for the shield badge; DrawShield counts down to it and clears showshield once it
    /// passes.
    /// </summary>
    public static float timeshield = 0;
    /// <summary>
    /// Time.time at which the skill is ready again; DrawSkill treats any earlier time as cooling
    /// down.
    /// </summary>
    public static float timeskill = 0;
    /// <summary>
    /// Full cooldown length in seconds, used by DrawSkill to turn the remaining time into a 0 to 1
    /// fraction.
    /// </summary>
    public static float cooldown = 30;

    /// <summary>
    /// Turns the HUD on or off. Turning on clears the end-of-match bars, the clock text, the
    /// pending drop-to-results timer and the Controll ability timers. Turning off closes the escape
    /// menu and resets the score colors, shield, skill cooldown and lead text.
    /// </summary>
    public static void SetActive(bool v)
    {                
        show = v;
        HUDIndicator.SetActive(v);
        // A zero tThink makes the next UpdateTimer run at once instead of waiting out the rest of
        // its half-second throttle.
        tThink = 0;

        if (v)
        {            
            spliteffect = false;
            sRoundTime = "00:00";
            sPrepareTime = "ОЖИДАНИЕ СТАРТА";
            tDevDropMenu = 0;
            Controll.timecd0 = 0;
            Controll.timecd1 = 0;
            Controll.timeultimate = 0;
            Controll.sTimeultimate = "0%";
        }
        else
        {
            SetEscapeMenu(false);
            // With all zeros, entries 0 to 2 of cScore stay white, but steam 0 still sets
            // cScore[3] to colorlist[2].
            UpdateScore(0, 0, 0);
            showshield   = false;
            timeskill    = 0;
            lead = 2;
        }
    }

    /// <summary>
    /// Sixteen centred crosshair squares of growing size; crosshair_size picks one, and SetAttack
    /// only ever uses indexes 0 to 6.
    /// </summary>
    private Rect[] rCrosshair = new Rect[16];
    /// <summary>
    /// Texture-coordinate rectangles for eight frames of the reload sprite sheet, read by
    /// DrawReload.
    /// </summary>
    private Rect[] rReloadFrame = new Rect[8];
    private Rect rHitmark;
    private Rect rPreviewHUD;
    private Rect rReload;
    private Rect[] rSkillBase = new Rect[3];
    private Rect[] rSkillImg = new Rect[3];
    private Rect[] rSkillText = new Rect[3];
    private Rect rWeapon;
    private Rect rWeaponInvert;
    private Rect rWeaponInvert2;
    private Rect rWeaponInvertPistol;
    private Rect rVig;
    private Rect rTimer;
    private Rect rTimerInfo;
    private Rect rBullet;
    private Rect rHelpSkill;
    private Rect rHelpSpecial;
    private Rect rSpecial;

    private Texture2D tWhite;

    private Texture2D tWeapon;
    private Texture2D tCrosshair;
    private Texture2D tHitmark;
    private Texture2D tPreviewHUD;
    private Texture2D tReload;
    private Texture2D tHealthBar;
    private Texture2D tHealthBar2;
    private Texture2D tVig;
    private Texture2D tCaptureIcon;
    private Texture2D tPlayerMark;
    private Texture2D tArrow;
    private Texture2D tHomeIcon;
    private Rect rHomeIcon;
    private Rect rHomeIconTouch;

    private Texture2D[] tBarIcon = new Texture2D[3];
    private Texture2D[] tAffects = new Texture2D[4];
    private Texture2D[] tModuleIcon = new Texture2D[3];
    private Texture2D[] tSkillIcon = new Texture2D[16];
    private Texture2D[] tUltimateIcon = new Texture2D[4];
    private Texture2D[] tHudInactive = new Texture2D[3];

    /// <summary>
    /// Set by SetDamage; DrawHitmark shows the marker for 0.1 s after hitmark_time and then clears
    /// the flag.
    /// </summary>
    private bool hitmark = false;
    private float hitmark_time = 0;
    private int   health = 100;
    private string sHealth = "100";
    /// <summary>
    /// Five pooled floating damage numbers; each entry's time is its expiry, and SetDamage
    /// overwrites the slot that expires first.
    /// </summary>
    GameClass.HUDDamage[] dmglist = new GameClass.HUDDamage[5];
    /// <summary>
    /// Index into pcolor for tinting the capture icon; the default 2 selects the translucent white
    /// entry.
    /// </summary>
    public int pointsteam = 2;

    /// <summary>
    /// Tint for the skill cooldown ring in DrawSkill; ct below tints its percentage text.
    /// </summary>
    private Color cc = new Color(1.0f, 0.8f, 0, 0.5f);
    private Color ct = new Color(1, 1, 1, 0.5f);
    /// <summary>
    /// a50 tints the crosshair, r50 the hitmark, b50 the full-screen vignette and b25 the dark
    /// backdrops behind touch buttons.
    /// </summary>
    private Color a50 = new Color(1, 1, 1, 0.5f);
    private Color r50 = new Color(1, 0, 0, 0.9f);
    private Color b50 = new Color(0, 0, 0, 0.5f);
    private Color b25 = new Color(0, 0, 0, 0.25f);

    private Texture2D tProgressBar;
    private Texture2D tProgressBarLine;
    private Texture2D tScoreLeft;
    private Texture2D tScoreCenter;
    private Texture2D tScoreCenterDot;
    private Texture2D tScoreRight;
    private Texture2D tBullet;
    private Texture2D tBullet45;
    private Texture2D tShield;
    private Texture2D tSkillBack;

    private float tTimerRound = 0;
    private float tTimerPrepare = 0;
    private int TimerRound = 0;
    private AudioClip sMessage;
    private AudioClip sStartRound;
    private AudioClip sEndGame;
    private AudioClip sCounter;
    private AudioClip sGogogo;
    private Texture2D sniper_scope;
    private Texture2D sniper_scope2;
    private Texture2D sniper_scope3;
    public GameClass.Player EnemySkill;
    private bool skillmark = false;
    private Rect rEnemy;

    /// <summary>
    /// Screen centre and box size cached by OnResize.
    /// </summary>
    private float center_x = 0;
    private float center_y = 0;
    private float boxsize = 0;
    private float screen_height = 0;

	private string killnamemsg = string.Empty;
	private string scorenamemsg = string.Empty;
    private string sEliminated = string.Empty;
    private string sRespawnWaiting = string.Empty;
    private string sProtection = string.Empty;
    private Color color_yellow = new Color(1, 0.7f, 0, 1);

    private Rect rHud_hp;
    private Rect rHud_hp0;
    private Rect rHud_hp1;
    private Rect rHud_ammo;
    private Rect rHud_ammo0;
    private Rect rHud_ammo1;
    private Rect rHud_bar;
    private Rect rSkillEmpty;
    private Rect rSkillFull0;
    private Rect rSkillFull1;
    private Vector3[] ppos = new Vector3[4];

    /// <summary>
    /// Index into rCrosshair: SetAttack sets it to 6 and DrawCrosshair steps it back toward 0 every
    /// 0.02 s.
    /// </summary>
    private int crosshair_size = 0;
    private float crosshair_time = 0;
    private bool drawkillname = false;
    private float killnametime = 0;
	private bool scorename = false;
	private float scorenametime = 0;
	private float scorenametimeend = 0;

    /// <summary>
    /// In each of these arrays, index 0 belongs to team 0 and index 1 to team 1; the fill
    /// rectangles and percentage strings are written by UpdatePoints.
    /// </summary>
    private Rect[] rProgressBar = new Rect[2];
    private Rect[] rScore = new Rect[3];
    private Rect[] rProgressBarLine = new Rect[2];
    private Rect[] rProgressBarLineCoord = new Rect[2];
    private Rect[] rProgressText = new Rect[2];
    private string[] sPointsProc = new string[]{"0%", "0%"};
    /// <summary>
    /// Index into sLead, recomputed by UpdatePoints and set back to 2 when the HUD is turned off.
    /// </summary>
    private static int lead = 2;
    /// <summary>
    /// Four score colors recomputed by UpdateScore from the round scores and the team argument.
    /// </summary>
    private static Color[] cScore = new Color[4];

    private Color c50 = new Color(1, 1, 1, 0.5f);
    /// <summary>
    /// Capture icon tints indexed by pointsteam: two team colors and a translucent white for index
    /// 2.
    /// </summary>
    private Color32[] pcolor = new Color32[]{new Color32(255, 60, 0, 200), new Color32(0, 170, 255, 200), new Color32(255, 255, 255, 127)};

    // Use this for initialization
    void Awake()
    {
        // Registers the singleton, loads all assets and creates the five damage slots up front so
        // SetDamage and DrawDamage never index an empty pool entry.
        cs = this;
        LoadEnd();

        for (int i=0; i<5; i++)
        {
            dmglist[i] = new GameClass.HUDDamage(0,0);
        }

        cScore[0] = Color.white;
        cScore[1] = Color.white;
        cScore[2] = Color.white;
        cScore[3] = Color.white;
    }

    /// <summary>
    /// Localized text is loaded in Start, after every Awake in the scene has run.
    /// </summary>
    void Start ()
    {
        LoadLang();        
    }

    /// <summary>
    /// Overwrites the built-in lead strings and fills the banner texts used by SetKillName,
    /// DrawDeath and DrawShield.
    /// </summary>
    void LoadLang()
    {
        sLead[0] = Lang.GetString("_TEAM_TAKEN_LEAD");
        sLead[1] = Lang.GetString("_TEAM_LOST_LEAD");
        sLead[2] = Lang.GetString("_DRAW");
        sEliminated  = Lang.GetString("_ELIMINATED");
        sRespawnWaiting = Lang.GetString("_RESPAWN_WAITING");
        sProtection  = Lang.GetString("_PROTECTION");
    }

    /// <summary>
    /// Loads every texture and sound once; Resources.Load combined with "as" leaves the field null
    /// if an asset is missing or of another type.
    /// </summary>
    void LoadEnd()
    {
        tWhite = TEX.GetTextureByName("white");        
        tCrosshair   = Resources.Load("GUI/crosshair") as Texture2D;
        tHitmark     = Resources.Load("GUI/hitmark") as Texture2D;
        tPreviewHUD  = Resources.Load("GUI/concept_ingame_gui") as Texture2D;
        tReload      = Resources.Load("GUI/reload256") as Texture2D;
        tHealthBar = Resources.Load("GUI/healthbar") as Texture2D;
        tHealthBar2  = Resources.Load("GUI/healthbar2") as Texture2D;
        tBarIcon[0]  = Resources.Load("GUI/lefticon") as Texture2D;
        tBarIcon[1]  = Resources.Load("GUI/centericon") as Texture2D;
        tBarIcon[2]  = Resources.Load("GUI/righticon") as Texture2D;
        tWeapon = Resources.Load("GUI/weapon") as Texture2D;
        tAffects[0]  = Resources.Load("GUI/affects/icon_regen") as Texture2D;
        tAffects[1]  = Resources.Load("GUI/affects/icon_speed") as Texture2D;
        tAffects[2]  = Resources.Load("GUI/affects/icon_health") as Texture2D;
        tAffects[3]  = Resources.Load("GUI/affects/icon_damage") as Texture2D;
        tVig         = Resources.Load("GUI/vig") as Texture2D;
        tProgressBar = Resources.Load("GUI/top_progress") as Texture2D;
        tProgressBarLine  = Resources.Load("GUI/top_progress_full") as Texture2D;
        tScoreLeft   = Resources.Load("GUI/top_iconleft") as Texture2D;
        tScoreCenter = Resources.Load("GUI/top_iconcenter") as Texture2D;
        tScoreCenterDot = Resources.Load("GUI/top_iconcenter_dot") as Texture2D;
        tScoreRight   = Resources.Load("GUI/top_iconright") as Texture2D;
        tCaptureIcon = Resources.Load("GUI/icon_capture") as Texture2D;

        sMessage = Resources.Load("sounds/message") as AudioClip;
        sStartRound = Resources.Load("sounds/bg_start") as AudioClip;
        sEndGame    = Resources.Load("sounds/bg_end") as AudioClip;
        sCounter    = Resources.Load("sounds/counter") as AudioClip;
        sGogogo     = Resources.Load("sounds/gogogo") as AudioClip;        
        sniper_scope  = Resources.Load("GUI/sniper_scope") as Texture2D;
        sniper_scope2 = Resources.Load("GUI/sniper_scope2") as Texture2D;
        sniper_scope3 = Resources.Load("GUI/sniper_scope3") as Texture2D;

        tModuleIcon[0] = Resources.Load("GUI/hud/hud_grenade") as Texture2D;
        tModuleIcon[1] = Resources.Load("GUI/hud/hud_mine") as Texture2D;
        tModuleIcon[2] = Resources.Load("GUI/hud/hud_tomahawk") as Texture2D;

        tSkillIcon[0] = Resources.Load("GUI/hud/hud_mark") as Texture2D;

        tUltimateIcon[0] = Resources.Load("GUI/hud/hud_firerate") as Texture2D;
        tUltimateIcon[1] = Resources.Load("GUI/hud/hud_radar") as Texture2D;
        tUltimateIcon[2] = Resources.Load("GUI/hud/hud_health") as Texture2D;
        tUltimateIcon[3] = Resources.Load("GUI/hud/hud_sniper") as Texture2D;

        tHudInactive[0] = Resources.Load("GUI/hud/hud_left_inactive") as Texture2D;
        tHudInactive[1] = Resources.Load("GUI/hud/hud_center_inactive") as Texture2D;
        tHudInactive[2] = Resources.Load("GUI/hud/hud_right_inactive") as Texture2D;

        tPlayerMark = Resources.Load("GUI/playermark") as Texture2D;
        tArrow = Resources.Load("GUI/arrow") as Texture2D;
        tBullet = Resources.Load("GUI/abullet") as Texture2D;
        tBullet45 = Resources.Load("GUI/abullet45") as Texture2D;
        tHomeIcon = Resources.Load("GUI/menu/homeicon") as Texture2D;

        tShield = Resources.Load("GUI/shield") as Texture2D;

        tSkill[0] = Resources.Load("GUI/skill_ammo") as Texture2D;
        tSkill[1] = Resources.Load("GUI/skill_radar") as Texture2D;
        tSkill[2] = Resources.Load("GUI/skill_health") as Texture2D;
        tSkillBack = Resources.Load("GUI/skill_back") as Texture2D;
    }

    /// <summary>
    /// Recomputes every layout rectangle from the current screen size, using GUIM.YRES as the unit
    /// so the HUD keeps its proportions across resolutions.
    /// </summary>
    private void OnResize()
    {
        // One scaled pixel, clamped to at least 1 so the sixteen crosshair sizes still differ on
        // small screens.
        int iPixel = (int)GUIM.YRES(1.0f);
        if (iPixel < 1) iPixel = 1;

        // Base crosshair side. If YRES(32) were 48, the base would be 96 and rCrosshair[6] would
        // be 96 + 1·6·2 = 108 wide with iPixel 1.
        int iResizeSave = (int)GUIM.YRES(32)*2;
        Vector2 vpos = new Vector2(Screen.width, Screen.height)/2;

        for (int i=0; i<16; i++)
        {
            rCrosshair[i].Set(0, 0, iResizeSave + iPixel * i * 2, iResizeSave + iPixel * i * 2);
            rCrosshair[i].center = vpos;
        }

        rHitmark.Set(0, 0, GUIM.YRES(80), GUIM.YRES(80));
        rHitmark.center = new Vector2(Screen.width, Screen.height)/2;

        rBullet.Set(0, 0, GUIM.YRES(96), GUIM.YRES(96));
        rBullet.center = new Vector2(Screen.width, Screen.height)/2;

        rPreviewHUD.Set(0,0,Screen.width,Screen.height);
        
        // The reload sheet is a 4×4 grid of quarter-size cells. Texture coordinates start at the
        // bottom left, so 1 − iStep is the top row. Frames 0 to 7 run across the top row from its
        // second cell, then the whole second row, then the first cell of the third row.
        float iStep = 0.25f;
        
        rReloadFrame[0] = new Rect(iStep*1, 1.0f-iStep*1, iStep, iStep);
        rReloadFrame[1] = new Rect(iStep*2, 1.0f-iStep*1, iStep, iStep);
        rReloadFrame[2] = new Rect(iStep*3, 1.0f-iStep*1, iStep, iStep);
        rReloadFrame[3] = new Rect(iStep*0, 1.0f-iStep*2, iStep, iStep);
        rReloadFrame[4] = new Rect(iStep*1, 1.0f-iStep*2, iStep, iStep);
        rReloadFrame[5] = new Rect(iStep*2, 1.0f-iStep*2, iStep, iStep);
        rReloadFrame[6] = new Rect(iStep*3, 1.0f-iStep*2, iStep, iStep);
        rReloadFrame[7] = new Rect(iStep*0, 1.0f-iStep*3, iStep, iStep);
        
        // Three skill slots around the bottom centre: two 64-unit squares beside a wider 192×96
        // middle slot. The text and image rectangles below are offset from these bases.
        rSkillBase[0].Set(Screen.width/2f-GUIM.YRES(125), Screen.height-GUIM.YRES(114), GUIM.YRES(64), GUIM.YRES(64));        
        rSkillBase[1].Set(Screen.width/2f-GUIM.YRES(54),  Screen.height-GUIM.YRES(128), GUIM.YRES(192), GUIM.YRES(96));        
        rSkillBase[2].Set(Screen.width/2f+GUIM.YRES(61 ), Screen.height-GUIM.YRES(114), GUIM.YRES(64), GUIM.YRES(64));        
        
        rSkillText[0].Set(rSkillBase[0].x, rSkillBase[0].y + rSkillBase[0].height - GUIM.YRES(4), rSkillBase[0].width, GUIM.YRES(32));
        rSkillText[1].Set(rSkillBase[1].x, rSkillBase[1].y + rSkillBase[1].height - GUIM.YRES(8), GUIM.YRES(108), GUIM.YRES(32));
        rSkillText[2].Set(rSkillBase[2].x, rSkillBase[2].y + rSkillBase[2].height - GUIM.YRES(4), rSkillBase[2].width, GUIM.YRES(32));
        
        rSkillImg[0].Set(rSkillBase[0].x + GUIM.YRES(6), rSkillBase[0].y + GUIM.YRES(3), rSkillBase[0].width  - GUIM.YRES(14), rSkillBase[0].height - GUIM.YRES(14));
        rSkillImg[1].Set(rSkillBase[1].x + GUIM.YRES(6), rSkillBase[1].y + GUIM.YRES(3), rSkillBase[1].width  - GUIM.YRES(92), rSkillBase[1].height - GUIM.YRES(14));
        rSkillImg[2].Set(rSkillBase[2].x + GUIM.YRES(6), rSkillBase[2].y + GUIM.YRES(3), rSkillBase[2].width  - GUIM.YRES(14), rSkillBase[2].height - GUIM.YRES(14));

        rVig.Set(0, 0, Screen.width, Screen.height);
        rTimer = new Rect(Screen.width/2f - GUIM.YRES(36), GUIM.YRES(26), GUIM.YRES(64), GUIM.YRES(20));
        rScore[0] = new Rect(Screen.width/2f - GUIM.YRES(40), GUIM.YRES(52), GUIM.YRES(20), GUIM.YRES(20));        
        rScore[1] = new Rect(Screen.width/2f - GUIM.YRES(16), GUIM.YRES(52), GUIM.YRES(32), GUIM.YRES(32));
        rScore[2] = new Rect(Screen.width/2f + GUIM.YRES(20), GUIM.YRES(52), GUIM.YRES(20), GUIM.YRES(20));
        rTimerInfo = new Rect(Screen.width/2f - GUIM.YRES(80), GUIM.YRES(46), GUIM.YRES(160), GUIM.YRES(20));
                        
        center_x = Screen.width / 2f;
        center_y = Screen.height / 2f;
        boxsize = GUIM.YRES(64);
        screen_height = Screen.height;

        float iSBGap = Screen.height - GUIM.YRES(127);
        float iSHGap = Screen.height - GUIM.YRES(127);

        float iSHGapW = 0;
        float iSAGapW = 0;

        // The health block is anchored 380 units left of screen centre. iSAGapW + Screen.width
        // works out to Screen.width/2 + YRES(380), so the ammo and weapon blocks hang off the
        // centre as well, not off the right edge. At width 1920 with a unit of 1, rHud_ammo starts
        // at 1340 − 220 = 1120.
        iSHGapW = Screen.width/2f - GUIM.YRES(380);
        iSAGapW = -Screen.width + Screen.width/2f + GUIM.YRES(380);

        rHud_hp      = new Rect(iSHGapW,                                 iSHGap,                    GUIM.YRES(131), GUIM.YRES(40));
        rHud_hp0     = new Rect(iSHGapW + GUIM.YRES(132),                iSHGap + GUIM.YRES(17),    GUIM.YRES(40), GUIM.YRES(40));
        rHud_hp1     = new Rect(iSHGapW + GUIM.YRES(148),   iSHGap + GUIM.YRES(17),    GUIM.YRES(40), GUIM.YRES(40));

        rHud_bar     = new Rect(iSHGapW + GUIM.YRES(42),    iSHGap + GUIM.YRES(57),    GUIM.YRES(99), GUIM.YRES(32));
        
        rHud_ammo     = new Rect(iSAGapW + Screen.width - GUIM.YRES(220),   iSBGap - GUIM.YRES(33),    GUIM.YRES(120), GUIM.YRES(40));
        rHud_ammo0    = new Rect(iSAGapW + Screen.width - GUIM.YRES(98),    iSBGap - GUIM.YRES(17),    GUIM.YRES(40), GUIM.YRES(40));
        rHud_ammo1    = new Rect(iSAGapW + Screen.width - GUIM.YRES(82),    iSBGap - GUIM.YRES(17),    GUIM.YRES(40), GUIM.YRES(40));

        rWeapon.Set(iSAGapW + Screen.width - GUIM.YRES(200), iSBGap + GUIM.YRES(7), GUIM.YRES(180), GUIM.YRES(90));
        // A rectangle whose x is the right edge and whose width is negative draws the weapon
        // texture mirrored across the same area as rWeapon.
        rWeaponInvert.Set(rWeapon.x + rWeapon.width, rWeapon.y, -rWeapon.width, rWeapon.height);
        rWeaponInvert2.Set(rWeapon.x + rWeapon.width, rWeapon.y, -rWeapon.height/2, rWeapon.height/2);
        rWeaponInvertPistol.Set(rWeapon.x + rWeapon.width + rWeapon.height/2, rWeapon.y, -rWeapon.width, rWeapon.height);

        rHomeIcon.Set(GUIM.YRES(4), GUIM.YRES(4), GUIM.YRES(20), GUIM.YRES(20));
        rHomeIconTouch.Set(GUIM.YRES(4), GUIM.YRES(4), GUIM.YRES(64), GUIM.YRES(64));

        // Cooldown ring area for DrawSkill; rSkillFull0 is the ready icon and rSkillFull1 the
        // larger frame drawn around it.
        rSkillEmpty.Set(Screen.width/2f - GUIM.YRES(38), Screen.height - GUIM.YRES(118), GUIM.YRES(76), GUIM.YRES(76));
        rSkillFull0.Set(Screen.width/2f - GUIM.YRES(38), Screen.height - GUIM.YRES(126), GUIM.YRES(76), GUIM.YRES(76));
        rSkillFull1.Set(Screen.width/2f - GUIM.YRES(45), Screen.height - GUIM.YRES(133), GUIM.YRES(90), GUIM.YRES(90));
        
        rHelpSkill.Set(Screen.width/2f - GUIM.YRES(16), Screen.height - GUIM.YRES(50), GUIM.YRES(32), GUIM.YRES(32));
        
        rSpecial.Set(Screen.width - GUIM.YRES(92), Screen.height - GUIM.YRES(200), GUIM.YRES(80), GUIM.YRES(40));
        rSpecial.Set(Screen.width - GUIM.YRES(132), Screen.height/2f - GUIM.YRES(78), GUIM.YRES(120), GUIM.YRES(60));
		//рамка из двух частей
		OnResizeProgressBar();
    }

    /// <summary>
    /// Two 171-unit bars beside the centre with a 78-unit gap for the timer between them; the
    /// height is one eighth of the width. UpdatePoints calls this again before sizing the fills.
    /// </summary>
    private void OnResizeProgressBar()
    {
        rProgressBar[0] = new Rect(Screen.width/2f - GUIM.YRES(210), GUIM.YRES(26), GUIM.YRES(171), GUIM.YRES(21.375f));
        rProgressBar[1] = new Rect(Screen.width/2f + GUIM.YRES(39), GUIM.YRES(26), GUIM.YRES(171), GUIM.YRES(21.375f));
    }

    /// <summary>
    /// Draw order is stacking order: the vignette goes first and everything after paints over it.
    /// The dead view replaces the whole living set, while damage numbers, chat messages, the score
    /// banner and the touch buttons are drawn in both states.
    /// </summary>
    void OnGUI()
    {
        if (!show) return;

        GUI.color = b50;
        GUI.DrawTexture(rVig, tVig);
        GUI.color = Color.white;

        if (Controll.inDeath)
        {
            DrawDeath();
        }
        else
        {
            DrawZoom();
            DrawHP();
            DrawAmmo();
            DrawWeapon();
            DrawCrosshair();
            DrawHitmark();
            DrawNames();
            DrawReload();
            DrawKillName();
            DrawSkill();
            DrawTop(); 
            DrawIcons(); 
            DrawPrepare(); 
            DrawSplitEffect();
            DrawEnemyMark();
            DrawFade();
            DrawHint();
            DrawShield();
            DrawKillScreen();
        }
        
        DrawDamage();

        HUDMessage._OnGUI();
        DrawScoreName();

        if (showmenu)
        {
            GUITop.cs.DrawMenuMobile();
        }
        else
        {
            GUI.color = b25;
            // ControllTouch.rSkill slots 5 and 6 hold the menu and class buttons; they are hidden
            // while the mobile menu is open.
            GUI.DrawTexture(ControllTouch.rSkill[5], ControllTouch.tBack);
            GUI.color = Color.white;
            GUI.DrawTexture(ControllTouch.rSkill[5], ControllTouch.tMenu);
            
            GUI.color = b25;
            GUI.DrawTexture(ControllTouch.rSkill[6], ControllTouch.tBack);
            GUI.color = Color.white;
            GUI.DrawTexture(ControllTouch.rSkill[6], ControllTouch.tClass);

        }
		
        GUI.color = b25;
        // Slot 3, the reload button, is drawn every pass whatever the menu state.
        GUI.DrawTexture(ControllTouch.rSkill[3], ControllTouch.tBack);
        GUI.color = Color.white;
        GUI.DrawTexture(ControllTouch.rSkill[3], ControllTouch.tReload);
		
		// The zoom button shows only for weapon indexes 3, 12 and 15, the same three that DrawZoom
		// has scope textures for.
		if (Shooter.cw != null)
		if (Shooter.cw.idx==3 || Shooter.cw.idx==12 || Shooter.cw.idx==15)
        {
			GUI.color = b25;
			GUI.DrawTexture(ControllTouch.rSkill[4], ControllTouch.tBack);
			GUI.color = Color.white;
			GUI.DrawTexture(ControllTouch.rSkill[4], ControllTouch.tZoom);
		}
		
    }

    /// <summary>
    /// When the skill is ready, draws the class icon framed by the full ring, except for class id
    /// 3. While cooling down, it shows a 20-step ring and a percentage. For example, with cooldown
    /// 30 and 15 s left, progress is 0.5, selectpic is (int)(20 − 10) = 10, and the text reads
    /// "50".
    /// </summary>
    void DrawSkill()
    {
        if (Time.time >= timeskill)
        {
            GameClass.Player p = PLC.cs.GetLocalPlayer();
            if (p == null) return;
            if (p.classid == 3) return;
            GUI.DrawTexture(rSkillFull0, tSkill[p.classid]);
            GUI.color = GUIM.colorlist[5];
            GUI.DrawTexture(rSkillFull1, GUIInv.tProgress[0]);
        }
        else
        {
            float left = timeskill - Time.time;
            float progress = left / cooldown;
            int selectpic = (int)(20f - progress * 20f);
            string s = (selectpic*5).ToString("0");
            GUI.color = cc;
            // At the very start of the cooldown selectpic is 0, so no ring frame is drawn and only
            // the number shows.
            if (selectpic > 0) GUI.DrawTexture(rSkillEmpty, GUIInv.tProgress[selectpic]);
            GUI.color = ct;
            GUIM.DrawText(rSkillEmpty, s, TextAnchor.MiddleCenter, BaseColor.White, 0, 24, false);
            GUI.color = Color.white;
        }
    }

    /// <summary>
    /// Kicks the crosshair out to size 6; DrawCrosshair shrinks it one step each time another 0.02
    /// s has passed.
    /// </summary>
    public void SetAttack()
    {
        crosshair_size = 6;
        crosshair_time = Time.time + 0.02f;
    }

    /// <summary>
    /// Hidden while scoped. The deadline moves forward by 0.02 s from its previous value and only
    /// one step is taken per call, so slow OnGUI passes catch up gradually instead of snapping back
    /// to 0.
    /// </summary>
    private void DrawCrosshair()
    {
        if (Shooter.inZoom) return;

        if (crosshair_size != 0)
        if (Time.time > crosshair_time)
        {
            crosshair_size--;
            crosshair_time += 0.02f;
        }        
        if (crosshair_size < 0)
        {
            crosshair_size = 0;
        }

        GUI.color = a50;
        GUI.DrawTexture(rCrosshair[crosshair_size], tCrosshair);
        GUI.color = Color.white;

    }

    /// <summary>
    /// Shows the red hit marker for 0.1 s after the last SetDamage call, then clears the flag so
    /// later passes return at once.
    /// </summary>
    void DrawHitmark()
    {
        if (!hitmark) return;

        if (Time.time < hitmark_time + 0.1f)
        {
            GUI.color = r50;
            GUI.DrawTexture(rHitmark, tHitmark);
            GUI.color = Color.white;
        }
        else
        {
            hitmark = false;
        }
    }

    /// <summary>
    /// Starts a 2-second elimination banner with the victim text followed by the localized suffix.
    /// </summary>
    public void SetKillName(string msg)
    {
        drawkillname = true;
        killnametime = Time.time + 2;
        killnamemsg = msg + " " + sEliminated;
    }

    private void DrawKillName()
    {
        if (!drawkillname) return;

        if (Time.time > killnametime)
        {
            drawkillname = false;
            return;
        }

        // left is the time elapsed since SetKillName. During the first 0.1 s the font grows from 0
        // to 36; at 0.05 s it is 18.
        float left = 2.0f - (killnametime - Time.time);
        int size = 36;
        if (left < 0.1f)
        {
            size = (int)(size*(left*10));
        }
        GUIM.DrawText(new Rect(0, GUIM.YRES(200), Screen.width, GUIM.YRES(40)), killnamemsg, TextAnchor.MiddleCenter, BaseColor.White, 0, size, true);
    }

    /// <summary>
    /// The pop-in is timed against a fixed 3-second reference, while sec alone decides how long the
    /// banner stays up.
    /// </summary>
    public void SetScoreName(string msg, float sec)
    {
		scorename = true;
        scorenametime = Time.time + 3;
		scorenametimeend = Time.time + sec;
		scorenamemsg =  msg;
	}
	
	public void DrawScoreName()
	{
		if (!scorename) return;
		
        if (Time.time > scorenametimeend)
		{
			scorename = false;
			return;
		}
        
        // left is the time elapsed since SetScoreName. The font grows over the first 0.1 s, then
        // holds at 36 until scorenametimeend.
        float left = 3.0f - (scorenametime - Time.time);
        int size = 36;
        if (left < 0.1f)
        {
            size = (int)(size*(left*10));
        }
        if (left > 1)   size = 36;
        GUIM.DrawText(new Rect(0, GUIM.YRES(120), Screen.width, GUIM.YRES(40)), scorenamemsg, TextAnchor.MiddleCenter, BaseColor.White, 0, size, true);
	}

    /// <summary>
    /// Shows the preparation banner only while TimerPrepare is nonzero.
    /// </summary>
    void DrawPrepare()
    {
        if (TimerPrepare == 0) return;
        GUIM.DrawText(new Rect(0, GUIM.YRES(230), Screen.width, GUIM.YRES(40)), sPrepareTime, TextAnchor.MiddleCenter, BaseColor.White, 0, 36, true);
    }

    /// <summary>
    /// Draws the health number with a team-colored slash, then a bar built from 20-HP segments.
    /// Texture coordinate 1.0 corresponds to 320 HP. With maxhealth 100 the bar has 5 segments and
    /// a UV width of 0.3125; at 50 HP the yellow fill is half as wide and samples 0.15625, so
    /// segments keep the same scale. Integer division means maxhealth 110 still gives 5 segments.
    /// </summary>
    void DrawHP()
    {
        GUIM.DrawText(rHud_hp,      sHealth, TextAnchor.UpperRight, BaseColor.White,      0, 52, false);
        GUIM.DrawText(rHud_hp0,     "/",    TextAnchor.MiddleLeft, ((Controll.team==0)?BaseColor.Red:BaseColor.Blue), 0, 32, false);
        GUIM.DrawText(rHud_hp1,     "HP",   TextAnchor.MiddleLeft, BaseColor.LightGray2, 0, 32, false);

        GameClass.Player p = PLC.cs.GetLocalPlayer();
        if (p == null) return;
        
        int   len_frame = p.maxhealth/20;
        int chw = (int)GUIM.YRES(42);
        int chl = len_frame * chw;
        float max = p.maxhealth/(16.0f*20.0f);
        float per = p.health/(16.0f*20.0f);

        float procent = (float)p.health/p.maxhealth;

        Rect rh = new Rect(rHud_bar.x, rHud_bar.y, chl, rHud_bar.height);

        GUI.color = Color.black;
        GUI.DrawTextureWithTexCoords(rh, tHealthBar2, new Rect(0,0,max,1));
        GUI.color = color_yellow;
        GUI.DrawTextureWithTexCoords(new Rect(rh.x, rh.y, rh.width*procent, rh.height), tHealthBar2, new Rect(0,0,per,1));

        GUI.color = Color.white;
    }

    /// <summary>
    /// Clip and reserve counts come as ready-made strings from the current weapon.
    /// </summary>
    void DrawAmmo()
    {
        if (Shooter.cw == null) return;
        GUIM.DrawText(rHud_ammo,  Shooter.cw.sCurrclip,   TextAnchor.UpperRight,  BaseColor.White,      0, 52, false);
        GUIM.DrawText(rHud_ammo0, "/",                    TextAnchor.MiddleLeft,  BaseColor.Orange, 0, 32, false);
        GUIM.DrawText(rHud_ammo1, Shooter.cw.sCurrammo,    TextAnchor.MiddleLeft,  BaseColor.LightGray2, 0, 32, false);
    }

    /// <summary>
    /// Builds the string once per change so OnGUI can reuse it every pass.
    /// </summary>
    public void SetHealth(int val)
    {
        health = val;
        sHealth = health.ToString();
    }

    /// <summary>
    /// Chooses the slot with the smallest expiry time, which is either an already expired slot or
    /// the oldest live number; ties go to the lowest index. The number lives for 0.75 s, and the
    /// hitmark starts at the same moment.
    /// </summary>
    public void SetDamage(int type, int val)
    {
        int selectpool = 0;
        for (int i=1; i<5; i++)
        {
            if (dmglist[i].time < dmglist[selectpool].time)
            {
                selectpool = i;
            }
        }
        dmglist[selectpool].type = type;
        dmglist[selectpool].damage = val.ToString();
        dmglist[selectpool].time = Time.time + 0.75f;

        hitmark = true;
        hitmark_time = Time.time;
    }

    /// <summary>
    /// Draws the current weapon's white image mirrored; nothing is drawn if it has none. The
    /// special weapon button appears only once Shooter.nextattack2 has passed.
    /// </summary>
    void DrawWeapon()
    {
        if (Shooter.cw == null) return;

        int gun = Shooter.cw.idx;
        if (GUIInv.weapon[gun].imgwhite == null) return;

        GUI.DrawTexture(rWeaponInvert, GUIInv.weapon[gun].imgwhite);

        if (Time.time > Shooter.nextattack2)
        {
            int special = Shooter.special.idx;
            GUI.color = b25;
            GUI.DrawTexture(ControllTouch.rSkill[2], ControllTouch.tBack);
            GUI.color = Color.white;
            GUI.DrawTexture(rSpecial, GUIInv.weapon[special].imgwhite);
        }
    }

    /// <summary>
    /// For each live number, delta runs from 0.75 down to 0 and s from 37 down to 0, so ram grows
    /// from about 0.5 to 37.5. The number drifts right and rises four times as fast while its font
    /// shrinks to a floor of 4. For example, 0.25 s after a hit, delta is 0.5, s is 25 and ram is
    /// 12.5, so the text sits 12.5 units right and 50 up at size 25.
    /// </summary>
    private void DrawDamage()
    {
        float coord_x = GUIM.YRES(24);
        float coord_y = GUIM.YRES(48);
        float time = Time.time;
        for (int i=0; i<5; i++)
        {
            if (time > dmglist[i].time) continue;
            
            GameClass.HUDDamage item = dmglist[i];
            float delta = item.time - time;
            int s = (int)(delta*50);            
            float ram = 37.5f-(s);
            // The floor is applied after ram is computed, so the drift keeps going while the font
            // stops shrinking.
            if (s<4) s = 4;
            GUIM.DrawText(new Rect(Screen.width/2f + coord_x + ram * GUIM.YRES(1), Screen.height/2f - coord_y - ram * GUIM.YRES(4), GUIM.YRES(80), GUIM.YRES(40)), item.damage, TextAnchor.MiddleCenter, BaseColor.Red, 0, s, false);
        }
    }
	
	/// <summary>
	/// Letterbox bars while dead, plus a countdown of the 5 s since Controll.death_time; the text
	/// disappears once the count goes negative.
	/// </summary>
	void DrawDeath()
	{
        Rect rUp   = new Rect(0, 0, Screen.width, GUIM.YRES(32));
        Rect rDown = new Rect(0, Screen.height - GUIM.YRES(32), Screen.width, GUIM.YRES(32));
        Rect rMessage = new Rect(0, Screen.height - GUIM.YRES(64), Screen.width, GUIM.YRES(32));

        GUI.DrawTexture(rUp, TEX.GetTextureByName("black"));
        GUI.DrawTexture(rDown, TEX.GetTextureByName("black"));

        float left = 5.0f - (Time.time - Controll.death_time);
        if (left >= 0)
        {            
            GUIM.DrawText(rMessage, sRespawnWaiting + " " + left.ToString("0.0"), TextAnchor.MiddleCenter, BaseColor.White, 0, 20, true);
        }
    }

    /// <summary>
    /// State shared with the static SetHint so any code can post a 4-second hint without the
    /// instance.
    /// </summary>
    private static bool showhint = false;
    private static float hinttime = 0;
    private static string sHintMsg = string.Empty;    

    public static void SetHint(string msg)
    {
        showhint = true;
        hinttime = Time.time + 4;
        sHintMsg = msg;
    }

    /// <summary>
    /// Shows the hint for 4 s and clears showhint on the first pass after it expires.
    /// </summary>
    void DrawHint()
    {
        if (!showhint) return;
        if (Time.time > hinttime) { showhint = false; return; };

        Rect r = new Rect(0, GUIM.YRES(520), Screen.width, GUIM.YRES(32));
        GUIM.DrawText(r, sHintMsg, TextAnchor.MiddleCenter, BaseColor.White, 0, 20, true);
    }

    /// <summary>
    /// Shows the shield icon with the remaining seconds to one decimal place and the localized
    /// caption beneath it.
    /// </summary>
    void DrawShield()
    {
        if (!showshield) return;
        if (Time.time > timeshield) {  showshield = false; return; }

        Rect r = new Rect((Screen.width/2f) - GUIM.YRES(32), Screen.height/2 + GUIM.YRES(120), GUIM.YRES(64),  GUIM.YRES(64));
        Rect r2 = new Rect(r.x - GUIM.YRES(64), r.y + r.height, r.width + GUIM.YRES(128), GUIM.YRES(28));
        GUI.DrawTexture(r, tShield);
        string t = (timeshield - Time.time).ToString("0.0");
        GUIM.DrawText(r, t, TextAnchor.MiddleCenter, BaseColor.Black, 0, 20, false);
        GUIM.DrawText(r2, sProtection, TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);
    }

    private void DrawKillScreen()
    {
    }

    /// <summary>
    /// Tags every other player whose visible flag UpdateDrawName has set; the local player's team
    /// decides whether a tag is drawn as friend or foe.
    /// </summary>
    private void DrawNames()
    {
        GameClass.Player lp = PLC.cs.GetLocalPlayer();
        if (lp == null) return;
        for (int i=0; i<PLC.MAX_PLAYERS; i++)
        {
            GameClass.Player p = PLC.cs.GetPlayer(i);
            if (p == null) continue;
            if (p.po == null) continue;
            if (!p.visible) continue;
            if (p.index == lp.index) continue;
            DrawPlayerName(p, lp.team);
        }

        GUI.color = Color.white;
    }
    
    /// <summary>
    /// Scratch values shared by every DrawPlayerName call; they are overwritten on each call.
    /// </summary>
    private static Vector3 p2d;
    private static Vector3 pos;
    private static Rect r;

    /// <summary>
    /// Projects a point 2.2 units above the player. Screen y is flipped because WorldToScreenPoint
    /// counts up from the bottom while GUI counts down from the top. The tag is drawn only if the
    /// target is within 90° of the camera's forward direction and in front of it (z &gt; 0).
    /// </summary>
    private void DrawPlayerName(GameClass.Player p, int team)
    {
        GUI.color = Color.white;

        pos = p.currPos + Vector3.up*2.2f;
        p2d = Controll.csCam.WorldToScreenPoint(pos);
        p2d.y = Screen.height - p2d.y;

        float a = Vector3.Angle(p.currPos - Controll.trControll.localPosition, Controll.trCamera.forward);
        if (a < 90 && p2d.z > 0)
        {
            r.Set(p2d.x - GUIM.YRES(100), p2d.y - GUIM.YRES(20), GUIM.YRES(200), GUIM.YRES(20));        
            GUIM.DrawText(r, p.playername, TextAnchor.MiddleCenter, ((p.team==team)?BaseColor.LightBlue:BaseColor.LightRed4), 0, 10, false);
            
            // Same segment scheme as DrawHP at 15 units per segment, centred by shifting half the
            // length left. The fill width r.width·per/max reduces to health/maxhealth of the bar.
            int   len_frame = p.maxhealth/20;
            int chw = (int)GUIM.YRES(15);
            int chl = len_frame * chw;
            int cold = chl/2;
            float max = p.maxhealth/(16.0f*20.0f);
            float per = p.health/(16.0f*20.0f);
            
            r = new Rect(p2d.x-cold, p2d.y, chl, GUIM.YRES(12));
            
            GUI.color = Color.black;
            GUI.DrawTextureWithTexCoords(r, tHealthBar, new Rect(0,0,max,1));
            if (p.team==team) GUI.color = Color.white;
            else GUI.color = GUIM.colorlist[7];
            GUI.DrawTextureWithTexCoords(new Rect(r.x, r.y, r.width*per/max, r.height), tHealthBar, new Rect(0,0,per,1));

            // Marked players get a red arrow 40 units above their health bar.
            if (p.mark) {
                GUI.color = Color.red;
                GUI.DrawTexture(new Rect(p2d.x-GUIM.YRES(10), r.y - GUIM.YRES(40), GUIM.YRES(20), GUIM.YRES(20)), tArrow);
            }
        }
    }

    /// <summary>
    /// Runs only between Shooter.reload_start and reload_end. The icon scales in over the first 0.1
    /// s and out over the last 0.1 s.
    /// </summary>
    void DrawReload()
    {
        if (!Controll.inReload) return;
        if (Time.time > Shooter.reload_end) return;
        if (Time.time < Shooter.reload_start) return;

        float delta = Time.time - Shooter.reload_start;
        float timefull = Shooter.reload_end - Shooter.reload_start;
        float size = GUIM.YRES(80);
        float min = 0.1f;

        if (delta < min)          size = GUIM.YRES(80)*delta*10;
        else if (delta > timefull-min)   size = GUIM.YRES(80)*(timefull-delta)*10;

        rReload.Set(0,0,size,size);
        rReload.center = new Vector2(Screen.width, Screen.height)/2;

        // The 0.01 offset keeps the frame index at most 7 when delta reaches timefull: 0.99/0.125
        // gives 7, while 1.0 would give 8 and run past rReloadFrame. Halfway through, 0.49/0.125
        // gives frame 3.
        float progress = delta/timefull-0.01f;
        if (progress < 0) progress = 0;
        int selectpic = (int)(progress / 0.125f);
        GUI.DrawTextureWithTexCoords(rReload, tReload, rReloadFrame[selectpic]);        
    }

    // --------------------------------------------------------------
    // --------------------------- TOP ------------------------------
    // --------------------------------------------------------------
    
    private static Color[] cl = new Color[]{Color.red, Color.blue, Color.black};
    private StringBuilder sb = new StringBuilder();     
    private Color color_what = Color.red;
    
    /// <summary>
    /// Draws both bar backgrounds at half alpha, the round clock, the lead text, the team-colored
    /// fills and their percentages. The fill rectangles come from UpdatePoints.
    /// </summary>
    void DrawTop()
    {
        GUI.color = c50;
        GUI.DrawTexture(rProgressBar[0], tProgressBar);
        GUI.DrawTexture(rProgressBar[1], tProgressBar);
        GUI.color = Color.white;

        GUIM.DrawText(rTimer, sRoundTime, TextAnchor.MiddleRight, BaseColor.Yellow, 0, 20, false);
        GUIM.DrawText(rTimerInfo, sLead[lead], TextAnchor.MiddleCenter, BaseColor.White, 0, 16, false);

        rProgressText[0] = new Rect(rProgressBar[0].x, rProgressBar[0].y + GUIM.YRES(22), rProgressBar[0].width, GUIM.YRES(20));
        rProgressText[1] = new Rect(rProgressBar[1].x, rProgressBar[1].y + GUIM.YRES(22), rProgressBar[1].width, GUIM.YRES(20));

        GUI.color = GUIM.colorlist[2];
        GUI.DrawTextureWithTexCoords(rProgressBarLine[0], tProgressBarLine, rProgressBarLineCoord[0]);
        GUI.color = GUIM.colorlist[4];
        GUI.DrawTextureWithTexCoords(rProgressBarLine[1], tProgressBarLine, rProgressBarLineCoord[1]);        
        GUI.color = Color.white;

        GUIM.DrawText(rProgressText[0], sPointsProc[0], TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
        GUIM.DrawText(rProgressText[1], sPointsProc[1], TextAnchor.MiddleCenter, BaseColor.White, 0, 14, false);
    }
    
    /// <summary>
    /// Maps 0 to 100 percent onto the middle of the bar texture: the fill starts at minbar and ends
    /// at 1 − minbar. At 50 percent the fraction is 0.07421875 + 0.5·0.8515625 = 0.5. It then sets
    /// lead from the local player's team view: 0 ahead, 1 behind, 2 level, and 2 for a missing
    /// player or a team other than 0 or 1.
    /// </summary>
    public void UpdatePoints(int p0, int p1)
    {
        float minbar = 0.07421875f;
        float maxbar = minbar*2;
        float sizebar = 1 - maxbar;

        float procbar0 = p0/100.0f * sizebar + minbar;
        float procbar1 = p1/100.0f * sizebar + minbar;

        OnResizeProgressBar();
        rProgressBarLine[0] = new Rect(rProgressBar[0].x, rProgressBar[0].y, rProgressBar[0].width*procbar0, rProgressBar[0].height);
        rProgressBarLineCoord[0] = new Rect(0,0,procbar0,1);

        rProgressBarLine[1] = new Rect(rProgressBar[1].x, rProgressBar[1].y, rProgressBar[1].width*procbar1, rProgressBar[1].height);
        rProgressBarLineCoord[1] = new Rect(0,0,procbar1,1);

        sPointsProc[0] = p0 + "%";
        sPointsProc[1] = p1 + "%";

        lead = 2;
        GameClass.Player p = PLC.cs.GetLocalPlayer(); 
        if (p != null)
        {
            if (p.team == 0)
            {
                if (p0 > p1) lead = 0;
                else if (p0 < p1) lead = 1;
            }
            else if (p.team == 1)
            {
                if (p1 > p0) lead = 0;
                else if (p1 < p0) lead = 1;
            }
        }
    }

    /// <summary>
    /// Slot 0 takes team 0's color once s0 is above 0, and slot 1 takes team 1's color once s1 is
    /// above 0. Slot 2 goes to whichever team has more than 1, with team 0 checked first. Slot 3
    /// follows steam. For s0=2, s1=1 and steam=1, slots 0, 2 get colorlist[2] and slots 1, 3 get
    /// colorlist[4].
    /// </summary>
    public static void UpdateScore(int s0, int s1, int steam)
    {
        cScore[0] = Color.white;
        cScore[1] = Color.white;
        cScore[2] = Color.white;
        cScore[3] = Color.white;

        if (s0 > 0)
        {
            cScore[0] = GUIM.colorlist[2];
        }
        if (s1 > 0)
        {
            cScore[1] = GUIM.colorlist[4];
        }

        if (s0 > 1)
        {
            cScore[2] = GUIM.colorlist[2];
        }
        else if (s1 > 1)
        {
            cScore[2] = GUIM.colorlist[4];
        }

        if (steam == 0)
        {
            cScore[3] = GUIM.colorlist[2];
        }
        else if (steam == 1)
        {
            cScore[3] = GUIM.colorlist[4];
        }
    }

    
    /// <summary>
    /// Marks the capture point in screen space. Within 6 units, a fixed icon is drawn above the
    /// bottom centre and the method returns.
    /// </summary>
    void DrawIcons()
    {
        if (Map.cs.goCapture == null) return;
        if (Controll.csCam == null) return;

        Vector3 pos = Controll.csCam.WorldToScreenPoint(Map.cs.goCapture.transform.localPosition + Vector3.up);
        pos.y = Screen.height - pos.y;
        float d = Vector3.Distance(Controll.currPos, Map.cs.goCapture.transform.localPosition);

        if (d < 6)
        {
            Rect rNear = new Rect(Screen.width/2f - GUIM.YRES(16), Screen.height - GUIM.YRES(180), GUIM.YRES(32), GUIM.YRES(32));
            GUI.color = pcolor[pointsteam];
            GUI.DrawTexture(rNear, tCaptureIcon);
            GUI.color = Color.white;
            return;
        }

        // When the point is behind the camera, the projection is mirrored, so x is flipped and the
        // icon is pinned to the bottom to point the right way.
        if (pos.z < 0)
        {            
            pos.y = Screen.height;
            pos.x = Screen.width - pos.x;
        }

        // Clamps the icon inside side margins of 160 units and top and bottom margins of 140 so it
        // never leaves the screen.
        float marginTB = GUIM.YRES(160);
        float marginTop = GUIM.YRES(140);

        if (pos.x < marginTB)
            pos.x = marginTB;
        if (pos.x > Screen.width - marginTB)
            pos.x = Screen.width - marginTB;
        if (pos.y < marginTop)
            pos.y = marginTop;
        if (pos.y > Screen.height - marginTop)
            pos.y = Screen.height - marginTop;

        Rect s = new Rect(pos.x - GUIM.YRES(16), pos.y - GUIM.YRES(16), GUIM.YRES(32), GUIM.YRES(32));
        GUI.color = pcolor[pointsteam];
        GUI.DrawTexture(s, tCaptureIcon);

        if (d >= 6)
        {
            Rect sD = new Rect(s.x, s.y - GUIM.YRES(32), GUIM.YRES(32), GUIM.YRES(32));
            GUIM.DrawText(sD, "ЦЕЛЬ\n" + d.ToString("0") +"м", TextAnchor.MiddleCenter, BaseColor.White, 0, 12, false);
        }

        GUI.color = Color.white;
    }
    
    /// <summary>
    /// Starts the preparation phase and plays the round-start sound at the options volume through
    /// the camera's AudioSource.
    /// </summary>
    public void SetPrepare(int timeleft)
    {
        tTimerPrepare = Time.time;
        TimerPrepare = timeleft;
        AudioSource audio = Controll.trCamera.gameObject.GetComponent<AudioSource>();
        audio.volume = GUIOptions.volume;
        audio.PlayOneShot(sStartRound);
    }

    /// <summary>
    /// timeleft seeds the recount in UpdateTimer, while timeleft_visual is only shown until the
    /// next recount. For example, 125 becomes "02:05".
    /// </summary>
    public void SetTimer(int timeleft, int timeleft_visual)
    {
        tTimerRound = Time.time;
        TimerRound = timeleft;
        int m = timeleft_visual / 60;
        int s = timeleft_visual - (m*60);
        sRoundTime = m.ToString("00") +":" + s.ToString("00");
    }

    /// <summary>
    /// Polls input every frame: Tab held shows the scoreboard; Escape or backquote toggles the
    /// menu; Return opens chat; F12 toggles fullscreen; M toggles class selection and frees the
    /// cursor while it is open.
    /// </summary>
    void Update()
    {
        UpdateTimer();

        UpdateDevDropMenu();
        UpdateDrawName();
        HUDScore.show = Input.GetKey(KeyCode.Tab);
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.BackQuote))
        {
            ToggleEscapeMenu();
        }
        if (Input.GetKeyUp(KeyCode.Return))
        {
            HUDMessage.SetChatEdit(true, 0);
        }
        if (Input.GetKeyUp(KeyCode.F12))
        {
            Screen.fullScreen = !Screen.fullScreen;
        }
        if (Input.GetKeyUp(KeyCode.M))
        {
            bool result = !HUDSelect.show;
            HUDSelect.SetActive(result);
            Controll.lockcursor = !result;
        }
    }

    /// <summary>
    /// Same toggle as the M key, for callers such as touch buttons.
    /// </summary>
    public void ChangeClass()
    {
        bool result = !HUDSelect.show;
        HUDSelect.SetActive(result);
        Controll.lockcursor = !result;        
    }

    public void ToggleEscapeMenu()
    {   
        SetEscapeMenu(!showmenu);
    }

    /// <summary>
    /// The cursor is locked only while the menu is closed, and the options panel is hidden on every
    /// change.
    /// </summary>
    public static void SetEscapeMenu(bool val)
    {
        showmenu = val;
        Controll.lockcursor = !showmenu;
        GUIOptions.SetActive(false);
    }

    /// <summary>
    /// Sets Player.visible for DrawNames. The local player is never visible and teammates always
    /// are. An enemy is rechecked only after its tVisible time, using a line cast at +1 height from
    /// the local controller to that enemy.
    /// </summary>
    private void UpdateDrawName()
    {
        GameClass.Player lp = PLC.cs.GetLocalPlayer();
        if (lp == null) return;
        if (Controll.trControll == null) return;

        float time = Time.time;        
        RaycastHit hit;

        for (int i=0; i<PLC.MAX_PLAYERS; i++)
        {
            GameClass.Player p = PLC.cs.GetPlayer(i);
            if (p == null) continue;
            if (p.po == null) continue;

            if (p.index == lp.index)
            {
                p.visible = false;
                continue;
            }

            if (p.team == lp.team)
            {
                p.visible = true;
                continue;
            }

            if (time < p.tVisible)
            {
                continue;
            }            

            p.mark = false;

            // No hit at all counts as hidden, so an enemy shows only when the cast lands on a
            // player collider. It is retried in 0.2 s.
            if (Physics.Linecast(Controll.trControll.localPosition + Vector3.up, p.currPos + Vector3.up, out hit) == false)
            {
                p.tVisible = time + 0.2f;
                p.visible = false;
                continue;
            }

            // The hit may be a different player standing in the line. That player, not necessarily
            // p, is made visible for 0.4 s, while p keeps its old flag until its own next check.
            GameClass.Player p2 = PLC.cs.GetPlayer(hit.transform);

            if (p2 == null)
            {
                p.tVisible = time + 0.2f;
                p.visible = false;
            }
            else
            {
                p2.visible = true;
                p2.tVisible = time + 0.4f;
            }

        }
    }
	
	/// <summary>
	/// Throttle deadline for UpdateTimer; SetActive zeroes it to force an immediate refresh.
	/// </summary>
	private static float tThink = 0;
	
	/// <summary>
	/// Twice a second, outside the preparation phase, recounts the clock as TimerRound minus the
	/// seconds since SetTimer and clamps negatives to "00:00".
	/// </summary>
	void UpdateTimer()
	{
		if (Time.time < tThink) return;
		tThink = Time.time + 0.5f;
        
        if (TimerPrepare == 0 && TimerRound != 0)
        {
            int left = (int)(TimerRound - (Time.time - tTimerRound));
            if (left < 0)
            {
                sRoundTime = "00:00";
            }
            else
            {
                int m = left / 60;
                int s = left - (m*60);
                sRoundTime = m.ToString("00") +":" + s.ToString("00");
            }
        }
	}
    

    /// <summary>
    /// Shows the end-of-match black bars at the top and bottom and plays the end sound at the
    /// options volume.
    /// </summary>
    public void SetSplit(bool val)
    {
        spliteffect = true;
        AudioSource audio = Controll.trCamera.gameObject.GetComponent<AudioSource>();
        audio.volume = GUIOptions.volume;
        audio.PlayOneShot(sEndGame);
    }

    void DrawSplitEffect()
    {
        if (!spliteffect) return;
        Rect r1 = new Rect(0,0,Screen.width, GUIM.YRES(200));
        Rect r2 = new Rect(0,Screen.height-GUIM.YRES(200),Screen.width, GUIM.YRES(200));
        GUI.DrawTexture(r1, TEX.GetTextureByName("black"));
        GUI.DrawTexture(r2, TEX.GetTextureByName("black"));
    }

    /// <summary>
    /// Schedules leaving to the results screen 5 s from now.
    /// </summary>
    public void DevDropMenu()
    {
        tDevDropMenu = Time.time + 5.0f;
    }

    /// <summary>
    /// Fires once at the deadline and then resets to 0. It drops the controller menu, hides the
    /// main GUI, opens the results, shows an interstitial and frees the cursor.
    /// </summary>
    void UpdateDevDropMenu()
    {
        if (tDevDropMenu == 0) return;

        if (Time.time > tDevDropMenu)
        {
            tDevDropMenu = 0;
            Controll.cs.DropMenu();
            GUIMain.cs.HideAll();
            GUIResult.SetActive(true);
            AM.cs.ShowInterstitial();
            Controll.lockcursor = false;
        }
    }

    /// <summary>
    /// Alpha falls linearly from transparent to 0 over fadesec. For SetFade(black, 2, 0.8) with 1 s
    /// left, alpha is 0.5·0.8 = 0.4.
    /// </summary>
    void DrawFade()
    {
        if (!inFade) return;
        if (Time.time > fadetime) { inFade = false; return; }

        float left = (fadetime - Time.time) / fadesec;  
        fadecolor.a = left * transparent;
        GUI.color = fadecolor;
        GUI.DrawTexture(rPreviewHUD, tWhite);
        GUI.color = Color.white;
    }

    /// <summary>
    /// Static so SetFade can start a full-screen fade without the instance; DrawFade reads these
    /// fields.
    /// </summary>
    private static Color fadecolor = Color.black;
    private static bool inFade = false;
    private static float fadetime = 0;
    private static float fadesec = 0;
    private static float transparent = 0;

    public static void SetFade(Color c, float time, float tr = 1)
    {
        fadecolor = c;
        fadetime = Time.time + time;
        fadesec = time;
        inFade = true;
        transparent = tr;
    }

    /// <summary>
    /// Draws the player mark at rEnemy whenever EnemySkill is set.
    /// </summary>
    private void DrawEnemyMark()
    {
        if (EnemySkill == null) return;

        GUI.color = GUIM.colorlist[2];
        GUI.DrawTexture(rEnemy, tPlayerMark);
        GUI.color = Color.white;
    }

    /// <summary>
    /// While zoomed, draws a scope overlay twice as wide as it is tall, centred with height equal
    /// to the screen height; weapon indexes 3, 12 and 15 each pick their own scope texture.
    /// </summary>
    void DrawZoom()
    {
        if (Shooter.inZoom)
        {
            float h = Screen.height;
            Rect rScope = new Rect(0,0, h*2.0f, h);
            rScope.center = new Vector2(Screen.width, Screen.height)/2;

            if (Shooter.cw.idx == 3)
            {
                GUI.DrawTexture(rScope, sniper_scope);
            }
            if (Shooter.cw.idx == 12)
            {
                GUI.DrawTexture(rScope, sniper_scope2);
            }
            if (Shooter.cw.idx == 15)
            {
                GUI.DrawTexture(rScope, sniper_scope3);
            }
        }
    }
}
