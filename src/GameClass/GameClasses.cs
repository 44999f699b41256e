/*
 * Plain data holders passed between the networking, HUD, lobby, shop and match code, most of them
 * filled once in their constructors and then read or changed through public fields. The few with
 * behaviour do their work up front: Packet copies received bytes, ChatMsg builds its rich-text
 * line, Weapon and WeaponInv load sounds and icons from Resources, and several types cache numbers
 * as strings for display. PlayerObject and Player point at each other, so the Player should exist
 * before its PlayerObject is built. Display strings are set only in constructors or Refill, so
 * code that changes the matching number must update the string too.
 */
using UnityEngine;

namespace GameClass {
    public class Packet {
        public byte[] Buffer;
        public int Len;


        /// <summary>
        /// Copies only the first _len bytes into a new array, so the caller can reuse its receive
        /// buffer. For example, a 1024-byte buffer holding 37 read bytes gives a 37-byte Buffer.
        /// _len must not exceed _buffer.Length, or the loop throws IndexOutOfRangeException.
        /// </summary>
        public Packet(byte[] _buffer, int _len) {
            Buffer = new byte[_len];
            for (int i = 0; i < _len; i++) {
                Buffer[i] = _buffer[i];
            }
            Len = _len;
        }

        ~Packet() {
            Buffer = null;
        }
    }

    // PlayerHUD Class

    public class ChatMsg {
        public int team;
        public string playername;
        public string msg;
        public string fmsg;

        public ChatMsg(int _team, string _name, string _msg) {
            team = _team;
            playername = _name;
            msg = _msg;
            // Builds Unity rich text: team 0 gets one name colour and every other team value gets
            // the second. For example, team 1, name N and text T gives a blue-tagged N, then a
            // yellow " : ", then T.
            fmsg = "<color=" + ((team == 0) ? "#F20" : "#06F") + ">" + _name + "</color><color=#FF0> : </color>" + _msg;
        }

    }
    // LobbyClasses



    public class PlayerLobby {
        public int gid;
        public string playername;
        public int team;
        public int classid;

        /// <summary>
        /// A lobby row that only stores what it is given.
        /// </summary>
        public PlayerLobby(int _gid, string _name, int _team, int _classid) {
            gid = _gid;
            playername = _name;
            team = _team;
            classid = _classid;
        }


    }
    // GameClasses

    public class PlayerObject {
        /// <summary>
        /// Back-reference to the owning Player; ShowRender reads its classid to choose which mesh
        /// to show.
        /// </summary>
        public Player player;
        public GameObject go;
        public GameObject goHead;
        public GameObject goHand;
        public Transform trHead;
        public Transform tr;
        public Animator an;
        public AudioSource audio;
        public BoxCollider bc;
        public BoxCollider bchead;
        /// <summary>
        /// Sized to hold two entries, while mesh holds four and goPWeapon three; the code that
        /// fills them must keep within these sizes.
        /// </summary>
        public GameObject[] goWeapon;
        public GameObject[] mesh;
        public GameObject basemesh;
        public GameObject[] goPWeapon;
        public GameObject goMuzzle;
        public bool hiderender;

        /// <summary>
        /// Only allocates the arrays. go, basemesh, the colliders and every mesh entry start null
        /// and must be assigned before HideRender, ShowRender or SetBC are called.
        /// </summary>
        public PlayerObject(Player _player) {
            go = null;
            goWeapon = new GameObject[2];
            mesh = new GameObject[4];
            goPWeapon = new GameObject[3];
            player = _player;
        }


        /// <summary>
        /// Destroys only the root GameObject. Child objects go with it, but the references held
        /// here are left in place.
        /// </summary>
        public void Clear() {
            Object.Destroy(go);
        }

        /// <summary>
        /// Assumes all four mesh entries, basemesh and both colliders are set, because only the
        /// weapon and muzzle objects are null-checked. Turning the colliders off keeps hidden
        /// players from being hit.
        /// </summary>
        public void HideRender() {
            for (int i = 0; i < 4; i++)
                mesh[i].SetActive(false);
            basemesh.SetActive(false);
            SetBC(false);
            if (goPWeapon[0] != null) goPWeapon[0].SetActive(false);
            if (goPWeapon[1] != null) goPWeapon[1].SetActive(false);
            if (goPWeapon[2] != null) goPWeapon[2].SetActive(false);
            hiderender = true;

            if (goMuzzle != null) goMuzzle.SetActive(false);
        }

        /// <summary>
        /// Turns on only the mesh at index player.classid, so classid must be 0 to 3. Weapon and muzzle
        /// objects turned off by HideRender stay off. If player is null, only the colliders and the flag
        /// change.
        /// </summary>
        public void ShowRender() {
            if (player != null) {
                mesh[player.classid].SetActive(true);
                basemesh.SetActive(true);
            }
            hiderender = false;
            SetBC(true);
        }

        /// <summary>
        /// The body and head colliders are always switched together.
        /// </summary>
        public void SetBC(bool val) {
            bc.enabled = val;
            bchead.enabled = val;
        }
    }

    public class Player {

        public PlayerObject po;

        public int index;
        public string playername;
        public int level;

        public int team;
        public int classid;

        public int maxhealth;
        public int health;

        /// <summary>
        /// The position and rotation triples are set and read by code outside these classes. Each
        /// rotation array holds two floats.
        /// </summary>
        public Vector3 prevPos = Vector3.zero;
        public Vector3 currPos = Vector3.zero;
        public Vector3 Pos = Vector3.zero;
        public float[] prevRot = new float[2];
        public float[] currRot = new float[2];
        public float[] Rot = new float[2];
        public bool updatepos = true;
        public bool updaterot = true;

        public int defaultspeed = 0;

        public int currwid = 0;

        /// <summary>
        /// Set from level only in the constructor, so a later change to level must also set sLevel.
        /// </summary>
        public string sLevel = " ";

        public float nextFrame = 0;
        public bool resetanim = false;

        public int[] wid = new int[3];

        public bool skipframe = false;

        public bool prevInAir = false;

        /// <summary>
        /// The stats are kept only as display strings, each starting at "0".
        /// </summary>
        public string sDamage = "0";
        public string sDeaths = "0";
        public string sFrags = "0";
        public string sScore = "0";

        public float tFS = 0;

        public float dist;
        public bool visible;
        public bool mark;
        public float tVisible;

        public float timemuzzle;
        public bool showmuzzle;

        /// <summary>
        /// Leaves classid, health, po and the weapon ids at their defaults, so they must be
        /// assigned after construction.
        /// </summary>
        public Player(int _index, string _name, int _level, int _team) {
            index = _index;
            playername = _name;
            level = _level;
            team = _team;

            sLevel = level.ToString();
        }

    }

    public class AttackData {
        public int vid;
        public int hitbox;
        public Vector3 hitpos;

        /// <summary>
        /// Stores the given id, hitbox number and world hit point without checking them.
        /// </summary>
        public AttackData(int _vid, int _hitbox, Vector3 _hitpos) {
            vid    = _vid;
            hitbox = _hitbox;
            hitpos = _hitpos;
        }

    }

    public class HUDDamage {

        public int type = 0;

        public string damage;

        public float time;


        /// <summary>
        /// Converts the amount to text once and stamps Time.time, so later code can measure the
        /// popup's age from time.
        /// </summary>
        public HUDDamage(int _type, int _damage) {
            type = _type;
            damage = _damage.ToString();
            time = Time.time;
        }

    }

    public class PullObject {

        public int c;
        public GameObject go;
        public ParticleSystem ps;
        public float dt;
        public float t;

        public float speed;
        public float maxdist;
        public Vector3 origin;

        public Material mat;

        public AudioSource s;

        public Rigidbody rb;

        // Multiplayer Use
        public GameObject goObj;
        public int uid;
        public int ownerid;
        public bool status;
        public Vector3 point;


        /// <summary>
        /// t holds an absolute deadline, not a duration. Created at Time.time 12.5 with _dt 2, t
        /// becomes 14.5. The physics, audio and multiplayer fields are left for the caller to fill.
        /// </summary>
        public PullObject(int _c, GameObject _go, ParticleSystem _ps, float _dt) {
            c = _c;
            go = _go;
            ps = _ps;
            dt = _dt;
            t = Time.time + dt;
        }

    }

    // Weapon Classes

    public class Weapon {

        public int idx;

        public string weaponname;

        public GameObject go;
        public Transform tr;

        public GameObject goMuzzle;
        public GameObject goHand;
        public Transform trBoneCamera;

        public SkinnedMeshRenderer smrHand;

        public AudioClip sFire;
        public AudioClip sDraw;
        public AudioClip sReload;
        public AudioClip sReloadSingle;

        public Animation wa;

        public bool canfire;

        public int slot;
        public int classid;

        public Vector3 spread = Vector3.zero;

        public float reloadtime;

        public Vector3 ppos;
        public Vector3 prot;
        public Vector3 pscl;

        public float shakex;
        public float shakey;
        public float shakeamount;

        // Current and Max Ammo and Clip

        public int currclip;
        public int currammo;
        public int clip;
        public int ammo;

        public string sCurrclip = "0";
        public string sCurrammo = "0";

        // Shooting Rate
        public float firerate;
        public float cooldown;

        // Endurance / Energy Usage
        public float senduse;
        public float enduse;

        /// <summary>
        /// go must not be null, because GetComponent and go.name are used on it. Missing sound
        /// clips load as null through the as cast, so playback code should expect nulls.
        /// </summary>
        public Weapon(int idx, string weaponname, GameObject go, Transform tr, Transform trBC, GameObject goMuzzle, bool canfire, int slot, int classid, float reloadtime){
            this.weaponname = weaponname;
            this.go         = go;
            this.tr         = tr;
            trBoneCamera    = trBC;
            this.goMuzzle   = goMuzzle;
            wa              = go.GetComponent<Animation>();
            this.canfire    = canfire;

            // Clip paths come from the weapon name. A weapon named rifle loads
            // "Sounds/w/s_rifle_fire_0", and its single-round reload uses the _reload_1 clip.
            sFire           = Resources.Load("Sounds/w/s_"+weaponname+"_fire_0") as AudioClip;
            sDraw           = Resources.Load("Sounds/w/s_" + weaponname + "_draw_0") as AudioClip;
            sReload         = Resources.Load("Sounds/w/s_" + weaponname + "_reload_0") as AudioClip;
            sReloadSingle   = Resources.Load("Sounds/w/s_" + weaponname + "_reload_1") as AudioClip;

            this.reloadtime = reloadtime;

            this.idx        = idx;

            // Looks for the hand under MeshGun first and then directly under the weapon root.
            // GameObject.Find returns only active objects, so the weapon must be active here. If
            // neither is found, smrHand stays null.
            goHand = GameObject.Find(this.go.name + "/MeshGun/Hand");
            if (goHand == null)
                goHand = GameObject.Find(this.go.name + "/Hand");
            if (goHand == null)
                Debug.Log("error goHand " + this.go.name);
            else
                smrHand = goHand.GetComponent<SkinnedMeshRenderer>();

            this.slot       = slot;
            shakex          = 0;
            shakey          = 0;
            shakeamount     = 0;

            this.classid    = classid;
        }

        /// <summary>
        /// Resets both counts to their maximums and refreshes the display strings. Any other code
        /// that changes currclip or currammo must refresh the strings the same way.
        /// </summary>
        public void Refill(){
            currclip = clip;
            currammo = ammo;

            sCurrclip = currclip.ToString();
            sCurrammo = currammo.ToString();
        }

    }

    public class WeaponInv {

        public int id;

        public string weaponname;
        public int classid;

        public Texture2D img;
        public Texture2D imgwhite;

        public int clip;
        public int ammo;

        public bool shop;

        public Vector3 pos;
        public Vector3 rot;

        public bool purch;

        public int crystal;
        public int coin;

        public string sCrystal;
        public string sCoin;

        public int slot;
        public int level;

        /// <summary>
        /// Sets up a shop or inventory entry. Its icon and a white copy of the icon are built at
        /// once, and purch always starts false.
        /// </summary>
        public WeaponInv(int _id, string _weaponname, int _classid, int _clip, int _ammo, bool _shop, Vector3 _pos, Vector3 _rot, int _coin, int _crystal, int _slot, int _level) {
            weaponname = _weaponname;
            classid = _classid;
            clip = _clip;
            ammo = _ammo;
            shop = _shop;
            // Tries three sources in order: the full name, then the text before the first space,
            // then the texture named white. For example, "Rifle Gold" tries "w/i_Rifle Gold" and
            // then "w/i_Rifle".
            img = Resources.Load("w/i_" + _weaponname) as Texture2D;
            if (img == null) {
                string[] words = _weaponname.Split(' ');
                img = Resources.Load("w/i_" + words[0]) as Texture2D;
            }
            if (img == null) {
                img = TEX.GetTextureByName("white");
            }
            if (img != null) {
                // Makes a copy of the icon with every pixel's RGB set to 1 and its alpha kept,
                // giving a white shape of the icon. GetPixels needs the source texture to be
                // readable.
                imgwhite = new Texture2D(img.width, img.height, TextureFormat.RGBA32, true);
                Color[] pixels = img.GetPixels();
                for (int i = 0; i < pixels.Length; i++) {
                    pixels[i].r = 1;
                    pixels[i].g = 1;
                    pixels[i].b = 1;
                }
                imgwhite.SetPixels(pixels);
                imgwhite.Apply();
            }

            id = _id;
            pos = _pos;
            rot = _rot;
            purch = false;

            crystal = _crystal;
            coin = _coin;

            // Prices are cached as strings for display, so they must be set again if coin or
            // crystal changes.
            sCrystal = crystal.ToString();
            sCoin = coin.ToString();

            slot = _slot;
            level = _level;
        }

    }

    public class ModuleInv {

        public string modulename;
        public int classid;
        public Texture2D tex;

        public ModuleInv(string _modulename, int _classid) {
        }

    }

    // BuyClasses

    public class BuyItem {

        public string title;
        public string json;

        /// <summary>
        /// Stores a display title and a JSON payload as raw text. Nothing here parses the payload.
        /// </summary>
        public BuyItem(string _title, string _json) {
            title = _title;
            json = _json;
        }
    }

    /// <summary>
    /// Holds one inventory entry per loadout slot. All three start null until assigned.
    /// </summary>
    public class WeaponSet {

        public WeaponInv primary;
        public WeaponInv secondary;
        public WeaponInv special;

        public WeaponSet() { }
    }

    // Common Classes

    public class ServerInfo {

        public int index;

        public string ip;
        public int port;

        public int players;
        public string mapname;

        public string servername;
        public string sPlayers;

        /// <summary>
        /// The display name is a fixed title with the index added. sPlayers always shows the count
        /// over a fixed 10, for example "7/10".
        /// </summary>
        public ServerInfo(int _index, string _ip, int _port, int _players, string _mapname) {
            index = _index;
            ip = _ip;
            port = _port;
            players = _players;
            mapname = _mapname;

            servername = "GUNKEEPERS SERVER #" + _index.ToString();
            sPlayers = _players.ToString() + "/" + 10.ToString();

        }
    }

    public class DeathData {

        public string aname;
        public string vname;
        public int wid;
        public float time;

        /// <summary>
        /// Stamps Time.time when the record is created, so later code can tell how old a kill feed
        /// entry is from time.
        /// </summary>
        public DeathData(string _aname, string _vname, int _wid) {
            aname = _aname;
            vname = _vname;
            wid = _wid;
            time = Time.time;
        }

    }


}
