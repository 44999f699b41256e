/*
 * Awake starts the subsystems in a fixed order and keeps the light, GUI, menu camera and this
 * object alive across scene loads. LoadEnd sets up weapons and menus, then asks the hosting page
 * for data through ExternalCall. The page's callbacks store the user id and key. Receiving the key
 * starts the server connection, and cb_refresh asks the server to reload.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
  public static string gid = "0";
  public static string key = "NOKEY";
  public static int igid = 0;
  public static int version = 100;

  public static string uid = "0";
  public static string ukey = "NOKEY";

  void Awake()
  {
    Application.targetFrameRate = 60;
    Application.runInBackground = true;

    TEX.Init();
    GetComponent<MasterClient>().PostAwake();

    Debug.Log("Main.Awake( )");

    Lang.Init();
    CLoader.Init();

    GUIM.Init();
    GUIM.LoadFont();

    GameObject gui = GameObject.Find("GUI");
    gui.GetComponent<GUIInv>().PostAwake();

    // keep
    GameObject light = GameObject.Find("DirectionalLight");
    DontDestroyOnLoad(light);
    GameObject menu_cam = GameObject.Find("MenuCamera");

    // keep
    DontDestroyOnLoad(gameObject);
    DontDestroyOnLoad(gui);
    DontDestroyOnLoad(menu_cam);
  }

  void Update()
  {
  }

  void LoadEnd()
  {
    Debug.Log("Main.LoadEnd");
    Shooter.cs.InitWeapons();

    GUIMain.SetActive(true);
    GUIOptions.Load();
    GUIName.Load();

    Application.ExternalCall("get_data");
  }

  void cb_get_auth_id(string value)
  {
    uid = value;
  }

  void cb_get_auth_key(string value)
  {
    ukey = value;
    // The connection starts as soon as the key arrives, so the id callback is expected to have run
    // first.
    MasterClient.cs.Connect();
  }

  void cb_refresh()
  {
    MasterClient.cs.send_reload();
  }
}
