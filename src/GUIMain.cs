/*
 * Draws the main menu with immediate-mode GUI and builds the 3D character preview behind it.
 * SetActive is the entry point: it resets the animation timers, and when showing it creates a
 * preview player in PLC slot 0 at a fixed spot with a shadow and a persistent backdrop; when
 * hiding it clears them. While show is set, OnGUI draws either the authorization loader or the
 * class list, equipment slots and the find-game, stats and rank buttons, then the debug row. OnGUI
 * uses the rectangles from OnResize and the textures from LoadEnd, so both must have run before
 * show turns on.
 */
using UnityEngine;

public class GUIMain : MonoBehaviour {

	/// <summary>
	/// Set in Awake so static code can reach the most recently awoken instance.
	/// </summary>
	public static GUIMain cs=null;
	/// <summary>
	/// Gates all drawing in OnGUI; changed here only through SetActive.
	/// </summary>
	public static bool show=false;
   
	Rect rInfo;

	Texture2D tGray;
	Texture2D tBack;
	Texture2D tGray0;
	Texture2D tWhite;
	Texture2D tYellow;
	Texture2D tPlayBig;
	Texture2D tShopBig;
	Texture2D tInvBig;
	Texture2D tPlay;
	Texture2D tShop;
	Texture2D tInv;
	Texture2D tLogoLeft;
	Texture2D tLogoRight;
	Texture2D tLogo;
	Texture2D tBlack;
	Texture2D tSlide;
	Texture2D tMenu_blue;
	Texture2D tMenu_orange;
	Texture2D tMenuslot0;
	Texture2D tMenuslot1;
	Texture2D tMenu_stats;
	Texture2D tMenu_top;
	Texture2D tSelectclass;
	Texture2D tLoader;

	public static string sConnectionError;
	string sFindGame;
	string sPlayerClass;
	string sEquipment;

	Rect rLogo;
	Rect rLogoBack;
	Rect rLogoLeft;
	Rect rLogoRight;
	Rect rConsole;
	Rect rButton;
	Rect rButton2;
	Rect rButton3;
	Rect rButton4;
	Rect rButton5;
	Rect rButton6;

	bool debug;
	/// <summary>
	/// slidetime is when the next shine sweep starts; slidex is the sweep's horizontal texture
	/// offset, running from 0.75 down to -0.75.
	/// </summary>
	float slidetime;
	float slidex;

	/// <summary>
	/// Four class rows, indexed like tClass, cClass and GUIInv2.currclass.
	/// </summary>
	Rect[] rClass=new Rect[4];
	Rect[] rClassIcon=new Rect[4];
	Rect[] rClassText=new Rect[4];

	Color cgray=new Color(0.1f, 0.1f, 0.1f, 1f);
	Color cgray2=new Color(0.17f, 0.17f, 0.19f, 1f);

	void Awake(){
		cs=this;
	}

	/// <summary>
	/// While false, OnGUI shows only the loader screen from DrawAuth instead of the menu.
	/// </summary>
	public static bool auth=false;
	public static Texture2D[] tClass=new Texture2D[4];

	private static GameObject goShadow=null;
	private static GameObject goMenuCamera=null;

	public static GameObject goBack=null;


	void Start () {
       LoadLang();
    }

    /// <summary>
    /// Replaces the default strings declared lower in the class with localized ones, so it runs in
    /// Start before the first draw.
    /// </summary>
    void LoadLang()
    {
        sAuth = Lang.GetString("_AUTH");
        sClass[0] = Lang.GetString("_ASSAULT");
        sClass[1] = Lang.GetString("_SCOUT");
        sClass[2] = Lang.GetString("_HEAVY");
        sClass[3] = Lang.GetString("_SNIPER");
        sClass[4] = Lang.GetString("_HANDGUN");
        sClass[5] = Lang.GetString("_SPECIAL");
        sFindGame = Lang.GetString("_FIND_GAME");
        sPlayerClass = Lang.GetString("_PLAYER_CLASS");
        sEquipment = Lang.GetString("_EQUIPMENT");
        sConnectionError = Lang.GetString("_CONNECTION_ERROR");
    }

	/// <summary>
	/// Per-button animation state for three buttons, reset by SetActive; OnResize reads
	/// button_start to place the offsets.
	/// </summary>
	static float[] button_start = new float[3];
	static float[] button_offset = new float[3];
	static float[] button_scale = new float[] { 0.01f, 0.01f, 0.01f };
	static float[] button_scale_start= new float[3];
    


public static Color[] cClass= new Color[4];


/// <summary>
/// Showing or hiding the menu, including its preview player; calling it with false then true
/// rebuilds the preview for the current class.
/// </summary>
public static void SetActive(bool v){
		show = v;
    
	
		// Staggers the three button start times by 0.01, 0.1 and 0.2 seconds after this call.
		button_start[0]=Time.time+0.01f;
		button_start[1]=Time.time+0.1f;
		button_start[2]=Time.time+0.2f;

		button_offset[0]=-1000f;
		button_offset[1]=-1000f;
		button_offset[2]=-1000f;
		button_scale[0]=0.01f;
		button_scale[1]=0.01f;
		button_scale[2]=0.01f;
		button_scale_start[0]=0f;
		button_scale_start[1]=0f;
		button_scale_start[2]=0f;

		// Zeroing btime makes DrawPlayer restart every class icon pulse on its next pass, because
		// Time.time is already past zero.
		for(int n=0;n<4;n++){
			btime[n]=0f;
		
		}

		if (v) {
			// A missing weapon in the current class's set is passed to UpdatePlayer as id -1.
			GameClass.WeaponSet ws = GUIInv2.weaponset [GUIInv2.currclass];
			int sw0 = ws.primary == null ? -1 : ws.primary.id;
			int sw1 = ws.secondary == null ? -1 : ws.secondary.id;
			int sw2 = ws.special == null ? -1 : ws.special.id;
		
			// The preview occupies player slot 0; Move and the direct writes to currPos and
			// currRot both put it at the same fixed point facing 135 degrees.
			PLC.cs.Create (0, "PREVIEW", 0);
			PLC.cs.UpdatePlayer (0, 0, GUIInv2.currclass, 0, 0, sw0, sw1, sw2);

			PLC.cs.Move (0, new Vector3(-1.5f,-0.2f,-4f),0f, 135f, 0);
			GameClass.Player pr =PLC.cs.GetPlayer(0);
			pr.currPos=new Vector3(-1.5f,-0.2f,-4f);
			pr.currRot[1]=135f;
			pr.health=1;

			GameObject shadow=Resources.Load("prefabs/shadow")as GameObject;

			goShadow=Instantiate(shadow);
			goShadow.transform.localPosition=new Vector3(-1.44f,-0.18f,-4.117f);
			goShadow.transform.localEulerAngles=new Vector3(90f,0f,0f);

			// The backdrop is created once and kept across scene loads; the static reference
			// outlives later hides.
			if(goBack==null){
				GameObject back=Resources.Load("prefabs/backmenu")as GameObject;
				goBack=Instantiate(back);
				DontDestroyOnLoad(goBack);
			}



			// Keeps the shadow and the preview player's object alive through scene loads while the
			// menu is shown.
			DontDestroyOnLoad(goShadow);
			DontDestroyOnLoad(pr.po.go);
		
			// Shows the slot requested in previewslot, then resets it to 0 so the next rebuild
			// starts on the first slot unless it is set again.
			PLC.cs.SelectWeapon(0,GUIInv2.previewslot);
			GUIInv2.previewslot=0;

		}
		else{
			// Hiding removes every PLC player, including the preview, and destroys the shadow, but
			// the backdrop stays.
			PLC.cs.Clear();
			if(goShadow!=null)Destroy(goShadow);
		
		
		}


		// The cursor is unlocked while the menu is shown and locked when it is hidden.
		Controll.lockcursor = !v;
		
  }//SetActive
	
	/// <summary>
	/// Caches the MenuCamera lookup; if no such object exists, the call does nothing and the search
	/// repeats on the next call.
	/// </summary>
	public static void SetActiveCamera(bool val){
		if (goMenuCamera==null) {
			goMenuCamera=GameObject.Find("MenuCamera");
		}
		if(goMenuCamera!=null){
			goMenuCamera.SetActive(val);
		}
	}
	/// <summary>
	/// Loads the menu textures, starts the GP connect toggle and sets the class colors; the icon at
	/// index 2 belongs to the heavy class.
	/// </summary>
	void LoadEnd(){
		tBlack=TEX.GetTextureByName("black");
		tGray=TEX.GetTextureByName("gray");
		tGray0=TEX.GetTextureByName("gray0");
		tWhite=TEX.GetTextureByName("white");

		tBack=Resources.Load("GUI/menu/background")as Texture2D;
		tYellow=TEX.GetTextureByName("yellow");

		tPlayBig=Resources.Load("GUI/menu/playbig")as Texture2D;
		tShopBig=Resources.Load("GUI/menu/shopbig")as Texture2D;
		tInvBig=Resources.Load("GUI/menu/invbig")as Texture2D;

		tPlay=Resources.Load("GUI/menu/play")as Texture2D;
		tShop=Resources.Load("GUI/menu/shop")as Texture2D;
		tInv=Resources.Load("GUI/menu/inv")as Texture2D;

		tMenu_blue=Resources.Load("GUI/menu/menu_blue")as Texture2D;
		tMenu_orange=Resources.Load("GUI/menu/menu_orange")as Texture2D;

		tSlide=Resources.Load("GUI/slide")as Texture2D;

		tClass[0]=Resources.Load("GUI/icon/class_assault")as Texture2D;
		tClass[1]=Resources.Load("GUI/icon/class_scout")as Texture2D;
		tClass[2]=Resources.Load("GUI/icon/class_defence")as Texture2D;
		tClass[3]=Resources.Load("GUI/icon/class_sniper")as Texture2D;
		tSelectclass=Resources.Load("GUI/selectclass")as Texture2D;
		tMenuslot0=Resources.Load("GUI/menuslot0")as Texture2D;
		tMenuslot1=Resources.Load("GUI/menuslot1")as Texture2D;

		tMenu_stats=Resources.Load("GUI/menu_stats")as Texture2D;
		tMenu_top=Resources.Load("GUI/menu_top")as Texture2D;


		GP.cs.ConnectToggle();

		// Colors follow the same index order as tClass and the class rows.
		cClass[0]=new Color32(255, 90, 20, 255);	// ASSAULT
		cClass[1]=new Color32(255, 180, 0, 255);	// SCOUT
		cClass[2]=new Color32(40, 170, 110, 255);	// HEAVY
		cClass[3]=new Color32(0, 150, 255, 255);	// SNIPER

        tLoader =Resources.Load("GUI/back_loader")as Texture2D;
    }

    public static bool hidegui=false;

	/// <summary>
	/// Sizes go through GUIM.YRES, and centering uses Screen.width. The logo backdrop is 300 units
	/// wide and centered, with 32-unit squares on each side at y 68.
	/// </summary>
	void OnResize(){
        float backWidth = GUIM.YRES(300f);
        rLogoBack = new Rect((Screen.width - backWidth) / 2f, 0f, backWidth, GUIM.YRES(100f));
        rLogoLeft = new Rect(rLogoBack.x - GUIM.YRES(32f), GUIM.YRES(68f), GUIM.YRES(32f), GUIM.YRES(32f));
        rLogoRight = new Rect(rLogoBack.x + rLogoBack.width , GUIM.YRES(68f), GUIM.YRES(32f), GUIM.YRES(32f));


        float logoWidth = GUIM.YRES(320f);
        rLogo = new Rect((Screen.width - logoWidth) / 2f, GUIM.YRES(14f), logoWidth, GUIM.YRES(80f));



    



		// Every index checks button_start[0], so all three offsets leave -1000 together once the
		// first start time has passed.
		for(int n=0;n<3;n++){
			if( Time.time<button_start[0])continue;
			button_offset[n]=GUIM.YRES(240);
		
		}

		rInfo=new Rect(GUIM.YRES(16f),Screen.height-GUIM.YRES(40f),GUIM.YRES(200f),GUIM.YRES(32f));


		rConsole=new Rect(Screen.width/2f-GUIM.YRES(40),0f,GUIM.YRES(80f),GUIM.YRES(64f));
		// The debug buttons run right of center, each 92 units after the last: 80 wide plus a
		// 12-unit gap.
		rButton =new Rect(Screen.width/2f+GUIM.YRES(80),GUIM.YRES(120f),GUIM.YRES(80f),GUIM.YRES(64f));
		rButton2=rButton;rButton2.x+=GUIM.YRES(92f);
		rButton3=rButton2;rButton3.x+=GUIM.YRES(92f);
		rButton4=rButton3;rButton4.x+=GUIM.YRES(92f);
		rButton5=rButton4;rButton5.x+=GUIM.YRES(92f);
		rButton6=rButton5;rButton6.x+=GUIM.YRES(92f);

		// Class rows stack 60 units apart from y 260, giving 260, 320, 380 and 440.
		rClass[0]=new Rect(GUIM.YRES(32f),GUIM.YRES(260f),GUIM.YRES(48f),GUIM.YRES(48f));
		rClass[1]=rClass[0];rClass[1].y+=GUIM.YRES(60f);
		rClass[2]=rClass[1];rClass[2].y+=GUIM.YRES(60f);
		rClass[3]=rClass[2];rClass[3].y+=GUIM.YRES(60f);

		for(int n=0;n<4;n++)
			rClassText[n]=new Rect(rClass[n].x+rClass[n].width+GUIM.YRES(10f),rClass[n].y,GUIM.YRES(180f),rClass[n].height);

    }//OnResize

	void OnGUI () {
        if (!show) return;

        // With the UI hidden, only the debug row is drawn, so HIDEUI stays reachable to turn it
        // back on.
        if (hidegui)
        {
            DrawAndroidDebug();
            return;
        }

        if (!auth) {
			DrawAuth();
		}
		else {
			GUITop.cs.DrawMenu();
			DrawPlayer();
			GUIInv2.cs._OnGUI();
			DrawServers();
		
			// Runs on every GUI event to hold the preview at the point SetActive placed it.
			PLC.cs.Move(0, new Vector3(-1.5f,-0.2f,-4f),0f, 135f, 0);
        }

        DrawAndroidDebug();

    }

	void DrawServers(){
		Rect rFind=new Rect(Screen.width/2f-GUIM.YRES(100),GUIM.YRES(110f),GUIM.YRES(200f),GUIM.YRES(64f));
		GUI.DrawTexture(rFind,tYellow);



		// Every 3.5 seconds the shine resets to offset 0.75. It moves only on Repaint, so the
		// several OnGUI events in one frame do not speed it up. At one unit per second it reaches
		// -0.75 after 1.5 seconds and then stays hidden until the next reset.
		if(Time.time>slidetime){
			slidex=0.75f;
			slidetime=Time.time+3.5f;
		}
		if(slidex>-0.75f){
			if(Event.current.type==EventType.Repaint)slidex-=Time.deltaTime;
			Rect rs=new Rect(slidex,0,1f,1f);
			GUI.color=new Color(1f, 1f, 1f, 0.9f);
			GUI.DrawTextureWithTexCoords(rFind,tSlide,rs);
			GUI.color=Color.white;
		}

		GUIM.DrawText(rFind, sFindGame, TextAnchor.MiddleCenter, BaseColor.Black,0,16,false);
		// HideAll also clears the preview before the server screen opens, and then the server list
		// is requested.
		if(GUIM.HideButton(rFind)){
			HideAll();
            GUIServer.SetActive(true);
            MasterClient.cs.send_list();
		}

		// The stats and rank buttons sit left of the find button, leaving gaps of 48 and 26 units.
		Rect rStats=new Rect(rFind.x-GUIM.YRES(112),rFind.y,GUIM.YRES(64),GUIM.YRES(64));
		GUI.DrawTexture(rStats,tMenu_stats);
        if (GUIM.HideButton(rStats)){
            HideAll();
            GUIStats.SetActive(true);
			


        }
        Rect rRank = new Rect(rFind.x - GUIM.YRES(202), rFind.y, GUIM.YRES(64), GUIM.YRES(64));
        GUI.DrawTexture(rRank, tMenu_top);
        if (GUIM.HideButton(rRank))
        {
            HideAll();
            GUIRank.SetActive(true);



        }


    }//DrawServers()

	void DrawPlayer () {
		GUIM.DrawText(new Rect(GUIM.YRES(32f),GUIM.YRES(220f),GUIM.YRES(200f),GUIM.YRES(32f)), sPlayerClass, TextAnchor.MiddleLeft, BaseColor.White,0,16,false);



		for(int n=0;n<4;n++){
			// The selected class gets a wide highlight; the hover shade appears only on the other
			// rows.
			if(n==GUIInv2.currclass){
				GUI.color=new Color(0,0,0,0.35f);
				GUI.DrawTexture(new Rect(rClass[n].x,rClass[n].y,GUIM.YRES(180f),rClass[n].height),tSelectclass);
			}
			else if(GUIM.Contains(rClass[n])){
				GUI.color=new Color(0,0,0,0.35f);
				GUI.DrawTexture(rClass[n],tBlack);
			}

			GUI.color=Color.white;

			GUIM.DrawText(rClassText[n], sClass[n], TextAnchor.MiddleLeft, BaseColor.White,0,12,false);

			// Each icon pulses every 5 seconds, with n*0.01 staggering them. The scale jumps to
			// 1.15 and shrinks by 0.5 per second on Repaint, so it is back at 1 after 0.3 seconds
			// and is clamped there.
			if(Time.time>btime[n]){
				btime[n]=Time.time+5f+n*0.01f;
				bscale[n]=1.15f;
			}
			if(bscale[n]>1f){
				if(Event.current.type==EventType.Repaint)bscale[n]-=Time.deltaTime*0.5f;
				if(bscale[n]<1f)bscale[n]=1f;
			}


			// The icon is resized first and then recentered on its fixed cell center (x 56, y 284
			// + 60n), so the pulse grows around the middle.
			rClassIcon[n].Set(0f,0f,GUIM.YRES(48f)*bscale[n],GUIM.YRES(48f)*bscale[n]);
			rClassIcon[n].center=new Vector2(GUIM.YRES(32f)+GUIM.YRES(24f),GUIM.YRES(260f)+GUIM.YRES(24f)+GUIM.YRES(60f)*n);

			GUI.color=cClass[n];
			GUI.DrawTexture(rClassIcon[n],tClass[n]);
			// Choosing a class resets the inventory effects and rebuilds the preview through a
			// hide and show, which also restarts the pulses.
			if(GUIM.HideButton(rClass[n]) || GUIM.HideButton(rClassText[n])){
				GUIInv2.currclass=n;
				GUIInv2.cs.ResetFx();
				SetActive(false);
				SetActive(true);
			
			}

		}//for



		GUI.color=Color.white;

		GUIM.DrawText(new Rect(Screen.width/2f-GUIM.YRES(200f),GUIM.YRES(220f),GUIM.YRES(200f),GUIM.YRES(32f)), sEquipment, TextAnchor.MiddleRight, BaseColor.White,0,16,false);

		// Click areas: slot 0 spans the top row; slots 1 and 2 sit side by side below it (112 and
		// 80 wide, with an 8-unit gap). r2 is one 200-wide background behind both lower slots.
		Rect[] rw=new Rect[3];
		rw[0].Set(Screen.width/2f-GUIM.YRES(200f),GUIM.YRES(260f)+GUIM.YRES(100f)*0f,GUIM.YRES(200f),GUIM.YRES(80f));
		rw[1].Set(Screen.width/2f-GUIM.YRES(200f),GUIM.YRES(260f)+GUIM.YRES(100f)*1f,GUIM.YRES(112f),GUIM.YRES(80f));
		rw[2].Set(Screen.width/2f-GUIM.YRES(200f)+GUIM.YRES(120f),GUIM.YRES(260f)+GUIM.YRES(100f)*1f,GUIM.YRES(80f),GUIM.YRES(80f));


		Rect r2=rw[1];
		r2.width=GUIM.YRES(200f);

		// The weapon images use their own rectangles, shifted left of and around the click areas.
		Rect[] rws=new Rect[3];
		rws[0].Set(Screen.width/2f-GUIM.YRES(200f),GUIM.YRES(250f)+GUIM.YRES(100f)*0f,GUIM.YRES(200f),GUIM.YRES(100f));
		rws[1].Set(Screen.width/2f-GUIM.YRES(220f),GUIM.YRES(260f)+GUIM.YRES(100f)*1f,GUIM.YRES(160f),GUIM.YRES(80f));
		rws[2].Set(Screen.width/2f-GUIM.YRES(220f)+GUIM.YRES(115f),GUIM.YRES(260f)+GUIM.YRES(110f)*1f,GUIM.YRES(120f),GUIM.YRES(60f));



		GUI.color=new Color(1,1,1,0.25f);
		GUI.DrawTexture(rw[0],tMenuslot0);
		GUI.DrawTexture(r2,tMenuslot1);

		GUI.color=Color.white;
		if(GUIInv2.weaponset[GUIInv2.currclass].primary!=null)
			GUI.DrawTexture(rws[0],GUIInv2.weaponset[GUIInv2.currclass].primary.img);
		if(GUIInv2.weaponset[GUIInv2.currclass].secondary!=null)
			GUI.DrawTexture(rws[1],GUIInv2.weaponset[GUIInv2.currclass].secondary.img);
		if(GUIInv2.weaponset[GUIInv2.currclass].special!=null)
			GUI.DrawTexture(rws[2],GUIInv2.weaponset[GUIInv2.currclass].special.img);

		// Because of else-if, one click selects at most one slot.
		if(GUIM.HideButton(rw[0])){
			GUIInv2.currslot=0;
		}
		else if(GUIM.HideButton(rw[1])){
			GUIInv2.currslot=1;
		}
		else if(GUIM.HideButton(rw[2])){
			GUIInv2.currslot=2;
		}

		GUIM.DrawText(rw[0], " 1", TextAnchor.LowerRight, BaseColor.LightGray,0,16,false);
		GUIM.DrawText(rw[1], " 2", TextAnchor.LowerRight, BaseColor.LightGray,0,16,false);
		GUIM.DrawText(rw[2], "Q", TextAnchor.LowerRight, BaseColor.LightGray,0,16,false);

		
	}

	void DrawAndroidDebug(){
		// The console toggle sits at the top center and is always active; the other debug buttons
		// appear only while the console is shown.
		if(GUIM.HideButton(rConsole)){
			Console.cs.ToggleActive();
		}

		if(!Console.show)return;
		
		GUI.DrawTexture(rButton,tBlack);
		GUIM.DrawText(rButton, "CONNECT", TextAnchor.MiddleCenter, BaseColor.White,0,16,false);
		if(GUIM.HideButton(rButton)){
			GP.cs.ConnectToggle();
		}

		GUI.DrawTexture(rButton2,tBlack);
		GUIM.DrawText(rButton2, "BUY", TextAnchor.MiddleCenter, BaseColor.White,0,16,false);
		if(GUIM.HideButton(rButton2)){
			GP.cs.BuyCrystal(1);
		}

		GUI.DrawTexture(rButton3,tBlack);
		GUIM.DrawText(rButton3, "EXIT", TextAnchor.MiddleCenter, BaseColor.White,0,16,false);
		if(GUIM.HideButton(rButton3)){
			GP.cs.ClearData();
		}

		GUI.DrawTexture(rButton4,tBlack);
		GUIM.DrawText(rButton4, "CONSUME", TextAnchor.MiddleCenter, BaseColor.White,0,16,false);
		if(GUIM.HideButton(rButton4)){
			GP.cs.consume("crystal_1");
		}
		GUI.DrawTexture(rButton5,tBlack);
		GUIM.DrawText(rButton5, "ADMOB", TextAnchor.MiddleCenter, BaseColor.White,0,16,false);
		if(GUIM.HideButton(rButton5)){
			AM.cs.ShowInterstitial();
		}


		GUI.DrawTexture(rButton6,tBlack);
		GUIM.DrawText(rButton6, "HIDEUI", TextAnchor.MiddleCenter, BaseColor.Red,0,16,false);
		if(GUIM.HideButton(rButton6)){
            hidegui = !hidegui;
		}


	}

    /// <summary>
    /// Defaults used until LoadLang replaces them.
    /// </summary>
    public static string sAuth="АВТОРИЗАЦИЯ";

    public static string sInfo = "ОНЛАЙН: N/A";
    public static string[] sClass = new string[] { "ШТУРМОВИК", "РАЗВЕДЧИК", "ТАНК", "СНАЙПЕР" , "ПИСТОЛЕТ" , "СПЕЦИАЛЬНОЕ" };

	/// <summary>
	/// Pulse state for each class, static so that SetActive can reset it.
	/// </summary>
	static float[] btime=new float[4];
	
	static float[] bscale=new float[4];

	void DrawAuth(){
		
		// The loader is twice as wide as the screen is tall and centered; on 1920x1080 it is
		// 2160x1080 at x -120, so both sides are cropped.
		Rect rLoader=new Rect(0,0,Screen.height*2,Screen.height);
		rLoader.center=new Vector2(Screen.width,Screen.height)/2f;
		GUI.DrawTexture(rLoader,tLoader);



		Rect rAuth=new Rect(0, GUIM.YRES(336),Screen.width,GUIM.YRES(40));
		GUIM.DrawText(rAuth, sAuth, TextAnchor.MiddleCenter, BaseColor.White,0,16,false);
	
	}//DrawAuth


	/// <summary>
	/// Closes every menu screen, including this one, so the preview player is cleared too.
	/// </summary>
	public void HideAll(){
		SetActive(false);
		GUILobby.SetActive(false);
		GUIOptions.SetActive(false);
		GUIGold.SetActive(false);
		GUIName.SetActive(false);
		GUIShop.SetActive(false);
		GUIPlay.SetActive(false);
		GUIWeapon.SetActive(false);
		GUIResult.SetActive(false);
		GUIDev.SetActive(false);
		GUIServer.SetActive(false);
        GUIStats.SetActive(false);
        GUIRank.SetActive(false);
    }//HideAll()

	public void Connect(){
	    
		HideAll();
		SetActiveCamera(false);
		HUDLoader.cs.SetMap("null",string.Empty);

		// If no client exists, the menus and the menu camera stay off and only a log line is
		// written.
		if (Client.cs==null) {
			Debug.Log ("client is null");
			return;
		}
		Client.cs.Connect();
    }//Connect()

}//class
