/*
 * The local player. Awake makes the view camera (with its AudioSource and the weapon camera under
 * it), which lives as long as this component: HUD and the network client play sounds through it
 * also while spectating or dead. CreateControllNew makes the player's body, a transform moved by
 * PlayerMove, with the view camera at eye height; Update looks with the mouse, walks with the keys
 * and sends the position to the game server every 0.05 s. DropMenu leaves the match.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the local player's state in statics that HUD, Shooter and the network code read directly.
/// Spawn and the movement part of Update do nothing until CreateControllNew has made the body,
/// because both check trControll for null first. Each Update turns the mouse and keys into yaw,
/// pitch and a key bitmask, moves the body through cc.Move, lets the recoil shake fade in
/// UpdateView and limits how often send_pos is called. DropMenu reverses CreateControllNew: it
/// detaches and disables the cameras, destroys the body and clears cc.
/// </summary>
public class Controll : MonoBehaviour
{
	public static Controll cs = null;

	public static string playername = "";
	public static int team = 0;
	public static float sens = 5f;
	public static float zoomsens = 5f;
	public static bool lockcursor = false;
	public static bool inDeath = false;
	public static bool inReload = false;
	public static int ReloadType = 0;

	public static AudioSource audio = null;
	public static GameObject goCamera = null;
	public static Transform trCamera = null;
	public static Camera csCam = null;
	public static GameObject goWeaponCamera = null;
	public static Camera csWeaponCam = null;
	public static Transform trControll = null;
	public static PlayerMove cc = null;
	public static ViewMode view = null;

	public static float timecd0 = 0;
	public static float timecd1 = 0;
	public static float timeultimate = 0;
	public static string sTimeultimate = "0%";
	public static float death_time = 0;
	public static Vector3 currPos = Vector3.zero;

	/// <summary>
	/// Interval between position sends in seconds, so at most 20 sends per second.
	/// </summary>
	private const float cl_fps = 0.05f;
	private static float yaw = 0;
	private static float pitch = 0;
	private static Vector2 shake = Vector2.zero;
	private static float shakespeed = 0;
	private float tSendPos = 0;

	void Awake()
	{
		cs = this;

		goCamera = new GameObject("ViewCamera");
		trCamera = goCamera.transform;
		csCam = goCamera.AddComponent<Camera>();
		csCam.fieldOfView = 65f;
		csCam.nearClipPlane = 0.05f;
		audio = goCamera.AddComponent<AudioSource>();

		goWeaponCamera = new GameObject("WeaponCamera");
		goWeaponCamera.transform.parent = trCamera;
		goWeaponCamera.transform.localPosition = Vector3.zero;
		goWeaponCamera.transform.localEulerAngles = Vector3.zero;
		csWeaponCam = goWeaponCamera.AddComponent<Camera>();
		csWeaponCam.clearFlags = CameraClearFlags.Depth;
		csWeaponCam.depth = 1;
		csWeaponCam.fieldOfView = 65f;
		csWeaponCam.nearClipPlane = 0.01f;

		// Both cameras start disabled; CreateControllNew enables them and DropMenu disables them
		// again.
		csCam.enabled = false;
		csWeaponCam.enabled = false;
		// The camera and its AudioSource survive the scene loads done by CLoader.LoadLevel and by
		// DropMenu.
		DontDestroyOnLoad(goCamera);

		view = new ViewMode();
	}

	public void CreateControllNew()
	{
		GameObject go = new GameObject("Controll");
		DontDestroyOnLoad(go);
		trControll = go.transform;
		cc = new PlayerMove();
		csCam.enabled = true;
		csWeaponCam.enabled = true;
		// With the camera as a child of the body, it follows every move, and UpdateView only has
		// to set its local rotation.
		trCamera.parent = trControll;
		view.SetFirstperson(true);
	}

	public bool isActive()
	{
		return trControll != null;
	}

	public void Spawn(Vector3 pos, float rotation)
	{
		if (trControll == null) return;
		trControll.position = pos;
		yaw = rotation;
		pitch = 0;
		shake = Vector2.zero;
		cc.Reset();
		currPos = pos;
		tSendPos = 0;
		UpdateView();
	}

	public void Kill()
	{
		inDeath = true;
		death_time = Time.time;
		inReload = false;
		Shooter.HoldZoom = false;
		Shooter.cs.SetZoom(false);
		Shooter.cs.ShowWeapon(false);
		Shooter.cw = null;
		Shooter.cs.use = false;
	}

	public void SetSpeed(int value)
	{
		if (cc == null) return;
		// value is a percentage of 5.5: 100 gives 5.5 and 50 gives 2.75. Air speed is set equal to
		// ground speed.
		cc.MaxStableMoveSpeed = 5.5f * (value * 0.01f);
		cc.MaxAirMoveSpeed = cc.MaxStableMoveSpeed;
	}

	public static void AddShake(float x, float y, float amount)
	{
		// x adds up and is subtracted from pitch, y is a random sideways offset within ±y, and
		// amount sets how fast Update's Lerp brings both back to zero. Each call replaces the
		// previous speed.
		shake.x += x;
		shake.y += Random.Range(-y, y);
		shakespeed = amount;
	}

	public static uint GetServerTime()
	{
		// Milliseconds since start, with the fraction cut off: 12.3456 s gives 12345.
		return (uint)(Time.time * 1000f);
	}

	public void DropMenu()
	{
		Client.cs.Disconnect();
		PLC.cs.Clear();
		GOP.Clear();
		Spectator.Destroy();
		HUD.SetActive(false);
		HUDSelect.SetActive(false);
		HUDMessage.SetChatEdit(false, 0);

		// the weapons live on for the next match: off the camera and inactive
		Shooter.cs.ShowWeapon(false);
		for (int i = 0; i < Shooter.weapon.Length; i++)
		{
			if (Shooter.weapon[i] == null || Shooter.weapon[i].tr == null) continue;
			Shooter.weapon[i].tr.parent = null;
			Shooter.weapon[i].go.SetActive(false);
		}
		Shooter.cw = null;
		Shooter.lastcw = null;
		Shooter.inZoom = false;
		Shooter.HoldZoom = false;
		Shooter.cs.use = false;

		trCamera.parent = null;
		csCam.enabled = false;
		csWeaponCam.enabled = false;
		if (trControll != null) Destroy(trControll.gameObject);
		trControll = null;
		cc = null;
		inDeath = false;
		inReload = false;

		SceneManager.LoadScene(0);
		GUIMain.SetActiveCamera(true);
		GUIMain.SetActive(true);
	}

	void Update()
	{
		// The cursor is locked only while lockcursor is set and the HUD is shown, so the menus
		// keep a free pointer.
		bool locked = lockcursor && HUD.show;
		Cursor.lockState = locked ? CursorLockMode.Locked : CursorLockMode.None;
		Cursor.visible = !locked;

		// Releasing the right button ends the held zoom even when input is ignored, so zoom does
		// not stay on after death or while chatting.
		if (Input.GetMouseButtonUp(1)) Shooter.HoldZoom = false;

		if (Spectator.isActive())
		{
			trCamera.position = Spectator.pos;
			trCamera.eulerAngles = Spectator.rot;
			currPos = Spectator.pos;
		}

		if (trControll == null) return;

		// Without control, keys stays 0 and jump stays false, but cc.Move still runs every frame
		// with no direction.
		bool control = lockcursor && !inDeath && !HUDMessage.isChatEdit();
		int keys = 0;
		if (control)
		{
			float s = Shooter.inZoom ? zoomsens : sens;
			yaw += Input.GetAxis("Mouse X") * s;
			// Limited to ±85 degrees so the view can never tip over vertical.
			pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * s, -85f, 85f);
			if (Input.GetMouseButtonDown(1)) Shooter.HoldZoom = true;

			// Bits 1 right, 2 left, 4 forward, 8 back and 16 run; the same byte is sent to the
			// server.
			if (Input.GetKey(KeyCode.D)) keys |= 1;
			if (Input.GetKey(KeyCode.A)) keys |= 2;
			if (Input.GetKey(KeyCode.W)) keys |= 4;
			if (Input.GetKey(KeyCode.S)) keys |= 8;
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) keys |= 16;
		}

		Quaternion q = Quaternion.Euler(0, yaw, 0);
		// Opposite keys cancel out, so D with A gives 0. W with D gives (1, 0, 1), which
		// normalizes to about 0.707 on each axis, so moving diagonally is not faster.
		float x = ((keys & 1) != 0 ? 1f : 0f) - ((keys & 2) != 0 ? 1f : 0f);
		float z = ((keys & 4) != 0 ? 1f : 0f) - ((keys & 8) != 0 ? 1f : 0f);
		Vector3 dir = (q * Vector3.right * x + q * Vector3.forward * z).normalized;
		bool jump = control && Input.GetKeyDown(KeyCode.Space);
		trControll.position = cc.Move(trControll.position, dir, (keys & 16) != 0, jump, Time.deltaTime);

		shake = Vector2.Lerp(shake, Vector2.zero, Time.deltaTime * shakespeed);
		UpdateView();
		currPos = trControll.position;

		GameClass.Player lp = PLC.cs.GetLocalPlayer();
		if (lp != null)
		{
			lp.Pos = currPos;
			lp.currPos = currPos;
		}

		// Nothing is sent while dead. Spawn sets tSendPos to 0, so the first frame after a spawn
		// sends at once.
		if (inDeath || Time.time < tSendPos) return;
		tSendPos = Time.time + cl_fps;
		Client.cs.send_pos(currPos.x, currPos.y, currPos.z, pitch, yaw, (byte)keys);
	}

	private static void UpdateView()
	{
		trControll.eulerAngles = new Vector3(0, yaw, 0);
		// A positive shake.x lowers the pitch and tips the view upward.
		trCamera.localEulerAngles = new Vector3(pitch - shake.x, shake.y, 0);
	}
}
