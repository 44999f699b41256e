using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

/*
 * The match around the shooting: rounds and capture, the match end, chat, scoreboard, escape menu,
 * touch buttons, footsteps of others and the console. The capture zone is 40 m ahead of each spawn;
 * running (Shift+W) for 4.8 s stops inside it.
 */
public class RoundTests
{
	static string[] Run = { "hold LeftShift", "hold W", "wait 4.8", "release W" };

	static List<string> Texts(string output, int n)
	{
		return Harness.Texts(Harness.Screen(output, n));
	}

	// the distance the zone icon shows, or -1 when it shows none (the player stands in the zone)
	static int ZoneDistance(List<string> texts)
	{
		Match m = texts.Select(t => Regex.Match(t, @"^ЦЕЛЬ\\n(\d+)м$")).FirstOrDefault(x => x.Success);
		return m == null ? -1 : int.Parse(m.Groups[1].Value);
	}

	[Fact]
	public void PrepareBlocksThenCaptureFillsTheBar()
	{
		using (ServerProcess server = new ServerProcess(8))
		{
			// the class is chosen about 3 s into the 8 s prepare: a run meets the block, a later one the zone
			string output = Harness.Client(server, "capture@test", Harness.Concat(Harness.JoinMatch(), new[] {
				"hold LeftShift", "hold W", "wait 1.5", "release W", "screen",
				"wait 5", "hold W", "wait 3.8", "release W", "wait 2.5", "screen" }));
			List<string> prepare = Texts(output, 0), round = Texts(output, 1);
			Assert.Contains("ОЖИДАНИЕ СТАРТА", prepare);
			Assert.Contains("02:00", prepare);
			Assert.InRange(ZoneDistance(prepare), 31, 33);	// held at the block (z -30) while running

			Assert.DoesNotContain("ОЖИДАНИЕ СТАРТА", round);
			Assert.Equal(-1, ZoneDistance(round));
			Assert.Contains("ВЫ ВЫИГРЫВАЕТЕ", round);
			Assert.Contains(round, t => Regex.IsMatch(t, "^01:5[0-9]$"));
			Assert.Contains(round, t => Regex.IsMatch(t, "^[1-9]0%$"));
		}
	}

	[Fact]
	public void TwoCapturedRoundsEndTheMatchWithResults()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// 10 s in the zone win a round (13-14 s after the run starts); the screen at 14.6 s falls in
			// the caption and the 2 s prepare; the second run starts once the block is gone
			string output = Harness.Client(server, "matchend@test", Harness.Concat(Harness.JoinMatch(), Run,
				new[] { "wait 9.8", "screen", "wait 1.8" }, Run, new[] { "wait 16", "screen", "click \"ИГРАТЬ ДАЛЬШЕ\"", "wait 3", "screen" }));
			List<string> between = Texts(output, 0), results = Texts(output, 1), again = Texts(output, 2);
			Assert.Contains("ТОЧКА ЗАХВАЧЕНА", between);
			Assert.Contains("ОЖИДАНИЕ СТАРТА", between);

			Assert.Contains("ПОБЕДА", results);
			Assert.Contains("Player1", results);
			Assert.Contains("НАГРАДА", results);
			Assert.Contains("100", results);	// exp
			Assert.Contains("200", results);	// gold
			Assert.DoesNotContain("HP", results);
			Assert.Contains("AM interstitial: no ad is shown", output);
			Assert.Contains("lobby: credit 1 exp 100 gold 200 won True", server.Log);

			// continue: back into a new match at the class choice
			Assert.Contains("СНАЙПЕР", again);
			Assert.DoesNotContain("НАГРАДА", again);
			Assert.DoesNotContain("НАЙТИ ИГРУ", again);
			Assert.Equal(2, Regex.Matches(server.Log, @"game: Player1 \(1\) in slot").Count);
		}
	}

	[Fact]
	public async Task ChatLineReachesTheOtherPlayer()
	{
		using (ServerProcess server = new ServerProcess())
		{
			Task<string> a = Harness.ClientAsync(server, "chat-a@test", Harness.Concat(Harness.JoinMatch("СНАЙПЕР"), new[] {
				"key Return", "wait 0.3", "key Return", "wait 0.3",	// an empty line sends nothing
				"key Return", "wait 0.3", "type hello team", "wait 0.3", "key Return", "wait 3" }));
			Task<string> b = Harness.ClientAsync(server, "chat-b@test", Harness.Concat(Harness.JoinMatch("СНАЙПЕР"), new[] { "wait 3", "screen" }));
			List<string> texts = Texts(await b, -1);
			await a;
			List<string> chat = texts.Where(t => t.Contains("</color>")).ToList();
			Assert.NotEmpty(chat);
			Assert.All(chat, t => Assert.EndsWith(" : </color>hello team", t));
		}
	}

	[Fact]
	public void TabHoldsTheScoreboard()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "scoreboard@test", Harness.Concat(Harness.JoinMatch(), new[] {
				"hold Tab", "wait 0.3", "screen", "release Tab", "wait 0.3", "screen" }));
			List<string> held = Texts(output, 0), released = Texts(output, 1);
			Assert.Contains("УБИЙСТВА", held);
			Assert.Contains("Player1", held);
			Assert.DoesNotContain("УБИЙСТВА", released);
		}
	}

	[Fact]
	public void EscapeMenuContinueOptionsDebugLeave()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "escape@test", Harness.Concat(Harness.JoinMatch(), new[] {
				"key Escape", "wait 0.3", "screen", "click \"ПРОДОЛЖИТЬ\"", "wait 0.3", "screen",
				"key Escape", "wait 0.3", "click \"НАСТРОЙКИ\"", "wait 0.3", "screen",
				"key Escape", "wait 0.3", "click \"DEBUG\"", "wait 0.3", "screen",
				"key F12", "wait 0.2", "call Screen.get_fullScreen",
				"key Escape", "wait 0.3", "click \"ПОКИНУТЬ БОЙ\"", "wait 1", "screen" }));
			Assert.Contains("ПОКИНУТЬ БОЙ", Texts(output, 0));
			Assert.DoesNotContain("ПОКИНУТЬ БОЙ", Texts(output, 1));
			Assert.Contains("НАСТРОЙКИ ИГРЫ", Texts(output, 2));
			// debug outlines the touch areas with 2-pixel white lines
			Assert.Contains(Harness.Screen(output, 3), l => Regex.IsMatch(l, @"^tex \S+ \S+ \S+ 2 white$"));
			string call = output.Substring(output.IndexOf("> call Screen.get_fullScreen") + 2);
			Assert.Contains("True", call.Substring(0, call.IndexOf("\n> ")));
			Assert.Contains("НАЙТИ ИГРУ", Texts(output, 4));
			Assert.Contains("game: Player1 left slot 0", server.Log);
		}
	}

	[Fact]
	public async Task TouchButtonsOnTheHud()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// a: sniper (zoom, reload, swap, special, class); b: storm (menu and skill, so it does not shoot)
			Task<string> a = Harness.ClientAsync(server, "touch-a@test", Harness.Concat(Harness.JoinMatch("СНАЙПЕР"), new[] {
				"wait 2", "tap 1212 461", "wait 0.5", "screen", "wait 2", "tap 1212 390", "wait 3", "screen",
				"tap 893 650", "wait 0.5", "screen", "tap 1212 315", "wait 2", "tap 37 108", "wait 0.3", "screen" }));
			Task<string> b = Harness.ClientAsync(server, "touch-b@test", Harness.Concat(Harness.JoinMatch().Take(7).ToArray(), new[] {
				"click \"ШТУРМОВИК\"", "tap 37 37", "wait 1", "tap 640 637", "wait 0.5", "screen", "wait 8" }));
			string outA = await a, outB = await b;
			Assert.Contains(Harness.Screen(outA, 0), l => l.StartsWith("tex -80 0 1440 720 "));	// scope
			Assert.Contains("19", Texts(outA, 1));	// reloaded from the 20 spare rounds
			Assert.Contains("35", Texts(outA, 2));	// the pistol
			Assert.Matches(@"sound grenade_\S+ ", outA);
			Assert.Contains("РАЗВЕДЧИК", Texts(outA, 3));
			Assert.Contains("ПОКИНУТЬ БОЙ", Texts(outB, 0));
			Assert.Contains("БОЕЗАПАС ПОПОЛНЕН", Texts(outB, 0));
		}
	}

	[Fact]
	public async Task FootstepsOfAnotherPlayerOnGrass()
	{
		using (ServerProcess server = new ServerProcess())
		{
			Task<string> a = Harness.ClientAsync(server, "steps-a@test", Harness.Concat(Harness.JoinMatch("СНАЙПЕР"), new[] { "wait 7" }));
			Task<string> b = Harness.ClientAsync(server, "steps-b@test", Harness.Concat(Harness.JoinMatch("СНАЙПЕР"), new[] {
				"wait 1", "hold W", "wait 4", "release W", "wait 1" }));
			await b;
			var steps = Regex.Matches(await a, @"sound Player_(\d)\(\d+\) ([A-Za-z]+)\d").Cast<Match>().ToList();
			Assert.All(steps, m => Assert.Equal("Grass", m.Groups[2].Value));
			Assert.True(steps.GroupBy(m => m.Groups[1].Value).Max(g => g.Count()) >= 4, "footsteps: " + steps.Count);
		}
	}

	[Fact]
	public async Task ConsoleCommandsAndDropmenuWhenUnreachable()
	{
		ServerProcess server = new ServerProcess();
		Task<string> client = Harness.ClientAsync(server, "console@test", Harness.Concat(Harness.JoinMatch(), new[] {
			"send GUI Command hello server", "wait 0.5", "send GUI Command dropmenu", "wait 1", "screen",
			"click \"НАЙТИ ИГРУ\"", "wait 1", "click \"1\"", "wait 4", "click \"ПОДКЛЮЧИТЬСЯ\"", "wait 1.5", "screen" }));
		// the servers go down once the list is shown, before the player connects
		Harness.WaitFor(() => server.Log.Contains("left slot"), 40);
		await Task.Delay(2500);
		string log = server.Log;
		server.Dispose();
		string output = await client;
		Assert.Contains("game: command from Player1: hello server", log);
		Assert.Contains("НАЙТИ ИГРУ", Texts(output, 0));
		Assert.Contains("client connection error", output);
		Assert.Contains("> dropmenu", output.Substring(output.IndexOf("client connection error")));
		Assert.Contains("НАЙТИ ИГРУ", Texts(output, 1));
	}
}
