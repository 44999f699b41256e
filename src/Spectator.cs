/*
 * The spectator view before the first spawn: the local player's view camera held at pos and rot
 * (Controll's Update places it there while the spectator is active); freeze marks the view as
 * held still.
 */
using UnityEngine;

public static class Spectator
{
	public static Vector3 pos = Vector3.zero;
	public static Vector3 rot = Vector3.zero;
	public static bool freeze = false;
	private static bool active = false;

	public static void Create()
	{
		active = true;
		Controll.trCamera.parent = null;
		Controll.trCamera.position = pos;
		Controll.trCamera.eulerAngles = rot;
		Controll.csCam.enabled = true;
	}

	public static void Destroy()
	{
		active = false;
		freeze = false;
	}

	public static bool isActive()
	{
		return active;
	}
}
