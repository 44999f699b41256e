/*
 * Draws the server browser from OnGUI while the static show flag is set: the top menu, a scroll
 * view of the entries in the public server list, a refresh button, a back button and, once a row
 * is picked, a connect button. Rows are drawn by DrawServer, which also sets currserver when a row
 * is clicked; connect copies that server's address into Client and calls GUIMain.cs.Connect.
 * Dragging with the mouse inside the list scrolls it by hand, with the offset kept in scroll and
 * clamped each frame. Refresh empties the list, asks MasterClient for a new one and locks itself
 * for three seconds.
 */
using System.Collections.Generic;
using UnityEngine;

//================================================================
public class GUIServer : MonoBehaviour
{
    static private bool show = false;

    private Texture2D tBlack;
    private Texture2D tWhite;
    private Texture2D tYellow;
    private Texture2D tGray;
    private Texture2D tBack;

    private Rect rScroll;
    private Rect rScrollZone;

    //--------------------------------
    private string sRefresh;
    private string sBack;
    private string sConnect;

    static public GUIServer cs = null;

    //--------------------------------
    float timerefresh = 0f;
    /// <summary>
    /// Pointer y at the last drag step, in GUI coordinates with y counted from the top.
    /// </summary>
    float ystart = 0;
    /// <summary>
    /// True from a press inside the list until any mouse release, even one outside it.
    /// </summary>
    bool startdrag = false;

    /// <summary>
    /// Back-arrow animation phase, looping from 0 to 1.
    /// </summary>
    float backoffset = 0f;


    public List<GameClass.ServerInfo> server = new List<GameClass.ServerInfo>();

    /// <summary>
    /// Row picked by the user; while null the connect button is not drawn.
    /// </summary>
    GameClass.ServerInfo currserver = null;

    private Vector2 scroll = Vector2.zero;

    int touch_start = -1;
    //=================================
    //AWAKE
    //=================================
    void Awake()
    {
        cs = this;
    }

    //=================================
    //Start
    //=================================
    void Start()
    {
        LoadLang();
    }

    private void LoadLang()
    {
        sRefresh = Lang.GetString("_REFRESH");
        sBack = Lang.GetString("_BACK");
        sConnect = Lang.GetString("_CONNECT");
    }
    //=================================
    //SetActive
    //=================================
    static public void SetActive(bool v)
    {
        show = v;
    }

    //==================================
    void LoadEnd()
    {
        tBlack = TEX.GetTextureByName("black");
        tWhite = TEX.GetTextureByName("white");
        tYellow = TEX.GetTextureByName("yellow");
        tGray = TEX.GetTextureByName("blue");
        tBack = Resources.Load("GUI/arrback") as Texture2D;
    }

    //==========================================================================================
    void OnGUI()
    {
        if (show == false) { return; }

        GUITop.cs.DrawMenu();

        Rect rList = new Rect(Screen.width / 2f - GUIM.YRES(200), GUIM.YRES(154), GUIM.YRES(400), GUIM.YRES(468f));
        // Row pitch: a 50-unit row plus a 6-unit gap.
        int pitch = (int)GUIM.YRES(56f);

        rScroll = new Rect(rList.x, rList.y, GUIM.YRES(424), rList.height);
        // Content height grows with the list, one pitch per server.
        rScrollZone = new Rect(0, 0, 0, pitch * server.Count);


        //servers
        Rect r = new Rect(GUIM.YRES(3), GUIM.YRES(3), rList.width, GUIM.YRES(50));

        GUIM.BeginScrollView(rScroll, scroll, rScrollZone);
        for (int i = 0; i < server.Count; i++)
        {
            DrawServer(i, r, server[i]);

            r.y += pitch;
        }
        GUIM.EndScrollView();

        if (GUIM.Contains(rScroll))
        {
            // Unity mouse y counts from the bottom, so it is flipped to match GUI rects.
            Vector2 vm = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            if (Input.GetMouseButton(0))
            {
                if (startdrag == false)
                {
                    ystart = vm.y;
                    startdrag = true;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            startdrag = false;
        }


        // Moving the pointer down by dif scrolls the content up by the same amount, and ystart
        // moves on so each frame applies only the new movement.
        if (startdrag)
        {
            Vector2 vm = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            float dif = vm.y - ystart;
            scroll.y -= dif;
            ystart = vm.y;

            // The upper clamp runs first: with 5 rows the content is 280 high, so a 468-high view
            // gives a limit of -188, and the check below then pulls the offset back to 0.
            if (scroll.y > rScrollZone.height - rScroll.height)
            {
                scroll.y = rScrollZone.height - rScroll.height;
            }

            if (scroll.y < 0) { scroll.y = 0; }
        }

        //===========
        DrawBack();

        //REFRESH
        Rect rRefresh = new Rect(Screen.width / 2f - GUIM.YRES(480), GUIM.YRES(154), GUIM.YRES(180f), GUIM.YRES(48));

        // While locked, the button shows the seconds left with one decimal, such as 2.4.
        if (Time.time < timerefresh)
        {
            GUI.DrawTexture(rRefresh, tBlack);
            GUIM.DrawText(rRefresh, sRefresh + " " + (timerefresh - Time.time).ToString("0.0"),
                TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);
        }
        else
        {
            GUI.color = new Color(0, 0, 0, 0.5f);
            GUI.DrawTexture(rRefresh, tBlack);
            GUI.color = Color.white;
            GUIM.DrawText(rRefresh, sRefresh,
                TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);
        }


        // The time check keeps clicks during the countdown from sending another request.
        if (GUIM.HideButton(rRefresh) && Time.time > timerefresh)
        {
            // Old entries go first; the list stays empty until new ones are added to server.
            server.Clear();
            currserver = null;

            MasterClient.cs.send_list();
            timerefresh = Time.time + 3f;
        }

        //CONNECT
        if (currserver != null)
        {
            Rect rConnect = new Rect(Screen.width / 2f + GUIM.YRES(300), Screen.height - GUIM.YRES(146), GUIM.YRES(200), GUIM.YRES(48));
            GUI.DrawTexture(rConnect, tYellow);
            GUIM.DrawText(rConnect, sConnect,
                TextAnchor.MiddleCenter, BaseColor.Black, 0, 16f);
            if (GUIM.HideButton(rConnect))
            {
                // Client.IP and Client.PORT are set before Connect so that the picked server is
                // the one used.
                Client.IP = currserver.ip;
                Client.PORT = currserver.port;

                Console.Log("CONNECTING " + Client.IP + ":" + Client.PORT);
                GUIMain.cs.Connect();
            }
        }
    }

    //==================================
    //DRAW BACK
    public void DrawBack()
    {
        // Phase rises by 0.75 per second of repainted frames and wraps at 1, a loop of about 1.33
        // seconds.
        if (Event.current.type == EventType.Repaint) backoffset += Time.deltaTime * 0.75f;
        if (backoffset > 1)
        {
            backoffset = 0f;
        }

        // A ghost arrow slides left by up to 12 units and fades out as the phase grows, behind the
        // fixed black arrow.
        Rect rGhost = new Rect(Screen.width / 2f- GUIM.YRES(500) - 
            GUIM.YRES(12) * backoffset, Screen.height - GUIM.YRES(146), GUIM.YRES(200), GUIM.YRES(48));
        GUI.color = new Color(0, 0, 0, 1 - backoffset);
        GUI.DrawTexture(rGhost, tBack);

        Rect rBack = new Rect(Screen.width / 2f - GUIM.YRES(500), Screen.height - GUIM.YRES(146), GUIM.YRES(200), GUIM.YRES(48));
        GUI.color = Color.black;
        GUI.DrawTexture(rBack, tBack);

        GUI.color = Color.white;

        GUIM.DrawText(rBack, sBack, TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);
        if (GUIM.HideButton(rBack))
        {
            GUIMain.cs.HideAll();
            GUIMain.SetActive(true);
        }
    }

    //===================================================================
    private void DrawServer(int i, Rect r, GameClass.ServerInfo s)
    {
        // rName is the row minus a right column, rPlayers a 76-unit column for the player count, and
        // rNumber a square badge inset by 3 units for the row number.
        Rect rName = new Rect(r.x, r.y, r.width - GUIM.YRES(80), r.height);
        Rect rPlayers = new Rect(r.x + r.width - GUIM.YRES(76), r.y, GUIM.YRES(76), r.height);

        Rect rNumber = new Rect(r.x + GUIM.YRES(3), r.y + GUIM.YRES(3), r.height - GUIM.YRES(6), r.height - GUIM.YRES(6));

        // Hovered rows are highlighted and a mouse release over one selects it; the selected row
        // keeps its highlight when not hovered.
        if (GUIM.Contains(r))
        {
            GUI.DrawTexture(r, tBlack);
            if (Input.GetMouseButtonUp(0))
            {
                currserver = s;
            }
        }
        else if (currserver != null && currserver == s)
        {
            GUI.DrawTexture(r, tBlack);
        }

        GUI.color = new Color(1, 1, 1, 0.25f);
        GUI.DrawTexture(rName, tWhite);
        GUI.DrawTexture(rNumber, tBlack);
        GUI.DrawTexture(rPlayers, tBlack);
        GUI.color = Color.white;

        GUIM.DrawText(rNumber, (i + 1).ToString(),
            TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);

        // Names of servers with no players are grayed out.
        GUIM.DrawText(new Rect(r.x + r.height + GUIM.YRES(12), r.y, GUIM.YRES(200), r.height), s.servername,
            TextAnchor.MiddleLeft, (s.players > 0) ? BaseColor.White : BaseColor.Gray, 0, 16f);

        GUIM.DrawText(rPlayers, s.sPlayers,
            TextAnchor.MiddleCenter, BaseColor.White, 0, 16f);
    }

}
