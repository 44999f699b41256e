// Part of the engine stand-in (Unity is not available here): SceneManager (scenes come from the sections of loaded bundles).
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static string pending;

		// As in Unity the load happens at the end of the frame: every object not kept by
		// DontDestroyOnLoad goes, then the scene's objects are built and woken.
		public static void LoadScene(string sceneName)
		{
			if (AssetBundle.FindScene(sceneName) == null)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pending = sceneName;
		}

		// Scene 0 is the start's scene: its objects are built by the start and kept by
		// DontDestroyOnLoad, so loading it only removes the others.
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex == 0) pending = "";
			else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: only scene 0 (the start) and bundle scenes exist.");
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			string sceneName = pending;
			pending = null;
			List<string> lines = sceneName == "" ? new List<string>() : AssetBundle.FindScene(sceneName);
			if (lines == null) return;
			foreach (GameObject g in GameObject.all.ToArray())
				if (g.transform.parent == null && !g.keep) PlayerLoop.DestroyNow(g);
			Host.BuildScene(() => Placeholder.Scene(lines));
		}
	}
}
