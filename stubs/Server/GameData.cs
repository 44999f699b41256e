// Part of the server stand-in (the lobby and game servers are not available here): the game
// server's tables. Classes, weapon damage and ammo (weapon ids as the client's Shooter numbers
// them), spawn points and the capture zone of the blank placeholder maps.
using System;

public static class GameData
{
	public const int RoundTime = 120, RoundsToWin = 2, Cooldown = 30, RespawnDelay = 5;
	public const float ZoneRadius = 6f, BlastRadius = 5f;
	public const int BlastDamage = 80, TomahawkDamage = 100, SlowSpeed = 50, SlowTime = 3;

	// By class 0 storm, 1 scout, 2 heavy, 3 sniper.
	public static readonly int[] MaxHealth = { 100, 80, 150, 90 };
	public static readonly int[] Speed = { 100, 115, 85, 95 };

	// By weapon id 0-16: ak47, mp5, spas12 (per pellet), l96, colt1911, grenade, mine, tomahawk,
	// contact grenade, m4a1, kriss, jackhammer (per pellet), vintorez, asval, deagle, mauser98k,
	// thompson. Throwables do their damage through the entity messages.
	public static readonly int[] Damage = { 25, 18, 14, 90, 20, 0, 0, 0, 0, 24, 16, 12, 40, 22, 40, 100, 20 };
	// The full spare ammo of each weapon (Shooter's data), what the ammo skill gives back.
	public static readonly int[] Ammo = { 90, 120, 24, 20, 35, 1, 1, 1, 1, 90, 150, 30, 60, 100, 35, 25, 150 };

	// The capture zone is where the box placeholder stands (the map origin). Team 0 starts behind
	// the block placeholder (z=-30) facing +z, team 1 on the other side facing -z.
	public static readonly float[] Zone = { 0f, 0f, 0f };
	public static readonly float[] SpawnZ = { -40f, 40f };
	public static readonly float[] SpawnRy = { 0f, 180f };

	public static int WeaponDamage(int wid)
	{
		return wid >= 0 && wid < Damage.Length ? Damage[wid] : 0;
	}

	public static int WeaponAmmo(int wid)
	{
		return wid >= 0 && wid < Ammo.Length ? Ammo[wid] : 0;
	}

	public static float Dist(float x0, float y0, float z0, float x1, float y1, float z1)
	{
		return (float)Math.Sqrt((x0 - x1) * (x0 - x1) + (y0 - y1) * (y0 - y1) + (z0 - z1) * (z0 - z1));
	}
}
