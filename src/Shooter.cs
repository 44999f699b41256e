using System;
using System.Collections.Generic;
using UnityEngine;
using GameClass;

public class Shooter : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake. Static callers and instance code such as UpdateThrow and
    /// SelectWeapon reach the live component through it, so only one Shooter is expected at a time.
    /// </summary>
    public static Shooter cs = null;
    /// <summary>
    /// Time.time before which UpdateAttack will not fire. ShowWeapon sets it from the draw clip
    /// length and each shot sets it from firerate. UpdateReload waits 0.3 s past it before
    /// auto-reloading.
    /// </summary>
    public static float nextattack = 0;
    /// <summary>
    /// Cooldown gate for slot 2 weapons: SelectWeapon refuses a slot 2 weapon while Time.time is
    /// below this.
    /// </summary>
    public static float nextattack2 = 0;
    private static AudioClip fire = null;
    private static AudioClip hitmark = null;
    private static AudioClip death = null;
    /// <summary>
    /// Five splash prefabs. CheckPlayerDamage picks one with the integer Random.Range(0, 5), whose
    /// upper bound is exclusive, so indices 0 to 4 cover every entry.
    /// </summary>
    public static GameObject[] blood = new GameObject[5];
    /// <summary>
    /// Per-shot hit list: UpdateAttack clears it, CheckPlayerDamage adds one entry per pellet that
    /// hits a player, and send_attack ships it to the server.
    /// </summary>
    public static List<AttackData> attacklist = new List<AttackData>();
    /// <summary>
    /// Indexed by weapon id, with 17 entries for ids 0 to 16 in InitWeapons. An entry stays null
    /// when its prefab fails to load, which is why every Set* helper checks for null first.
    /// </summary>
    public static Weapon[] weapon = new Weapon[17];
    /// <summary>
    /// Weapon held before the last SelectWeapon; UpdateThrow switches back to it when a slot 2 use
    /// ends.
    /// </summary>
    public static Weapon lastcw = null;
    public static Weapon cw = null;
    public static Weapon primary = null;
    public static Weapon secondary = null;
    public static Weapon special = null;
    public static bool inZoom = false;
    /// <summary>
    /// HoldZoom is only read in this class: UpdateZoom zooms in while it is true and zooms out when
    /// it turns false.
    /// </summary>
    public static bool MouseHoldZoom = true;
    public static bool HoldZoom = false;
    /// <summary>
    /// reload_end is the time UpdateReload waits for before completing a reload; StartReload sets
    /// both values.
    /// </summary>
    public static float reload_start = 0f;
    public static float reload_end = 0f;
    private static GameObject pgoMuzzleAutomatic = null;
    private static GameObject pgoMuzzleSubmachinegun = null;
    private static GameObject pgoMuzzleShotgun = null;
    private static GameObject pgoMuzzleSniper = null;
    private static GameObject pgoMuzzleHandgun = null;
    private static GameObject pgoMuzzleSilent = null;

    public int clip = 0;
    public int ammo = 0;
    /// <summary>
    /// Flash timer: UpdateAttack sets muzzle_end and muzzle_active, and UpdateMuzzle hides the
    /// flash once Time.time passes muzzle_end.
    /// </summary>
    private float muzzle_end = 0f;
    private bool muzzle_active = false;
    /// <summary>
    /// Blocks zooming in again for 0.2 s after a zoom out.
    /// </summary>
    private float nextzoom = 0f;
    /// <summary>
    /// Field of view that UpdateZoom eases the camera down to; 65 is the unzoomed value that
    /// SetZoom(false) restores.
    /// </summary>
    private float targetzoom = 65f;

    /// <summary>
    /// Slot 2 use state: SelectWeapon sets all four fields, UpdateThrow sends the drop once when
    /// tSendUse arrives, and it leaves the weapon when enduse passes.
    /// </summary>
    public bool use = false;
    public float enduse = 0f;
    public bool senduse = false;
    public float tSendUse = 0f;

    /// <summary>
    /// One hand material set per team, built in LoadEnd. ShowWeapon assigns them as they are, so
    /// LoadEnd has to have run before a weapon is shown.
    /// </summary>
    private Material[] matHand0;
    private Material[] matHand1;

    void Awake()
    {
        // Awake runs before any Start, so Shooter.cs is set before other components' Start code
        // can use it.
        Shooter.cs = this;
    }

    void Start()
    {
        // The muzzle prefabs loaded here are instantiated by CreateWeapon, so InitWeapons must run
        // after this Start.
        Shooter.hitmark = Resources.Load("Sounds/hit1") as AudioClip;
        Shooter.death = Resources.Load("Sounds/death") as AudioClip;
        Shooter.blood[0] = Resources.Load("Prefabs/splash-1") as GameObject;
        Shooter.blood[1] = Resources.Load("Prefabs/splash-2") as GameObject;
        Shooter.blood[2] = Resources.Load("Prefabs/splash-3") as GameObject;
        Shooter.blood[3] = Resources.Load("Prefabs/splash-4") as GameObject;
        Shooter.blood[4] = Resources.Load("Prefabs/splash-5") as GameObject;

        Shooter.pgoMuzzleAutomatic = Resources.Load("prefabs/muzzle_automatic_first") as GameObject;
        Shooter.pgoMuzzleSubmachinegun = Resources.Load("prefabs/muzzle_submachinegun_first") as GameObject;
        Shooter.pgoMuzzleShotgun = Resources.Load("prefabs/muzzle_shotgun_first") as GameObject;
        Shooter.pgoMuzzleSniper = Resources.Load("prefabs/muzzle_sniper_first") as GameObject;
        Shooter.pgoMuzzleHandgun = Resources.Load("prefabs/muzzle_handgun_first") as GameObject;
        Shooter.pgoMuzzleSilent = Resources.Load("prefabs/muzzle_silent_first") as GameObject;
    }

    void LoadEnd()
    {
        Debug.Log("shooter.LoadEnd");

        matHand0 = new Material[2];
        matHand1 = new Material[2];

        // faction 0
        matHand0[0] = Resources.Load("Materials/Hand_Diffuse") as Material;
        // The first slot shares the loaded hand material. The second is a new diffuse material per
        // team that carries that team's glove texture.
        matHand0[1] = new Material(Shader.Find("Mobile/Diffuse"));
        matHand0[1].SetTexture("_MainTex", Resources.Load("Textures/d_gloves_0") as Texture2D);

        matHand1[0] = Resources.Load("Materials/Hand_Diffuse") as Material;
        matHand1[1] = new Material(Shader.Find("Mobile/Diffuse"));
        matHand1[1].SetTexture("_MainTex", Resources.Load("Textures/d_gloves_1") as Texture2D);
    }

    public static void Clear()
    {
        // Only cw is reset. Each created weapon object is destroyed, while the array, primary,
        // secondary and special keep their references until InitWeapons or SetWeapon replace them.
        Shooter.cw = null;

        for (int a = 0; a < Shooter.weapon.Length; a++)
        {
            if (Shooter.weapon[a] == null)
                continue;

            UnityEngine.Object.Destroy(Shooter.weapon[a].go);
        }
    }

    public void InitWeapons()
    {
        // Arguments are id, prefab suffix, canfire, slot, classid and reloadtime. Slot 2 entries
        // (ids 5 to 8) get cooldown handling in SelectWeapon, canfire false keeps UpdateAttack off
        // them, classid picks the muzzle prefab, and reloadtime is the length of a full reload.
        CreateWeapon(0, "ak47", true, 0, 0, 1.8f);
        CreateWeapon(1, "mp5", true, 0, 1, 1.8f);
        CreateWeapon(2, "spas12", true, 0, 2, 1.8f);
        CreateWeapon(3, "l96", true, 0, 3, 1.8f);
        CreateWeapon(4, "colt1911", true, 1, 4, 1.8f);
        CreateWeapon(5, "grenade", false, 2, 5, 1.8f);
        CreateWeapon(6, "mine", false, 2, 5, 1.8f);
        CreateWeapon(7, "tomahawk", false, 2, 5, 1.8f);
        CreateWeapon(8, "grenade", false, 2, 5, 1.8f);
        CreateWeapon(9, "m4a1", true, 0, 0, 1.8f);
        CreateWeapon(10, "kriss", true, 0, 1, 1.8f);
        CreateWeapon(11, "jackhammer", true, 0, 2, 1.8f);
        CreateWeapon(12, "vintorez", true, 0, 3, 1.8f);
        CreateWeapon(13, "asval", true, 0, 0, 1.8f);
        CreateWeapon(14, "deagle", true, 1, 4, 1.8f);
        CreateWeapon(15, "mauser98k", true, 0, 3, 4.0f);
        CreateWeapon(16, "thompson1928a1", true, 0, 1, 1.8f);

        // Stores ppos, prot and pscl on each weapon. Ids 5 to 8 have no entry and keep whatever
        // Weapon defaults to.
        SetPWeaponData(0, new Vector3(-0.07f, 0.04f, 0f), new Vector3(2f, -92f, -84f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(1, new Vector3(-0.09f, 0.03f, 0f), new Vector3(0.51f, -92.09f, -85.61f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(2, new Vector3(-0.06f, 0.03f, -0.01f), new Vector3(1.77f, -90.08f, -84.86f), new Vector3(1.25f, 1.25f, 1.1f));
        SetPWeaponData(3, new Vector3(-0.1f, 0.04f, 0.01f), new Vector3(2.24f, -91.03f, -90.06f), new Vector3(1.35f, 1.35f, 1.2f));
        SetPWeaponData(4, new Vector3(-0.146f, 0.04f, 0.052f), new Vector3(0, 0, -90), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(9, new Vector3(-0.031f, 0.021f, -0.012f), new Vector3(1.504f, -92.424f, -85.568f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(10, new Vector3(-0.06f, 0.04f, 0.03f), new Vector3(2.6f, -90.95f, -87.1f), new Vector3(0.8f, 0.8f, 0.8f));
        SetPWeaponData(11, new Vector3(-0.066f, 0.055f, 0.002f), new Vector3(3.5f, -91.5f, -86.5f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(12, new Vector3(-0.076f, 0.014f, 0.005f), new Vector3(179.097f, 87.91f, 99.41f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(13, new Vector3(-0.073f, 0.014f, 0.005f), new Vector3(0f, 0f, -90f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(14, new Vector3(-0.11f, 0.04f, 0.02f), new Vector3(1.46f, -92.23f, -90.16f), new Vector3(1.25f, 1.25f, 1.25f));
        SetPWeaponData(15, new Vector3(-0.1f, 0.04f, 0.01f), new Vector3(0f, 0f, -90f), new Vector3(1.35f, 1.35f, 1.2f));
        SetPWeaponData(16, new Vector3(-0.275f, 0.03f, 0.074f), new Vector3(0f, 0f, -90f), new Vector3(1.25f, 1.25f, 1.25f));

        // SetWeaponShake scales x and y by 0.25, so id 2's 15 becomes 3.75. The amount is passed
        // unscaled to Controll.AddShake on every shot.
        SetWeaponShake(0, 3f, 2f, 3.0f);
        SetWeaponShake(1, 1.5f, 0f, 2.0f);
        SetWeaponShake(2, 15f, 2f, 4.0f);
        SetWeaponShake(3, 4f, 4f, 5.0f);
        SetWeaponShake(4, 2f, 1f, 5.0f);
        SetWeaponShake(9, 2f, 2f, 3.0f);
        SetWeaponShake(10, 1f, 0f, 2.0f);
        SetWeaponShake(11, 17f, 3f, 4.0f);
        SetWeaponShake(12, 8f, 3f, 3.0f);
        SetWeaponShake(13, 2f, 3f, 3.0f);
        SetWeaponShake(14, 5f, 2f, 5.0f);
        SetWeaponShake(15, 7f, 4f, 5.0f);
        SetWeaponShake(16, 1.5f, 0.2f, 2.0f);

        // ammo ammoback fireRate
        SetWeaponData(0, 30, 90, 0.1f);
        // Clip capacity, reserve ammo and seconds between shots; for example, id 1 fires every
        // 0.09 s, roughly 11 shots per second, and UpdateReload refills its clip up to 30 from the
        // reserve.
        SetWeaponData(1, 30, 120, 0.09f);
        SetWeaponData(2, 6, 24, 0.5f);
        SetWeaponData(3, 10, 20, 1f);
        SetWeaponData(4, 7, 35, 0.2f);
        SetWeaponData(5, 1, 1, 1f);
        SetWeaponData(6, 1, 1, 1f);
        SetWeaponData(7, 1, 1, 1f);
        SetWeaponData(8, 1, 1, 1f);
        SetWeaponData(9, 30, 90, 0.1f);
        SetWeaponData(10, 25, 150, 0.08f);
        SetWeaponData(11, 10, 30, 0.4f);
        SetWeaponData(12, 10, 60, 0.25f);
        SetWeaponData(13, 20, 100, 0.11f);
        SetWeaponData(14, 7, 35, 0.25f);
        SetWeaponData(15, 5, 25, 1f);
        SetWeaponData(16, 30, 150, 0.09f);

        // special weapon data

        SetWeaponData2(5, 6f, 0.40f, 0.75f);
        // Cooldown, delay before the drop is sent, and time until the previous weapon returns. For
        // example, id 6 sends its drop on the first UpdateThrow and switches back after 0.35 s,
        // and it cannot be reselected for 7 s.
        SetWeaponData2(6, 7f, 0f, 0.35f);
        SetWeaponData2(7, 5f, 0f, 0.35f);
        SetWeaponData2(8, 6f, 0.40f, 0.75f);

        // Only these six weapons get a spread here. UpdateAttack picks each component uniformly in
        // plus or minus this value and adds it to the camera's forward vector.
        weapon[0].spread = new Vector3(0.03f, 0.03f, 0f);
        weapon[9].spread = new Vector3(0.015f, 0.015f, 0f);
        weapon[13].spread = new Vector3(0.01f, 0.01f, 0f);

        weapon[1].spread = new Vector3(0.01f, 0.01f, 0f);
        weapon[10].spread = new Vector3(0.0075f, 0.0075f, 0f);
        weapon[16].spread = new Vector3(0.01f, 0.01f, 0f);
    }

    public void SetWeapon(int w0, int w1, int w2)
    {
        // There is no bounds or null check, so the ids must lie in 0 to 16 and refer to weapons
        // that were created.
        Shooter.primary = Shooter.weapon[w0];
        Shooter.secondary = Shooter.weapon[w1];
        Shooter.special = Shooter.weapon[w2];
    }

    private int testweapon = 0;
    private void UpdateDev()
    {
        // F2 steps to the next non-null weapon and wraps around from the end of the array to 0.
        if (Input.GetKeyUp(KeyCode.F2))
        {
            testweapon++;
            if (testweapon >= Shooter.weapon.Length)
                testweapon = 0;

            while (Shooter.weapon[testweapon] == null)
            {
                testweapon++;
                if (testweapon >= Shooter.weapon.Length)
                    testweapon = 0;
            }

            SelectWeapon(testweapon);
        }
    }

    private void CreateWeapon(int id, string weaponname, bool canfire, int slot, int classid, float reloadtime)
    {
        // Resources is tried first, then CLoader. If both fail, an error is logged and the array
        // entry stays null.
        GameObject goWeaponPrefab = (Resources.Load("prefabs/weapon_" + weaponname) as GameObject);
        if (goWeaponPrefab != null)
            Debug.Log("CreateWeapon - loaded form resources");

        if (goWeaponPrefab == null)
            goWeaponPrefab = CLoader.LoadGameObject("weapon_" + weaponname);

        if (goWeaponPrefab == null)
        {
            Console.Log("error load weapon weapon_" + weaponname);
            return;
        }

        GameObject goWeapon = UnityEngine.Object.Instantiate(goWeaponPrefab);
        // The Find calls below look up children by this full name path, with Time.time appended to
        // the prefab name.
        goWeapon.name = "weapon_" + weaponname + "_" + Time.time;

        Transform tr = goWeapon.transform;
        tr.localPosition = Vector3.zero;
        tr.localEulerAngles = Vector3.zero;

        Transform trBoneCamera = GameObject.Find(goWeapon.name + "/BoneCamera").transform;

        if (trBoneCamera == null)
            Debug.Log("trBoneCamera is null");

        GameObject goMuzzle = null;
        GameObject goMuzzleContainer = GameObject.Find(goWeapon.name + "/Gun_bone/MuzzleFlash");

        if (goMuzzleContainer != null)
        {
            GameObject goMuzzleFlash = (Resources.Load("prefabs/muzzle_automatic_first") as GameObject);

            // Ids 12 and 13 always get the silent flash. Otherwise classid 0 to 4 picks the
            // automatic, submachinegun, shotgun, sniper or handgun prefab.
            if (id == 12 || id == 13) goMuzzle = UnityEngine.Object.Instantiate(Shooter.pgoMuzzleSilent);
            else if (classid == 0) goMuzzle = UnityEngine.Object.Instantiate(Shooter.pgoMuzzleAutomatic);
            else if (classid == 1) goMuzzle = UnityEngine.Object.Instantiate(Shooter.pgoMuzzleSubmachinegun);
            else if (classid == 2) goMuzzle = UnityEngine.Object.Instantiate(Shooter.pgoMuzzleShotgun);
            else if (classid == 3) goMuzzle = UnityEngine.Object.Instantiate(Shooter.pgoMuzzleSniper);
            else if (classid == 4) goMuzzle = UnityEngine.Object.Instantiate(Shooter.pgoMuzzleHandgun);

            // The flash starts hidden: UpdateAttack shows it for each shot and UpdateMuzzle or
            // ShowWeapon hide it again.
            goMuzzle.SetActive(false);
            goMuzzle.transform.parent = goMuzzleContainer.transform;
            goMuzzle.transform.localScale = new Vector3(0.075f, 0.075f, 0.075f);
            goMuzzle.transform.localPosition = Vector3.zero;
            // The -180 yaw set here is kept by UpdateAttack, which only randomises the x angle per
            // shot.
            goMuzzle.transform.localEulerAngles = new Vector3(0, -180, 0);
        }

        Shooter.weapon[id] = new Weapon(id, weaponname, goWeapon, tr, trBoneCamera, goMuzzle, canfire, slot, classid, reloadtime);

        // The weapon stays hidden and survives scene loads until ShowWeapon parents and activates
        // it.
        goWeapon.SetActive(false);
        GameObject.DontDestroyOnLoad(goWeapon);
    }

    void SetPWeaponData(int id, Vector3 pos, Vector3 rot, Vector3 scl)
    {
        if (Shooter.weapon[id] == null)
            return;

        Shooter.weapon[id].ppos = pos;
        Shooter.weapon[id].prot = rot;
        Shooter.weapon[id].pscl = scl;
    }

    void SetWeaponShake(int id, float shakex, float shakey, float shakeamount)
    {
        if (Shooter.weapon[id] == null)
            return;

        // A quarter of the table value is stored for both axes; see the example at InitWeapons.
        Shooter.weapon[id].shakex = shakex * 0.25f;
        Shooter.weapon[id].shakey = shakey * 0.25f;
        Shooter.weapon[id].shakeamount = shakeamount;
    }

    void SetWeaponData(int id, int clip, int ammo, float firerate)
    {
        if (Shooter.weapon[id] == null)
            return;

        Shooter.weapon[id].clip = clip;
        Shooter.weapon[id].ammo = ammo;
        Shooter.weapon[id].firerate = firerate;
    }

    void SetWeaponData2(int id, float cooldown, float senduse, float enduse)
    {
        if (Shooter.weapon[id] == null)
            return;

        Shooter.weapon[id].cooldown = cooldown;
        Shooter.weapon[id].senduse = senduse;
        Shooter.weapon[id].enduse = enduse;
    }

    public void SelectWeapon(int id)
    {
        // Guards run in order: dead, already holding this weapon, then the slot 2 cooldown. Any of
        // them leaves the current weapon untouched.
        if (Controll.inDeath == true)
            return;

        if (Shooter.cw != null && Shooter.cw.idx == id)
            return;

        if (Shooter.weapon[id].slot == 2 && Time.time < nextattack2)
            return;

        // Switching ends zoom and cancels any reload outright; the reload is not resumed later.
        Shooter.cs.SetZoom(false);
        Controll.inReload = false;

        // ShowWeapon acts on cw, so the old weapon is hidden before cw is replaced and the new one
        // is shown after.
        ShowWeapon(false);

        Shooter.lastcw = Shooter.cw;
        Shooter.cw = Shooter.weapon[id];

        ShowWeapon(true);

        // The server is told the slot, not the weapon id.
        Client.cs.send_changeweapon(Shooter.cw.slot);

        if (Shooter.cw.slot == 2)
        {
            // Worked example for id 5: selected at t = 10, it cannot be reselected before 16, the
            // drop is sent at 10.40, and UpdateThrow returns to lastcw at 10.75.
            Shooter.nextattack2 = Time.time + Shooter.cw.cooldown;
            Shooter.cs.tSendUse = Time.time + Shooter.cw.senduse;
            Shooter.cs.enduse = Time.time + Shooter.cw.enduse;
            Shooter.cs.use = true;
            Shooter.cs.senduse = true;
        }
    }

    public void ShowWeapon(bool val)
    {
        // If any guard returns, the weapon is neither shown nor hidden, and its muzzle is not
        // reset.
        if (Shooter.cw == null)
            return;

        if (Controll.audio == null)
            return;

        if (Controll.goWeaponCamera == null)
        {
            Debug.Log("goWeaponCamera null");
            return;
        }

        if (Shooter.cw.tr == null)
        {
            Debug.Log("cw.tr is null");
            return;
        }

        if (val == true)
        {
            // The weapon is parented to the weapon camera with a zeroed local pose, so the
            // prefab's own layout sets its on-screen placement.
            Shooter.cw.tr.parent = Controll.goWeaponCamera.transform;
            Shooter.cw.tr.localPosition = Vector3.zero;
            Shooter.cw.tr.localEulerAngles = Vector3.zero;

            Shooter.cw.wa.clip = Shooter.cw.wa.GetClip("draw");
            // Firing opens 0.1 s before the draw animation ends; a 0.5 s draw clip allows a shot
            // after 0.4 s.
            Shooter.nextattack = Time.time + Shooter.cw.wa.clip.length - 0.1f;

            Controll.audio.volume = GUIOptions.volume;
            Controll.audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            if (Shooter.cw.sDraw != null)
                Controll.audio.PlayOneShot(Shooter.cw.sDraw);
            Shooter.cw.go.SetActive(val);

            // Team 0 gets the first hand set. Any other team, or no local player at all, gets the
            // second.
            GameClass.Player lp = PLC.cs.GetLocalPlayer();
            if (lp != null && lp.team == 0)
            {
                Shooter.cw.smrHand.sharedMaterials = matHand0;
            }
            else
            {
                Shooter.cw.smrHand.sharedMaterials = matHand1;
            }
        }
        else
        {
            // Hiding stops everything on the shared Controll.audio source, not just this weapon's
            // sounds.
            Controll.audio.Stop();
            Shooter.cw.go.SetActive(val);
        }

        // The flash is hidden on every show or hide, so a switch mid-flash leaves none visible.
        if (Shooter.cw.goMuzzle != null)
            Shooter.cw.goMuzzle.SetActive(false);
    }

    void Update()
    {
        // Key handling runs first, so a weapon selected this frame is the one reload, zoom, throw
        // and attack act on. Muzzle runs after attack, and since a flash lasts at least 0.02 s, it
        // is not hidden in the same frame it appears.
        UpdateKey();
        UpdateReload();
        UpdateZoom();
        UpdateThrow();
        UpdateAttack();
        UpdateMuzzle();
        WeaponBob.UpdateWeaponBob();
    }


    public void UseSpecial()
    {
        if (Shooter.special == null)
            return;

        SelectWeapon(Shooter.special.idx);
    }

    public void SwapWeapon()
    {
        // While the slot 2 weapon is out, swapping does nothing; only UpdateThrow leaves it.
        if (Shooter.cw == Shooter.special)
            return;

        // Toggles only between primary and secondary. If cw is neither, or the other slot is
        // empty, nothing happens.
        if (Shooter.cw == Shooter.primary && Shooter.secondary != null)
            SelectWeapon(Shooter.secondary.idx);
        else if (Shooter.cw == Shooter.secondary && Shooter.primary != null)
            SelectWeapon(Shooter.primary.idx);
    }

    private void UpdateKey()
    {
        if (Controll.inDeath == true)
            return;

        if (Input.GetKeyDown(KeyCode.Alpha1) && Shooter.primary != null)
            SelectWeapon(Shooter.primary.idx);

        if (Input.GetKeyDown(KeyCode.Alpha2) && Shooter.secondary != null)
            SelectWeapon(Shooter.secondary.idx);

        if (Input.GetKeyDown(KeyCode.Q))
            UseSpecial();

        if (Input.GetKeyDown(KeyCode.E))
            UseSkill();
    }

    public static void UseSkill()
    {
        // HUD.timeskill holds the time the skill is next allowed; the request goes to the server,
        // which is not checked here.
        if (Time.time < HUD.timeskill)
            return;

        if (Controll.inDeath == true)
            return;

        Client.cs.send_special();
    }

    private void UpdateZoom()
    {
        if (Controll.inDeath == true)
            return;

        if (Controll.trControll == null)
            return;

        if (Shooter.cw == null)
            return;

        // Only weapons 3, 12 and 15 can zoom.
        if (Shooter.cw.idx != 3 && Shooter.cw.idx != 12 && Shooter.cw.idx != 15)
            return;

        if (Controll.inReload == true)
            return;

        // FOV drops at 1000 degrees per second and is clamped at the target. Going from 65 to 30
        // takes about 0.035 s.
        if (Controll.csCam.fieldOfView > targetzoom)
        {
            Controll.csCam.fieldOfView -= Time.deltaTime * 1000;
            if (Controll.csCam.fieldOfView < targetzoom)
                Controll.csCam.fieldOfView = targetzoom;
        }

        // The ease-in above runs every frame, even while a zoom toggle is on cooldown.
        if (Time.time < nextzoom)
            return;

        if (Shooter.HoldZoom == true)
        {
            if (inZoom == false)
            {
                HUD.SetFade(Color.black, 0.15f, 0.90f);

                // Zoom levels: 30 for id 3, 35 for id 12 and 20 for id 15.
                if (Shooter.cw.idx == 3)
                    SetZoom(true, 30f);
                else if (Shooter.cw.idx == 12)
                    SetZoom(true, 35f);
                else if (Shooter.cw.idx == 15)
                    SetZoom(true, 20f);
            }
        }
        else
        {
            if (inZoom == true)
            {
                HUD.SetFade(Color.black, 0.15f, 0.90f);
                SetZoom(false);

                // After zooming out, zooming back in waits 0.2 s.
                nextzoom = Time.time+0.2f;
            }
        }
    }

    public void SetZoom(bool v, float zoomval = 30f)
    {
        Shooter.inZoom = v;

        if (Shooter.inZoom == true)
        {
            targetzoom = zoomval;
            // Turning the weapon camera off hides the viewmodel while zoomed. Zooming out snaps
            // straight back to 65 instead of easing.
            Controll.csWeaponCam.enabled = false;
        }
        else
        {
            Controll.csCam.fieldOfView = 65f;
            targetzoom = 65f;
            Controll.csWeaponCam.enabled = true;
        }
    }

    private void UpdateThrow()
    {
        if (Controll.inDeath == true)
            return;

        if (Controll.trControll == null)
            return;

        if (use == false)
            return;

        // Clearing senduse keeps the drop from being sent more than once per use.
        if (senduse == true && Time.time >= tSendUse)
        {
            Client.cs.send_specialdrop(Controll.trCamera.position, Controll.trCamera.forward, Controll.trControll.localEulerAngles.y);
            senduse = false;
        }

        if (Time.time < enduse)
            return;

        use = false;
        // The player returns to the weapon held before the slot 2 weapon was selected.
        SelectWeapon(Shooter.lastcw.idx);
    }

    public float GetWeaponCameraOffset()
    {
        if (Shooter.cw == null)
            return 0;

        // The camera bone's local x angle offset by 90.
        return Shooter.cw.trBoneCamera.localEulerAngles.x + 90;
    }

    private void UpdateMuzzle()
    {
        // This does nothing until a shot arms the flash; it disarms when there is no weapon or no
        // muzzle.
        if (muzzle_active == false)
            return;

        if (Shooter.cw == null)
        {
            muzzle_active = false;
            return;
        }

        if (Shooter.cw.goMuzzle == null)
        {
            muzzle_active = false;
            return;
        }

        if (Time.time > muzzle_end)
        {
            Shooter.cw.goMuzzle.SetActive(false);
            muzzle_active = false;
        }
    }

    private void UpdateAttack()
    {
        // Each guard silently skips the frame: dead, no weapon, a weapon that cannot fire, cursor
        // not locked, empty clip, reloading, or fire rate cooldown.
        if (Controll.inDeath == true)
            return;

        if (Shooter.cw == null)
            return;

        if (Shooter.cw.canfire == false)
            return;

        if (Controll.lockcursor == false)
            return;

        if (Shooter.cw.currclip == 0)
            return;

        if (Controll.inReload == true)
            return;

        if (Time.time < Shooter.nextattack)
            return;

        RaycastHit hit;
        // Firing has no button check here: a shot happens whenever the screen-centre ray hits an
        // enemy player and every other guard passes.
        Ray ray = Controll.csCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        if (Physics.Raycast(ray, out hit) == false)
            return;

        // Unzoomed, ids 3 and 15 fire only at targets within 2 units, and id 12 only within 16.
        if (Shooter.inZoom == false && Shooter.cw.idx == 3 && hit.distance > 2.0f) return;
        if (Shooter.inZoom == false && Shooter.cw.idx == 15 && hit.distance > 2.0f) return;
        if (Shooter.inZoom == false && Shooter.cw.idx == 12 && hit.distance > 16.0f) return;
             
        GameClass.Player player = PLC.cs.GetPlayer(hit.transform);
        if (player == null)
            return;

        GameClass.Player localplayer = PLC.cs.GetLocalPlayer();
        if (localplayer == null)
            return;

        // A teammate under the crosshair never triggers a shot.
        if (player.team == localplayer.team)
            return;

        HUD.showshield = false;

        // One round is used per trigger, even when six pellets are fired.
        Shooter.cw.currclip--;
        Shooter.cw.sCurrclip = Shooter.cw.currclip.ToString();
        HUD.cs.SetAttack();

        Shooter.nextattack = Time.time + Shooter.cw.firerate;

        // The flash normally lasts 0.02 s. For ids 12 and 13 it lasts firerate minus 0.01, so id
        // 13 at 0.11 stays lit for 0.10 s.
        muzzle_end = Time.time + 0.02f;
        if (Shooter.cw.idx == 12 || Shooter.cw.idx == 13)
            muzzle_end = Time.time + Shooter.cw.firerate - 0.01f;
        muzzle_active = true;
        if (Shooter.cw.goMuzzle != null)
        {
            Shooter.cw.goMuzzle.SetActive(true);
            Shooter.cw.goMuzzle.transform.localEulerAngles = new Vector3(UnityEngine.Random.Range(0, 360), -180f, 0f);
        }

        if (Shooter.cw != null)
        {
            Shooter.cw.wa.clip = Shooter.cw.wa.GetClip("fire");
            Shooter.cw.wa.Stop();
            Shooter.cw.wa.Play();
        }

        Controll.audio.volume = GUIOptions.volume;
        Controll.audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        Controll.audio.PlayOneShot(Shooter.cw.sFire);

        int BulletCount = 1;
        // Ids 2 and 11 fire six pellets per shot.
        if (Shooter.cw.idx == 2 || Shooter.cw.idx == 11)
            BulletCount = 6;

        // Cleared per shot so send_attack carries only this shot's hits.
        Shooter.attacklist.Clear();

        Vector3 spread = Shooter.cw.spread;
        // The base spread is rolled once per shot and shared by every pellet of a single-pellet
        // shot.
        spread.x = UnityEngine.Random.Range(-spread.x, spread.x);
        spread.y = UnityEngine.Random.Range(-spread.y, spread.y);

        // Unzoomed, ids 3 and 15 replace their spread with a wider plus or minus 0.1.
        if (Shooter.cw.idx == 3 || Shooter.cw.idx == 15)
        {
            if (Shooter.inZoom == false)
            {
                spread.x = UnityEngine.Random.Range(-0.1f, 0.1f);
                spread.y = UnityEngine.Random.Range(-0.1f, 0.1f);
            }
        }

        for (int i = 0; i < BulletCount; i++)
        {
            // Multi-pellet shots reroll for each pellet: the first stays within plus or minus
            // 0.05, the others within plus or minus 0.2.
            if (BulletCount > 1)
            {
                if (i == 0)
                {
                    spread.x = UnityEngine.Random.Range(-0.05f, 0.05f);
                    spread.y = UnityEngine.Random.Range(-0.05f, 0.05f);
                }
                else
                {
                    spread.x = UnityEngine.Random.Range(-0.2f, 0.2f);
                    spread.y = UnityEngine.Random.Range(-0.2f, 0.2f);
                }
            }



            Vector3 vDir = Controll.goCamera.transform.forward + spread;
            // A weapon without a muzzle fires from the camera and draws no tracer.
            Vector3 pos0 = Shooter.cw.goMuzzle != null ? Shooter.cw.goMuzzle.transform.position : Controll.goCamera.transform.position;
            Vector3 ang0 = Shooter.cw.goMuzzle != null ? Shooter.cw.goMuzzle.transform.eulerAngles : Vector3.zero;

            RaycastHit bullethit;
            // Hits are traced from the camera position, while tracers start at the muzzle. A
            // weapon without a muzzle draws no tracer.
            if (Physics.Raycast(Controll.goCamera.transform.position, vDir, out bullethit) == false)
            {
                if (Shooter.cw.goMuzzle != null)
                    GOP.Create(8, pos0 + Shooter.cw.goMuzzle.transform.right * 2.5f, ang0 + spread * 90f, vDir, Color.black, 128, 0);
                continue;
            }
            else
            {
                float mindist = Vector3.Distance(pos0, bullethit.point);
                // A tracer is drawn only when the impact is more than 6 units from pos0; its
                // length argument is the distance minus 5, so a 20-unit hit passes 15.
                if (mindist > 6f && Shooter.cw.goMuzzle != null)
                    GOP.Create(8, pos0 + Shooter.cw.goMuzzle.transform.right * 2.5f, ang0 + spread * 90f, vDir, Color.black, (int)mindist - 5, 0);
            }


            // Order matters: a player hit comes first, then a pooled entity owned by an enemy.
            // Only if neither applies is an impact effect placed along the surface normal.
            if (CheckPlayerDamage(bullethit, vDir) == true)
                continue;

            if (CheckEntDamage(bullethit) == true)
                continue;

            GOP.Create(0, bullethit.point, bullethit.normal, Vector3.zero, Color.black, 0, 0);
        }

        // Shake is applied once per shot, not once per pellet.
        Controll.AddShake(Shooter.cw.shakex, Shooter.cw.shakey, Shooter.cw.shakeamount);

        // Sent once per shot, with an empty list if no pellet hit a player.
        Client.cs.send_attack(Controll.trControll.localPosition, Controll.GetServerTime(), Shooter.attacklist);
    }

    bool CheckPlayerDamage(RaycastHit hit, Vector3 dir)
    {
        GameClass.Player shotplayer = PLC.cs.GetPlayer(hit.transform);
        if (shotplayer == null)
            return false;

        GameClass.PlayerObject po = shotplayer.po;
        if (po == null)
            return false;

        int bodypart = 0;
        RaycastHit shouldercheckhit;
        // Body part 1 is chosen when the hit is more than 1.5 units above the player's currPos and
        // a short linecast, from 0.1 to 1 unit further along the shot, still hits that same
        // player. Otherwise the part is 0.
        if (hit.point.y > shotplayer.currPos.y + 1.5f && Physics.Linecast(hit.point + dir * 0.1f, hit.point + dir * 1f, out shouldercheckhit))
        {
            GameClass.Player checkplayer = PLC.cs.GetPlayer(shouldercheckhit.transform);
            if (checkplayer == shotplayer)
                bodypart = 1;
        }

        Shooter.attacklist.Add(new AttackData(shotplayer.index, bodypart, hit.point));

        // The splash is placed at the hit point and is not destroyed by this code.
        GameObject goBlood = UnityEngine.Object.Instantiate(Shooter.blood[UnityEngine.Random.Range(0, 5)]);
        goBlood.transform.localPosition = hit.point;

        // The reaction follows the victim's current weapon slot. Slot 0 plays a random Damage0 to
        // Damage2, slot 1 plays DamageHandgun, and slot 2 plays nothing, although layer 1 is still
        // weighted fully.
        GameClass.Weapon cw = Shooter.weapon[shotplayer.currwid];

        if (cw.slot == 0)
            po.an.Play("Damage" + UnityEngine.Random.Range(0, 3), 1, 0f);
        else if (cw.slot == 1)
            po.an.Play("DamageHandgun", 1, 0f);

        po.an.SetLayerWeight(1, 1f);

        // resetanim and skipframe are flags left on the victim for other code to consume.
        shotplayer.resetanim = true;
        shotplayer.skipframe = true;

        return true;
    }

    bool CheckEntDamage(RaycastHit hit)
    {
        // Damage is reported only for pooled objects owned by an enemy player. Own or teammate
        // objects return false, so the caller draws an impact effect instead.
        GameClass.PullObject go_pull = GOP.Get(hit.transform.gameObject);
        if (go_pull == null)
            return false;

        GameClass.Player owner = PLC.cs.GetPlayer(go_pull.ownerid);
        if (owner == null)
            return false;

        GameClass.Player me = PLC.cs.GetLocalPlayer();
        if (me == owner)
            return false;

        if (me.team == owner.team)
            return false;

        // Returning true tells UpdateAttack to skip the impact effect for this pellet.
        Client.cs.send_entdamage(owner.index, go_pull.uid, hit.point);
        return true;
    }

    private void UpdateReload()
    {
        if (Input.GetKeyDown(KeyCode.R))
            StartReload();

        // Automatic reload starts when the clip is empty, reserve remains, and 0.3 s have passed
        // since the last allowed fire time.
        if (Shooter.cw != null && Controll.inReload == false && Shooter.cw.currclip == 0 && Shooter.cw.currammo != 0 && Time.time > nextattack + 0.3f)
            StartReload();

        if (Controll.inReload == true && Time.time > reload_end)
        {
            // If the weapon is gone at completion, inReload stays true and no reload is sent.
            if (Shooter.cw == null)
                return;

            Controll.inReload = false;

            // A full reload pools the clip and reserve. For example, a 30-round weapon with 4 in
            // the clip and 10 in reserve ends with 14 in the clip and 0 in reserve; with 90 in
            // reserve it ends with 30 and 64.
            if (Controll.ReloadType == 0)
            {
                int AmmoBefore = Shooter.cw.currclip + Shooter.cw.currammo;
                int NeedAmmo = Shooter.cw.clip;
                if (AmmoBefore < NeedAmmo)
                    NeedAmmo = AmmoBefore;

                Shooter.cw.currclip = NeedAmmo;
                Shooter.cw.sCurrclip = Shooter.cw.currclip.ToString();
                Shooter.cw.currammo = AmmoBefore - NeedAmmo;
                Shooter.cw.sCurrammo = Shooter.cw.currammo.ToString();
            }
            else
            {
                // A single reload moves one round from reserve into the clip; each further round
                // needs another reload.
                Shooter.cw.currclip++;
                Shooter.cw.sCurrclip = Shooter.cw.currclip.ToString();
                Shooter.cw.currammo--;
                Shooter.cw.sCurrammo = Shooter.cw.currammo.ToString();
            }

            // The server is told when the reload finishes, as well as when it starts.
            Client.cs.send_reloadend();
        }
    }

    public void StartReload()
    {
        if (Controll.inDeath == true)
            return;

        if (Controll.inReload == true)
            return;

        if (Shooter.cw == null)
            return;

        // Nothing happens with a full clip or an empty reserve, so a reload never runs with
        // nothing to move.
        if (Shooter.cw.currclip == Shooter.cw.clip)
            return;

        if (Shooter.cw.currammo == 0)
            return;

        Shooter.cs.SetZoom(false);
        Controll.ReloadType = 0;
        // Id 15 with rounds still in the clip does a single-round reload that always takes 1.8 s.
        // Every other case uses the weapon's reloadtime, which is 4.0 for id 15.
        if (Shooter.cw.idx == 15 && Shooter.cw.currclip != 0)
            Controll.ReloadType = 1;

        Client.cs.send_reload(Controll.ReloadType);

        Controll.inReload = true;
        reload_start = Time.time;
        reload_end = reload_start + (Controll.ReloadType == 1 ? 1.8f : Shooter.cw.reloadtime);

        // The animation is chosen by reload type: "reload1" for a single round, "reload" for a
        // full reload.
        Shooter.cw.wa.clip = Shooter.cw.wa.GetClip(Controll.ReloadType == 1 ? "reload1" : "reload");
        Shooter.cw.wa.Stop();
        Shooter.cw.wa.Play();

        Controll.audio.volume = GUIOptions.volume;
        Controll.audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        // Only sReload is checked, yet it gates both sounds; a single-round reload plays
        // sReloadSingle.
        if (Shooter.cw.sReload != null)
            Controll.audio.PlayOneShot( Controll.ReloadType == 1 ? Shooter.cw.sReloadSingle : Shooter.cw.sReload);
    }
}
