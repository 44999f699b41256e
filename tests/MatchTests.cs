/*
 * The match as two players play it: the game server puts the first two players face to face on
 * opposite teams, 80 m apart. A sniper does not fire unzoomed at that range, so a sniper stands
 * still until told; a storm soldier fires while the crosshair is on the enemy, so one that must
 * not fire turns away (look 36 0 is half a turn).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class MatchTests
{
	const string Sniper = "СНАЙПЕР", Storm = "ШТУРМОВИК";

	static string[] Play(string[] a, string[] b, ServerProcess server)
	{
		string id = Guid.NewGuid().ToString("N").Substring(0, 8);
		Task<string> ta = Harness.ClientAsync(server, "a" + id + "@test", a), tb = Harness.ClientAsync(server, "b" + id + "@test", b);
		return new[] { ta.Result, tb.Result };
	}

	static string[] JoinAs(string card, params string[] more) { return Harness.Concat(Harness.JoinMatch(card), more); }

	// the draw whose text is, or starts with, the given text: "text x y w h \"…\"" split into x and y
	static float[] At(List<string> screen, string text)
	{
		string line = screen.FirstOrDefault(l => l.StartsWith("text ") && l.Substring(l.IndexOf('"') + 1).StartsWith(text));
		if (line == null) return null;
		string[] fields = line.Split(' ');
		return new[] { float.Parse(fields[1]), float.Parse(fields[2]) };
	}

	// the health shown at the bottom left (the first text of the HUD)
	static string Health(List<string> screen) { return Harness.Texts(screen)[0]; }

	static string[] Ammo(List<string> screen)
	{
		List<string> texts = Harness.Texts(screen);
		int hp = texts.IndexOf("HP");
		return new[] { texts[hp + 1], texts[hp + 3] };
	}

	[Fact]
	public void MoveAndLookAreSeenByTheOther()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string[] outputs = Play(
				JoinAs(Sniper, "wait 1", "hold D", "wait 3", "release D", "wait 0.3", "screen", "look 4 0", "wait 0.3", "screen", "wait 2"),
				JoinAs(Sniper, "screen", "wait 5", "screen"), server);
			// the walker sees the zone mark swing aside as it turns
			Assert.True(At(Harness.Screen(outputs[0], 0), "ЦЕЛЬ")[0] - At(Harness.Screen(outputs[0], 1), "ЦЕЛЬ")[0] > 100);
			// the other sees the walker's name move across and hears its steps
			float x0 = At(Harness.Screen(outputs[1], 0), "Player")[0], x1 = At(Harness.Screen(outputs[1], 1), "Player")[0];
			Assert.True(Math.Abs(x1 - x0) > 40, x0 + " -> " + x1);
			string after = outputs[1].Substring(outputs[1].IndexOf("> screen"));
			Assert.True(after.Split('\n').Count(l => l.StartsWith("sound Player_")) >= 3);
		}
	}

	[Fact]
	public void SniperZoomHitKills()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string[] outputs = Play(JoinAs(Sniper, "wait 1", "rdown", "wait 0.3", "screen", "rup"), JoinAs(Storm, "wait 2"), server);
			List<string> screen = Harness.Screen(outputs[0]);
			List<string> texts = Harness.Texts(screen);
			Assert.Contains("tex -80 0 1440 720 -", screen);		// the scope
			Assert.Contains("100", texts.Skip(3));					// the damage number (head shot, all the health)
			string victim = texts.First(x => x.EndsWith(" УНИЧТОЖЕН")).Replace(" УНИЧТОЖЕН", "");
			Assert.True(texts.Count(x => x == victim) >= 2);		// the kill feed
			Assert.Contains("killed " + victim + " with weapon 3", server.Log);
		}
	}

	[Fact]
	public void ReloadFillsTheClip()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string[] outputs = Play(JoinAs(Sniper, "wait 1", "rdown", "wait 0.4", "rup", "wait 0.4", "key R", "wait 0.3", "screen", "wait 2", "screen"),
				JoinAs(Storm, "wait 4"), server);
			List<string> screen = Harness.Screen(outputs[0], 0);
			Assert.Equal(new[] { "9", "20" }, Ammo(screen));
			Assert.Contains(screen, l => l.StartsWith("tex ") && l.EndsWith(" 75 75 -"));		// the reload circle
			Assert.Equal(new[] { "10", "19" }, Ammo(Harness.Screen(outputs[0], 1)));
			Assert.Contains(" reloads", server.Log);
			Assert.DoesNotContain("Exception", outputs[1]);
		}
	}

	[Fact]
	public void SwitchByKeyAndTouch()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string[] outputs = Play(JoinAs(Sniper, "look 36 0", "key Alpha2", "wait 0.8", "screen", "tap 893 650", "wait 0.8", "screen"), JoinAs(Sniper, "wait 3"), server);
			Assert.Equal(new[] { "7", "35" }, Ammo(Harness.Screen(outputs[0], 0)));
			Assert.Equal(new[] { "10", "20" }, Ammo(Harness.Screen(outputs[0], 1)));
			Assert.Contains("takes weapon slot 1", server.Log);
			Assert.DoesNotContain("error load", outputs[1]);
		}
	}

	[Fact]
	public void GrenadeFliesExplodesAndHurts()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// the sniper runs up to the turned-away soldier and throws its grenade at it
			string[] outputs = Play(JoinAs(Sniper, "hold LeftShift", "hold W", "wait 8.5", "release W", "release LeftShift", "key Q", "wait 3"),
				JoinAs(Storm, "look 36 0", "wait 12", "screen"), server);
			Assert.Contains("sound grenade_", outputs[0]);
			Assert.Contains("sound explosion_", outputs[0]);
			Assert.Contains("sound explosion_", outputs[1]);
			Assert.True(int.Parse(Health(Harness.Screen(outputs[1]))) < 100);
		}
	}

	[Fact]
	public void SkillWithCooldown()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string[] outputs = Play(JoinAs(Storm, "look 36 0", "key E", "wait 0.3", "screen", "wait 2", "key E", "wait 0.2", "screen"),
				JoinAs(Sniper, "wait 4"), server);
			List<string> used = Harness.Screen(outputs[0], 0), pressedAgain = Harness.Screen(outputs[0], 1);
			Assert.Contains("БОЕЗАПАС ПОПОЛНЕН", Harness.Texts(used));
			Assert.Equal("90", Ammo(used)[1]);
			// the cooldown counts up in the skill slot; the second press does nothing
			string slot = used.First(l => l.EndsWith(" \"0\""));
			Assert.Contains(slot.Replace("\"0\"", "\"5\""), pressedAgain);
			Assert.Single(outputs[0].Split('\n'), l => l.StartsWith("sound ParticleScanRed"));
		}
	}

	[Fact]
	public void DeathThenRespawn()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string[] outputs = Play(JoinAs(Sniper, "wait 1", "rdown", "wait 0.4", "rup", "wait 8"), JoinAs(Sniper, "wait 2.5", "screen", "wait 6", "screen"), server);
			Assert.Contains("killed", server.Log);
			List<string> dead = Harness.Texts(Harness.Screen(outputs[1], 0));
			Assert.Contains(dead, x => x.StartsWith("ВОЗРОЖДЕНИЕ ЧЕРЕЗ"));
			Assert.DoesNotContain("HP", dead);
			List<string> back = Harness.Screen(outputs[1], 1);
			Assert.Equal("90", Health(back));
			Assert.Equal(new[] { "10", "20" }, Ammo(back));
		}
	}
}
