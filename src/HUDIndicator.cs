/*
 * Shows the local player where a hit came from: Set takes the attacker's position, and for a short
 * time OnGUI draws a mark on a circle around the screen centre, in the attacker's direction
 * relative to the view camera's yaw (up = ahead, right = to the right).
 */
using UnityEngine;

public class HUDIndicator : MonoBehaviour
{
	static bool show = false;
	static Vector3 attacker = Vector3.zero;
	static float endtime = 0;

	Texture2D tMark;

	public static void SetActive(bool val)
	{
		show = val;
		endtime = 0;
	}

	public static void Set(Vector3 attackerPos)
	{
		attacker = attackerPos;
		endtime = Time.time + 1.5f;
	}

	void LoadEnd()
	{
		tMark = Resources.Load("GUI/arrow") as Texture2D;
	}

	void OnGUI()
	{
		if (!show || Time.time > endtime || Controll.trCamera == null) return;

		Vector3 dir = attacker - Controll.currPos;
		float angle = (Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg - Controll.trCamera.eulerAngles.y) * Mathf.Deg2Rad;
		float radius = GUIM.YRES(140);
		float size = GUIM.YRES(32);
		Rect r = new Rect(0, 0, size, size);
		r.center = new Vector2(Screen.width / 2f + Mathf.Sin(angle) * radius, Screen.height / 2f - Mathf.Cos(angle) * radius);

		GUI.color = new Color(1, 0, 0, Mathf.Clamp01((endtime - Time.time) * 2f));
		GUI.DrawTexture(r, tMark);
		GUI.color = Color.white;
	}
}
