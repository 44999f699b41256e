/*
 * Sways the held weapon (Shooter.cw under the weapon camera) while the local player walks on the
 * ground, and eases it back to rest when the player stops.
 */
using UnityEngine;

public static class WeaponBob
{
	private static float phase = 0;

	public static void UpdateWeaponBob()
	{
		if (Shooter.cw == null || Shooter.cw.tr == null) return;
		if (Controll.cc == null || Controll.goWeaponCamera == null) return;
		if (Shooter.cw.tr.parent != Controll.goWeaponCamera.transform) return;

		Vector3 target = Vector3.zero;
		if (Controll.cc.grounded && Controll.cc.speed > 0.5f && !Controll.inDeath)
		{
			phase += Time.deltaTime * Controll.cc.speed * 1.8f;
			target = new Vector3(Mathf.Sin(phase) * 0.01f, -Mathf.Abs(Mathf.Cos(phase)) * 0.008f, 0);
		}
		else
		{
			phase = 0;
		}
		Shooter.cw.tr.localPosition = Vector3.Lerp(Shooter.cw.tr.localPosition, target, Time.deltaTime * 10f);
	}
}
