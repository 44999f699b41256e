/*
 * The rules, branches and error paths the game rests on, one nested group a part, run in this
 * process against the game's own classes on the startup objects World builds (see RuleWorld.cs).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GameClass;
using UnityEngine;
using Xunit;

public class RuleTests
{
	public class Net
	{
		[Fact]
		public void FrameHoldsItsLengthAndReadsBackInOrder()
		{
			// The 4-byte header is the marker 245, the id 7 and the frame length in two
			// little-endian bytes. The length counts the header too.
			NET.BEGIN_WRITE(245, 7);
			NET.WRITE_BYTE(200);
			NET.WRITE_SHORT(0x1234);
			NET.WRITE_LONG(-5);
			NET.WRITE_FLOAT(1.5f);
			NET.WRITE_STRING("имя");
			NET.END_WRITE();
			int len = NET.WRITE_LEN();
			byte[] f = NET.WRITE_DATA().Take(len).ToArray();

			// 23 = 4 header + 1 byte + 2 short + 4 long + 4 float + 2 string count + 6 bytes for
			// the three letters.
			Assert.Equal(4 + 1 + 2 + 4 + 4 + 2 + 6, len);
			// Numbers are little-endian: 0x1234 goes out as 34 12, and -5 as FB FF FF FF.
			Assert.Equal(new byte[] { 245, 7, (byte)len, 0, 200, 0x34, 0x12, 0xFB, 0xFF, 0xFF, 0xFF }, f.Take(11).ToArray());

			// Reading starts at offset 4, just past the header. READ_POS ending at len shows that
			// every byte was read.
			NET.BEGIN_READ(f, len, 4);
			Assert.Equal(200, NET.READ_BYTE());
			Assert.Equal(0x1234, NET.READ_SHORT());
			Assert.Equal(-5, NET.READ_LONG());
			Assert.Equal(1.5f, NET.READ_FLOAT());
			Assert.Equal("имя", NET.READ_STRING());
			Assert.False(NET.READ_ERROR());
			Assert.Equal(len, NET.READ_POS());
		}

		[Fact]
		public void ReadsPastTheEndGiveZeroOrEmptyAndFlagTheError()
		{
			// The header here says 11, but each BEGIN_READ below gives its own len, and that len
			// is the limit the reader uses.
			byte[] f = { 245, 1, 11, 0, 2, 0, 65, 3, 4, 5, 6 };

			// A string whose byte count runs past len.
			NET.BEGIN_READ(f, 7, 4);
			// With len 7 the payload is bytes 2, 0, 65. The count read is 2, which needs bytes 6
			// and 7, but only byte 6 lies before len.
			Assert.Equal("", NET.READ_STRING());
			Assert.True(NET.READ_ERROR());

			// A number wider than what is left; the rest of the frame then reads as 0.
			NET.BEGIN_READ(f, 7, 4);
			// A long needs bytes 4 to 7, and len 7 leaves only three of them.
			Assert.Equal(0, NET.READ_LONG());
			Assert.True(NET.READ_ERROR());
			Assert.Equal(0, NET.READ_BYTE());

			// With len 5 only one byte is left for a 2-byte short.
			NET.BEGIN_READ(f, 5, 4);
			Assert.Equal(0, NET.READ_SHORT());
			Assert.True(NET.READ_ERROR());

			NET.BEGIN_READ(f, 7, 4);
			Assert.Equal(0f, NET.READ_FLOAT());
			Assert.True(NET.READ_ERROR());

			// A new read starts clean.
			NET.BEGIN_READ(f, 11, 4);
			Assert.False(NET.READ_ERROR());
			Assert.Equal(2, NET.READ_BYTE());
		}
	}

	/// <summary>The packet splitting of the lobby client (MasterClient) and the game client (Client).</summary>
	public class Framing
	{
		/// <summary>A fresh client of either kind on its own object, connected to a loopback peer.</summary>
		sealed class Conn : IDisposable
		{
			/// <summary>
			/// The test's end of the connection. Data sent through it reaches the client's receive
			/// path.
			/// </summary>
			public readonly Peer Peer = new Peer();
			readonly bool lobby;
			readonly GameObject go;
			readonly MonoBehaviour client;
			/// <summary>
			/// The shared client instances and the port are saved before the new client is made.
			/// Dispose puts them back, so later tests see what they had before.
			/// </summary>
			readonly MasterClient keepMaster;
			readonly Client keepClient;
			readonly int keepPort;

			public Conn(bool lobby)
			{
				World.Ensure();
				this.lobby = lobby;
				keepMaster = MasterClient.cs;
				keepClient = Client.cs;
				keepPort = lobby ? MasterClient.PORT : Client.PORT;
				go = new GameObject(lobby ? "rules-lobby" : "rules-game");
				go.SetActive(false); // no Update: the packets stay queued
				if (lobby)
				{
					// The static port has to point at the peer before Connect dials.
					MasterClient.PORT = Peer.Port;
					MasterClient master = go.AddComponent<MasterClient>();
					// Called directly, because the object stays inactive.
					master.PostAwake();
					client = master;
				}
				else
				{
					Client.PORT = Peer.Port;
					Client game = go.AddComponent<Client>();
					game.Awake();
					client = game;
				}
				Connect();
			}

			/// <summary>
			/// The lobby client closes any earlier connection first. Then the non-public Connect is
			/// called through reflection, and the peer accepts the connection that was dialled.
			/// </summary>
			public void Connect()
			{
				if (lobby) ((MasterClient)client).CloseClient();
				World.Invoke(client, "Connect");
				Peer.Accept();
			}

			/// <summary>
			/// Copies each queued packet's first Len bytes while the list is locked. Tests compare
			/// exact frames and never keep the live list.
			/// </summary>
			public List<byte[]> Packets()
			{
				List<Packet> packets = (List<Packet>)World.Get(client, "packetlist");
				lock (packets) return packets.Select(p => p.Buffer.Take(p.Len).ToArray()).ToList();
			}

			/// <summary>
			/// Closes the connection, restores the saved statics, then destroys the object and the
			/// peer.
			/// </summary>
			public void Dispose()
			{
				if (lobby)
				{
					((MasterClient)client).CloseClient();
					MasterClient.cs = keepMaster;
					MasterClient.PORT = keepPort;
				}
				else
				{
					((Client)client).Disconnect();
					Client.cs = keepClient;
					Client.PORT = keepPort;
				}
				UnityEngine.Object.Destroy(go);
				Peer.Dispose();
			}
		}

		/// <summary>
		/// Byte i is i*7 cut to 8 bits, so the values don't repeat every byte. For example, i = 37
		/// gives 259, which becomes 3.
		/// </summary>
		static byte[] Body(int n) => Enumerable.Range(0, n).Select(i => (byte)(i * 7)).ToArray();

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SplitAndJoinedFramesAreQueuedWhole(bool lobby)
		{
			using (Conn conn = new Conn(lobby))
			{
				byte[] f1 = Peer.Frame(99, Body(3)), f2 = Peer.Frame(98, Body(0)), f3 = Peer.Frame(97, Body(40000));

				// A frame cut inside its header.
				conn.Peer.Send(f1, 0, 2);
				Thread.Sleep(100);
				conn.Peer.Send(f1, 2);
				Assert.True(World.WaitFor(() => conn.Packets().Count == 1));

				// Two frames in one write, the second larger than one read and finished later.
				conn.Peer.Send(f2.Concat(f3.Take(1000)).ToArray());
				Thread.Sleep(100);
				conn.Peer.Send(f3, 1000);
				Assert.True(World.WaitFor(() => conn.Packets().Count == 3));
				// Frames are queued in arrival order and byte for byte as sent.
				Assert.Equal(new[] { f1, f2, f3 }, conn.Packets());
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ALengthBelowTheHeaderStopsReading(bool lobby)
		{
			using (Conn conn = new Conn(lobby))
			{
				byte[] good = Peer.Frame(98, Body(2)), bad = Peer.Frame(99, Body(4), 3);
				// The good frame and the bad one arrive in one write.
				conn.Peer.Send(good.Concat(bad).ToArray());
				Thread.Sleep(100);
				conn.Peer.Send(Peer.Frame(97, Body(1)));
				// The pause gives any further packet time to be queued. Only the good frame is, so
				// the valid frame sent after the bad one is never parsed: reading stopped.
				Thread.Sleep(400);
				Assert.Equal(new[] { good }, conn.Packets());
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ANewConnectionIsFramedFromItsFirstByteAfterAStop(bool lobby)
		{
			using (Conn conn = new Conn(lobby))
			{
				// Framing stops on this frame before Connect is called again.
				conn.Peer.Send(Peer.Frame(99, Body(6), 2));
				Thread.Sleep(200);

				// A new connection. The frames on it must parse from its first byte, with nothing
				// carried over from the stopped stream.
				conn.Connect();
				byte[] f1 = Peer.Frame(98, Body(2)), f2 = Peer.Frame(97, Body(1)), f3 = Peer.Frame(96, Body(5));
				conn.Peer.Send(f1.Concat(f2).ToArray());
				Assert.True(World.WaitFor(() => conn.Packets().Count == 2));
				conn.Peer.Send(f3);
				// This wait's result is not asserted. The Equal after it checks all three frames.
				World.WaitFor(() => conn.Packets().Count == 3, 1);
				Assert.Equal(new[] { f1, f2, f3 }, conn.Packets());
			}
		}
	}

	public class Profile
	{
		[Fact]
		public void StatsGiveProgressAndRatesAndZeroDenominatorsReadZero()
		{
			World.Ensure();
			// The invariant culture keeps the dot in "33.33%" and "3.50". The culture, the level
			// and the progress are all put back in finally.
			CultureInfo keep = CultureInfo.CurrentCulture;
			int keepLevel = GUIInv.level;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				GUIInv.cs.SetStats(1500, 7, 0, 0, 0, 3, 2000, 1000);
				// Zero denominators give "0%" and "0", not a division error.
				Assert.Equal(new[] { "500", "7", "0", "0%", "0", "3", "1000", "0", "1500" }, GUIInv.cs.sStats.Take(9).ToArray());
				Assert.Equal(10, GUIInv.progress);
				Assert.Equal(3, GUIInv.level);

				GUIInv.cs.SetStats(1000, 7, 2, 1, 3, 4, 2000, 1000);
				// The rate has two decimals and a percent sign, and the other ratio has two
				// decimals.
				Assert.Equal("33.33%", GUIInv.cs.sStats[3]);
				Assert.Equal("3.50", GUIInv.cs.sStats[7]);
				Assert.Equal(0, GUIInv.progress);
			}
			finally
			{
				CultureInfo.CurrentCulture = keep;
				GUIInv.level = keepLevel;
				GUIInv.progress = 0;
			}
		}

		[Fact]
		public void WeaponIconFallsBackFromFullNameToFirstWordToWhite()
		{
			World.Ensure();
			string dir = Path.Combine(Path.GetTempPath(), "rules-res-" + Environment.ProcessId);
			Directory.CreateDirectory(Path.Combine(dir, "w"));
			File.WriteAllText(Path.Combine(dir, "w", "i_Rifle Gold.prefab"), "");
			File.WriteAllText(Path.Combine(dir, "w", "i_Rifle.prefab"), "");
			// The stand-in has no texture files: the icons are put where Resources keeps what it loaded.
			var loaded = (Dictionary<string, UnityEngine.Object>)World.Get(typeof(Resources), "loaded");
			Texture2D gold = Icon(new Color(0.2f, 0.3f, 0.4f, 0.5f)), rifle = Icon(Color.black);
			string[] files = Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).ToArray();
			loaded[files.Single(f => f.EndsWith("Gold.prefab"))] = gold;
			loaded[files.Single(f => f.EndsWith("Rifle.prefab"))] = rifle;
			// Icons are looked up under Host.ResourcesDir, so it points at the temporary folder
			// until finally. Finally also removes the injected textures and deletes the folder.
			string keep = Host.ResourcesDir;
			Host.ResourcesDir = dir;
			try
			{
				// "Rifle Gold" has its own file. "Rifle Silver" falls back to the first word,
				// "Rifle". "Cannon" has no match at all and gets the white texture.
				WeaponInv full = Weapon("Rifle Gold"), word = Weapon("Rifle Silver"), none = Weapon("Cannon");
				Assert.Same(gold, full.img);
				Assert.Same(rifle, word.img);
				Assert.Same(TEX.GetTextureByName("white"), none.img);
				// The white copy keeps the icon's shape (alpha).
				Assert.NotSame(gold, full.imgwhite);
				// Each pixel is white and keeps the icon's alpha of 0.5.
				Assert.All(full.imgwhite.GetPixels(), p => Assert.Equal(new Color(1f, 1f, 1f, 0.5f), p));
			}
			finally
			{
				Host.ResourcesDir = keep;
				foreach (string f in files) loaded.Remove(f);
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// Only the name varies. The other arguments are fixed, so the icon lookup is the only
		/// thing under test.
		/// </summary>
		static WeaponInv Weapon(string name) => new WeaponInv(40, name, 0, 30, 90, true, Vector3.zero, Vector3.zero, 0, 0, 0, 0);

		static Texture2D Icon(Color colour)
		{
			Texture2D icon = new Texture2D(2, 2);
			icon.SetPixels(Enumerable.Repeat(colour, 4).ToArray());
			return icon;
		}

		[Fact]
		public void CrystalPriceGoesToTheFirstPackWhoseSkuIsInTheStoreSku()
		{
			World.Ensure();
			// Reflection returns the live array, so UpdateItem's writes show in cost. Finally
			// copies the saved values back into the same array rather than replacing it.
			string[] cost = (string[])World.Get(typeof(GUIGold), "sCost");
			string[] keep = (string[])cost.Clone();
			try
			{
				string[] expected = (string[])keep.Clone();
				// The store sku contains crystal_3, so pack 3 gets the price.
				GUIGold.cs.UpdateItem("store.crystal_3", "P3");
				expected[3] = "P3";
				Assert.Equal(expected, cost);

				// The sku contains crystal_4 and crystal_2. Pack 2 gets the price and pack 4 keeps
				// its own.
				GUIGold.cs.UpdateItem("crystal_4+crystal_2", "P2");
				expected[2] = "P2";
				Assert.Equal(expected, cost);

				// The sku contains no crystal pack, so nothing changes.
				GUIGold.cs.UpdateItem("gold_9", "X");
				Assert.Equal(expected, cost);
			}
			finally
			{
				Array.Copy(keep, cost, keep.Length);
			}
		}
	}

	public class Hud
	{
		static string RoundTime => (string)World.Get(typeof(HUD), "sRoundTime");

		/// <summary>
		/// Moves the round start back by elapsed seconds. Unless throttled is set, it also clears
		/// tThink so UpdateTimer recomputes now. A throttled tick leaves tThink as the previous
		/// call left it.
		/// </summary>
		static void Tick(float elapsed, bool throttled = false)
		{
			World.Set(HUD.cs, "tTimerRound", Time.time - elapsed);
			if (!throttled) World.Set(typeof(HUD), "tThink", 0f);
			World.Invoke(HUD.cs, "UpdateTimer");
		}

		[Fact]
		public void RoundTimerShowsTheVisualTimeThenCountsDownFromTheRoundTime()
		{
			World.Ensure();
			try
			{
				HUD.TimerPrepare = 0;
				// The visual time, 65 s, shows first as 01:05.
				HUD.cs.SetTimer(300, 65);
				Assert.Equal("01:05", RoundTime);

				// 300 − 10.5 = 289.5 s. The fraction is dropped, which leaves 4:49.
				Tick(10.5f);
				Assert.Equal("04:49", RoundTime);
				// Recomputed at most twice a second.
				Tick(100f, true);
				Assert.Equal("04:49", RoundTime);
				// Held while the prepare countdown runs.
				HUD.TimerPrepare = 5;
				Tick(100f);
				Assert.Equal("04:49", RoundTime);
				HUD.TimerPrepare = 0;
				// 400 s is more than the 300 s round, and the timer stops at 00:00 rather than
				// going negative.
				Tick(400f);
				Assert.Equal("00:00", RoundTime);
			}
			finally
			{
				HUD.TimerPrepare = 0;
				World.Set(typeof(HUD), "tThink", 0f);
			}
		}

		[Fact]
		public void LeadIsJudgedFromTheLocalPlayersTeam()
		{
			World.Ensure();
			PLC plc = PLC.cs;
			int keep = plc.localID;
			// Sets the points and returns the non-public lead value.
			Func<int, int, int> lead = (p0, p1) => { HUD.cs.UpdatePoints(p0, p1); return (int)World.Get(typeof(HUD), "lead"); };
			try
			{
				// With no local player, lead is 2 even at 60/40.
				plc.localID = -1;
				Assert.Equal(2, lead(60, 40));

				plc.localID = 4;
				plc.Create(4, "me", 1);
				plc.GetLocalPlayer().team = 0;
				// On team 0, 60/40 gives 0, 40/60 gives 1 and a tie gives 2. Team 1 reverses the
				// first two results.
				Assert.Equal(0, lead(60, 40));
				Assert.Equal(1, lead(40, 60));
				Assert.Equal(2, lead(50, 50));
				plc.GetLocalPlayer().team = 1;
				Assert.Equal(1, lead(60, 40));
				Assert.Equal(0, lead(40, 60));
				// The percentages come from the last call, 40/60.
				Assert.Equal(new[] { "40%", "60%" }, (string[])World.Get(HUD.cs, "sPointsProc"));
			}
			finally
			{
				plc.Delete(4);
				plc.localID = keep;
				World.Set(typeof(HUD), "lead", 2);
			}
		}

		[Fact]
		public void ScoreMarksTakeTheTeamColours()
		{
			World.Ensure();
			Color red = GUIM.colorlist[2], blue = GUIM.colorlist[4], white = Color.white;
			// The array is cloned so that a later call cannot change an earlier result.
			Func<int, int, int, Color[]> marks = (s0, s1, steam) => { HUD.UpdateScore(s0, s1, steam); return (Color[])((Color[])World.Get(typeof(HUD), "cScore")).Clone(); };
			try
			{
				// In these cases the first two marks are red and blue, and the last two follow the
				// third argument: 0 red, 1 blue. With 2, all four are white.
				Assert.Equal(new[] { red, blue, blue, blue }, marks(1, 2, 1));
				Assert.Equal(new[] { red, blue, red, red }, marks(2, 1, 0));
				Assert.Equal(new[] { red, blue, red, red }, marks(2, 2, 0));
				Assert.Equal(new[] { white, white, white, white }, marks(0, 0, 2));
			}
			finally
			{
				HUD.UpdateScore(0, 0, 0);
			}
		}
	}

	public class Players
	{
		[Fact]
		public void MoveBitsSetTheWalkStateAndDirection()
		{
			World.Ensure();
			PLC plc = PLC.cs;
			try
			{
				plc.Create(5, "other", 1);
				plc.UpdatePlayer(5, 1, 0, 100, 100, 0, 4, 5);
				Player p = plc.GetPlayer(5);
				Animator an = p.po.an;
				// One frame long enough for the animator's damping to reach the target in one step.
				Thread.Sleep(60);
				World.Frame();
				// x and y are reset to 0 before each Move, so only that call's bits set them.
				Func<int, (int, float, float)> move = bits =>
				{
					an.SetFloat("x", 0f);
					an.SetFloat("y", 0f);
					plc.Move(5, Vector3.zero, 0f, 0f, bits);
					return (an.GetInteger("state"), an.GetFloat("x"), an.GetFloat("y"));
				};
				// Bit 1 gives x = 1, bit 2 x = −1, bit 4 y = 1 and bit 8 y = −1. When both bits of
				// an axis are set, 2 and 8 win. Bit 16 alone, or no bits, leaves the state at 0
				// and the axes at 0.
				Assert.Equal((1, 1f, 0f), move(1));
				Assert.Equal((1, -1f, 0f), move(2));
				Assert.Equal((1, 0f, 1f), move(4));
				Assert.Equal((1, 0f, -1f), move(8));
				Assert.Equal((1, -1f, 1f), move(1 | 2 | 4));
				Assert.Equal((1, 0f, -1f), move(4 | 8 | 16));
				Assert.Equal((0, 0f, 0f), move(16));
				Assert.Equal((0, 0f, 0f), move(0));

				// A remote player walking adds the ground distance covered.
				p.dist = 0;
				// From the origin to (3, 5, 4), height is ignored: √(3² + 4²) = 5.
				plc.Move(5, new Vector3(3f, 5f, 4f), 0f, 0f, 4);
				Assert.Equal(5f, p.dist, 3);
			}
			finally
			{
				plc.Delete(5);
			}
		}

		[Fact]
		public void TwoPlayersDrawingOneWeaponInAFrameEachGetTheirOwnMuzzle()
		{
			World.Ensure();
			PLC plc = PLC.cs;
			try
			{
				foreach (int id in new[] { 6, 7 })
				{
					plc.Create(id, "p" + id, 1);
					plc.UpdatePlayer(id, id - 6, 0, 100, 100, 0, 4, 5);
					plc.SelectWeapon(id, 0);
				}
				foreach (int id in new[] { 6, 7 })
				{
					PlayerObject po = plc.GetPlayer(id).po;
					// Each player's muzzle sits two levels under that player's own weapon object,
					// even though both drew weapon 0 in the same frame.
					Assert.Same(po.goPWeapon[0].transform, po.goMuzzle.transform.parent.parent);
				}
			}
			finally
			{
				plc.Delete(6);
				plc.Delete(7);
			}
		}

		[Fact]
		public void FootstepsOffAMeshOrOnAShortMaterialNameSoundConcrete()
		{
			World.Ensure();
			GameObject box = new GameObject("rules-box"), ground = new GameObject("rules-ground");
			try
			{
				// A box with a collider and no mesh, and a mesh quad whose material has the
				// two-letter name "ab".
				box.transform.position = new Vector3(500, 0, 500);
				box.AddComponent<BoxCollider>();
				ground.transform.position = new Vector3(600, 0, 600);
				Mesh quad = new Mesh();
				quad.vertices = new[] { new Vector3(-1, 0, -1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 0, -1) };
				quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
				ground.AddComponent<MeshCollider>().sharedMesh = quad;
				ground.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) { name = "ab" } };
				Func<Vector3, int> surface = p => (int)World.Invoke(typeof(PlayerAudio), "GetMaterialDown", p);

				// Both points, one just above the box and one just above the quad, give 0, the
				// value the test name calls concrete.
				Assert.Equal(0, surface(new Vector3(500, 0.55f, 500)));
				Assert.Equal(0, surface(new Vector3(600, 0.05f, 600)));
			}
			finally
			{
				UnityEngine.Object.Destroy(box);
				UnityEngine.Object.Destroy(ground);
			}
		}

		[Fact]
		public void AnExpiredPooledObjectOfTheSameClassIsReused()
		{
			World.Ensure();
			GOP.Clear();
			try
			{
				GOP.Create(16, new Vector3(1, 0, 0), Vector3.zero, Vector3.zero, Color.white);
				GOP.Create(16, new Vector3(2, 0, 0), Vector3.zero, Vector3.zero, Color.white);
				Assert.Equal(2, GOP.po.Count);
				GameObject first = GOP.po[0].go;

				// KillClass expires the class-16 objects, and one frame later they are inactive.
				GOP.KillClass(16);
				World.Frame();
				Assert.False(first.activeSelf);

				// Class 15 does not reuse an expired class-16 slot and adds a third object.
				GOP.Create(15, new Vector3(3, 0, 0), Vector3.zero, Vector3.zero, Color.white);
				Assert.Equal(3, GOP.po.Count);

				// A new class-16 object takes the first expired slot. That slot is active again at
				// the new position, with a lifetime ending in the future.
				GOP.Create(16, new Vector3(4, 0, 0), Vector3.zero, Vector3.zero, Color.white);
				Assert.Equal(3, GOP.po.Count);
				Assert.True(first.activeSelf);
				Assert.Equal(new Vector3(4, 0, 0), first.transform.localPosition);
				Assert.True(GOP.po[0].t > Time.time);
			}
			finally
			{
				GOP.Clear();
			}
		}
	}

	public class Reload
	{
		/// <summary>
		/// Sets the counts, makes the weapon current and clears the death and reload flags, since
		/// StartReload is tested with both cleared.
		/// </summary>
		static Weapon Arm(int idx, int clip, int ammo, int currclip, int currammo)
		{
			World.Ensure();
			Weapon w = Shooter.weapon[idx];
			w.clip = clip;
			w.ammo = ammo;
			w.currclip = currclip;
			w.currammo = currammo;
			Shooter.cw = w;
			Controll.inDeath = false;
			Controll.inReload = false;
			return w;
		}

		static void Finish()
		{
			// Putting reload_end just in the past makes UpdateReload finish the reload now.
			Shooter.reload_end = Time.time - 0.01f;
			World.Invoke(Shooter.cs, "UpdateReload");
		}

		static (int, int, string, string) Counts(Weapon w) => (w.currclip, w.currammo, w.sCurrclip, w.sCurrammo);

		[Fact]
		public void FullReloadTakesWhatTheClipLacksFromTheReserve()
		{
			try
			{
				// The clip lacks 20 of its 30, and 20 come from the reserve of 50, giving 30 and
				// 30.
				Weapon ak = Arm(0, 30, 90, 10, 50);
				Shooter.cs.StartReload();
				Assert.True(Controll.inReload);
				Assert.Equal(0, Controll.ReloadType);
				Assert.Equal(ak.reloadtime, Shooter.reload_end - Shooter.reload_start, 3);
				Finish();
				Assert.False(Controll.inReload);
				Assert.Equal((30, 30, "30", "30"), Counts(ak));

				// Only 5 are in reserve, so 10 + 5 = 15 and the reserve is 0.
				Arm(0, 30, 90, 10, 5);
				Shooter.cs.StartReload();
				Finish();
				Assert.Equal((15, 0, "15", "0"), Counts(ak));

				// An empty clip starts the reload by itself once the shot delay is over.
				Arm(0, 30, 90, 0, 40);
				Shooter.nextattack = Time.time - 1f;
				World.Invoke(Shooter.cs, "UpdateReload");
				Assert.True(Controll.inReload);
			}
			finally
			{
				Controll.inReload = false;
				Shooter.cw = null;
			}
		}

		[Fact]
		public void MauserLoadsOneRoundAtATimeUnlessEmpty()
		{
			try
			{
				// Weapon 15 with 2 of 5 loaded reloads as type 1 in 1.8 s and adds one round: 3 in
				// the clip, 9 in reserve.
				Weapon mauser = Arm(15, 5, 25, 2, 10);
				Shooter.cs.StartReload();
				Assert.Equal(1, Controll.ReloadType);
				Assert.Equal(1.8f, Shooter.reload_end - Shooter.reload_start, 3);
				Finish();
				Assert.Equal((3, 9, "3", "9"), Counts(mauser));

				// With the clip empty it reloads as type 0, takes 4 s and fills the clip: 5 and 5.
				Arm(15, 5, 25, 0, 10);
				Shooter.cs.StartReload();
				Assert.Equal(0, Controll.ReloadType);
				Assert.Equal(4f, Shooter.reload_end - Shooter.reload_start, 3);
				Finish();
				Assert.Equal((5, 5, "5", "5"), Counts(mauser));
			}
			finally
			{
				Controll.inReload = false;
				Shooter.cw = null;
			}
		}
	}

	/// <summary>Packets as the lobby and game servers send them, through the clients' own dispatch.</summary>
	public class Connections
	{
		/// <summary>
		/// Builds a frame with NET's writer and returns a copy of its first WRITE_LEN bytes.
		/// </summary>
		static byte[] Frame(int id, Action body)
		{
			NET.BEGIN_WRITE(245, (byte)id);
			body();
			NET.END_WRITE();
			return NET.WRITE_DATA().Take(NET.WRITE_LEN()).ToArray();
		}

		[Fact]
		public void AHandlerThatThrowsLeavesTheNextPacketsHandledOnce()
		{
			World.Ensure();
			string keep = GUIMain.sInfo;
			try
			{
				// A lobby player with a weapon id the client does not know, then the online count.
				byte[] bad = Frame(4, () => { NET.WRITE_BYTE(1); NET.WRITE_LONG(7); NET.WRITE_STRING("x"); NET.WRITE_BYTE(0); NET.WRITE_BYTE(20); });
				byte[] status = Frame(1, () => { NET.WRITE_LONG(42); NET.WRITE_SHORT(0); NET.WRITE_SHORT(0); NET.WRITE_SHORT(0); });
				// Both frames are queued, and one frame of updates runs them.
				MasterClient.cs.AddMsg(bad, bad.Length);
				MasterClient.cs.AddMsg(status, status.Length);
				World.Frame();
				// The status packet still applies after the bad one throws. The queue is empty
				// afterwards, so neither packet stays to run again.
				Assert.Equal("ОНЛАЙН: 42", GUIMain.sInfo);
				Assert.Empty((List<Packet>)World.Get(MasterClient.cs, "packetlist"));
			}
			finally
			{
				GUIMain.sInfo = keep;
			}
		}

		[Fact]
		public void ReconnectTakesTheTeamFromItsTeamByte()
		{
			World.Ensure();
			Client keep = Client.cs;
			int keepPort = Client.PORT, keepTeam = Controll.team;
			string keepIp = Client.IP;
			try
			{
				Client.cs = null; // the menu's connect stops before dialling
				// The short 0x3412 goes out as bytes 12 34. The client reads the port as 0x1234,
				// high byte first.
				byte[] f = Frame(5, () => { NET.WRITE_LONG(0x0100007F); NET.WRITE_SHORT(0x3412); NET.WRITE_BYTE(0); NET.WRITE_BYTE(1); NET.WRITE_BYTE(10); NET.WRITE_BYTE(1); });
				MasterClient.cs.AddMsg(f, f.Length);
				World.Frame();
				Assert.Equal(1, Controll.team);
				Assert.Equal(0x1234, Client.PORT);
			}
			finally
			{
				Client.cs = keep;
				Client.PORT = keepPort;
				Client.IP = keepIp;
				Controll.team = keepTeam;
				// Undoes what the reconnect left behind: the HUD loader is switched off and the
				// menu camera on.
				HUDLoader.SetActive(false);
				GUIMain.SetActiveCamera(true);
			}
		}

		[Fact]
		public void ScoreAndMatchEndApplyWithoutALocalPlayer()
		{
			World.Ensure();
			int keep = PLC.cs.localID;
			string keepExp = GUIResult.sExp;
			try
			{
				PLC.cs.localID = -1;
				HUD.cs.SetScoreName("", 0);
				// Frame 14 with bytes 1, 0, 0 shows "ЗАХВАТ НЕ УДАЛСЯ" even though there is no
				// local player.
				byte[] score = Frame(14, () => { NET.WRITE_BYTE(1); NET.WRITE_BYTE(0); NET.WRITE_BYTE(0); });
				Client.cs.AddMsg(score, score.Length);
				World.Frame();
				Assert.Equal("ЗАХВАТ НЕ УДАЛСЯ", World.Get(HUD.cs, "scorenamemsg"));

				// Frame 25 carries 120 and 30 as shorts. It must set the exp text to 120 and start
				// the drop-menu timer.
				byte[] end = Frame(25, () => { NET.WRITE_SHORT(120); NET.WRITE_SHORT(30); NET.WRITE_BYTE(0); });
				Client.cs.AddMsg(end, end.Length);
				World.Frame();
				Assert.Equal("120", GUIResult.sExp);
				Assert.True((float)World.Get(typeof(HUD), "tDevDropMenu") > 0);
			}
			finally
			{
				PLC.cs.localID = keep;
				GUIResult.sExp = keepExp;
				World.Set(typeof(HUD), "tDevDropMenu", 0f);
				HUD.cs.SetScoreName("", 0);
			}
		}
	}

	public class Menus
	{
		[Fact]
		public void NameEditDropsOtherCharactersAndStopsAtSixteen()
		{
			World.Ensure();
			GUIName gn = GameObject.Find("GUI").GetComponent<GUIName>();
			string keep = Controll.playername;
			try
			{
				// Only the name screen is left shown. One frame runs before the clicks so that the
				// clicks can target the centres of the non-public rects rButton and rEdit.
				GUIMain.cs.HideAll();
				GUIName.SetActive(true);
				Controll.playername = "";
				World.Frame();
				World.Click(World.Centre((Rect)World.Get(gn, "rButton")));
				World.Click(World.Centre((Rect)World.Get(gn, "rEdit")));

				// Latin letters, digits, "_", the space, "." and Я/я are kept. The characters "-",
				// "!", "<", "@", "é" and "ё" are dropped.
				World.Type("Ab_9 .Яя-!<@éё");
				Assert.Equal("Ab_9 .Яя", Controll.playername);

				// 8 characters are already in the name, so only "01234567" fit before the limit of
				// 16.
				World.Type("0123456789xyz");
				Assert.Equal("Ab_9 .Яя01234567", Controll.playername);
			}
			finally
			{
				World.Set(typeof(GUIName), "inEdit", false);
				GUIName.SetActive(false);
				Controll.playername = keep;
			}
		}

		[Fact]
		public void AWeaponViewLeavesTheObjectAsItFoundIt()
		{
			World.Ensure();
			GameObject go = new GameObject("rules-view");
			try
			{
				go.transform.position = new Vector3(5, 6, 7);
				go.transform.eulerAngles = new Vector3(0, 30, 0);
				go.SetActive(false);
				// The view is drawn from an inactive object that is already rotated.
				GUI3D.Draw(new Rect(0, 0, 100, 100), go, Vector3.zero, new Vector3(0, 90, 0));
				Assert.False(go.activeSelf);
				Assert.Equal(new Vector3(5, 6, 7), go.transform.position);
				Assert.Equal(30f, go.transform.eulerAngles.y, 3);
			}
			finally
			{
				UnityEngine.Object.Destroy(go);
			}
		}

		[Fact]
		public void MenuWithAnEmptySlotStillShowsThePreviewSoldier()
		{
			World.Ensure();
			WeaponSet ws = GUIInv2.weaponset[GUIInv2.currclass];
			WeaponInv keep = ws.special;
			// Whether the menu was showing is saved, so finally can leave it as it was.
			bool shown = (bool)World.Get(typeof(GUIMain), "show");
			try
			{
				GUIMain.SetActive(false);
				ws.special = null;
				GUIMain.SetActive(true);
				Assert.NotNull(PLC.cs.GetPlayer(0).po);
			}
			finally
			{
				ws.special = keep;
				GUIMain.SetActive(false);
				if (shown) GUIMain.SetActive(true);
			}
		}

		[Fact]
		public void ShopRowsHoldEveryCard()
		{
			World.Ensure();
			// Each index's purchase flag is saved, with empty slots saved as false.
			bool[] keep = GUIInv.weapon.Select(w => w != null && w.purch).ToArray();
			try
			{
				// Purchased cards of the profile screen, two a row, up to the last weapon.
				foreach (WeaponInv w in GUIInv.weapon.Where(w => w != null)) w.purch = false;
				// With only weapon 14 purchased, the profile screen holds one card in one row.
				GUIInv.weapon[14].purch = true;
				GUIInv.SetActive(true);
				Assert.Equal(1, GUIShop.hcount);
				GUIInv.SetActive(false);

				// The shop's first class filter: three cards take two rows.
				GUIMain.cs.HideAll();
				GUIShop.SetActive(true);
				World.Frame();
				// The class filter at index 1 shows three cards at two a row, which takes two
				// rows.
				World.Click(World.Centre(((Rect[])World.Get(GUIShop.cs, "rClass"))[1]));
				Assert.Equal(2, GUIShop.hcount);
			}
			finally
			{
				for (int i = 0; i < keep.Length; i++) if (GUIInv.weapon[i] != null) GUIInv.weapon[i].purch = keep[i];
				GUIInv.SetActive(false);
				GUIShop.SetActive(false);
			}
		}

		[Fact]
		public void LobbyChatIsCleanedBeforeSendingAndEmptySendsNothing()
		{
			World.Ensure();
			MasterClient mc = MasterClient.cs;
			int keepPort = MasterClient.PORT;
			using (Peer peer = new Peer())
			{
				try
				{
					MasterClient.PORT = peer.Port;
					// The lobby client is moved onto the peer before chatting, and finally closes
					// it and restores the port.
					mc.CloseClient();
					mc.Connect();
					peer.Accept();
					// Skips frames until one with id 6 arrives, then reads that frame's string
					// from offset 4.
					Func<string> chat = () =>
					{
						byte[] f;
						do f = peer.Read(); while (f[1] != 6);
						NET.BEGIN_READ(f, f.Length, 4);
						return NET.READ_STRING();
					};
					// Puts the text in the edit box, sends it and expects the edit box to be
					// cleared.
					Action<string> send = text =>
					{
						World.Set(typeof(GUILobby), "sEdit", text);
						World.Invoke(GUILobby.cs, "SendMsg");
						Assert.Equal("", (string)World.Get(typeof(GUILobby), "sEdit"));
					};

					// Spaces are trimmed and runs of spaces become one, and "<" and ">" are
					// removed.
					send("  hi   <b>there</b>  ");
					Assert.Equal("hi bthere/b", chat());
					send("");
					// The next chat frame read is "x", so the empty send put no chat frame before
					// it.
					send("x");
					Assert.Equal("x", chat());
				}
				finally
				{
					mc.CloseClient();
					MasterClient.PORT = keepPort;
				}
			}
		}
	}
}
