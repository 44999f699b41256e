/*
 * Shows one inventory weapon on a preview screen. CreateView loads and places the weapon's model
 * under a new root object, and keeps that root and the weapon in static fields. While the static
 * show flag is set, OnGUI draws the root through GUI3D, turned by the player with two arrow
 * buttons, and adds a back button, the weapon's name and class, and either two buy buttons or a
 * purchased badge. SetActive(false) destroys the root and clears the weapon. A preview therefore
 * appears only if CreateView runs after the view is switched on.
 */
using UnityEngine;
using System;
using GameClass;

public class GUIWeapon : MonoBehaviour 
{
	private static bool show=false;
	public static bool inv;
	
	/// <summary>
	/// Switching off destroys the preview root and clears wpn, so OnGUI then draws only the back
	/// button. Switching on leaves any existing state as it is.
	/// </summary>
	public static void SetActive(bool v)       
	{
		show=v;
		if(!show&&go!=null)
		{
			GameObject.Destroy(go);
			wpn=null;
		}
	}

	Texture2D tBlue;
	Texture2D tGray;
	Texture2D tBlack;
	Texture2D tOrange;
	Texture2D tGreen;
	Texture2D tRed;
	Texture2D tCoin;
	Texture2D tCrystal;
	
	Texture2D tArrowLeft;
	Texture2D tArrowRight;
	Texture2D tBack;
	/// <summary>
	/// Y rotation in degrees passed to GUI3D. It changes by one per GUI event while an arrow is
	/// held and has no bounds.
	/// </summary>
	float ry=0;
	Texture2D tPurch;
	string sPurchased;
	string sBuyGold;
	string sBuyCrystal;
	string sBack;
	
	void Start()
	{
		LoadLang();
	}

	void LoadLang()
	{
		sPurchased=Lang.GetString("_PURCHASED");
		sBuyGold=Lang.GetString("_BUY_BY_GOLD");
		sBuyCrystal=Lang.GetString("_BUY_BY_CRYSTAL");
		sBack=Lang.GetString("_BACK");
	}
	
	static GameObject go = null;
	static WeaponInv wpn=null;

	Color cArrow = new Color(1,1,1,0.5f);
	/// <summary>
	/// Tries the full lowercased name first and then only its first word, so "Ak 47 Gold" tries
	/// "weapon_ak 47 gold" and then "weapon_ak". If neither loads, it returns with wpn already set,
	/// so the name and buy buttons still draw without a model.
	/// </summary>
	public static void CreateView(WeaponInv w)
	{
		wpn=null;
		go=null;
		wpn=w;
		GameObject prefab = CLoader.LoadGameObject("weapon_"+w.weaponname.ToLower());
		
		if(prefab==null)
		{
			string[] parts = w.weaponname.Split(' ');
			string first=parts[0].ToLower();
			prefab = CLoader.LoadGameObject("weapon_"+first);
		}
		Debug.Log("CreateView weapon_"+w.weaponname);
		if(prefab==null)
		{
			return;
		}
		
		GameObject main = GameObject.Instantiate(prefab);
		// The Time.time suffix gives this instance its own name, so the GameObject.Find paths
		// below resolve inside it.
		main.name="view_weapon_"+Time.time;
		GameObject mesh = GameObject.Find( main.name+"/MeshGun/Gun");
		if(mesh==null)
		{
			// Grenade models get local bounds of 10 on each axis, so the skinned renderer is not
			// culled while shown in the preview.
			mesh = GameObject.Find( main.name+"/MeshGun/Grenade");
			SkinnedMeshRenderer sm = mesh.GetComponent<SkinnedMeshRenderer>();
			Bounds b = sm.localBounds;
			b.size=new Vector3(10,10,10);
			sm.localBounds=b;
		}
		mesh.layer=9;
		GameObject butt = GameObject.Find( main.name+"/MeshGun/Butt");
		if(butt!=null)
		{
			butt.layer=9;
		}
		go = new GameObject("view_main_weapon_"+Time.time);
		go.transform.position=Vector3.zero;
		main.transform.parent = go.transform;
		// The model's x and y come from the weapon's stored pos, with a fixed z of 0.08. The root
		// takes pos.z, and because the root sits at the origin, parenting does not shift the
		// model.
		main.transform.position=new Vector3(wpn.pos.x,wpn.pos.y,0.08f);
		main.transform.eulerAngles=wpn.rot;
		
		go.transform.position = new Vector3(0,0,wpn.pos.z);
		Animation anim = main.GetComponent<Animation>();
		AnimationState draw = anim["draw"];
		// A speed of 1000 ends the draw animation almost at once, so the model shows its end pose.
		draw.speed=1000;
	}

	void LoadEnd()
	{
		tBlue = TEX.GetTextureByName("blue");
		tGray = TEX.GetTextureByName("gray");
		tBlack = TEX.GetTextureByName("black");
		tOrange = TEX.GetTextureByName("yellow");
		tRed = TEX.GetTextureByName("red");
		tGreen = TEX.GetTextureByName("green");
		tCoin = Resources.Load("GUI/money") as Texture2D;
		tCrystal = Resources.Load("GUI/crystal") as Texture2D;
		tArrowLeft = Resources.Load("GUI/wrotate_left") as Texture2D;
		tArrowRight = Resources.Load("GUI/wrotate_right") as Texture2D;
		tPurch = Resources.Load("GUI/purchased_icon") as Texture2D;
		tBack = Resources.Load("GUI/arrback") as Texture2D;
	}

	float backoffset=0;
	void OnGUI()
	{
		if(!show)
			return;
		GUITop.cs.DrawMenu();

		// The offset grows only on Repaint, once per frame, and wraps from 1 to 0 after about 1.33
		// seconds. As it grows, the ghost copy slides up to 12 scaled units left and fades out.
		if(Event.current.type==EventType.Repaint)backoffset+=Time.deltaTime*0.75f;
		if(backoffset>1)
			backoffset=0;
		Rect rGhost = new Rect(Screen.width/2f-GUIM.YRES(300+200)-GUIM.YRES(12)*backoffset,Screen.height-GUIM.YRES(200),GUIM.YRES(200),GUIM.YRES(48));
		GUI.color = new Color(0,0,0,1-backoffset);
		GUI.DrawTexture(rGhost,tBack);
		Rect rBack = new Rect(Screen.width/2f-GUIM.YRES(300+200),Screen.height-GUIM.YRES(200),GUIM.YRES(200),GUIM.YRES(48));
		GUI.color = Color.black;
		GUI.DrawTexture(rBack,tBack);
		GUI.color = Color.white;
		GUIM.DrawText(rBack,sBack,TextAnchor.MiddleCenter,BaseColor.White,0,16f);
		// Back returns to the main menu. Through SetActive(false) it also destroys the preview.
		if(GUIM.HideButton(rBack))
		{
			SetActive(false);
			GUIMain.SetActive(true);
		}
		if(wpn==null)
			return;
		
		if(go!=null)
		{
			// The draw area is twice the screen height wide and centred horizontally.
			Rect r = new Rect(Screen.width/2f-Screen.height,0,Screen.height*2,Screen.height);
			GUI3D.Draw(r,go,go.transform.position,new Vector3(0,ry,0));
		}
		Rect rr = new Rect(Screen.width/2f-GUIM.YRES(100),GUIM.YRES(140),GUIM.YRES(200),GUIM.YRES(40));		
		GUIM.DrawText(rr,wpn.weaponname,TextAnchor.MiddleCenter,BaseColor.White,0,28f);
		
		float classWidth = GUIM.CalcSize(GUIMain.sClass[wpn.classid],0,14).x;
		// Centres the class text by its measured width, then shifts it 10 right so the class icon
		// fits 20 units to its left.
		Rect rcl = new Rect(Screen.width/2f-((int)classWidth/2)+GUIM.YRES(10),rr.y+GUIM.YRES(32),rr.width,GUIM.YRES(32));
		Rect rim = new Rect(rcl.x-GUIM.YRES(20),rr.y+GUIM.YRES(32+7),GUIM.YRES(16),GUIM.YRES(16));
		GUIM.DrawText(rcl,GUIMain.sClass[wpn.classid],TextAnchor.MiddleLeft,BaseColor.White,0,14);
		if(GUILobby.tClass[wpn.classid]!=null)
		{
			GUI.color=GUILobby.cClass[wpn.classid];
			GUI.DrawTexture(rim,GUILobby.tClass[wpn.classid]);
			GUI.color=Color.white;
		}		

		Rect rrl = new Rect(Screen.width/2f-GUIM.YRES(100),Screen.height-GUIM.YRES(200+10),GUIM.YRES(64),GUIM.YRES(64));
		Rect rrr = new Rect(Screen.width/2f+GUIM.YRES(36),Screen.height-GUIM.YRES(200+10),GUIM.YRES(64),GUIM.YRES(64));
		GUI.color=cArrow;
		GUI.DrawTexture(rrl,tArrowLeft);
		GUI.DrawTexture(rrr,tArrowRight);
		GUI.color=Color.white;

		// If both arrows report down, left wins.
		if(GUIM.HideButtonDown(rrl))
			ry--;
		else if(GUIM.HideButtonDown(rrr))
			ry++;
		
		// An unpurchased weapon shows the gold button at the bottom and the crystal button 56
		// units above it.
		if(!wpn.purch)
		{
			Rect rg = new Rect(Screen.width/2f+GUIM.YRES(250),Screen.height-GUIM.YRES(200),GUIM.YRES(250),GUIM.YRES(48));
			DrawButton(0,rg);
			Rect rc = new Rect(Screen.width/2f+GUIM.YRES(250),Screen.height-GUIM.YRES(256),GUIM.YRES(250),GUIM.YRES(48));
			DrawButton(1,rc);
		}else{
			Rect rr2 = new Rect(Screen.width/2f+GUIM.YRES(300+168),Screen.height-GUIM.YRES(192),GUIM.YRES(32),GUIM.YRES(32));		
			Rect rrr2 = new Rect(rr2.x-GUIM.YRES(200),rr2.y,GUIM.YRES(192),GUIM.YRES(32));		
			GUI.DrawTexture(rr2,tPurch);
			GUIM.DrawText(rrr2,sPurchased,TextAnchor.MiddleRight,BaseColor.White,0,16);
		}
	}
	
	/// <summary>
	/// id 0 means gold and 1 means crystal. Crystal asks for a level two lower: a level 10 weapon
	/// needs level 10 for gold and level 8 for crystal. Below that level, the label becomes a
	/// level-requirement message and a click does nothing.
	/// </summary>
	void DrawButton(int id, Rect r2)
	{
		bool con = GUIM.Contains(r2);
		Rect r = new Rect(r2.x,r2.y,GUIM.YRES(160),GUIM.YRES(48));
		Rect rr = new Rect(r2.x+r2.width-GUIM.YRES(90),r2.y,GUIM.YRES(90),GUIM.YRES(48));
		Rect rim = new Rect(rr.x+GUIM.YRES(7),rr.y+rr.height-GUIM.YRES(34),GUIM.YRES(20),GUIM.YRES(20));
		Rect rnum = new Rect(rr.x+GUIM.YRES(33),rr.y+rr.height-GUIM.YRES(34),GUIM.YRES(20),GUIM.YRES(20));
		
		GUI.DrawTexture(r2,(id==0)?tOrange:tBlue);
		
		bool level=true;
		string s = (id==0)?sBuyGold:sBuyCrystal;
		if(id==0 && GUIInv.level<wpn.level)
		{
			level=false;
			s="ТРЕБУЕТСЯ "+wpn.level+" УРОВЕНЬ";
		}else if(id==1 && GUIInv.level<(wpn.level-2))
		{
			level=false;
			s="ТРЕБУЕТСЯ "+(wpn.level-2)+" УРОВЕНЬ";
		}
		// On hover, the whole button turns green when the balance and level suffice and red
		// otherwise. Without hover, only the price area is darkened.
		if(con)
		{
			if(id==0)
			GUI.DrawTexture(r2,(GUITop.iCoin>=wpn.coin&&level)?tGreen:tRed);
			if(id==1)
			GUI.DrawTexture(r2,(GUITop.iCrystal>=wpn.crystal&&level)?tGreen:tRed);
		}else{
			GUI.DrawTexture(rr,tBlack);	
		}
		GUI.DrawTexture(rim,(id==0)?tCoin:tCrystal);
		GUIM.DrawText(rnum,(id==0)?wpn.sCoin:wpn.sCrystal,TextAnchor.MiddleLeft,BaseColor.White,0,16);
		GUIM.DrawText(r,s,TextAnchor.MiddleCenter,BaseColor.White,0,12);
		
		// Sends the weapon id with currency index 0 or 1. Balances are compared here, but nothing
		// in this method subtracts the price.
		if(GUIM.HideButton(r2)&&level)
		{
			if(id==0 && GUITop.iCoin>=wpn.coin )
			{
				MasterClient.cs.send_buy(0,wpn.id,0);
			}if(id==1 && GUITop.iCrystal>=wpn.crystal )
			{
				MasterClient.cs.send_buy(0,wpn.id,1);
			}
		}
	}
	
	void DrawTTX()
	{
	}
}
