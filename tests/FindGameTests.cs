/*
 * Runs the client against a fresh server process, feeding each client a script of host commands:
 * waits, clicks by label or by coordinates, taps, keys and `screen` dumps. Each test then checks
 * the texts drawn in chosen dumps, the client's printed output and the server log. OpenPlay is the
 * shared start that reaches the play panel, and JoinMatch is the shared start that reaches a
 * running match. Tests that need two players start both clients with ClientAsync and wait for both
 * before checking anything.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class FindGameTests
{
	/// <summary>
	/// Waits 3 s for startup, then switches the menus with `call` commands instead of clicks:
	/// GUIMain is hidden and GUIPlay shown, and 0.3 s pass before the next command.
	/// </summary>
	static readonly string[] OpenPlay = { "wait 3", "call GUIMain.SetActive false", "call GUIPlay.SetActive true", "wait 0.3" };

	[Fact]
	public void ServerBrowserListsRefreshesWithLockAndConnects()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// the refresh button sits at 190 144 169 45; the second press falls inside its 3 s lock
			string output = Harness.Client(server, "browser@test", "wait 3", "click \"НАЙТИ ИГРУ\"", "wait 1",
				"click \"ОБНОВИТЬ\"", "wait 0.5", "screen", "click 274 166", "wait 1",
				"click \"1\"", "wait 0.3", "click \"ПОДКЛЮЧИТЬСЯ\"", "wait 2");
			Assert.Contains("0/10", Harness.Texts(Harness.Screen(output, 0)));
			// The refresh label must be followed by a number with one decimal, such as "2.5". The
			// screen is taken 0.5 s after the press, while the 3 s lock still runs.
			Assert.Contains(Harness.Texts(Harness.Screen(output, 0)), t => Regex.IsMatch(t, @"^ОБНОВИТЬ \d\.\d$"));
			// The press at 274 166 lies inside the button's box (x 190 to 359, y 144 to 189).
			// Exactly two clears in the whole output show that this locked press added none.
			Assert.Equal(2, Regex.Matches(output, @"srvlist_clear\( \)").Count);
			Assert.Contains("CONNECTING 127.0.0.1:" + server.GamePort, output);
			Assert.Contains("game: Player1 (1) in slot 0", server.Log);
		}
	}

	[Fact]
	public void MatchmakingQueuesShowsStatusAndCancels()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "queue@test", Harness.Concat(OpenPlay, new[] { "screen",
				"click \"1x1\"", "wait 0.5", "screen", "click \"ОТМЕНИТЬ ПОИСК\"", "wait 0.5", "screen" }));
			// Screen 0 is taken before any mode is chosen, so every mode button, 3x3 included, is
			// still listed.
			Assert.Contains("3x3", Harness.Texts(Harness.Screen(output, 0)));
			var queued = Harness.Texts(Harness.Screen(output, 1));
			Assert.Contains("ИГРА 1x1", queued);
			// With only this client queued for 1x1, the status reads 1 of 2.
			Assert.Contains("ПОИСК ИГРОКОВ 1/2", queued);
			var cancelled = Harness.Texts(Harness.Screen(output, 2));
			Assert.Contains("1x1", cancelled);
			// Screen 2 comes after the cancel, so the queue label must be gone while the 1x1
			// button is back.
			Assert.DoesNotContain("В ОЧЕРЕДИ 1", cancelled);
		}
	}

	[Fact]
	public void PreMatchLobbyChatWeaponAndCountdownToGame()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// Client a sends chat and keeps its last screen until 31 s into the lobby. Client b
			// picks the weapon card and dumps one screen at 3 s and one at 32 s, so each side ends
			// past the countdown.
			Task<string> a = Harness.ClientAsync(server, "lobby-a@test", Harness.Concat(OpenPlay, new[] { "click \"1x1\"",
				"wait 2", "screen", "click \"НАЖМИТЕ ЧТОБЫ НАПИСАТЬ СООБЩЕНИЕ\"", "wait 0.2", "click 500 687",
				"key Return", "type при", "hold LeftControl", "wait 0.2", "release LeftControl", "type вет", "key Return", "wait 31", "screen" }));
			Task<string> b = Harness.ClientAsync(server, "lobby-b@test", Harness.Concat(OpenPlay, new[] { "click \"1x1\"",
				"wait 2", "click \"L96\"", "wait 3", "screen", "wait 29", "screen" }));
			Task.WaitAll(a, b);
			var lobby = Harness.Texts(Harness.Screen(a.Result, 0));
			Assert.Contains("Player1", lobby);
			Assert.Contains("Player2", lobby);
			// Screen 0 is taken about 2 s after joining the queue, so the countdown may read 29 or
			// 28 depending on timing.
			Assert.Contains(lobby, t => t == "29" || t == "28");
			// the empty line and the Control key sent nothing: the other side shows one chat line
			var chat = Harness.Texts(Harness.Screen(b.Result, 0)).Where(t => t.Contains(" : </color>")).ToList();
			Assert.Single(chat);
			// "при" and "вет" were typed on either side of the held Control key. The single line
			// ending in the joined word shows the key added nothing to the text.
			Assert.EndsWith("привет", chat[0]);
			Assert.Matches("lobby: Player. picks weapon 3", server.Log);
			Assert.Contains("ШТУРМОВИК", Harness.Texts(Harness.Screen(a.Result)));
			Assert.Contains("ШТУРМОВИК", Harness.Texts(Harness.Screen(b.Result)));
			// The second player must be placed in slot 1, which shows both clients reached the
			// same match.
			Assert.Contains("in slot 1", server.Log);
		}
	}

	[Fact]
	public void ReconnectTakesPlayerBackIntoRunningMatch()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// This client keeps the match running for 10 s after joining, so the second client has
			// a match to return to.
			Task<string> stays = Harness.ClientAsync(server, "stays@test", Harness.Concat(Harness.JoinMatch(), new[] { "wait 10" }));
			Harness.Client(server, "returns@test", Harness.Concat(Harness.JoinMatch(), new[] { "wait 1" }));
			// The second run uses the same account on the same server, so it also gets the same
			// prefs file, whose path is built from account and lobby port. It is sent back into
			// the match without any menu clicks.
			string again = Harness.Client(server, "returns@test", "wait 4", "screen");
			stays.Wait();
			Assert.Contains("to the running match", server.Log);
			Assert.Contains("recv_auth mapname map3", again);
			Assert.Contains("ШТУРМОВИК", Harness.Texts(Harness.Screen(again)));
		}
	}

	[Fact]
	public void LoadingScreenBackButtonWhileNoMapChosen()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// the same account signs in on another device meanwhile, so the game key of the first is stale
			Task<string> first = Harness.ClientAsync(server, "loading@test", new[] { "wait 3", "click \"НАЙТИ ИГРУ\"", "wait 1",
				"click \"1\"", "wait 4", "click \"ПОДКЛЮЧИТЬСЯ\"", "wait 1", "screen",
				"click \"НАЗАД\"", "wait 1", "screen" });
			// Waits up to 15 s until the server has seen the first client's lobby sign-in, so the
			// second sign-in comes after it.
			Harness.WaitFor(() => server.Log.Contains("lobby: auth 1 "), 15);
			// A prefs file of its own makes this run act as another device for the same account.
			Harness.ClientAsync(server, "loading@test", System.IO.Path.GetTempPath() + "prefs-loading-other.txt", "wait 3").Wait();
			string output = first.Result;
			Assert.Contains("game: auth refused for 1", server.Log);
			var loader = Harness.Texts(Harness.Screen(output, 0));
			Assert.Contains("НАЗАД", loader);
			Assert.Contains("ЗАХВАТ ТОЧКИ", loader);
			var menu = Harness.Texts(Harness.Screen(output, 1));
			Assert.Contains("НАЙТИ ИГРУ", menu);
			Assert.DoesNotContain("НАЗАД", menu);
		}
	}

	[Fact]
	public void JoinLoadsMapIntoSpectatorWithClassSelect()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "join@test", "wait 3", "click \"НАЙТИ ИГРУ\"", "wait 1",
				"click \"1\"", "wait 0.3", "click \"ПОДКЛЮЧИТЬСЯ\"", "wait 2", "screen");
			Assert.Contains("game: Player1 (1) in slot 0, team 0", server.Log);
			int auth = output.IndexOf("recv_auth mapname map3");
			// The map load must be printed after the auth message that names map3. The search
			// starts at that message, so a load printed only before it fails the check.
			Assert.True(auth >= 0 && output.IndexOf("Map.LoadMap( )", auth) > auth);
			var screen = Harness.Texts(Harness.Screen(output));
			Assert.Contains("СНАЙПЕР", screen);
			// Without HP on screen the player has not spawned yet. The class select is shown while
			// watching as a spectator.
			Assert.DoesNotContain("HP", screen);
			Assert.DoesNotContain("НАЗАД", screen);
		}
	}

	[Fact]
	public void ClassChoiceAndChangeSpawnWithClassLoadout()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// touch on the class button (8,84 of a 768-high screen), M twice, then the tank; walking into
			// the zone wins the round, and the next spawn is the tank's
			string output = Harness.Client(server, "classchange@test", Harness.Concat(Harness.JoinMatch("СНАЙПЕР"), new[] {
				"wait 1", "screen", "tap 37 108", "wait 0.3", "screen", "key M", "wait 0.3", "screen", "key M",
				"wait 0.3", "click \"ТАНК\"", "hold W", "wait 7.5", "release W", "wait 12", "screen" }));
			// Screen 0 is taken right after joining with the sniper card, and the sniper's numbers
			// 90 and 20 are drawn there.
			var sniper = Harness.Texts(Harness.Screen(output, 0));
			Assert.Contains("90", sniper);
			Assert.Contains("20", sniper);
			Assert.Contains("ТАНК", Harness.Texts(Harness.Screen(output, 1)));
			// Screen 1 shows the tank card after the tap. After one press of M, screen 2 no longer
			// shows it, and the second M opens the cards again for the tank click.
			Assert.DoesNotContain("ТАНК", Harness.Texts(Harness.Screen(output, 2)));
			// Screen 3 is taken after the won round's respawn, so the tank's numbers 150 and 24
			// replace the sniper's.
			var tank = Harness.Texts(Harness.Screen(output, 3));
			Assert.Contains("150", tank);
			Assert.Contains("24", tank);
		}
	}
}
