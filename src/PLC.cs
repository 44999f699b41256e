/*
 * Keeps a fixed table of up to ten networked players and drives their soldier models in the scene.
 * Incoming events (create, update, spawn, move, shoot, damage, kill) write into each player's
 * record, and Update then eases position and yaw toward the last received values and restores idle
 * once an upper-body clip ends. A record and its scene object are separate: most events return
 * early until UpdatePlayer has built the object. Events about the player matching localID also go
 * to the controller, HUD and shooter. Lookups by transform or collider record whether body or head
 * matched, read back through GetHitbox.
 */
using UnityEngine;

public class PLC : MonoBehaviour
{
	/// <summary>
	/// Singleton, assigned in Awake.
	/// </summary>
	public static PLC cs = null;
	private const float cl_fps = 0.05f;

	public const int MAX_PLAYERS = 10;
	/// <summary>
	/// Slots are indexed directly by player id, so every id passed to these methods must lie in
	/// 0..MAX_PLAYERS-1.
	/// </summary>
	private GameClass.Player[] pl = new GameClass.Player[MAX_PLAYERS];

	private GameObject pgoPlayer;

	/// <summary>
	/// Index 0 is the red skin and index 1 the blue one; CreatePlayer picks by team, so team must
	/// be 0 or 1.
	/// </summary>
	private Material[] mSkinPlayer = new Material[2];

	private GameObject pgoMuzzleSilent;
	private GameObject pgoMuzzleAutomatic;
	private GameObject pgoMuzzleSubmachinegun;
	private GameObject pgoMuzzleShotgun;
	private GameObject pgoMuzzleSniper;
	private GameObject pgoMuzzleHandgun;

	private float g_realtimeSinceStartup;
	/// <summary>
	/// Written by the GetPlayer lookups: 0 when a body matched, 1 when a head matched or nothing
	/// did.
	/// </summary>
	private int hitbox = 0;

	/// <summary>
	/// -1 means no local player, and GetLocalPlayer then returns null.
	/// </summary>
	public int localID = -1;

	/// <summary>
	/// Loads every prefab and material once; this must happen before CreatePlayer or SelectWeapon
	/// instantiate them.
	/// </summary>
	private void Awake()
	{
		PLC.cs = this;

		mSkinPlayer[0] = Resources.Load("Materials/Soldier_basecolor_red") as Material;
		mSkinPlayer[1] = Resources.Load("Materials/Soldier_basecolor_blue") as Material;

		pgoPlayer = Resources.Load("prefabs/p_soldiernew") as GameObject;

		pgoMuzzleAutomatic = Resources.Load("prefabs/muzzle_automatic") as GameObject;
		pgoMuzzleSubmachinegun = Resources.Load("prefabs/muzzle_submachinegun") as GameObject;
		pgoMuzzleShotgun = Resources.Load("prefabs/muzzle_shotgun") as GameObject;
		pgoMuzzleSniper = Resources.Load("prefabs/muzzle_sniper") as GameObject;
		pgoMuzzleHandgun = Resources.Load("prefabs/muzzle_handgun") as GameObject;
		pgoMuzzleSilent = Resources.Load("prefabs/muzzle_silent") as GameObject;
	}

	private void LoadEnd()
	{

	}

	/// <summary>
	/// Makes only the data record; the visible model is built later by UpdatePlayer.
	/// </summary>
	public void Create(int id, string _name, int level)
	{
		GameClass.Player p = new GameClass.Player(id, name, level, 2);
		p.playername = _name;
		pl[id] = p;

	}

	public void UpdatePlayer(int id, int team, int classid, int maxhealth, int defaultspeed, int wid0, int wid1, int wid2)
	{
		if (pl[id] == null) return;

		GameClass.Player pa = pl[id];
		pa.team = team;
		pa.classid = classid;
		pa.maxhealth = maxhealth;
		pa.defaultspeed = defaultspeed;

		if (id == localID && Controll.cc != null)
		{
			// Base speed 5.5 scaled by defaultspeed as a percentage: 100 gives 5.5 and 80 gives
			// 4.4; air speed is set to match.
			Controll.cc.MaxStableMoveSpeed = 5.5f * (defaultspeed * 0.01f);
			Controll.cc.MaxAirMoveSpeed = Controll.cc.MaxStableMoveSpeed;
		}

		pa.wid[0] = wid0;
		pa.wid[1] = wid1;
		pa.wid[2] = wid2;

		// Any previous model is cleared first, so a team or class change rebuilds the soldier from
		// scratch.
		if (pa.po != null)
		{
			pa.po.Clear();
			pa.po = null;
		}

		pa.po = CreatePlayer(id, team, classid);
	}

	/// <summary>
	/// Requires pl[id] to exist. The model is parked at y = -100, out of view, until Move or Spawn
	/// places it.
	/// </summary>
	public GameClass.PlayerObject CreatePlayer(int id, int team, int classid)
	{

		GameClass.PlayerObject po = new GameClass.PlayerObject(pl[id]);

		po.go = Instantiate(pgoPlayer);
		po.tr = po.go.transform;
		po.tr.localPosition = new Vector3(0.0f, -100.0f, 0.0f);
		po.an = po.go.GetComponent<Animator>();

		// The instance id makes the name unique, so the GameObject.Find paths below resolve inside
		// this model and not another one with the same player id.
		po.go.name = "Player_" + id + "(" + po.go.GetInstanceID() + ")";

		po.audio = po.go.AddComponent<AudioSource>();
		po.audio.spatialBlend = 1.0f;
		po.audio.volume = GUIOptions.volume;

		// The local player's own sounds play without 3D positioning.
		if (localID == id)
		{
			po.audio.spatialBlend = 0;
		}

		po.goHand = GameObject.Find(po.go.name + "/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");

		po.goHead = GameObject.Find(po.go.name + "/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
		po.trHead = po.goHead.transform;

		po.basemesh = GameObject.Find(po.go.name + "/Soldier_default");

		po.bc = po.tr.GetComponent<BoxCollider>();
		po.bchead = po.trHead.GetComponent<BoxCollider>();

		po.mesh[0] = GameObject.Find(po.go.name + "/Soldier_storm");
		po.mesh[1] = GameObject.Find(po.go.name + "/Soldier_scout");
		po.mesh[2] = GameObject.Find(po.go.name + "/Soldier_heavy");
		po.mesh[3] = GameObject.Find(po.go.name + "/Soldier_sniper");

		// Only the mesh for classid is shown, so classid must be 0..3.
		for (int i = 0; i < 4; i++)
		{
			po.mesh[i].SetActive(false);
		}

		po.mesh[classid].SetActive(true);

		SkinnedMeshRenderer smr = po.basemesh.GetComponent<SkinnedMeshRenderer>();
		smr.sharedMaterial = mSkinPlayer[team];

		// The model survives scene loads and stays until Delete or UpdatePlayer clears it.
		GameObject.DontDestroyOnLoad(po.go);

		return po;
	}

	public void Clear()
	{
		for (int i = 0; i < MAX_PLAYERS; i++)
		{
			Delete(i);
		}
	}

	/// <summary>
	/// Clears the model before freeing the slot; an empty slot is a no-op.
	/// </summary>
	public void Delete(int id)
	{
		if (pl[id] == null) return;

		GameClass.Player pa = pl[id];
		if (pa.po != null)
		{
			pa.po.Clear();
			pa.po = null;
		}
		
		pa = null;
		pl[id] = null;
	}

	public void Health(int id, int val)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];
		p.health = val;

		if (id == localID)
		{
			HUD.cs.SetHealth(val);
		}
	}

	/// <summary>
	/// Both hand weapons are hidden first; slot 2 leaves them hidden and returns without changing
	/// currwid. A slot's weapon model is built on its first selection and cached in goPWeapon.
	/// </summary>
	public void SelectWeapon(int id, int slot)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];
		if (p.po == null)
			return;

		if (p.po.goPWeapon[0] != null)
		{
			p.po.goPWeapon[0].SetActive(false);
		}

		if (p.po.goPWeapon[1] != null)
		{
			p.po.goPWeapon[1].SetActive(false);
		}

		if (slot == 2)
			return;

		if (p.po.goPWeapon[slot] == null)
		{
			int wid = p.wid[slot];
			// On a bad weapon id the method logs and returns with both weapons hidden.
			if (wid < 0 || wid >= Shooter.weapon.Length)
			{
				Debug.Log("error wid " + wid);
				return;
			}

			GameClass.Weapon w = Shooter.weapon[wid];

			GameObject p_gopw = CLoader.LoadGameObject("p_weapon_" + w.weaponname);

			if (p_gopw == null)
			{
				Debug.Log("error load prefab p_weapon_" + w.weaponname);
				return;
			}

			GameObject go = Instantiate(p_gopw);
			go.name = "p_weapon_" + w.weaponname + "_" + go.GetInstanceID();
			GameObject goMuzzle = null;
			// Weapons with idx 12 or 13 get the silent flash before the class is checked; other
			// weapons pick by classid 0..4, and any other class gets no flash.
			if (w.idx == 12 || w.idx == 13)
			{
				goMuzzle = Instantiate(pgoMuzzleSilent);
			}
			else if (w.classid == 0)
			{
				goMuzzle = Instantiate(pgoMuzzleAutomatic);
			}
			else if (w.classid == 1)
			{
				goMuzzle = Instantiate(pgoMuzzleSubmachinegun);
			}
			else if (w.classid == 2)
			{
				goMuzzle = Instantiate(pgoMuzzleShotgun);
			}
			else if (w.classid == 3)
			{
				goMuzzle = Instantiate(pgoMuzzleSniper);
			}
			else if (w.classid == 4)
			{
				goMuzzle = Instantiate(pgoMuzzleHandgun);
			}

			if (goMuzzle != null)
			{
				// The flash is parented under the weapon's MuzzleFlash child, found through the
				// unique name set above.
				GameObject goMuzzleMesh = GameObject.Find(go.name + "/MuzzleFlash");
				goMuzzle.transform.parent = goMuzzleMesh.transform;
				goMuzzle.transform.localPosition = new Vector3(-0.01f, 0.0f, 0.0f);
				goMuzzle.transform.localEulerAngles = new Vector3(0.0f, -180.0f, 0.0f);
				goMuzzle.transform.localScale = new Vector3(0.075f, 0.075f, 0.075f);

				// One flash is kept per model, so it belongs to the weapon built most recently.
				p.po.goMuzzle = goMuzzle;
				p.po.goMuzzle.SetActive(false);
			}


			// Attached to the hand bone with the per-weapon offset, rotation and scale.
			go.transform.parent = p.po.goHand.transform;
			go.SetActive(true);
			go.transform.localPosition = w.ppos;
			go.transform.localEulerAngles = w.prot;
			go.transform.localScale = w.pscl;

			p.po.goPWeapon[slot] = go;
		}

		p.currwid = p.wid[slot];
		p.po.goPWeapon[slot].SetActive(true);

		// With hiderender set, the weapon is activated and then hidden again.
		if (p.po.hiderender)
		{
			p.po.goPWeapon[slot].SetActive(false);
		}

		if (slot == 0)
		{
			PlayAnimation(id, "Idle");
		}
		else if (slot == 1)
		{
			PlayAnimation(id, "IdleHandgun");
		}
	}

	/// <summary>
	/// id is the killer and vid the victim. Random.Range with int bounds excludes the top, so
	/// Death0, Death1 or Death2 plays. Setting health to 0 stops UpdateAnimation from restoring
	/// idle.
	/// </summary>
	public void Kill(int id, int vid, int hitbox, int wid)
	{
		if (pl[vid] == null) return;
		GameClass.Player p = pl[vid];
		if (p.po == null)
			return;

		GameClass.PlayerObject po = p.po;

		po.SetBC(false);

		po.an.Play("Death" + UnityEngine.Random.Range(0, 3), 0, 0.0f);

		p.health = 0;

		if (vid == localID)
		{
			Controll.cs.Kill();
		}

		// Sound and kill name are shown only when the local player is the killer.
		if (id == localID)
		{
			Controll.audio.volume = GUIOptions.volume;
			Controll.audio.PlayOneShot(Resources.Load("Sounds/crouk-3") as AudioClip);
			HUD.cs.SetKillName(p.playername);
		}

		// Reached only when the victim has a model.
		HUDMessage.AddDeath(id, vid, wid);
	}

	/// <summary>
	/// Picks the reload clip by the slot of the current weapon; currwid must index Shooter.weapon.
	/// </summary>
	public void Reload(int id)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];
		if (p.po == null)
			return;
		GameClass.PlayerObject po = p.po;

		GameClass.Weapon w = Shooter.weapon[p.currwid];
		if (w.slot == 0)
		{
			PlayAnimation(id, "Reload");
		}
		else if (w.slot == 1)
		{
			PlayAnimation(id, "ReloadHandgun");
		}
	}

	public void SetSpeed(int id, int speed)
	{
		if (pl[id] == null) return;

		GameClass.Player p = pl[id];

		if (id == localID)
		{
			Controll.cs.SetSpeed(speed);
		}
	}

	/// <summary>
	/// Stores the new target pose, keeping the old one; LerpMove does the actual movement each
	/// frame.
	/// </summary>
	public void Move(int id, Vector3 pos, float rx, float ry, int bitmask)
	{
		if (pl[id] == null) return;

		if (pl[id].po == null) return;

		GameClass.Player p = pl[id];
		GameClass.PlayerObject po = p.po;

		p.prevPos = p.Pos;
		p.prevRot[0] = p.Rot[0];
		p.prevRot[1] = p.Rot[1];

		p.Pos = pos;
		p.Rot[0] = rx;
		p.Rot[1] = ry;

		float f_x = 0.0f;
		float f_y = 0.0f;
		bool b_run = false;

		// Bits: 1 sets x to +1, 2 sets x to -1, 4 sets y to +1, 8 sets y to -1, 16 sets b_run.
		// Later bits win, so bitmask 3 gives x = -1 and bitmask 5 gives x = 1, y = 1.
		if ((bitmask & 1) != 0)
			f_x = 1.0f;

		if ((bitmask & 2) != 0)
			f_x = -1.0f;

		if ((bitmask & 4) != 0)
			f_y = 1.0f;

		if ((bitmask & 8) != 0)
			f_y = -1.0f;

		if ((bitmask & 16) != 0)
			b_run = true;

		if (f_x != 0 || f_y != 0)
		{
			po.an.SetInteger("state", 1);
			// Damp time 0.5 makes the blend parameters ease toward the new direction instead of
			// jumping.
			po.an.SetFloat("y", f_y, 0.5f, Time.deltaTime * 20);
			po.an.SetFloat("x", f_x, 0.5f, Time.deltaTime * 20);

			if (id != localID)
			{
				// Only horizontal distance counts: moving from (0,0,0) to (3,5,4) adds 5.
				p.dist += Vector3.Distance(new Vector3(p.Pos.x, 0, p.Pos.z), new Vector3(p.prevPos.x, 0, p.prevPos.z));
			}

		}
		else
		{
			po.an.SetInteger("state", 0);
		}

	}

	/// <summary>
	/// Setting the target to the smoothed position halts the lerp where the model stands.
	/// </summary>
	public void ForceStop(int id)
	{
		if (pl[id] == null || pl[id].po == null) return;
		pl[id].Pos = pl[id].currPos;
		pl[id].po.an.SetInteger("state", 0);
	}

	/// <summary>
	/// Plays remote shots only; the local player's shots return at once.
	/// </summary>
	public void Shoot(int id)
	{
		if (id == localID)
			return;

		if (pl[id] == null) return;

		GameClass.Player p = pl[id];
		if (p.po == null)
			return;
		GameClass.PlayerObject po = p.po;

		GameClass.Weapon w = Shooter.weapon[p.currwid];

		po.audio.volume = GUIOptions.volume;
		po.audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		if (w.sFire != null)
		{
			po.audio.PlayOneShot(w.sFire);
		}

		// Upper-body layer 1 takes full weight; resetanim and skipframe let UpdateAnimation drop
		// it again once the clip ends.
		po.an.SetLayerWeight(1, 1.0f);

		if (w.slot == 0)
		{
			po.an.Play("Shoot", 1, 0.0f);
		}
		else if (w.slot == 1)
		{
			po.an.Play("ShootHandgun", 1, 0.0f);
		}

		p.resetanim = true;
		p.skipframe = true;

		if (po.goMuzzle != null)
		{
			po.goMuzzle.SetActive(true);
			// The flash stays on about 0.02 s; Update hides it once timemuzzle has passed.
			p.timemuzzle = Time.time + 0.02f;
			p.showmuzzle = true;
		}


		// Aim uses the last received rotation, while the origin is the smoothed position at eye
		// height 1.6.
		Vector3 prot = new Vector3(p.Rot[0], p.Rot[1], 0);
		Vector3 forward = Quaternion.Euler(prot) * Vector3.forward;
		Vector3 right = Quaternion.Euler(prot) * Vector3.right;

		RaycastHit rh;

		bool isHit = Physics.Raycast(p.currPos + Vector3.up * 1.6f, forward, out rh);

		// A hit 20.7 away passes 15 as the sixth argument; hits at 6 or closer pass 128, as does a
		// ray that hits nothing, whose distance stays 0.
		if (rh.distance > 6.0f)
		{
			GOP.Create(8, p.currPos + Vector3.up * 1.6f, prot, forward, UnityEngine.Color.black, (int)(rh.distance - 5), 0);
		}
		else
		{
			GOP.Create(8, p.currPos + Vector3.up * 1.6f, prot, forward, UnityEngine.Color.black, 128, 0);
		}

	}

	/// <summary>
	/// id is the attacker and vid the victim; no blood is spawned when the local player is the
	/// attacker. Range(0, 5) picks one of the first five blood prefabs.
	/// </summary>
	public void Damage(int id, int vid, int vbox)
	{
		if (id == localID) return;
		if (pl[vid] == null) return;
		GameClass.Player p = pl[vid];
		if (p.po == null)
			return;
		GameClass.PlayerObject po = p.po;

		GameObject go = Instantiate(Shooter.blood[UnityEngine.Random.Range(0, 5)]);
		if (vbox == 1)
		{
			go.transform.localPosition = po.trHead.position;
		}
		else
		{
			// Body hits spawn one unit above the root plus a random offset of up to 0.5 on each
			// axis.
			go.transform.localPosition = po.tr.position + Vector3.up + new Vector3(UnityEngine.Random.Range(0.0f, 0.5f), UnityEngine.Random.Range(0.0f, 0.5f), UnityEngine.Random.Range(0.0f, 0.5f));
		}

		if (vid == localID)
		{
			if (pl[id] != null)
			{
				// The local victim gets an indicator toward the attacker's smoothed position.
				HUDIndicator.Set(pl[id].currPos);
			}
		}
	}

	/// <summary>
	/// The local branch rebuilds the player's controller, HUD and weapons; the remote branch only
	/// resets the model. Both need the player's model to exist already.
	/// </summary>
	public void Spawn(int id, Vector3 pos, float rotation)
	{
		if (pl[id] == null) return;

		GameClass.Player p = pl[id];

		if (id == localID)
		{
			if (Spectator.isActive())
			{
				Spectator.Destroy();
			}

			if (Controll.cs.isActive() == false)
			{
				Controll.cs.CreateControllNew();
				// Same speed scaling as in UpdatePlayer, applied only when the controller was just
				// created.
				Controll.cc.MaxStableMoveSpeed = 5.5f * (p.defaultspeed * 0.01f);
				Controll.cc.MaxAirMoveSpeed = Controll.cc.MaxStableMoveSpeed;
			}
			HUDSelect.SetActive(false);
			HUD.SetActive(true);

			Controll.view.SetFirstperson(true);

			Shooter.cs.SetWeapon(p.wid[0], p.wid[1], p.wid[2]);
			Controll.cs.Spawn(pos, rotation);
			Controll.inDeath = false;
			Controll.lockcursor = true;

			Controll.csCam.fieldOfView = 65.0f;
			Shooter.cs.SetZoom(false, 30.0f);

			Shooter.primary.Refill();
			Shooter.secondary.Refill();

			// Hides the local player's own model, which also keeps its selected weapon hidden in
			// SelectWeapon.
			p.po.HideRender();

			Shooter.cs.SelectWeapon(Shooter.primary.idx);
		}
		else
		{
			p.po.SetBC(true);
			p.po.an.Play("Idle", 0);
			// Move with bitmask 0 sets the target and the idle state; the next lines snap the
			// smoothed pose so the model does not glide from its old spot.
			Move(id, pos, 0, rotation, 0);
			p.currPos = pos;
			p.currRot[1] = rotation;
		}

	}

	public void UsePistol(int id, bool val)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];

		if (id == localID)
		{

		}
	}

	/// <summary>
	/// Only effid 0 is handled, spawning effect 21 just above the player's smoothed position.
	/// </summary>
	public void SetEffect(int id, int effid)
	{
		if (effid == 0)
		{
			GameClass.Player p = PLC.cs.GetPlayer(id);
			if (p == null)
				return;

			GOP.Create(21, p.currPos + Vector3.up * 0.1f, new Vector3(-90, 0, 0), Vector3.zero, UnityEngine.Color.black, 0, 0);
		}
	}

	private void Update()
	{
		for (int i = 0; i < MAX_PLAYERS; i++)
		{
			if (pl[i] == null)
				continue;

			if (pl[i].po == null)
				continue;

			LerpMove(pl[i]);
			UpdateAnimation(pl[i]);
			// Only the local player is passed the controller transform; others get null.
			PlayerAudio.UpdateAudio(pl[i], i == localID ? Controll.trControll : null);

			if (pl[i].showmuzzle && Time.time > pl[i].timemuzzle)
			{
				pl[i].showmuzzle = false;
				if (pl[i].po.goMuzzle != null)
				{
					pl[i].po.goMuzzle.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// A factor of deltaTime*10 closes about a sixth of the remaining gap per frame at 60 fps, an
	/// exponential approach. updatepos and updaterot decide whether the transform is written.
	/// </summary>
	private void LerpMove(GameClass.Player p)
	{
		p.currPos = Vector3.Lerp(p.currPos, p.Pos, UnityEngine.Time.deltaTime * 10.0f);

		if (p.updatepos)
		{
			p.po.tr.position = p.currPos;
		}

		if (p.updaterot)
		{
			// LerpAngle takes the short way round, so yaw 350 to 10 passes through 0 rather than
			// 180.
			p.currRot[1] = Mathf.LerpAngle(p.currRot[1], p.Rot[1], UnityEngine.Time.deltaTime * 20.0f);
			p.po.tr.eulerAngles = new Vector3(0.0f, p.currRot[1], 0.0f);
		}
	}

	/// <summary>
	/// Waits for the layer-1 clip to reach normalizedTime 1, then one more frame through skipframe,
	/// then drops the layer weight. PlayAnimation sets both flags again, so the idle clip played
	/// here goes through the same cycle when it ends.
	/// </summary>
	private void UpdateAnimation(GameClass.Player p)
	{
		if (p.resetanim == false)
			return;

		if (p.po.an.GetCurrentAnimatorStateInfo(1).normalizedTime < 1)
		{
			return;
		}

		if (p.skipframe == true)
		{
			p.skipframe = false;
			return;
		}

		p.po.an.SetLayerWeight(1, 0.0f);

		p.resetanim = false;

		if (p.health != 0)
		{
			GameClass.Weapon w = Shooter.weapon[p.currwid];

			if (w.slot == 0)
			{
				PlayAnimation(p.index, "Idle");
			}
			else if (w.slot == 1)
			{
				PlayAnimation(p.index, "IdleHandgun");
			}
		}
	}

	/// <summary>
	/// Checks every body first and then every head, so hitbox is 0 for a body match and 1 for a
	/// head match or no match.
	/// </summary>
	public GameClass.Player GetPlayer(Transform tr)
	{
		hitbox = 0;

		for (int i = 0; i < MAX_PLAYERS; i++)
		{
			if (pl[i] == null)
				continue;
			if (pl[i].po == null)
				continue;

			if (pl[i].po.tr == tr)
			{
				return pl[i];
			}
		}

		hitbox = 1;
		for (int i = 0; i < MAX_PLAYERS; i++)
		{
			if (pl[i] == null)
				continue;
			if (pl[i].po == null)
				continue;

			if (pl[i].po.trHead == tr)
			{
				return pl[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Same two passes as the Transform version, comparing against the body and head colliders.
	/// </summary>
	public GameClass.Player GetPlayer(Collider c)
	{
		hitbox = 0;

		for (int i = 0; i < MAX_PLAYERS; i++)
		{
			if (pl[i] == null)
				continue;
			if (pl[i].po == null)
				continue;

			if (pl[i].po.bc == c)
			{
				return pl[i];
			}
		}

		hitbox = 1;
		for (int i = 0; i < MAX_PLAYERS; i++)
		{
			if (pl[i] == null)
				continue;
			if (pl[i].po == null)
				continue;

			if (pl[i].po.bchead == c)
			{
				return pl[i];
			}
		}

		return null;
	}

	public int GetHitbox()
	{
		return hitbox;
	}

	public GameClass.Player GetLocalPlayer()
	{
		if (localID < 0) return null;
		return pl[localID];
	}

	/// <summary>
	/// Returns null for an empty slot.
	/// </summary>
	public GameClass.Player GetPlayer(int id)
	{
		return pl[id];
	}

	/// <summary>
	/// Restarts the clip on layer 1 and arms UpdateAnimation to restore idle after it.
	/// </summary>
	public void PlayAnimation(int id, string animname)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];
		if (p.po == null)
			return;
		GameClass.PlayerObject po = p.po;

		po.an.SetLayerWeight(1, 1.0f);
		po.an.Play(animname, 1, 0.0f);

		p.resetanim = true;
		p.skipframe = true;
	}

	/// <summary>
	/// Unlike PlayAnimation, leaves resetanim alone, so layer 1 keeps full weight after the clip.
	/// </summary>
	public void DebugAnimation(int id, string animname)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];
		if (p.po == null)
			return;
		GameClass.PlayerObject po = p.po;

		po.an.SetLayerWeight(1, 1.0f);
		po.an.Play(animname, 1, 0.0f);
	}

	/// <summary>
	/// Sets the parameters without damping, so the blend changes at once.
	/// </summary>
	public void DebugAnimationState(int id, int state)
	{
		if (pl[id] == null) return;
		GameClass.Player p = pl[id];
		if (p.po == null)
			return;
		GameClass.PlayerObject po = p.po;

		po.an.SetInteger("state", state);
		po.an.SetFloat("x", 1);
		po.an.SetFloat("y", 1);
	}

}
