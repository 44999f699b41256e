/*
 * Draws a full-screen IMGUI loading view with a map preview, a dimmed bottom bar holding a logo
 * and a hint, and labels for the game mode and map name. SetMap chooses the preview and shows the
 * view. OnGUI then draws from the strings, textures and rectangles set up by LoadLang, LoadEnd and
 * OnResize, so those must run first. When no map is chosen, a back button hides the view and
 * returns to the menu.
 */
using UnityEngine;

public class HUDLoader : MonoBehaviour {
	/// <summary>
	/// Set to the last instance to run Awake.
	/// </summary>
	public static HUDLoader cs;
	public static bool show;
	static bool preload=true;
	Texture2D tMap,tBlack,tLogo,tBack;
	Rect rMap, rBottom, rLogo, rTitle, rHint,rHintText, rLabelMode, rLabelMap;
	string[] sHintMsg=new string[2];
	string[] sGameMode=new string[2];
	string fullname;
	/// <summary>
	/// Index into sHintMsg, advanced by SetMap and kept at 0 or 1.
	/// </summary>
	int hintid=0;
	string sBack,sHint;
	float backoffset;
	
	void Awake(){
		cs=this;
	}
	public static void SetActive(bool val){
		// The console is shown and hidden together with this view.
		show=val;
		Console.show=val;
	}
	void Start () {
		LoadLang();
	}
	void LoadLang(){
		sBack=	Lang.GetString("_BACK");
		sHint=	Lang.GetString("_HINT");
		sHintMsg[0]=Lang.GetString("_HINTMSG0");
		sHintMsg[1]=Lang.GetString("_HINTMSG1");
		sGameMode[0]=Lang.GetString("_GAMEMODE0");
		sGameMode[1]=Lang.GetString("_GAMEMODE1");
	}
	
	public void SetMap(string mapname,string fullname){
		// The literal string "null" means no map is chosen yet, so a black preview is shown, the
		// back button is enabled and the hint advances (0 becomes 1, 1 becomes 0).
		if (mapname=="null"){
			tMap=TEX.GetTextureByName("black");
			preload=true;
			hintid++;
			if (hintid>1) hintid=0;
		}
		else{
			tMap=Resources.Load("Map/preview_"+mapname) as Texture2D;
			preload=false;
		}
		HUDLoader.SetActive(true);
		this.fullname=fullname;
	}
	void LoadEnd(){
		tBlack=TEX.GetTextureByName("black");
		tLogo=Resources.Load("gk_icon") as Texture2D;
		tBack=Resources.Load("GUI/arrback") as Texture2D;
	}

	void OnResize(){
		// The preview is twice as wide as it is high, fills the screen height and is centred, so
		// at 1920x1080 it is 2160 wide with x=-120, cropping both sides.
		rMap=new Rect(0,0,Screen.height*2,Screen.height); rMap.x=(Screen.width-rMap.width)/2f;
		rBottom=new Rect(0,Screen.height-GUIM.YRES(128),Screen.width,GUIM.YRES(128));
		int pad=(int)GUIM.YRES(24);
		rLogo=new Rect(pad+GUIM.YRES(8),Screen.height-GUIM.YRES(128)+pad,GUIM.YRES(128)-pad*2,GUIM.YRES(128)-pad*2);
		rHint=new Rect(rBottom.x+GUIM.YRES(142),rBottom.y+GUIM.YRES(26),GUIM.YRES(200),GUIM.YRES(32));
		rHintText=new Rect(rBottom.x+GUIM.YRES(142),rBottom.y+GUIM.YRES(72),GUIM.YRES(200),GUIM.YRES(32));
		rLabelMode=new Rect(GUIM.YRES(32),GUIM.YRES(32),GUIM.YRES(200),GUIM.YRES(32));
		rLabelMap=new Rect(GUIM.YRES(32),GUIM.YRES(70),GUIM.YRES(200),GUIM.YRES(32));
	}
	void OnGUI () {
		if (!show) return;
		GUI.DrawTexture(rMap,tMap);
		GUITop.cs.DrawVig();
		GUITop.cs.DrawVig();
		GUI.color=new Color(1,1,1,0.8f);
		GUI.DrawTexture(rBottom,tBlack);
		GUI.color=Color.white;
			GUI.DrawTexture(rLogo,tLogo);
			GUIM.DrawText(rHint,sHint,TextAnchor.MiddleLeft,BaseColor.LightGray2,0,32,false);
			GUIM.DrawText(rHintText,sHintMsg[hintid],TextAnchor.MiddleLeft,BaseColor.White,0,20,false);
			GUIM.DrawText(rLabelMode,sGameMode[0],TextAnchor.MiddleLeft,BaseColor.Orange,0,40,false);
			GUIM.DrawText(rLabelMap,fullname,TextAnchor.MiddleLeft,BaseColor.White,0,24,false);
			
			if (preload){
				Rect r=new Rect((Screen.width)/2f-GUIM.YRES(200/2),(Screen.height)/2f-GUIM.YRES(48/2),GUIM.YRES(200),GUIM.YRES(48));
				// A copy of the button is drawn behind it, shifted left by 12 scaled units per
				// unit of backoffset and more transparent as backoffset grows.
				Rect r2=new Rect(r.x-(GUIM.YRES(12)*backoffset),r.y,r.width,r.height);
				GUI.color=new Color(1,0.35f,0.07f,1-backoffset);
				GUI.DrawTexture(r2,tBack);
				GUI.color=GUIM.colorlist[12];
				GUI.DrawTexture(r,tBack);
				
				GUI.color=Color.white;
				GUIM.DrawText(r,sBack,TextAnchor.MiddleCenter,BaseColor.Black,0,16,false);
				if (GUIM.HideButton(r)){
					HUDLoader.SetActive(false);
					GUIMain.cs.HideAll();
					Controll.cs.DropMenu();
				}
			}
	}
}
