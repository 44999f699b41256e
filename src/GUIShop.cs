/*
 * Draws the weapon shop screen: a column of six category buttons on the left and a scrollable
 * two-column grid of weapon cards in the center. OnResize lays out every rect from the screen
 * width and GUIM.YRES. OnGUI draws the shop only while the static show flag is set. DrawButton
 * changes the shared category filter and resizes the scroll content to match. DrawWeapons walks
 * GUIInv.weapon and places each matching card in the next free grid slot. A card's button hides
 * this screen and the inventory and opens the GUIWeapon view for that weapon.
 */
using UnityEngine;

public class GUIShop : MonoBehaviour {

    /// <summary>
    /// Read by OnGUI every frame; it is written only through SetActive.
    /// </summary>
    static bool show;
    /// <summary>
    /// Set in Awake so other scripts can call instance methods such as DrawWeapons.
    /// </summary>
    public static GUIShop cs;

    // textures
    Texture2D tGray;
    Texture2D tBack;
    Texture2D tBlack;
    Texture2D tBlue;

    Texture2D tSBack;
    Texture2D tSLabel;

    Texture2D tPurch;

    Rect rWeaponLabel;
    Rect rModuleLabel;
    Rect rSkinLabel;

    // left class area
    Rect rLeft;
    Rect rLeftLabel;
    /// <summary>
    /// Six rows: All, the four entries of GUILobby.sClass, and Handguns, in the order OnGUI passes
    /// to DrawButton.
    /// </summary>
    Rect[] rClass;
    Rect[] rClassLabel;

    // center weapons select area
    Rect rCenter;
    Rect rCenterLabel;
    Rect rCenterBody;
    /// <summary>
    /// Sixteen card slots, two per row for eight rows, in scroll-content coordinates rather than
    /// screen coordinates.
    /// </summary>
    Rect[] rWeapon;
    Vector2 scroll = Vector2.zero;
    Rect rScroll;
    Rect rScrollZone;

    Texture2D tMoney;
    Texture2D tCrystal;

    // get texts
    string sClasses;
    string sAll;
    string sHandguns;
    string sView;
    string sBuy;

    /// <summary>
    /// Selected category; 0 means all, and any other value N shows weapons whose classid is N-1.
    /// </summary>
    public static int currbutton = 0;
    /// <summary>
    /// Number of card rows the scroll content is sized for; it starts at 5 to match the All
    /// category.
    /// </summary>
    public static int hcount = 5;

    /// <summary>
    /// Opening the shop also clears GUIWeapon.inv.
    /// </summary>
    public static void SetActive (bool v) {
        show = v;
        if (v) GUIWeapon.inv = false;
    }

    void Awake () {
        cs = this;
    }

    void Start () {
        LoadLang();	
	}

    void LoadLang() {
        sClasses = Lang.GetString("_CLASSES");
        sAll = Lang.GetString("_ALL");
        sHandguns = Lang.GetString("_HANDGUNS");
        sView = Lang.GetString("_VIEW");
        sBuy = Lang.GetString("_BUY");
    }

    void LoadEnd () {
        tGray = TEX.GetTextureByName("gray");
        tBlack = TEX.GetTextureByName("black");
        tBlue = TEX.GetTextureByName("lightblue");

        tSBack = TEX.GetTextureByName("scoreback");
        tSLabel = TEX.GetTextureByName("scorelabel");

        tMoney = Resources.Load("GUI/money") as Texture2D;
        tCrystal = Resources.Load("GUI/crystal") as Texture2D;
        tPurch = Resources.Load("GUI/purchased_icon") as Texture2D;

    }

    /// <summary>
    /// Row i of the category column starts 54 units below the header and steps by the header height
    /// plus one pixel, which leaves a one-pixel gap between buttons.
    /// </summary>
    public void OnResize () {
        rLeft = new Rect(
        Screen.width / 2f - GUIM.YRES(494), GUIM.YRES(126),
        GUIM.YRES(241), GUIM.YRES(40));
        rLeftLabel = new Rect(rLeft.x + GUIM.YRES(16), rLeft.y,
        rLeft.width, rLeft.height);
        rClass = new Rect[6];
        rClassLabel = new Rect[6];
        for (int i = 0; i < 6; i++) {
            rClass[i] = new Rect(
                rLeft.x, 
                rLeft.y + GUIM.YRES(54) + (rLeft.height + 1) * i,
                rLeft.width, rLeft.height);
            rClassLabel[i] = rClass[i];
            rClassLabel[i].x += GUIM.YRES(16);
        }

        rCenter = new Rect(
        rLeft.x + rLeft.width + GUIM.YRES(13), rLeft.y,
        GUIM.YRES(734), rLeft.height);
        rCenterLabel = new Rect(rCenter.x + GUIM.YRES(16), rCenter.y, 
        rCenter.width, rCenter.height);

        rCenterBody = new Rect(rCenter.x, rCenter.y + rCenter.height, 
        rCenter.width, GUIM.YRES(520));
        // Each slot sits at x = s or 2s + w and at y = s + (s + h) * row, so it has an s margin on
        // every side; rows 0 to 7 fill indices in pairs.
        rWeapon = new Rect[16];
        int w = (int)GUIM.YRES(327);
        int h = (int)GUIM.YRES(240);
        int s = (int)GUIM.YRES(13);
        rWeapon[0] = new Rect(s, s + (s + h) * 0, w, h);
        rWeapon[1] = new Rect(s * 2 + w, s + (s + h) * 0, w, h);
        rWeapon[2] = new Rect(s, s + (s + h), w, h);
        rWeapon[3] = new Rect(s * 2 + w, s + (s + h), w, h);
        rWeapon[4] = new Rect(s, s + (s + h) * 2, w, h);
        rWeapon[5] = new Rect(s * 2 + w, s + (s + h) * 2, w, h);
        rWeapon[6] = new Rect(s, s + (s + h) * 3, w, h);
        rWeapon[7] = new Rect(s * 2 + w, s + (s + h) * 3, w, h);
        rWeapon[8] = new Rect(s, s + (s + h) * 4, w, h);
        rWeapon[9] = new Rect(s * 2 + w, s + (s + h) * 4, w, h);
        rWeapon[10] = new Rect(s, s + (s + h) * 5, w, h);
        rWeapon[11] = new Rect(s * 2 + w, s + (s + h) * 5, w, h);
        rWeapon[12] = new Rect(s, s + (s + h) * 6, w, h);
        rWeapon[13] = new Rect(s * 2 + w, s + (s + h) * 6, w, h);
        rWeapon[14] = new Rect(s, s + (s + h) * 7, w, h);
        rWeapon[15] = new Rect(s * 2 + w, s + (s + h) * 7, w, h);

        // The viewport is the center body trimmed by 2 units at the bottom.
        rScroll = new Rect(rCenterBody.x, rCenterBody.y,
        rCenterBody.width, rCenterBody.height - GUIM.YRES(2));

        OnResizeScroll();
    }

    /// <summary>
    /// Content height is hcount rows of card height plus gap, plus one trailing gap; with h = 240
    /// and s = 13, five rows give 253 * 5 + 13 = 1278. The width is 0.
    /// </summary>
    void OnResizeScroll () {
        int h = (int)GUIM.YRES(240);
        int s = (int)GUIM.YRES(13);
        rScrollZone = new Rect(0, 0, 0, (h + s) * hcount + s);
    }

    void OnGUI () {
        if (!show) return;

        GUITop.cs.DrawMenu();
        GUI.DrawTexture(rLeft, tBlue);
        GUIM.DrawText(rLeftLabel, sClasses, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);
        DrawButton(0, sAll);
        DrawButton(1, GUILobby.sClass[0]);
        DrawButton(2, GUILobby.sClass[1]);
        DrawButton(3, GUILobby.sClass[2]);
        DrawButton(4, GUILobby.sClass[3]);
        DrawButton(5, sHandguns);
        DrawWeapons(false);
    }

    public void DrawWeapons (bool inv) {
        GUI.DrawTexture(rCenter, tBlue);
        GUIM.DrawText(rCenterLabel, "ОРУЖИЕ", TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);

        GUI.DrawTexture(rCenterBody, tSBack);

        // The scroll position is taken from this view's position, but the updated value it returns
        // is discarded; the second view below sets scroll.
        GUIM.BeginScrollView (rScroll, scroll, rScrollZone);
        int n = 0;
        for (int i = 0; i < GUIInv.weapon.Length; i++) {
            if (GUIInv.weapon[i] == null) continue;
            GameClass.WeaponInv w = GUIInv.weapon[i];
            if (w.shop) {

                // In inventory mode (inv true) only purchased shop weapons are shown, and the
                // category filter is ignored.
                if (inv) {
                    if (w.purch)
                        DrawWeapon (rWeapon[n], w);
                    else continue;
                } else {
                    if (currbutton != 0) {
                        // Button id maps to classid id-1, so Handguns (id 5) matches classid 4.
                        if (w.classid != currbutton-1) continue;
                    }
                    DrawWeapon (rWeapon[n], w);
                }

                // n counts only cards that were drawn, so filtered-out weapons leave no gaps in
                // the grid.
                n++;
            }
        }
        GUIM.EndScrollView();

        // An empty scroll view over the same rect takes the scroll input, with its vertical
        // scrollbar widened to the full body width; the skin's original width is put back
        // afterwards so later scroll views keep their normal scrollbar.
        float scrollbarWidth = GUI.skin.verticalScrollbar.fixedWidth;
        GUI.skin.verticalScrollbar.fixedWidth = rCenterBody.width;
        scroll = GUIM.BeginScrollView (rScroll, scroll, rScrollZone);
        GUIM.EndScrollView();
        GUI.skin.verticalScrollbar.fixedWidth = scrollbarWidth;
    }

    /// <summary>
    /// Highlights the selected row; when the row is clicked, it also stores the selection and
    /// recomputes how tall the scroll content must be.
    /// </summary>
    void DrawButton (int id, string label) {
        if (currbutton == id) {
            GUI.DrawTexture(rClass[id], tSBack);
        } else {
            GUI.DrawTexture(rClass[id], tSLabel);
        }
            
        GUIM.DrawText(rClassLabel[id], label,
        TextAnchor.MiddleLeft, BaseColor.White, 0, 16, false);
        if (GUIM.HideButton(rClass[id])) {
            currbutton = id;

            // Counts shop weapons in this category, ignoring whether they are purchased; this
            // count matches the non-inventory filter in DrawWeapons.
            int hc = 0;
            for (int i = 0; i < GUIInv.weapon.Length; i++) {
                if (GUIInv.weapon[i] == null) continue;
                GameClass.WeaponInv w = GUIInv.weapon[i];
                if (w.shop) {
                    if (w.classid != id-1) continue;
                    hc++;
                }
            }
            // Two cards per row, rounded up: 5 weapons give (5 + 1) / 2 = 3 rows, and 0 give 0.
            // All uses a fixed 5 rows because no classid equals -1.
            hcount = (hc + 1) / 2;
            if (id == 0) hcount = 5;

            OnResizeScroll();
            // Returns to the top so an old offset is never kept over shorter content.
            scroll = Vector2.zero;
        }
    }

    /// <summary>
    /// Lays out one card relative to r: the image area is inset 13 units and leaves 80 at the
    /// bottom for prices and the button.
    /// </summary>
    void DrawWeapon (Rect r, GameClass.WeaponInv w) {
        GUI.DrawTexture(r, tSLabel);
        Rect rImage = new Rect(
        r.x + GUIM.YRES(13), r.y + GUIM.YRES(13),
        r.width - GUIM.YRES(26), r.height - GUIM.YRES(80));
        GUI.DrawTexture(rImage, tSBack);

        GUIM.DrawText(new Rect(r.x + GUIM.YRES(20), r.y + GUIM.YRES(13), 
        GUIM.YRES(128), GUIM.YRES(32)), w.weaponname, TextAnchor.MiddleLeft,
        BaseColor.White, 0, 16, false);

        // The image keeps a 2:1 aspect by making its height half of the image area's width.
        if (w.img != null)
            GUI.DrawTexture (new Rect (rImage.x, rImage.y, rImage.width, rImage.width / 2),
            w.img);

        Rect rCoinIcon = new Rect (r.x + GUIM.YRES(20), r.y + r.height - GUIM.YRES(58),
        GUIM.YRES(20), GUIM.YRES(20));
        Rect rCrystalIcon = new Rect (r.x + GUIM.YRES(20), r.y + r.height - GUIM.YRES(28),
        GUIM.YRES(20), GUIM.YRES(20));
        Rect rCoin = new Rect (r.x + GUIM.YRES(50), r.y + r.height - GUIM.YRES(58),
        GUIM.YRES(20), GUIM.YRES(20));
        Rect rCrystal = new Rect (r.x + GUIM.YRES(50), r.y + r.height - GUIM.YRES(28),
        GUIM.YRES(20), GUIM.YRES(20));
        Rect rButton = new Rect (r.x + r.width - GUIM.YRES(160), 
        r.y + r.height - GUIM.YRES(54), GUIM.YRES(147), GUIM.YRES(41));
        // The purchased badge sits 8 units in from the bottom-right corner of the image area.
        Rect rPurch = new Rect (rImage.x + rImage.width - GUIM.YRES(40),
        rImage.y + rImage.height - GUIM.YRES(40), GUIM.YRES(32), GUIM.YRES(32));

        GUI.DrawTexture (rButton, tBlue);
        if (w.purch) {
            GUI.DrawTexture (rPurch, tPurch);
            GUIM.DrawText(rButton, sView, TextAnchor.MiddleCenter,
        BaseColor.White, 0, 16, false);
        } else {
            GUI.DrawTexture (rCoinIcon, tMoney);
            GUI.DrawTexture (rCrystalIcon, tCrystal);
            GUIM.DrawText(rCoin, w.sCoin, TextAnchor.MiddleLeft,
            BaseColor.White, 0, 16, false);
            GUIM.DrawText(rCrystal, w.sCrystal, TextAnchor.MiddleLeft,
            BaseColor.White, 0, 16, false);
            GUIM.DrawText(rButton, sBuy, TextAnchor.MiddleCenter,
            BaseColor.White, 0, 16, false);
        }

        // Both the View and the Buy label lead here, and either one opens the weapon view; no
        // purchase happens in this method.
        if (GUIM.HideButton(rButton)) {
            SetActive(false);
            GUIInv.SetActive(false);
            GUIWeapon.CreateView(w);
            GUIWeapon.SetActive(true);
        }
    }


}
