/*
 * The start: does Unity's part for this game. It takes the settings (all with defaults on this
 * machine), builds the startup objects the way the game's scene holds them, plays the hosting page
 * (get_data is answered with the page's uid and key) and runs the engine stand-in's host loop.
 * Settings: --lobby HOST:PORT, --game HOST, --bundles URL, --maps URL, --uid ID, --key KEY,
 * --account EMAIL, --screen WxH, --prefs FILE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	static void Main(string[] args)
	{
		Start(args);
		Host.Run();
	}

	/// <summary>Takes the settings and builds the startup objects; the tests' in-process world starts here too.</summary>
	public static void Start(string[] args)
	{
		var opt = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
		string Get(string k, string d) => opt.TryGetValue(k, out string v) ? v : d;

		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "src", "Resources"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
		string bundles = new Uri(Path.Combine(root, "Bundles")).AbsoluteUri;

		string[] lobby = Get("lobby", "127.0.0.1:8889").Split(':');
		MasterClient.IP = lobby[0];
		MasterClient.PORT = int.Parse(lobby[1]);
		Client.IP = Get("game", "127.0.0.1");
		CLoader.host = Get("bundles", bundles);
		Host.UrlMap["file://C://PROJECTS/FPSPROJECT/Maps"] = Get("maps", bundles);
		GP.account = Get("account", "player@localhost");
		string[] size = Get("screen", "1280x720").Split('x');
		Host.ScreenWidth = int.Parse(size[0]);
		Host.ScreenHeight = int.Parse(size[1]);
		Host.ResourcesDir = Path.Combine(root, "src", "Resources");
		Host.PrefsFile = Get("prefs", "PlayerPrefs.txt");

		string uid = Get("uid", "1"), key = Get("key", "pagekey");
		Host.OnExternalCall = (name, a) =>
		{
			if (name != "get_data") return;
			Host.Post(() =>
			{
				GameObject page = GameObject.Find("Main");
				page.SendMessage("cb_get_auth_id", uid);
				page.SendMessage("cb_get_auth_key", key);
			});
		};

		Host.BuildScene(() =>
		{
			Make("Main", typeof(global::Main), typeof(MasterClient), typeof(Client), typeof(Shooter), typeof(PLC),
				typeof(GOP), typeof(Map), typeof(CLoader), typeof(Controll), typeof(GP), typeof(AM));
			Make("GUI", typeof(GUIM), typeof(GUIMain), typeof(GUITop), typeof(GUIInv), typeof(GUIInv2), typeof(GUIShop),
				typeof(GUIWeapon), typeof(GUIOptions), typeof(GUIName), typeof(GUIGold), typeof(GUIPlay), typeof(GUILobby),
				typeof(GUIServer), typeof(GUIStats), typeof(GUIRank), typeof(GUIResult), typeof(GUIDev), typeof(HUD),
				typeof(HUDLoader), typeof(HUDSelect), typeof(HUDScore), typeof(HUDIndicator), typeof(ControllTouch),
				typeof(global::Console), typeof(GUI3D));
			Make("DirectionalLight", typeof(Light));
			Make("MenuCamera", typeof(Camera), typeof(AudioSource));
		});
	}

	static void Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
	}
}
