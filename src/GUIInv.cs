/*
 * Holds the static weapon catalogue and the player's level and stats, and draws the profile
 * screen: a profile panel with a level ring, a stats panel, and weapons drawn by GUIShop.
 * PostAwake fills the catalogue and caches labels, LoadEnd loads textures, and OnResize derives
 * the panel rectangles from the screen width. SetStats turns raw numbers into strings in sStats
 * and a ring step in progress, which OnGUI draws once SetActive has set show.
 */
using UnityEngine;
using GameClass;

public class GUIInv : MonoBehaviour {
	
	/// <summary>
	/// Written by SetStats: 0 exp gained in the level, 1 frags, 2 deaths, 3 win rate, 4 games, 5
	/// level, 6 exp span of the level, 7 frags per death, 8 total exp; index 9 is not written here.
	/// </summary>
	public string[] sStats = new string[10];
	
	public static GUIInv cs = null;
	private static bool show = false;
	
	private Texture2D tGray;
	private Texture2D tBlack;
	private Texture2D tBlue;
	private Texture2D tSBack;
	private Texture2D tSLabel;
	private Rect rWeaponLabel;
	private Rect rModuleLabel;
	private Rect rSkinLabel;
	
	/// <summary>
	/// Catalogue shared with GUIInv2: PostAwake fills indices 0 to 16 and the rest stay null, so
	/// every loop over it skips null entries.
	/// </summary>
	public static WeaponInv[] weapon = new WeaponInv[32];
	/// <summary>
	/// Per-weapon image animation state read by GUIInv2: when the image may start growing, and its
	/// current scale from 0 to 1.
	/// </summary>
	public static float[] wtime = new float[32];
	public static float[] wscale = new float[32];
	
	/// <summary>
	/// Ring images 0 to 20; DrawProfile draws image 0 grayed as the background and image progress
	/// tinted on top.
	/// </summary>
	public static Texture2D[] tProgress = new Texture2D[21];
	public static int progress = 0;
	public static int level = 1;
	
	private Rect rLeft;
	private Rect rLeftLabel;
	private Rect[] rClass;
	private Rect[] rClassLabel;
	
	private Rect rCenter;
	private Rect rCenterLabel;
	private Rect rCenterBody;
	private Rect[] rWeapon;
	
	private Rect rLeftBody;
	private Rect rLeft2;
	private Rect rLeft2Body;
	private Rect rLeft2Label;
	
	private string sProfile;
	private string sStat;
	private string sFrags;
	private string sDeaths;
	private string sKD;
	private string sGames;
	private string sWinrate;
	
	public static void SetActive (bool v) {
		show = v;
		if (v) {
			// Purchased weapons are counted, one is added and the sum halved with integer
			// division, so the half is rounded up: 5 purchased give 6/2 = 3, and 4 give 5/2 = 2.
			GUIShop.hcount = 0;
			for (int a=0; a<weapon.Length; a++) {
				if (weapon[a] == null) continue;
				if (weapon[a].purch) GUIShop.hcount++;
			}
			GUIShop.hcount ++;
			GUIShop.hcount /= 2;
			GUIShop.currbutton = 0;
			GUIShop.cs.OnResize();
		}
		else {
			GUIShop.hcount = 5;
			GUIShop.currbutton = 0;
			GUIShop.cs.OnResize();
		}
		if (v) GUIWeapon.inv = true;
	}
	
	public void PostAwake () {
		cs = this;
		// The first argument equals the array index, and GetWeaponByName and GUIInv2.LoadSet find
		// weapons by these name strings, so the names must stay unique and unchanged.
		weapon[0] = new WeaponInv(0,"AK47",0,30,90,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),0,0,0,0);
		weapon[1] = new WeaponInv(1,"MP5",1,30,120,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),0,0,0,0);
		weapon[2] = new WeaponInv(2,"SPAS12",2,6,24,true,new Vector3(-0.6f,0.1f,2.3f),new Vector3(0,90,0),0,0,0,0);
		weapon[3] = new WeaponInv(3,"L96",3,10,20,true,new Vector3(-0.5f,0.1f,2.3f),new Vector3(0,90,0),0,0,0,0);
		weapon[4] = new WeaponInv(4,"COLT1911",4,7,35,true,new Vector3(-0.5f,0.1f,1.5f),new Vector3(0,90,0),0,0,1,0);
		weapon[5] = new WeaponInv(5,"GRENADE",5,1,1,false,new Vector3(0,-0.03f,1.5f),new Vector3(45,90,0),0,0,2,0);
		weapon[6] = new WeaponInv(6,"MINE",5,1,1,false,new Vector3(0,-0.15f,2.3f),new Vector3(90,90,0),0,0,2,0);
		weapon[7] = new WeaponInv(7,"TOMAHAWK",5,1,1,false,new Vector3(0,-0.125f,2.3f),new Vector3(45,90,0),0,0,2,0);
		weapon[8] = new WeaponInv(8,"CONTACT GRENADE",5,1,1,false,new Vector3(0,-0.03f,1.5f),new Vector3(45,90,0),3000,10,2,0);
		weapon[9] = new WeaponInv(9,"M4A1",0,30,90,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),10000,100,0,0);
		weapon[10] = new WeaponInv(10,"KRISS VECTOR",1,25,150,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),5000,50,0,0);
		weapon[11] = new WeaponInv(11,"JACKHAMMER",2,10,30,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),15000,150,0,0);
		weapon[12] = new WeaponInv(12,"VINTOREZ",3,10,60,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),20000,200,0,0);
		weapon[13] = new WeaponInv(13,"ASVAL",0,20,100,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),30000,150,0,10);
		weapon[14] = new WeaponInv(14,"DEAGLE",4,7,35,true,new Vector3(-0.5f,0.1f,1.5f),new Vector3(0,90,0),5000,15,1,0);
		weapon[15] = new WeaponInv(15,"MAUSER98K",3,5,25,true,new Vector3(-0.5f,0.1f,2.3f),new Vector3(0,90,0),50000,250,0,10);
		weapon[16] = new WeaponInv(16,"THOMPSON1928A1",1,30,150,true,new Vector3(-0.3f,0.1f,2.3f),new Vector3(0,90,0),15000,100,0,10);
		LoadLang();
	}

	void LoadLang () {
		sProfile = Lang.GetString("_PROFILE");
		sStat = Lang.GetString("_STATS");
		sFrags = Lang.GetString("_FRAGS");
		sDeaths = Lang.GetString("_DEATHS");
		sKD = Lang.GetString("_KD");
		sGames = Lang.GetString("_GAMES_TOTAL");
		sWinrate = Lang.GetString("_WIN_RATE");
	}
	
	/// <summary>
	/// A linear scan returns the first entry whose name matches exactly, or null when none does;
	/// GUIInv2.LoadSet stores the result as is, so a misspelled name leaves a null slot.
	/// </summary>
	public static WeaponInv GetWeaponByName (string weaponname) {
		for (int a=0; a<weapon.Length; a++ ){
			if (weapon[a] == null) continue;
			if (weapon[a].weaponname == weaponname) {
				return weapon[a];
			}
		}
		return null;
	}
	
	void LoadEnd () {
		tGray = TEX.GetTextureByName("gray");
		tBlack = TEX.GetTextureByName("black");
		tBlue = TEX.GetTextureByName("blue");
		tSBack = TEX.GetTextureByName("scoreback");
		tSLabel = TEX.GetTextureByName("scorelabel");
		// The 21 loaded images fill the array and match the 0 to 20 range that SetStats gives
		// while exp lies between baseexp and nextexp.
		for (int a=0; a<21; a++) {
			tProgress[a] = Resources.Load("GUI/progress/progress_circle_"+a) as Texture2D;
		}
	}
	
	void OnResize () {
		// All sizes are in GUIM.YRES units: the 241-wide left column starts 494 left of centre,
		// then a gap of 13 and the 734-wide centre panel, so 241+13+734 = 988 = 2×494 and the row
		// sits centred.
		rLeft = new Rect(Screen.width/2f-GUIM.YRES(494),GUIM.YRES(126),GUIM.YRES(241),GUIM.YRES(40));
		rLeftLabel = new Rect(rLeft.x+GUIM.YRES(16),rLeft.y,rLeft.width,rLeft.height);
		rClass = new Rect[5];
		rClassLabel = new Rect[5];
		for (int a=0; a<5; a++) {
			rClass[a] = new Rect(rLeft.x,rLeft.y+GUIM.YRES(54)+(rLeft.height+1)*a,rLeft.width,rLeft.height);
			rClassLabel[a] = rClass[a];
			rClassLabel[a].x += GUIM.YRES(16);
		}
		rLeftBody = new Rect(rLeft.x,rLeft.y+rLeft.height,rLeft.width,GUIM.YRES(220));
		
		rLeft2 = new Rect(rLeftBody.x,rLeftBody.y+rLeftBody.height+GUIM.YRES(13),rLeftBody.width,rLeft.height);
		rLeft2Body = new Rect(rLeft2.x,rLeft2.y+rLeft2.height,rLeft2.width,rLeftBody.height);
		rLeft2Label = new Rect(rLeft2.x+GUIM.YRES(16),rLeft2.y,rLeft2.width,rLeft2.height);
		
		rCenter = new Rect(rLeft.x+rLeft.width+GUIM.YRES(13),rLeft.y,GUIM.YRES(734),rLeft.height);
		rCenterLabel = new Rect(rCenter.x+GUIM.YRES(16),rCenter.y,rCenter.width,rCenter.height);
		rCenterBody = new Rect(rCenter.x,rCenter.y+rCenter.height,rCenter.width,GUIM.YRES(520));
	}
	
	void OnGUI () {
		if (!show) return;
		GUITop.cs.DrawMenu();
		DrawProfile();
		DrawStats();
		DrawWeapons();
	}
	
	void DrawProfile () {
		GUI.DrawTexture(rLeft,tBlue);
		GUIM.DrawText(rLeftLabel,sProfile,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		GUI.DrawTexture(rLeftBody,tSBack);
		
		var rName = new Rect(rLeftBody.x,rLeftBody.y,rLeftBody.width,GUIM.YRES(32));
		GUIM.DrawText(rName,Controll.playername,TextAnchor.MiddleCenter,BaseColor.White,0,16,false);
		
		var rLevel = new Rect(rLeftBody.x+GUIM.YRES(50),rLeftBody.y+GUIM.YRES(42),rLeftBody.width-GUIM.YRES(100),rLeftBody.width-GUIM.YRES(100));
		GUI.color = Color.gray;
		// The gray background ring is drawn first, then the filled ring in colour 7; step 0 draws
		// no fill.
		GUI.DrawTexture(rLevel,tProgress[0]);
		GUI.color = GUIM.colorlist[7];
		if (progress > 0) GUI.DrawTexture(rLevel,tProgress[progress]);
		GUI.color = Color.white;
		GUIM.DrawText(rLevel,sStats[5],TextAnchor.MiddleCenter,BaseColor.White,0,48,false);
		
		// The three boxes meet at the body's centre: current exp is right-aligned, then a 16-wide
		// slash and the level's exp span left-aligned, giving e.g. "500 / 1000".
		var rProgress1 = new Rect(rLeftBody.x,rLeftBody.y+GUIM.YRES(188),rLeftBody.width/2-GUIM.YRES(8),GUIM.YRES(32));
		var rProgress2 = new Rect(rLeftBody.x+rLeftBody.width/2-GUIM.YRES(8),rLeftBody.y+GUIM.YRES(188),GUIM.YRES(16),GUIM.YRES(32));
		var rProgress3 = new Rect(rLeftBody.x+rLeftBody.width/2+GUIM.YRES(8),rLeftBody.y+GUIM.YRES(188),rLeftBody.width/2-GUIM.YRES(8),GUIM.YRES(32));
		GUIM.DrawText(rProgress1,sStats[0],TextAnchor.MiddleRight,BaseColor.White,0,16,false);
		GUIM.DrawText(rProgress2,"/",TextAnchor.MiddleCenter,BaseColor.Gray,0,16,false);
		GUIM.DrawText(rProgress3,sStats[6],TextAnchor.MiddleLeft,BaseColor.Orange,0,16,false);
	}
	
	public void SetStats (int exp,int frags,int deaths,int gamewin,int gametotal,int level,int nextexp,int baseexp) {
		// Exp is shown relative to the level's base: exp 1500 with baseexp 1000 gives "500", and
		// nextexp 2000 gives a span of "1000" in sStats[6].
		sStats[0] = (exp-baseexp).ToString();
		sStats[1] = frags.ToString();
		sStats[2] = deaths.ToString();
		// Zero games shows "0%" with no division; 3 wins in 8 games give 3/8×100 = "37.50%".
		// Likewise 10 frags and 4 deaths give "2.50" below.
		sStats[3] = gametotal==0 ? "0%" : ((float)gamewin/gametotal*100).ToString("0.00")+"%";
		sStats[4] = gametotal.ToString();
		sStats[5] = level.ToString("0");
		sStats[6] = (nextexp-baseexp).ToString();
		sStats[7] = deaths==0 ? "0" : ((float)frags/deaths).ToString("0.00");
		sStats[8] = exp.ToString();
		// The level fraction is scaled to 20 ring steps and truncated: 500/1000×20 = 10, while
		// 190/1000×20 = 3.8 is drawn as 3.
		progress = (int)((float)(exp-baseexp)/(nextexp-baseexp)*20);
		GUIInv.level = level;
	}
	
	void DrawStats () {
		GUI.DrawTexture(rLeft2,tBlue);
		GUIM.DrawText(rLeft2Label,sStat,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		GUI.DrawTexture(rLeft2Body,tSBack);
		var rStats = new Rect[5];
		rStats[0] = new Rect(rLeft2Body.x+GUIM.YRES(16),rLeft2Body.y+GUIM.YRES(12),rLeft2Body.width-GUIM.YRES(32),GUIM.YRES(32));
		rStats[1] = new Rect(rStats[0].x,rStats[0].y+GUIM.YRES(32),rStats[0].width,GUIM.YRES(32));
		rStats[2] = new Rect(rStats[0].x,rStats[0].y+GUIM.YRES(32)*2,rStats[0].width,GUIM.YRES(32));
		rStats[3] = new Rect(rStats[0].x,rStats[0].y+GUIM.YRES(32)*3,rStats[0].width,GUIM.YRES(32));
		rStats[4] = new Rect(rStats[0].x,rStats[0].y+GUIM.YRES(32)*4,rStats[0].width,GUIM.YRES(32));
		GUIM.DrawText(rStats[0],sFrags,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		GUIM.DrawText(rStats[1],sDeaths,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		GUIM.DrawText(rStats[2],sKD,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		GUIM.DrawText(rStats[3],sGames,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		GUIM.DrawText(rStats[4],sWinrate,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		
		// Values share the label rows but are right-aligned; row 2 shows sStats[7] and row 4 shows
		// sStats[3], not the matching index.
		GUIM.DrawText(rStats[0],sStats[1],TextAnchor.MiddleRight,BaseColor.Orange,0,16,false);
		GUIM.DrawText(rStats[1],sStats[2],TextAnchor.MiddleRight,BaseColor.Orange,0,16,false);
		GUIM.DrawText(rStats[2],sStats[7],TextAnchor.MiddleRight,BaseColor.Orange,0,16,false);
		GUIM.DrawText(rStats[3],sStats[4],TextAnchor.MiddleRight,BaseColor.Orange,0,16,false);
		GUIM.DrawText(rStats[4],sStats[3],TextAnchor.MiddleRight,BaseColor.Orange,0,16,false);
		
	}
	
	void DrawWeapons () {
		GUIShop.cs.DrawWeapons(true);
	}
	
	void DrawWeapon (Rect r) {
		GUI.DrawTexture(r,tSLabel);
		GUIM.DrawText(r,"WEAPON",TextAnchor.MiddleCenter,BaseColor.White,0,16,false);
	}
	
}
