/*
 * Downloads the game's asset bundles from host. Init fetches the common bundle, whose prefabs
 * LoadGameObject then hands out, and once it has arrived sends LoadEnd and then OnResize to the GUI
 * and Main objects. LoadLevel fetches a map's bundle, loads the scene it holds and sends LoadMap to
 * Main the frame after; when the download fails the loading screen gets its back button again.
 * inDownload and LoadList tell the menu code that a download is still going on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CLoader : MonoBehaviour
{
	public static CLoader cs = null;
	/// <summary>
	/// Base address of the bundles, without the trailing slash; set by the start.
	/// </summary>
	public static string host = string.Empty;
	public static string ext = "unity3d";
	public static bool inDownload = false;
	/// <summary>
	/// Names of the bundles asked for and not yet arrived.
	/// </summary>
	public static List<string> LoadList = new List<string>();

	/// <summary>
	/// Every bundle kept loaded: the common one and the last map's.
	/// </summary>
	static List<AssetBundle> bundles = new List<AssetBundle>();
	static AssetBundle map = null;

	/// <summary>
	/// Main.Awake calls this before this component's own Awake may have run, so the instance is
	/// looked up here.
	/// </summary>
	public static void Init()
	{
		cs = GameObject.Find("Main").GetComponent<CLoader>();
		LoadList.Add("common");
		cs.StartCoroutine(cs.LoadCommon());
	}

	IEnumerator LoadCommon()
	{
		inDownload = true;
		WWW www = new WWW(host + "/common." + ext);
		yield return www;
		inDownload = false;

		AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
		if (bundle == null)
		{
			Debug.Log("CLoader common error: " + (www.error ?? "no bundle"));
			yield break;
		}
		bundles.Add(bundle);
		LoadList.Remove("common");

		// Everything that draws or builds needs the bundle's prefabs, so the GUI goes first, then
		// Main; the layout is made once both have loaded.
		GameObject gui = GameObject.Find("GUI");
		GameObject main = GameObject.Find("Main");
		gui.SendMessage("LoadEnd", SendMessageOptions.DontRequireReceiver);
		main.SendMessage("LoadEnd", SendMessageOptions.DontRequireReceiver);
		gui.SendMessage("OnResize", SendMessageOptions.DontRequireReceiver);
		main.SendMessage("OnResize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Returns the prefab template of that name from the loaded bundles, or null. The template is
	/// not in the scene: callers Instantiate it.
	/// </summary>
	public static GameObject LoadGameObject(string name)
	{
		for (int i = 0; i < bundles.Count; i++)
		{
			// A scene bundle holds no assets that can be loaded.
			if (bundles[i].isStreamedSceneAssetBundle) continue;

			GameObject go = bundles[i].LoadAsset<GameObject>(name);
			if (go != null) return go;
		}
		return null;
	}

	public static void LoadLevel(string name)
	{
		cs.StartCoroutine(cs.DownloadLevel(name));
	}

	IEnumerator DownloadLevel(string name)
	{
		inDownload = true;
		LoadList.Add(name);

		// A bundle can be loaded only once at a time, so the last map's bundle is unloaded first;
		// the objects of its scene stay as they are.
		if (map != null)
		{
			bundles.Remove(map);
			map.Unload(false);
			map = null;
		}

		WWW www = new WWW(host + "/" + name + "." + ext);
		yield return www;
		inDownload = false;
		LoadList.Remove(name);

		AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
		if (bundle == null)
		{
			Debug.Log("CLoader.LoadLevel " + name + " error: " + (www.error ?? "no bundle"));
			// Back to "no map chosen", so the loading screen shows its back button.
			HUDLoader.cs.SetMap("null", string.Empty);
			yield break;
		}
		map = bundle;
		bundles.Add(bundle);

		// LoadScene finishes in the next frame, so LoadMap is sent once the scene is there.
		SceneManager.LoadScene(name);
		yield return null;
		gameObject.SendMessage("LoadMap", SendMessageOptions.DontRequireReceiver);
	}
}
