/*
 * Where the view camera sits on the local player's body: at the eyes in first person (with the
 * weapon camera on), or behind and above the body otherwise.
 */
using UnityEngine;

public class ViewMode
{
	public bool firstperson = true;

	public void SetFirstperson(bool val)
	{
		firstperson = val;
		Controll.goWeaponCamera.SetActive(val);
		if (Controll.trControll == null) return;
		Controll.trCamera.localPosition = val ? new Vector3(0, 1.6f, 0) : new Vector3(0, 2.2f, -3f);
	}
}
