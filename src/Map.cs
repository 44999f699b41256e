/*
 * Sets up the scene after a map loads. A coroutine waits one frame, then applies a fixed
 * three-colour ambient light, places a frozen spectator camera chosen by the static map name, and
 * swaps the HUD loader for the selection screen. It also holds the capture-zone and block objects,
 * which the network client recolours and toggles through the static instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Map : MonoBehaviour
{

public GameObject goCapture;
public GameObject goBlock;
/// <summary>
/// Set by the client's auth handler before the level loads; CreateSpectator compares it against
/// fixed names.
/// </summary>
public static string mapname;

public static Map cs = null;

void Awake()
{
	cs = this;
}

void LoadMap( )
{
	Debug.Log("Map.LoadMap( )");
	CreateCapture();
	CreateBlock();
	StartCoroutine("apply_light");
}

IEnumerator apply_light( )
{
	// Defers the lighting, spectator and HUD changes to the frame after LoadMap starts the
	// coroutine.
	yield return null;
	RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
	RenderSettings.ambientSkyColor = new Color(0.9f, 0.9f, 0.8f, 1f);
	RenderSettings.ambientEquatorColor = new Color(0.7f, 0.7f, 0.6f, 1f);
	RenderSettings.ambientGroundColor = new Color(0.4f, 0.4f, 0.5f, 1f);
	CreateSpectator();
	HUDLoader.SetActive(false);
	HUDSelect.SetActive(true);
	if(GUIMain.goBack != null)Destroy(GUIMain.goBack);
}

void Start()
{
}

void CreateCapture( )
{
	GameObject prefab = Resources.Load("prefabs/box") as GameObject;
	goCapture = GameObject.Instantiate(prefab);
}

public void UpdateCapture(int pointsteam)
{
	if(goCapture == null)return;
	MeshRenderer mr = goCapture.GetComponent<MeshRenderer>();
	// Team 0 gives red at alpha 0.15, team 1 blue at 0.05, any other value white at 0.05. Setting
	// sharedMaterial changes every renderer that uses this material.
	if(pointsteam == 0)mr.sharedMaterial.SetColor("_TintColor", new Color(1f, 0f, 0f, 0.15f));
	else if(pointsteam == 1)mr.sharedMaterial.SetColor("_TintColor", new Color(0f, 0f, 1f, 0.05f));
	else mr.sharedMaterial.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.05f));
}

void CreateBlock( )
{
	GameObject prefab = Resources.Load("prefabs/block") as GameObject;
	goBlock = GameObject.Instantiate(prefab);
}

void CreateSpectator( )
{
	Spectator.Create();
	// A name not listed here keeps whatever pos and rot Spectator already had, but the camera is
	// still frozen.
	if(mapname == "map3")
	{
		Spectator.pos = new Vector3(10f, 6.5f, 8.32f);
		Spectator.rot = new Vector3(18.5f, -149f, 0f);
	}
	else if(mapname == "map2")
	{
		Spectator.pos = new Vector3(2.5f, 4f, 21f);
		Spectator.rot = new Vector3(-1.15f, -176.75f, 0f);
	}
	else if(mapname == "map4")
	{
		Spectator.pos = new Vector3(0f, 6.5f, 13f);
		Spectator.rot = new Vector3(28.5f, -180f, 0f);
	}
	else if(mapname == "map5")
	{
		Spectator.pos = new Vector3(-48f, -4.8f, -37f);
		Spectator.rot = new Vector3(19f, -10.25f, 0f);
	}

	Spectator.freeze = true;
}

}
