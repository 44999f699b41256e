/*
 * Shows a drag-scrolled list of catalogue weapons for the current class and slot, and puts a
 * clicked purchased weapon into that class's set. Picks go to weaponset and to PlayerPrefs, and
 * LoadSetPrefs reads them back over the defaults that LoadSet builds, so LoadSet must run first.
 * The hovered row is kept in lastw, where DrawDetails places a view button that opens GUIWeapon.
 * _OnGUI is not a Unity callback name, so another component must call it.
 */
using UnityEngine;
using GameClass;

public class GUIInv2 : MonoBehaviour {
	
	public static GUIInv2 cs = null;
	
	private Rect[] rWeapon = new Rect[16];
	
	Texture2D tBlack;
	Texture2D tWhite;
	Texture2D tYellow;
	Texture2D tBlue;
	Texture2D tSBack;
	Texture2D tSLabel;
	Texture2D tMoney;
	Texture2D tCrystal;
	Texture2D tPurch;
	Texture2D tCircle;
	Texture2D tView;
	Texture2D tLock;
	
	Rect rScroll;
	Rect rScrollZone;
	
	Rect rBack;
	
	Vector2 scroll = Vector2.zero;
	
	string sInventory;
	string sSelect;
	string sBuy;
	
	float ystart;
	bool startdrag;
	
	/// <summary>
	/// There is one set per class, indexed by currclass; in DrawWeapon, currslot 0, 1 and 2 select
	/// primary, secondary and special.
	/// </summary>
	public static WeaponSet[] weaponset = new WeaponSet[4];
	public static int currclass = 0;
	public static int currslot = 0;
	public static int previewslot = 0;
	
	/// <summary>
	/// lastw stays set after the pointer leaves, so its row stays highlighted; lasty is its y
	/// inside the scroll content and dtime the moment it became current.
	/// </summary>
	WeaponInv lastw;
	float lasty;
	float dtime;
	
	AudioClip pickup;
	
	void LoadEnd () {
		tBlack = TEX.GetTextureByName("black");
		tWhite = TEX.GetTextureByName("white");
		tYellow = TEX.GetTextureByName("yellow");
		tBlue = TEX.GetTextureByName("lightblue");
		tSBack = TEX.GetTextureByName("scoreback");
		tSLabel = TEX.GetTextureByName("scorelabel");
		tMoney = Resources.Load("GUI/money") as Texture2D;
		tCrystal = Resources.Load("GUI/crystal") as Texture2D;
		tPurch = Resources.Load("GUI/purchased_icon") as Texture2D;
		tCircle = Resources.Load("GUI/circle") as Texture2D;
		tView = Resources.Load("GUI/view") as Texture2D;
		tLock = Resources.Load("GUI/lock") as Texture2D;
		// LoadSet looks weapons up by name, so the GUIInv catalogue must already be filled or the
		// sets hold nulls.
		cs.LoadSet();
	}
	
	void Awake () {
		cs = this;
	}
	
	void Start () {
		LoadLang();
	}
	
	void LoadLang () {
		sInventory = Lang.GetString("_INVENTORY");
		sSelect = Lang.GetString("_SELECT_WEAPON");
		sBuy = Lang.GetString("_BUY_WEAPON");
	}
	
	public void _OnGUI () {
		GUIM.DrawText(new Rect(Screen.width/2f+GUIM.YRES(120),GUIM.YRES(220),GUIM.YRES(300),GUIM.YRES(32)),sInventory,TextAnchor.MiddleCenter,BaseColor.White,0,16,false);
		rBack = new Rect(Screen.width/2f+GUIM.YRES(120),GUIM.YRES(260),GUIM.YRES(300),GUIM.YRES(370));
		
		rScroll = new Rect(Screen.width/2f+GUIM.YRES(120),rBack.y,GUIM.YRES(324),rBack.height);
		var w = GUIM.YRES(284);
		var h = w/2;
		var gap = h+GUIM.YRES(8);
		// The content always fits 16 rows: if YRES(284) is 284, rows are 142 high and 150 apart,
		// giving 2400.
		rScrollZone = new Rect(0,0,0,gap*16);
		for (int a=0; a<16; a++) {
			rWeapon[a].Set(GUIM.YRES(8),GUIM.YRES(8)+gap*a,w,h);
		}
		
		GUIM.BeginScrollView(rScroll,scroll,rScrollZone);
		int count = 0;
		for (int a=0; a<GUIInv.weapon.Length; a++) {
			if (GUIInv.weapon[a] == null) continue;
			// Slot 0 weapons must also match currclass; weapons in other slots show for every
			// class once their slot matches.
			if (GUIInv.weapon[a].slot == 0)
			if (GUIInv.weapon[a].classid != currclass) continue;
			if (GUIInv.weapon[a].slot != currslot) continue;
			var wi = GUIInv.weapon[a];
			DrawWeapon(rWeapon[count],wi);
			count ++;
		}
		GUIM.EndScrollView();
		GUI.color = Color.white;
		if (GUIM.Contains(rScroll)) {
			// Input counts y from the bottom and GUI from the top, hence the flip; a drag starts
			// only when the button goes down over the list.
			var v = new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
			if (Input.GetMouseButton(0) && !startdrag) {
				ystart = v.y;
				startdrag = true;
			}
		}
		
		if (Input.GetMouseButtonUp(0)) {
			startdrag = false;
		}
		
		if (startdrag) {
			var v = new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
			var diff = v.y-ystart;
			// Content follows the pointer, then scroll.y is clamped to 0 up to content minus view
			// height; the lower clamp runs last, so short content pins it at 0.
			scroll.y -= diff;
			ystart = v.y;
			if (scroll.y > (rScrollZone.height-rScroll.height)) scroll.y = rScrollZone.height-rScroll.height;
			if (scroll.y < 0) scroll.y = 0;
		}
		DrawDetails();
	}
	
	void DrawWeapon (Rect r,WeaponInv w) {
		// The hover zone extends 40 past the row's right edge; dtime resets only when a different
		// weapon becomes current, which restarts the DrawDetails grow-in.
		if (GUIM.Contains(new Rect(r.x,r.y,r.width+GUIM.YRES(40),r.height)) || lastw == w) {
			if (lastw != w) dtime = Time.time;
			lastw = w;
			lasty = r.y;
			GUI.color = new Color(1,1,1,0.4f);
		}
		else {
			GUI.color = new Color(1,1,1,0.25f);
		}
		GUI.DrawTexture(r,tWhite);
		//icon
		var ri = new Rect(r.x+GUIM.YRES(4),r.y+GUIM.YRES(4),r.width-GUIM.YRES(8),r.height-GUIM.YRES(8));
		GUI.color = new Color(1,1,1,0.25f);
		GUI.DrawTexture(ri,tBlack);
		
		GUI.color = Color.white;
		//image
		var ril = new Rect(0,0,1,1);
		if (w.img != null) {
			if (Time.time > GUIInv.wtime[w.id]) {
				// Growth runs only on Repaint, since OnGUI also runs for input events; at 10 per
				// second it reaches full size in about 0.1 s and is capped at 1.
				if (Event.current.type == EventType.Repaint) GUIInv.wscale[w.id] += Time.deltaTime*10;
				if (GUIInv.wscale[w.id] > 1) GUIInv.wscale[w.id] = 1;
				// The image keeps a 2:1 shape as wide as the inner box; its centre is a quarter of
				// the width down, so at full scale its top meets the box top.
				ril.Set(0,0,ri.width*GUIInv.wscale[w.id],ri.width/2*GUIInv.wscale[w.id]);
				ril.center = new Vector2(ri.x+ri.width/2,ri.y+ri.width/4);
			}
			GUI.DrawTexture(ril,w.img);
		}
		
		//weapon name
		GUIM.DrawText(new Rect(r.x+GUIM.YRES(20),r.y+GUIM.YRES(13),GUIM.YRES(128),GUIM.YRES(32)),w.weaponname,TextAnchor.MiddleLeft,BaseColor.White,0,16,false);
		
		if (!w.purch) {
			var rl = new Rect(r.x+GUIM.YRES(32)+(r.width-r.height)/2,r.y+GUIM.YRES(32),r.height-GUIM.YRES(64),r.height-GUIM.YRES(64));
			GUI.color = new Color(1,1,1,0.4f);
			GUI.DrawTexture(rl,tLock);
			GUI.color = Color.white;
		}
		
		if (GUIM.Contains(new Rect(r.x,r.y,r.width+GUIM.YRES(40),r.height)) && w.purch) {
			GUIM.DrawText(new Rect(r.x,r.y+GUIM.YRES(110),r.width,GUIM.YRES(32)),sSelect,TextAnchor.MiddleCenter,BaseColor.White,0,12,true);
		}
		
		// The weapon id is saved under the class, the slot and Main.uid; LoadSetPrefs later uses
		// it as a catalogue index.
		if (GUIM.HideButton(r) && w.purch) {
			if (currslot == 0) {
				weaponset[currclass].primary = w;
				PlayerPrefs.SetInt("weaponset_"+currclass+"_primary_"+Main.uid,w.id);
			}
			else if (currslot == 1) {
				weaponset[currclass].secondary = w;
				PlayerPrefs.SetInt("weaponset_"+currclass+"_secondary_"+Main.uid,w.id);
				previewslot = 1;
			}
			else if (currslot == 2) {
				weaponset[currclass].special = w;
				PlayerPrefs.SetInt("weaponset_"+currclass+"_special_"+Main.uid,w.id);
			}
			// GUIMain is turned off and on again, then the pickup clip, loaded once and cached,
			// plays on MenuCamera's AudioSource.
			GUIMain.SetActive(false);
			GUIMain.SetActive(true);
			if (pickup == null) pickup = Resources.Load("Sounds/pickup") as AudioClip;
			GameObject cam = GameObject.Find("MenuCamera");
			AudioSource aud = cam.GetComponent<AudioSource>();
			aud.volume = GUIOptions.volume;
			aud.PlayOneShot(pickup);
		}
	}
	
	void DrawDetails () {
		if (lastw == null) return;
		var inter = (Time.time-dtime)*8;
		if (inter > 1) inter = 1;
		// The row's screen y is its content y plus rBack.y minus the scroll, clamped so the
		// 54-unit button stays within the list.
		var y = rBack.y+lasty-scroll.y;
		if (y < rScroll.y) y = rScroll.y;
		if (y > rBack.y+rBack.height-GUIM.YRES(54)) y = rBack.y+rBack.height-GUIM.YRES(54);
		var ri = new Rect(0,0,GUIM.YRES(54)*inter,GUIM.YRES(54)*inter);
		ri.center = new Vector2(rScroll.x+GUIM.YRES(350)+GUIM.YRES(27),y+GUIM.YRES(27));
		GUI.color = new Color(1,1,1,0.4f);
		GUI.DrawTexture(ri,tCircle);
		GUI.color = Color.white;
		GUI.DrawTexture(ri,tView);
		if (GUIM.HideButton(ri)) {
			GUIMain.SetActive(false);
			GUIWeapon.CreateView(lastw);
			GUIWeapon.SetActive(true);
		}
	}
	
	public void ResetFx () {
		int count = 0;
		for (int a=0; a<GUIInv.weapon.Length; a++) {
			if (GUIInv.weapon[a] == null) continue;
			if (GUIInv.weapon[a].classid != currclass) continue;
			// Every weapon of the current class restarts its grow-in: scale goes back to 0 and the
			// start time becomes now.
			GUIInv.wscale[a] = 0;
			GUIInv.wtime[a] = Time.time;
			count ++;
		}
	}
	
	public void LoadSet () {
		weaponset[0] = new WeaponSet();
		weaponset[0].primary = GUIInv.GetWeaponByName("AK47");
		weaponset[0].secondary = GUIInv.GetWeaponByName("COLT1911");
		weaponset[0].special = GUIInv.GetWeaponByName("GRENADE");
		weaponset[1] = new WeaponSet();
		weaponset[1].primary = GUIInv.GetWeaponByName("MP5");
		weaponset[1].secondary = GUIInv.GetWeaponByName("COLT1911");
		weaponset[1].special = GUIInv.GetWeaponByName("GRENADE");
		weaponset[2] = new WeaponSet();
		weaponset[2].primary = GUIInv.GetWeaponByName("SPAS12");
		weaponset[2].secondary = GUIInv.GetWeaponByName("COLT1911");
		weaponset[2].special = GUIInv.GetWeaponByName("GRENADE");
		weaponset[3] = new WeaponSet();
		weaponset[3].primary = GUIInv.GetWeaponByName("L96");
		weaponset[3].secondary = GUIInv.GetWeaponByName("COLT1911");
		weaponset[3].special = GUIInv.GetWeaponByName("GRENADE");
	}
	
	public void LoadSetPrefs () {
		for (int a=0; a<4; a++) {
			if (PlayerPrefs.HasKey("weaponset_"+a+"_primary_"+Main.uid)) {
				int w = PlayerPrefs.GetInt("weaponset_"+a+"_primary_"+Main.uid);
				// The saved number is used directly as a catalogue index; an unpurchased saved
				// weapon is ignored and the LoadSet default stays.
				if (GUIInv.weapon[w].purch) weaponset[a].primary = GUIInv.weapon[w];
			}
			if (PlayerPrefs.HasKey("weaponset_"+a+"_secondary_"+Main.uid)) {
				int w = PlayerPrefs.GetInt("weaponset_"+a+"_secondary_"+Main.uid);
				if (GUIInv.weapon[w].purch) weaponset[a].secondary = GUIInv.weapon[w];
			}
			if (PlayerPrefs.HasKey("weaponset_"+a+"_special_"+Main.uid)) {
				int w = PlayerPrefs.GetInt("weaponset_"+a+"_special_"+Main.uid);
				if (GUIInv.weapon[w].purch) weaponset[a].special = GUIInv.weapon[w];
			}
		}
	}
	
	public void SaveSet () {
	}
	
}
