/*
 * Draws a dark header bar with a centred logo, corner icon buttons, a currency readout and a
 * pulsing continue button, plus a touch layout that stacks continue, options, debug and leave
 * buttons. LoadEnd fills the texture fields and OnResize computes the cached rects, and both must
 * run before DrawMenu or DrawMenuMobile, which read them. The draw methods use GUI and
 * Event.current, so they must be called from a GUI pass. Each button click hides or shows other
 * panels through their static entry points. A single backoffset value animates the pulse in both
 * layouts.
 */
using UnityEngine;

public class GUITop : MonoBehaviour {
	/// <summary>
	/// Static handle to this component, set in Awake; if several instances awake, the last one
	/// wins.
	/// </summary>
	public static GUITop cs;

	Texture2D tWhite;
	Texture2D tBlack;

	Texture2D tLogoLeft;
	Texture2D tLogoRight;
	Texture2D tLogo;

	Texture2D tHomeIcon;
	Texture2D tShopIcon;
	Texture2D tSettingsIcon;
	Texture2D tFullscreenIcon;

	Texture2D tMoney;
	Texture2D tCrystal;

	Texture2D tArrowLeft;
	Texture2D tArrowRight;

	Texture2D tVig;

	Texture2D tBack;

	Rect rLogo;
	Rect rLogoBack;
	Rect rLogoLeft;
	Rect rLogoRight;
	Rect rLine;
	Rect rHint;
	Rect rBottom;
	Rect rFull;
	Rect rFullCenter;

	/// <summary>
	/// Text that DrawGold draws beside the crystal and coin icons on every pass, so callers must
	/// store the already formatted value here.
	/// </summary>
	public static string sCrystal="0";
	public static string sCoin="0";

	Color cgray = new Color(0.1f, 0.1f, 0.1f, 1);
	Color cgray2 = new Color(0.17f, 0.17f, 0.19f, 1);
	Color b50 = new Color(0,0,0, 0.5f);
	public static int iCrystal;
	public static int iCoin;

	string sContinue;
	string sOptions;

	/// <summary>
	/// Pulse phase from 0 to 1 shared by both menu layouts; it shifts the glow copy of the arrow
	/// and fades its alpha as 1 - backoffset.
	/// </summary>
	float backoffset=0;

	void Awake () {
		cs=this;
	}

	void Start () {	
		LoadLang();
	}
	void LoadLang(){
		sContinue=Lang.GetString("_CONTINUE");
		sOptions=Lang.GetString("_OPTIONS");
	}
	/// <summary>
	/// Texture fields stay null until this runs, so it must run before any draw method.
	/// </summary>
	void LoadEnd () {
		tWhite=TEX.GetTextureByName("white");
		tBlack=TEX.GetTextureByName("black");
		tHomeIcon=Resources.Load("GUI/menu/homeicon") as Texture2D;
		tShopIcon=Resources.Load("GUI/menu/shopicon") as Texture2D;
		tSettingsIcon=Resources.Load("GUI/menu/settingsicon") as Texture2D;
		tFullscreenIcon=Resources.Load("GUI/menu/fullscreen") as Texture2D;
		tMoney=Resources.Load("GUI/money") as Texture2D;
		tCrystal=Resources.Load("GUI/crystal") as Texture2D;
		tArrowLeft=Resources.Load("GUI/arrleft") as Texture2D;
		tArrowRight=Resources.Load("GUI/arrright") as Texture2D;
		
		tLogoLeft=Resources.Load("GUI/logoback_left") as Texture2D;
		tLogoRight=Resources.Load("GUI/logoback_right") as Texture2D;
		tLogo=Resources.Load("GUI/logo") as Texture2D;
		tVig=Resources.Load("GUI/vig") as Texture2D;
		tBack=Resources.Load("GUI/arrback") as Texture2D;
	}
	
	/// <summary>
	/// Rects cached here go stale when the screen size changes and must be rebuilt before drawing.
	/// rLogoLeft and rLogoRight are 32-unit caps placed just outside the logo backing's left and
	/// right edges, and rLine runs from the right cap across half the screen width.
	/// </summary>
	void OnResize () {
		float ww=GUIM.YRES(300);
		rLogoBack=new Rect((Screen.width-ww)/2,0,ww,GUIM.YRES(100));
		rLogoLeft=new Rect(rLogoBack.x-GUIM.YRES(32),GUIM.YRES(68),GUIM.YRES(32),GUIM.YRES(32));
		rLogoRight=new Rect(rLogoBack.x+rLogoBack.width,GUIM.YRES(68),GUIM.YRES(32),GUIM.YRES(32));
		float lw=GUIM.YRES(320);
		rLogo=new Rect((Screen.width-lw)/2,GUIM.YRES(14),lw,GUIM.YRES(80));
		rLine=new Rect(rLogoRight.x,rLogoRight.y,Screen.width/2f,rLogoRight.height);
		rHint=new Rect(0,GUIM.YRES(500),Screen.width,GUIM.YRES(100));
		rBottom=new Rect(0,Screen.height-GUIM.YRES(20),Screen.width,GUIM.YRES(20));
		rFull.Set(0,0,Screen.width,Screen.height);
		// rFullCenter is twice as wide as it is tall and centred on the screen; on a 1920x1080
		// screen it is 2160x1080 with x = 960 - 1080 = -120, so it overflows both sides.
		rFullCenter.Set(0,0,Screen.height*2,Screen.height);
		rFullCenter.center= new Vector2(Screen.width,Screen.height)/2;
	}

	public void DrawVig(){
		GUI.color=b50; 
		GUI.DrawTexture(rFull,tVig);
		GUI.color=Color.white;
	}

	public void DrawMenu(){
		// The cgray tint turns the white texture into the dark top bar, the bottom strip and the
		// logo backing.
		GUI.color=cgray;
		GUI.DrawTexture(new Rect(0,0,Screen.width,GUIM.YRES(68)),tWhite);
		GUI.DrawTexture(rBottom,tWhite);
		GUI.DrawTexture(rLogoBack,tWhite);
		
		GUI.DrawTexture(rLogoLeft,tLogoLeft);
		GUI.DrawTexture(rLogoRight,tLogoRight);
		GUI.color=Color.white;
		GUI.DrawTexture(rLogo,tLogo);

		DrawHome();
		// The name, shop and currency widgets appear only when HUD.show is false, and the
		// fullscreen button only when it is true. Shop and fullscreen sit about 4 units apart at
		// the top right, and they never draw together.
		if(!HUD.show)DrawName();
		if(!HUD.show)DrawMoney();
		if(!HUD.show)DrawGold();
		if(HUD.show)DrawFullScreen();
		
		
		DrawOptions();

		// GetKey stays true while the key is held, so this switches to the dev panel on every GUI
		// pass during the hold.
		if(Input.GetKey(KeyCode.Home)){
			GUIMain.cs.HideAll();
			GUIDev.SetActive(true);
		}

		GUI.color=Color.white;
		if(HUD.show && !GUIOptions.show){
			// GUI code runs several times per frame for layout and input events, so the phase
			// advances only on Repaint to keep the speed tied to frame time. At 0.75 per second,
			// one cycle lasts about 1.33 s. At 0.5, the glow copy sits YRES(6) right of the arrow
			// at half alpha.
			if(Event.current.type==EventType.Repaint)backoffset+=Time.deltaTime*0.75f;
			if(backoffset>1)backoffset=0;
			
			// The negative width makes rb cover the same area as rh, extending leftward from its
			// x, so the arrow texture is drawn mirrored horizontally.
			Rect rb=new Rect(Screen.width/2f+GUIM.YRES(100),Screen.height/2f-GUIM.YRES(24),-GUIM.YRES(200),GUIM.YRES(48));
			Rect ra=new Rect(rb.x+GUIM.YRES(12)*backoffset,rb.y,rb.width,rb.height);
			Rect rh=new Rect(Screen.width/2f-GUIM.YRES(100),Screen.height/2f-GUIM.YRES(24),GUIM.YRES(200),GUIM.YRES(48));
			GUI.color=new Color(1,0.8f,0,1-backoffset);
			GUI.DrawTexture(ra,tBack);
			GUI.color=GUIM.colorlist[5];
			GUI.DrawTexture(rb,tBack);
			GUI.color=Color.white;
			GUIM.DrawText(rb,sContinue,TextAnchor.MiddleCenter,BaseColor.Black,0,16,false);

			// rh is the positive-width copy of rb, used for hit testing.
			if(GUIM.HideButton(rh)){
				HUD.SetEscapeMenu(false);
			}
		}
	}
	public void DrawMenuMobile(){
		GUI.color=cgray;
		GUI.DrawTexture(new Rect(0,0,Screen.width,GUIM.YRES(68)),tWhite);
		GUI.DrawTexture(rBottom,tWhite);
		GUI.DrawTexture(rLogoBack,tWhite);

		GUI.DrawTexture(rLogoLeft,tLogoLeft);
		GUI.DrawTexture(rLogoRight,tLogoRight);
		GUI.color=Color.white;
		GUI.DrawTexture(rLogo,tLogo);

		GUI.color=Color.white;
		// When options are open, only the header is drawn and the pulse stops advancing.
		if(GUIOptions.show)return;

		if(Event.current.type==EventType.Repaint)backoffset+=Time.deltaTime*0.75f;
		if(backoffset>1)backoffset=0;
		
		Rect rb=new Rect(Screen.width/2f+GUIM.YRES(100),Screen.height/2f-GUIM.YRES(160),-GUIM.YRES(200),GUIM.YRES(48));
		Rect ra=new Rect(rb.x+GUIM.YRES(12)*backoffset,rb.y,rb.width,rb.height);
		Rect rh=new Rect(Screen.width/2f-GUIM.YRES(100),Screen.height/2f-GUIM.YRES(160),GUIM.YRES(200),GUIM.YRES(48));
		GUI.color=new Color(1,0.8f,0,1-backoffset);
		GUI.DrawTexture(ra,tBack);
		GUI.color=GUIM.colorlist[5];
		GUI.DrawTexture(rb,tBack);
		GUI.color=Color.white;
		GUIM.DrawText(rb,sContinue,TextAnchor.MiddleCenter,BaseColor.Black,0,16,false);
		
		if(GUIM.HideButton(rh)){
			HUD.cs.ToggleEscapeMenu();
		}

		// Buttons are stacked 64 units apart from the continue row at -160. Options sits at -96
		// and debug at -32, and the leave button is placed four rows down at +96, leaving one slot
		// empty.
		Rect ro=new Rect(Screen.width/2f-GUIM.YRES(100),Screen.height/2f-GUIM.YRES(160)+GUIM.YRES(64),GUIM.YRES(200),GUIM.YRES(48));
		GUI.DrawTexture(ro,tBlack);
		GUIM.DrawText(ro,sOptions,TextAnchor.MiddleCenter,BaseColor.White,0,16,false);
		
		if(GUIM.HideButton(ro)){
			HUD.cs.ToggleEscapeMenu();
			GUIOptions.SetActive(true);
		}

		Rect rd=new Rect(Screen.width/2f-GUIM.YRES(100),Screen.height/2f-GUIM.YRES(160)+GUIM.YRES(64)*2,GUIM.YRES(200),GUIM.YRES(48));
		GUI.DrawTexture(rd,tBlack);
		GUIM.DrawText(rd,"DEBUG",TextAnchor.MiddleCenter,BaseColor.White,0,16,false);
		
		if(GUIM.HideButton(rd)){
			ControllTouch.showdebug=!ControllTouch.showdebug;
			HUD.cs.ToggleEscapeMenu();
		}

		Rect rc=new Rect(Screen.width/2f-GUIM.YRES(100),Screen.height/2f-GUIM.YRES(160)+GUIM.YRES(64)*4,GUIM.YRES(200),GUIM.YRES(48));
		// The leave button's glow copy moves left as the phase grows, the opposite direction from
		// the continue arrow, and it uses an orange tint.
		Rect rt=new Rect(rc.x-GUIM.YRES(12)*backoffset,rc.y,rc.width,rc.height);
		GUI.color=new Color(1,0.35f,0.07f,1-backoffset);
		GUI.DrawTexture(rt,tBack);
		GUI.color=GUIM.colorlist[12];
		GUI.DrawTexture(rc,tBack);
		GUI.color=Color.white;
		GUIM.DrawText(rc,"ПОКИНУТЬ БОЙ",TextAnchor.MiddleCenter,BaseColor.Black,0,16,false);

		// Leaving runs the same HideAll and DropMenu pair as the home button.
		if(GUIM.HideButton(rc)){
			GUIMain.cs.HideAll();
			Controll.cs.DropMenu();
		}
	}
	
	void DrawHome(){
		Rect r;
		r=new Rect(GUIM.YRES(13),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41));
		GUI.DrawTexture(r,TEX.GetTextureByName("blue"));
		GUI.color=Color.black;
		GUI.DrawTexture(r,tHomeIcon);
		GUI.color=Color.white;
		if(GUIM.HideButton(r)){
			GUIMain.cs.HideAll();
			Controll.cs.DropMenu();
		}
	}

	void DrawName(){
		// r is the panel and rb a 4-unit blue strip across its top. rd is a 46-unit black square
		// at its left, and re is that square shifted 2 units down for its label. The player name
		// in rc starts 59 units right of the panel edge, clear of the square.
		Rect r,rb,rc,rd,re;
		r=new Rect(Screen.width-GUIM.YRES(387),GUIM.YRES(13),GUIM.YRES(267),GUIM.YRES(41));
		rb=new Rect(Screen.width-GUIM.YRES(387),GUIM.YRES(13),GUIM.YRES(267),GUIM.YRES(4));
		rc=new Rect(Screen.width-GUIM.YRES(376)+GUIM.YRES(48),GUIM.YRES(15),GUIM.YRES(267),GUIM.YRES(41));
		rd=new Rect(r.x,r.y,GUIM.YRES(46),r.height);
		re=new Rect(r.x,GUIM.YRES(15),GUIM.YRES(46),r.height);
		GUI.DrawTexture(r,TEX.GetTextureByName("gray1"));
		GUI.DrawTexture(rd,TEX.GetTextureByName("black"));
		GUI.DrawTexture(rb,TEX.GetTextureByName("blue"));
		GUIM.DrawText(re,GUIInv.cs.sStats[5],TextAnchor.MiddleCenter,BaseColor.Yellow,0,18,false);
		GUIM.DrawText(rc,Controll.playername,TextAnchor.MiddleLeft,BaseColor.White,0,18,false);
		if(GUIM.HideButton(r)){
			GUIMain.cs.HideAll();
			GUIName.SetActive(true);
		}
	}
	void DrawMoney(){
		Rect r;
		r=new Rect(Screen.width-GUIM.YRES(107),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41));
		GUI.DrawTexture(r,TEX.GetTextureByName("green"));
		GUI.color=Color.black;
		GUI.DrawTexture(new Rect(Screen.width-GUIM.YRES(107),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41)),tShopIcon);
		GUI.color=Color.white;
		if(GUIM.HideButton(r)){
			GUIMain.cs.HideAll();
			GUIGold.SetActive(true);
		}
	}

	void DrawGold(){
		GUI.color=new Color(0.1f, 0.1f, 0.1f, 0.5f);
		GUI.DrawTexture(rLine,tWhite);
		GUI.color=Color.white;
		// Crystal and coin icons are 80 units apart, each with its value text 26 units to its
		// right, over the translucent rLine strip.
		GUI.DrawTexture(new Rect(Screen.width-GUIM.YRES(160),GUIM.YRES(74),GUIM.YRES(20),GUIM.YRES(20)),tCrystal);
		GUIM.DrawText(new Rect(Screen.width-GUIM.YRES(160)+GUIM.YRES(26),GUIM.YRES(74),GUIM.YRES(20),GUIM.YRES(20)),sCrystal,TextAnchor.MiddleLeft,BaseColor.LightGray2,0,16,false);
		GUI.DrawTexture(new Rect(Screen.width-GUIM.YRES(80),GUIM.YRES(74),GUIM.YRES(20),GUIM.YRES(20)),tMoney);
		GUIM.DrawText(new Rect(Screen.width-GUIM.YRES(80)+GUIM.YRES(26),GUIM.YRES(74),GUIM.YRES(20),GUIM.YRES(20)),sCoin,TextAnchor.MiddleLeft,BaseColor.LightGray2,0,16,false);
	}

	void DrawNavigation(){
		// The inset is truncated to whole units, and the black inner squares shrink by twice that
		// on each axis to leave a gray frame.
		int inset=(int)GUIM.YRES(4);
		Rect ra=new Rect(GUIM.YRES(80),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41)),
			 rb=new Rect(GUIM.YRES(134),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41)),
			 rc=new Rect(GUIM.YRES(80)+inset,GUIM.YRES(13)+inset,GUIM.YRES(41)-inset*2,GUIM.YRES(41)-inset*2),
			 rd=new Rect(GUIM.YRES(134)+inset,GUIM.YRES(13)+inset,GUIM.YRES(41)-inset*2,GUIM.YRES(41)-inset*2);
		GUI.color=cgray2;
		GUI.DrawTexture(ra,tWhite);
		GUI.DrawTexture(rb,tWhite);
		GUI.color=Color.black;
		GUI.DrawTexture(rc,tWhite);
		GUI.DrawTexture(rd,tWhite);
		GUI.color=Color.white;
		GUI.DrawTexture(ra,tArrowLeft);
		GUI.DrawTexture(rb,tArrowRight);
	}
	void DrawOptions(){
		Rect r;
		r=new Rect(Screen.width-GUIM.YRES(54),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41));
		GUI.DrawTexture(r,TEX.GetTextureByName("blue"));
		GUI.color=Color.black;
		GUI.DrawTexture(r,tSettingsIcon);
		GUI.color=Color.white;
		if(GUIM.HideButton(r)){
			// While the HUD is shown, other panels stay visible beneath the options panel.
			if(!HUD.show)GUIMain.cs.HideAll();
			GUIOptions.SetActive(true);
		}
	}
	void DrawFullScreen(){
		Rect r;
		// Sits 49 units left of the options button, which starts 54 units from the right edge,
		// leaving an 8-unit gap between the 41-unit squares.
		r=new Rect(Screen.width-GUIM.YRES(54)-GUIM.YRES(49),GUIM.YRES(13),GUIM.YRES(41),GUIM.YRES(41));
		GUI.DrawTexture(r,TEX.GetTextureByName("orange"));
		GUI.color=Color.black;
		GUI.DrawTexture(r,tFullscreenIcon);
		GUI.color=Color.white;
		if(GUIM.HideButton(r)){
			Screen.fullScreen=!Screen.fullScreen;
			HUD.cs.ToggleEscapeMenu();
		}
	}
}
