/*
 * Pools effects, projectiles and their sounds in one static list, so that inactive objects of the
 * same integer kind are reused before new ones are instantiated. Create first looks for an
 * inactive entry of kind c and resets its transform, rigidbody, texture and expiry time. If none
 * is found, it instantiates a prefab that LoadEnd loaded into the static template fields. Update
 * runs every frame: it moves tracers, flips one-shot flags on projectiles as their expiry nears,
 * and hides anything whose time has passed. KillbyUID and KillClass expire objects early by
 * zeroing their time, and Clear destroys every pooled object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The pool, templates and last-object reference are static and shared, while this component's
/// Update is what advances and expires the pooled objects each frame.
/// </summary>
public class GOP : MonoBehaviour
{

    #region Variables

    // particles objects list
    public static List<GameClass.PullObject> po = new List<GameClass.PullObject>();

    // debug purpose
    private static int debug_reused = 0;

    // last object reused
    private static GameClass.PullObject lastp = null;

    // full id object
    public static GameObject pgoDecal = null;
    /// <summary>
    /// These templates stay null until LoadEnd assigns them, and Create instantiates from them only
    /// when no inactive pooled object of the requested kind exists.
    /// </summary>
    public static GameObject pgoExplode = null;
    public static GameObject pgoScanRed = null;
    public static GameObject pgoScanYellow = null;
    public static GameObject pgoScanGreen = null;
    public static GameObject pgoRegen = null;
    public static GameObject pgoBurst = null;
    public static GameObject pgoTracer = null;

    // projectile object
    public static GameObject pgoGrenade = null;
    /// <summary>
    /// Create checks the projectile templates and the tracer for null and returns without creating
    /// anything when they are missing, unlike the effect templates.
    /// </summary>
    public static GameObject pgoMine = null;
    public static GameObject pgoTomahawk = null;

    // full id sound
    public static AudioClip sExplode = null;
    /// <summary>
    /// Kinds 18 to 20 use this clip and kind 15 uses sExplode. Both clips are set only on newly
    /// instantiated objects, and a reused object keeps the AudioSource it already has.
    /// </summary>
    public static AudioClip sUlt = null;

    #endregion

    #region Start / End

    /// <summary>
    /// Resources.Load returns null for a missing path, so each as-cast leaves its field null
    /// instead of throwing. Only the tracer and the three projectile prefabs then get a CLoader
    /// fallback.
    /// </summary>
    private void LoadEnd()
    {
        // full id object
        pgoDecal = Resources.Load("Prefabs/decal3") as GameObject;
        pgoExplode = Resources.Load("prefabs/explosion_stylized_medium_originalFire") as GameObject;
        pgoScanRed = Resources.Load("Particle/ParticleScanRed") as GameObject;
        pgoScanYellow = Resources.Load("Particle/ParticleScanYellow") as GameObject;
        pgoScanGreen = Resources.Load("Particle/ParticleScanGreen") as GameObject;
        pgoRegen = Resources.Load("Particle/ParticleRegen") as GameObject;
        pgoBurst = Resources.Load("prefabs/burst-1") as GameObject;
        pgoTracer = Resources.Load("prefabs/tracer") as GameObject;
        pgoGrenade = Resources.Load("prefabs/p_weapon_grenade") as GameObject;
        pgoMine = Resources.Load("prefabs/p_weapon_mine") as GameObject;
        pgoTomahawk = Resources.Load("prefabs/p_weapon_tomahawk") as GameObject;

        // full id sound
        sExplode = Resources.Load("Sounds/explode") as AudioClip;
        sUlt = Resources.Load("Sounds/ult2") as AudioClip;

        // local loading check
        if (pgoTracer == null)
        {
            // The fallback runs only when Resources found nothing, so a prefab under the Resources
            // path takes precedence.
            pgoTracer = CLoader.LoadGameObject("tracer");
        }
        if (pgoGrenade == null)
        {
            pgoGrenade = CLoader.LoadGameObject("p_weapon_grenade");
        }
        if (pgoMine == null)
        {
            pgoMine = CLoader.LoadGameObject("p_weapon_mine");
        }
        if (pgoTomahawk == null)
        {
            pgoTomahawk = CLoader.LoadGameObject("p_weapon_tomahawk");
        }
    }

    #endregion

    #region Management

    /*
     * Clear object
     */
    public static void Clear()
    {
        // Destroys every pooled GameObject, inactive ones included. The null test also skips
        // objects Unity has already destroyed, because a destroyed GameObject compares equal to
        // null.
        for (int i = 0; i < po.Count; i++)
        {
            GameClass.PullObject pobj = po[i];
            if (pobj.go != null)
            {
                Destroy(pobj.go);
            }
        }
        // With the list empty, the next Create of any kind instantiates a fresh object.
        po.Clear();
    }

    /*
     * Create object
     */
    public static void Create(int c, Vector3 pos, Vector3 rot, Vector3 force, Color color, int iparam = 0, int iparam2 = 0)
    {
        // The first pass reuses the first inactive entry of kind c. A kind with no branch below
        // still gets its timer reset and is re-enabled.
        for (int i = 0; i < po.Count; i++)
        {
            GameClass.PullObject pobj = po[i];
            if (pobj.c != c) continue;
            // An entry becomes reusable only after its time has lapsed, or been zeroed by a kill
            // method, and Update has deactivated it.
            if (pobj.go.activeSelf) continue;

            // decal
            pobj.go.transform.position = pos;
            // The decal is pushed 0.02 along rot, which also becomes its forward direction. For
            // example, pos (0,0,0) with rot (0,0,1) places it at (0,0,0.02).
            if (c == 0)
            {
                pobj.go.transform.localPosition = pos + rot * 0.02f;
                pobj.go.transform.forward = rot;
            }
            else if (c == 8)
            {
                // tracer
                pobj.go.transform.position = pos;
                // For tracers, force is the travel direction. It is also stored in point, which
                // Update multiplies by speed every frame.
                pobj.go.transform.forward = force;
                pobj.go.transform.localScale = new Vector3(0.05f, 0.05f, 10);
                // Random.Range with int arguments excludes the upper bound, so speed is an integer
                // from 200 to 249.
                pobj.speed = UnityEngine.Random.Range(200, 250);
                pobj.origin = pos;
                // iparam is the travel limit, measured as distance from origin.
                pobj.maxdist = iparam;
                pobj.point = force;
                pobj.go.SetActive(true);
            }
            // This chain is separate from the decal/tracer chain, but those kinds match none of
            // its branches and fall through to the shared timer reset.
            if (c == 12 || c == 17)
            {
                // grenade
                pobj.go.transform.localPosition = pos;
                pobj.goObj.transform.localEulerAngles = rot;
                // The visible child is hidden again. Update shows it once less than 4.9 seconds
                // remain before t.
                pobj.goObj.SetActive(false);
                // Zeroing both velocities keeps motion left over from the previous throw from
                // adding to the new impulse.
                pobj.rb.velocity = Vector3.zero;
                pobj.rb.angularVelocity = Vector3.zero;
                pobj.rb.isKinematic = false;
                pobj.go.SetActive(true);
                // With the default force mode and a unit direction, this applies 600 along the
                // direction plus 50 upward.
                pobj.rb.AddForce((force * 600) + Vector3.up * 50);
                pobj.uid = iparam;
                pobj.ownerid = iparam2;
                // Update uses status and maxdist as one-shot flags. status marks the near-expiry
                // event, and maxdist 0 means the child has not yet been shown.
                pobj.status = false;
                pobj.maxdist = 0;

                // color propagation for grenades
                if (color.r == 1.0)
                {
                    // Only a red channel of exactly 1.0 picks the red texture; any other value,
                    // such as 0.99, gets blue.
                    pobj.mat.SetTexture("_MainTex", TEX.GetTextureByName("red"));
                }
                else
                {
                    pobj.mat.SetTexture("_MainTex", TEX.GetTextureByName("blue"));
                }
            }
            else if (c == 13)
            {
                // mine
                pobj.go.transform.localPosition = pos;
                pobj.goObj.transform.localEulerAngles = rot;
                pobj.goObj.SetActive(false);
                pobj.rb.velocity = Vector3.zero;
                pobj.rb.angularVelocity = Vector3.zero;
                // Mines differ from grenades: they get drag 1 and frozen rotation, and the reuse
                // path reapplies both every time.
                pobj.rb.drag = 1;
                pobj.rb.constraints = RigidbodyConstraints.FreezeRotation;
                pobj.rb.isKinematic = false;
                pobj.go.SetActive(true);
                // This is a weaker launch than the grenade's, 200 times force plus 25 upward.
                pobj.rb.AddForce((force * 200) + Vector3.up * 25);
                pobj.uid = iparam;
                pobj.ownerid = iparam2;
                pobj.status = false;
                pobj.maxdist = 0;

                // color propagation for grenades
                if (color.r == 1.0)
                {
                    pobj.mat.SetTexture("_MainTex", TEX.GetTextureByName("red"));
                }
                else
                {
                    pobj.mat.SetTexture("_MainTex", TEX.GetTextureByName("blue"));
                }
            }
            else if (c == 14)
            {
                // tomahawk
                pobj.go.transform.localPosition = pos;
                pobj.goObj.transform.localEulerAngles = rot;
                pobj.goObj.SetActive(false);
                pobj.rb.velocity = Vector3.zero;
                pobj.rb.angularVelocity = Vector3.zero;
                pobj.rb.isKinematic = false;
                pobj.go.SetActive(true);
                // The tomahawk gets the strongest launch, 800 times force plus 25 upward.
                pobj.rb.AddForce((force * 800) + Vector3.up * 25);
                pobj.uid = iparam;
                pobj.ownerid = iparam2;
                pobj.status = false;
                pobj.maxdist = 0;

                // color propagation for grenades
                if (color.r == 1.0)
                {
                    pobj.mat.SetTexture("_MainTex", TEX.GetTextureByName("red"));
                }
                else
                {
                    pobj.mat.SetTexture("_MainTex", TEX.GetTextureByName("blue"));
                }
            }
            else if (c == 15)
            {
                // explosion
                pobj.go.transform.localPosition = pos;
            }
            else if (c == 16)
            {
                // burst
                pobj.go.transform.localPosition = pos;
            }
            else if (c == 18 || c == 19 || c == 20 || c == 21)
            {
                // ultimate and regen
                pobj.go.transform.SetParent(null);
                // Detaching from any parent first means the local position and angles below act in
                // world space.
                pobj.go.transform.localPosition = pos;
                pobj.go.transform.localEulerAngles = rot;
            }
            
            // default enable
            pobj.t = Time.time + pobj.dt;
            pobj.go.SetActive(true);
            debug_reused++;
            // This lets Get() return the reused object. On the creation path, only kind 21 records
            // itself.
            lastp = pobj;
            return;
        }

        // create
        GameObject go = null;
        // pt stays null and is only handed to the tracer's constructor.
        ParticleSystem pt = null;

        // decal
        if (c == 0)
        {
            // There is no null check here, so pgoDecal has to be loaded before the first kind 0
            // request.
            go = Instantiate(pgoDecal);
            go.transform.localPosition = pos + rot * 0.02f;
            go.name = "decal_" + Time.time;
            go.transform.forward = rot;
            // Keeping pooled objects across scene loads keeps the list's references usable. Only
            // Clear destroys them.
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 2);
            po.Add(pobj);
            return;
        }
        else if (c == 8)
        {
            // tracer
            if (pgoTracer == null) return;
            go = Instantiate(pgoTracer);
            go.transform.position = pos;
            go.transform.forward = force;
            go.transform.localScale = new Vector3(0.05f, 0.05f, 10);
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, pt, 0.5f);
            pobj.speed = UnityEngine.Random.Range(200, 250);
            pobj.origin = pos;
            pobj.maxdist = iparam;
            pobj.point = force;
            po.Add(pobj);
            return;
        }
        else if (c == 12 || c == 17)
        {
            // grenade
            if (pgoGrenade == null) return;
            // The clone is renamed with its instance ID so that the path lookup below finds this
            // clone's obj child and not another projectile's.
            go = Instantiate(pgoGrenade);
            go.transform.localPosition = pos;
            go.name = "grenade_" + go.GetInstanceID();
            // GameObject.Find only returns active objects, so the prefab's obj child must be
            // active here. It is hidden just after.
            GameObject goObj = GameObject.Find(go.name + "/obj");
            goObj.transform.localEulerAngles = rot;

            // add rigibody for local physics
            goObj.SetActive(false);
            // The rigidbody is added at runtime and stored in pobj.rb so the reuse path can reset
            // its velocities later.
            Rigidbody rb = go.AddComponent<Rigidbody>();
            go.layer = 10;
            // ContinuousDynamic collision stops a fast thrown object from passing through thin
            // colliders between physics steps.
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rb.freezeRotation = true;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.mass = 0.5f;
            rb.AddForce((force * 600) + Vector3.up * 50);
            rb.isKinematic = false;

            // color propagation for grenades
            MeshRenderer mr = goObj.GetComponent<MeshRenderer>();
            // Reading .material gives this renderer its own material instance, so the texture
            // change affects only this projectile. The instance is kept in pobj.mat for reuse.
            Material mat = mr.material;
            if (color.r == 1.0)
            {
                mat.SetTexture("_MainTex", TEX.GetTextureByName("red"));
            }
            else
            {
                mat.SetTexture("_MainTex", TEX.GetTextureByName("blue"));
            }
            // The tint is set to white only on creation; the reuse path changes just the texture.
            mat.SetColor("_Color", Color.white);

            // audio bounce
            AudioSource src = go.AddComponent<AudioSource>();
            // Volume is read from the options once, at creation, and a reused object keeps that
            // value.
            src.volume = GUIOptions.volume;
            src.spatialBlend = 1.0f;
            src.playOnAwake = false;

            // add script grenade auto destroy
            if (c == 12)
            {
                // Kinds 12 and 17 share the prefab and setup; only the attached behaviour differs.
                go.AddComponent<Grenade>();
            }
            else if (c == 17)
            {
                go.AddComponent<Contact>();
            }

            DontDestroyOnLoad(go);

            // uid comes from iparam and ownerid from iparam2. KillbyUID matches on uid, and Update
            // compares ownerid with the local ID.
            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 5);
            pobj.rb = rb;
            pobj.uid = iparam;
            pobj.ownerid = iparam2;
            pobj.goObj = goObj;
            pobj.status = false;
            pobj.maxdist = 0;
            pobj.mat = mat;

            po.Add(pobj);
            return;
        }
        else if (c == 13)
        {
            // mine
            if (pgoMine == null) return;
            go = Instantiate(pgoMine);
            go.transform.localPosition = pos;
            go.name = "mine_" + go.GetInstanceID();
            // The mine's name is unique per instance for the same reason, so this lookup returns
            // its own child.
            GameObject goObj = GameObject.Find(go.name + "/obj");
            goObj.transform.localEulerAngles = rot;

            // add rigibody for local physics
            goObj.SetActive(false);
            Rigidbody rb = go.AddComponent<Rigidbody>();
            go.layer = 10;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rb.freezeRotation = true;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.mass = 0.5f;
            rb.AddForce((force * 200) + Vector3.up * 25);
            // Unlike the grenade and tomahawk, the mine's creation path does not set isKinematic
            // here; only the reuse path clears it.
            rb.drag = 1f;

            // color propagation for mines
            MeshRenderer mr = goObj.GetComponent<MeshRenderer>();
            Material mat = mr.material;
            if (color.r == 1.0)
            {
                mat.SetTexture("_MainTex", TEX.GetTextureByName("red"));
            }
            else
            {
                mat.SetTexture("_MainTex", TEX.GetTextureByName("blue"));
            }

            // add script mine collider
            go.AddComponent<Mine>();
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 20);
            pobj.rb = rb;
            pobj.uid = iparam;
            pobj.ownerid = iparam2;
            pobj.goObj = goObj;
            pobj.status = false;
            pobj.maxdist = 0;
            pobj.mat = mat;

            po.Add(pobj);
            return;
        }
        else if (c == 14)
        {
            // tomahawk
            if (pgoTomahawk == null) return;
            go = Instantiate(pgoTomahawk);
            go.transform.localPosition = pos;
            // The name carries the instance ID so the obj lookup below finds this clone's own
            // child.
            go.name = "tomahawk_" + go.GetInstanceID();

            // rifght object selection for local reference
            GameObject goObj = GameObject.Find(go.name + "/obj");
            goObj.transform.localEulerAngles = rot;

            // add rigibody for local physics
            goObj.SetActive(false);
            Rigidbody rb = go.AddComponent<Rigidbody>();
            go.layer = 10;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rb.freezeRotation = true;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.mass = 0.5f;
            rb.AddForce((force * 800) + Vector3.up * 25);
            rb.isKinematic = false;

            // color propagation for grenades
            MeshRenderer mr = goObj.GetComponent<MeshRenderer>();
            Material mat = mr.material;
            if (color.r == 1.0)
            {
                mat.SetTexture("_MainTex", TEX.GetTextureByName("red"));
            }
            else
            {
                mat.SetTexture("_MainTex", TEX.GetTextureByName("blue"));
            }

            // add script tomahawk auto destroy
            go.AddComponent<Tomahawk>();

            // The tomahawk is kept across scene loads like the other projectiles, so only Clear
            // removes it.
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 5);
            pobj.rb = rb;
            pobj.uid = iparam;
            pobj.ownerid = iparam2;
            pobj.goObj = goObj;
            pobj.status = false;
            pobj.maxdist = 0;
            pobj.mat = mat;

            po.Add(pobj);
            return;
        }
        else if (c == 15)
        {
            // explosion
            go = Instantiate(pgoExplode);
            go.transform.localPosition = pos;
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 3);
            // Play is called only on creation. On reuse, Create makes no Play call and leaves
            // playback to playOnAwake when the object is re-activated.
            pobj.s = go.AddComponent<AudioSource>();
            pobj.s.volume = GUIOptions.volume;
            pobj.s.clip = sExplode;
            pobj.s.spatialBlend = 1.0f;
            // The sound uses full 3D blending and attenuates between 4 and 32 units.
            pobj.s.minDistance = 4;
            pobj.s.maxDistance = 32;
            pobj.s.playOnAwake = true;
            pobj.s.Play();
            po.Add(pobj);
            return;
        }
        else if (c == 16)
        {
            // burst
            go = Instantiate(pgoBurst);
            go.transform.localPosition = pos;
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 2);

            po.Add(pobj);
            return;
        }
        else if (c == 18)
        {
            // ultimate red
            go = Instantiate(pgoScanRed);
            // Creation sets only the position. When a scan object is reused, the reuse path also
            // detaches it and applies rot.
            go.transform.position = pos;
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 2);
            pobj.s = go.AddComponent<AudioSource>();
            pobj.s.volume = GUIOptions.volume;
            pobj.s.spatialBlend = 1.0f;
            pobj.s.playOnAwake = true;
            pobj.s.clip = sUlt;
            pobj.s.spatialBlend = 1.0f;
            pobj.s.minDistance = 4;
            pobj.s.maxDistance = 32;
            pobj.s.Play();
            po.Add(pobj);
            return;
        }
        else if (c == 19)
        {
            // ultimate yellow
            go = Instantiate(pgoScanYellow);
            go.transform.position = pos;
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 2);
            pobj.s = go.AddComponent<AudioSource>();
            pobj.s.volume = GUIOptions.volume;
            pobj.s.spatialBlend = 1.0f;
            pobj.s.playOnAwake = true;
            pobj.s.clip = sUlt;
            pobj.s.spatialBlend = 1.0f;
            pobj.s.minDistance = 4;
            pobj.s.maxDistance = 32;
            pobj.s.Play();
            po.Add(pobj);
            return;
        }
        else if (c == 20)
        {
            // ultimate green
            go = Instantiate(pgoScanGreen);
            go.transform.position = pos;
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 2);
            pobj.s = go.AddComponent<AudioSource>();
            pobj.s.volume = GUIOptions.volume;
            pobj.s.spatialBlend = 1.0f;
            pobj.s.playOnAwake = true;
            pobj.s.clip = sUlt;
            pobj.s.spatialBlend = 1.0f;
            pobj.s.minDistance = 4;
            pobj.s.maxDistance = 32;
            pobj.s.Play();
            po.Add(pobj);
            return;
        }
        else if (c == 21)
        {
            // regen
            go = Instantiate(pgoRegen);
            go.transform.position = pos;
            DontDestroyOnLoad(go);

            GameClass.PullObject pobj = new GameClass.PullObject(c, go, null, 3);

            po.Add(pobj);
            // Only the regen kind records itself as the last object on creation; other kinds
            // update lastp only when reused.
            lastp = pobj;
            return;
        }
    }

    #endregion

    #region Loop

    private void Update()
    {
        // Time is read once, so every entry in this pass is judged against the same instant.
        float current_time = Time.time;
        GameClass.PullObject pobj = null;
        // The count is cached, so entries added during the loop are first visited on the next
        // frame.
        for (int i = 0, c = po.Count; i < c; i++)
        {
            pobj = po[i];
            if (!pobj.go.activeSelf) continue;
            // An entry stays live while the current time is before t. Once t passes, it is hidden
            // and becomes available for reuse.
            if (current_time < pobj.t)
            {
                // depending on the object
                if (pobj.c == 8)
                {
                    // This is the step for one frame: direction times speed times frame time. For
                    // example, speed 220 over 0.016 s moves about 3.5 units along a unit
                    // direction.
                    Vector3 vc = pobj.point * Time.deltaTime * pobj.speed;
                    // The step is tested before it is applied, so the tracer is hidden instead of
                    // moving past maxdist. With maxdist 0, it hides on its first active frame.
                    if (Vector3.Distance(pobj.go.transform.position + vc, pobj.origin) > pobj.maxdist)
                    {
                        pobj.t = 0;
                        pobj.go.SetActive(false);
                    } else
                    {
                        pobj.go.transform.position += vc;
                    }
                }
                if (pobj.c == 12)
                {
                    // special grenade when almost dead, we explode it
                    if (!pobj.status && pobj.t - current_time < 3.75f)
                    {
                        // status makes this report happen once per throw, when a kind 12 object
                        // has less than 3.75 seconds left.
                        pobj.status = true;
                        // only owner can send position
                        if (pobj.ownerid == PLC.cs.localID)
                        {
                            // Only the client whose local ID equals ownerid sends the rigidbody
                            // position under the object's uid.
                            Client.cs.send_entpos(pobj.uid, pobj.rb.position);
                        }
                    }
                    // maxdist is not used for distance on projectiles. Here it marks that the
                    // hidden child has already been shown, so the child is activated only once.
                    if (pobj.maxdist == 0 && pobj.t - current_time < 4.9f)
                    {
                        pobj.maxdist = 1;
                        pobj.goObj.SetActive(true);
                    }
                }
                else if (pobj.c == 13)
                {
                    // special mine when almost dead, we explode it
                    if (!pobj.status && pobj.t - current_time < 0.5f)
                    {
                        // For kinds 13, 14 and 17, this method only sets status and never acts on
                        // it; mines set it with half a second left.
                        pobj.status = true;
                    }
                    // The mine's child appears once less than 19.9 seconds remain.
                    if (pobj.maxdist == 0 && pobj.t - current_time < 19.9f)
                    {
                        pobj.maxdist = 1;
                        pobj.goObj.SetActive(true);
                    }
                }
                else if (pobj.c == 14)
                {
                    // special tomawawk when almost dead, we explode it
                    if (!pobj.status && pobj.t - current_time < 3)
                    {
                        // The tomahawk sets status once less than 3 seconds remain.
                        pobj.status = true;
                    }
                    if (pobj.maxdist == 0 && pobj.t - current_time < 4.9f)
                    {
                        pobj.maxdist = 1;
                        pobj.goObj.SetActive(true);
                    }
                }
                else if (pobj.c == 17)
                {
                    // special contact when almost dead, we explode it
                    if (!pobj.status && pobj.t - current_time < 3f)
                    {
                        // Kind 17 uses the same thresholds as the tomahawk: status at 3 seconds
                        // and the child at 4.9.
                        pobj.status = true;
                    }
                    if (pobj.maxdist == 0 && pobj.t - current_time < 4.9f)
                    {
                        pobj.maxdist = 1;
                        pobj.goObj.SetActive(true);
                    }
                }
            }
            else
            {
                // An expired entry is hidden, not destroyed, so the first pass in Create can pick
                // it up again.
                pobj.go.SetActive(false);
            }
        }
    }

    #endregion

    #region Purge

    /*
     * Kill object depending UUID
     */
    public static void KillbyUID(int uid)
    {
        // This expires active objects of kinds 12, 13 and 17 whose uid matches, and every match is
        // expired, not just the first. Kind 14 is never matched, and the next Update hides the
        // expired objects.
        GameClass.PullObject pobj = null;
        for (int i = 0, c = po.Count; i < c; i++)
        {
            pobj = po[i];
            if (!pobj.go.activeSelf) continue;
            if (pobj.c == 12 && pobj.uid == uid)
            {
                pobj.t = 0;
            }
            else if (pobj.c == 13 && pobj.uid == uid)
            {
                pobj.t = 0;
            }
            else if (pobj.c == 17 && pobj.uid == uid)
            {
                pobj.t = 0;
            }
        }
    }

    #endregion

    #region Get

    /*
     * Get last
     */
    public static GameClass.PullObject Get()
    {
        // Returns the last reused object or the last newly created regen object. It is null until
        // one exists, and Clear does not reset it.
        return lastp;
    }

    /*
     * Get GameClass.PullObject from GameObject
     */
    public static GameClass.PullObject Get(GameObject go)
    {
        // A linear search over active entries only, so an inactive match returns null just as an
        // unknown object does.
        GameClass.PullObject pobj = null;
        for (int i = 0, c = po.Count; i < c; i++)
        {
            pobj = po[i];
            if (!pobj.go.activeSelf) continue;
            if (pobj.go == go)
            {
                return pobj;
            }
        }
        return null;
    }

    /*
     * Kill object depending class
     */
    public static void KillClass(int c)
    {
        // Expires every active object of kind c. The objects stay in the pool, and the next Update
        // hides them.
        GameClass.PullObject pobj = null;
        for (int i = 0, cnt = po.Count; i < cnt; i++)
        {
            pobj = po[i];
            if (!pobj.go.activeSelf) continue;
            if (pobj.c == c)
            {
                pobj.t = 0;
            }
        }
    }

    #endregion

}
