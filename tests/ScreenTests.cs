/*
 * Each test starts a ServerProcess and runs the client with a scripted list of waits, clicks at
 * GUI points or on labelled buttons, key presses and typing. It then checks the texts of the
 * captured screens and the client's log output. When a run issues several "screen" commands, their
 * dumps are read back by index in the order they were issued. The using block disposes each server
 * when its test ends.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void StatsScreenShowsTheLobbysStats()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// the stats icon left of НАЙТИ ИГРУ
			string output = Harness.Client(server, "stats@test", "wait 3", "click 471 133", "wait 0.3", "screen");
			var texts = Harness.Texts(Harness.Screen(output));
			Assert.Contains("УБИЙСТВА", texts);
			Assert.Contains("ПРОЦЕНТ ПОБЕД", texts);
			Assert.Contains("1000", texts); // exp needed for level 2, from the lobby's stats
			Assert.Contains("0%", texts);
		}
	}

	[Fact]
	public void RankingScreenRequestsAndShowsTheRanking()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// An earlier client on another account gives the lobby a second player, so the ranking
			// is expected to list both Player1 and Player2.
			Harness.Client(server, "ranking-a@test", "wait 3");
			// the ranking icon, two left of НАЙТИ ИГРУ
			string output = Harness.Client(server, "ranking-b@test", "wait 3", "click 387 133", "wait 0.5", "screen");
			var texts = Harness.Texts(Harness.Screen(output));
			Assert.Contains("МЕСТО", texts);
			Assert.Contains("Player1", texts);
			Assert.Contains("Player2", texts);
			Assert.Contains("0 / 0", texts);
		}
	}

	[Fact]
	public async Task OptionsSaveToPlayerPrefsCancelAndRestoreMode()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// The file name includes the lobby port, so concurrent tests do not share a prefs
			// file. Deleting it first means the first start reads no stored settings.
			string prefs = Path.Combine(Path.GetTempPath(), "prefs-options-" + server.LobbyPort + ".txt");
			File.Delete(prefs);
			// first slider (mouse speed) at 80 %, quality high, save; zoom slider moved, then cancel
			string output = await Harness.ClientAsync(server, "options@test", prefs, "wait 3", "click 1248 31", "wait 0.3",
				"click 862 249", "wait 0.1", "click \"ВЫСОКОЕ\"", "wait 0.1", "click \"СОХРАНИТЬ\"", "wait 0.2", "screen",
				"click 700 315", "wait 0.1", "click \"ОТМЕНА\"", "wait 0.2", "screen",
				"click \"ВОССТАНОВИТЬ ПОКУПКИ\"", "wait 0.2", "screen");
			Assert.Contains("СОХРАНЕНО", Harness.Texts(Harness.Screen(output, 0)));
			var cancelled = Harness.Texts(Harness.Screen(output, 1));
			// Only the slider readouts end in ".0": mouse speed shows 8.0 from the saved 80 %, and
			// zoom shows 5.0 again because its change was cancelled.
			Assert.Equal(new[] { "8.0", "5.0" }, cancelled.Where(t => t.EndsWith(".0")).ToArray());
			// After ВОССТАНОВИТЬ ПОКУПКИ, the options screen and its mouse-speed label are gone.
			Assert.DoesNotContain("СКОРОСТЬ МЫШИ", Harness.Texts(Harness.Screen(output, 2)));
			string stored = File.ReadAllText(prefs);
			// The prefs file holds tab-separated key and value pairs; "ВЫСОКОЕ" quality is stored
			// as 2.
			Assert.Contains("sens\t8", stored);
			Assert.Contains("quality\t2", stored);

			// the next start reads them back
			output = await Harness.ClientAsync(server, "options@test", prefs, "wait 3", "click 1248 31", "wait 0.3", "screen");
			// The first ".0" readout is the mouse-speed slider, so 8.0 shows that the saved value
			// was loaded back.
			Assert.Equal("8.0", Harness.Texts(Harness.Screen(output)).First(t => t.EndsWith(".0")));
		}
	}

	[Fact]
	public void NameChangeFiltersLimitsAndShowsTheLobbysAnswer()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// ИЗМЕНИТЬ, focus the field, clear the seven letters of "Player1"
			string[] edit = Harness.Concat(new[] { "click \"ИЗМЕНИТЬ\"", "wait 0.1", "click 640 280" }, Enumerable.Repeat("key Backspace", 7).ToArray());
			// The 14 backspaces cut the 16-character name down to 2 characters, which СОХРАНИТЬ
			// then submits.
			string output = Harness.Client(server, "name@test", Harness.Concat(new[] { "wait 3", "click 1000 31", "wait 0.3" }, edit,
				new[] { "type Ив@ан!_ABCDEFGHIJKLMNOP", "wait 0.2", "screen" }, Enumerable.Repeat("key Backspace", 14).ToArray(),
				new[] { "click \"СОХРАНИТЬ\"", "wait 0.5", "screen" }, edit,
				new[] { "type Иван_1", "click \"СОХРАНИТЬ\"", "wait 0.5", "screen" }));
			// '@' and '!' are dropped and typing stops at 16 characters; "Ив" is then refused as too short
			Assert.Contains("Иван_ABCDEFGHIJK", Harness.Texts(Harness.Screen(output, 0)));
			var refused = Harness.Texts(Harness.Screen(output, 1));
			Assert.Contains("ИМЯ ДОЛЖНО БЫТЬ ОТ 3 ДО 16 СИМВОЛОВ", refused);
			// The refused name is not applied, so the shown name stays Player1.
			Assert.Contains("Player1", refused);
			var confirmed = Harness.Texts(Harness.Screen(output, 2));
			Assert.Contains("ИМЯ ИЗМЕНЕНО", confirmed);
			Assert.Contains("Иван_1", confirmed);
		}
	}

	[Fact]
	public void CrystalPackGoesToBillingWhichAnswersUnpaid()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "crystals@test", "wait 3", "click 1199 31", "wait 0.3", "click 495 374", "wait 0.5", "screen");
			// The billing log line shows that the pack sent crystal_2 for purchase and got
			// "unpaid" back.
			Assert.Contains("GP purchase crystal_2: unpaid", output);
			var texts = Harness.Texts(Harness.Screen(output));
			Assert.Contains("ПОКУПКА КРИСТАЛЛОВ", texts);
			Assert.Contains("20", texts); // crystals unchanged
		}
	}

	[Fact]
	public void HiddenButtonOpensTheDebugPanel()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// The click near the top centre hits the hidden button. Each panel button that follows
			// produces one of the log lines checked below.
			string output = Harness.Client(server, "debug@test", "wait 3", "click 640 5", "wait 0.2", "screen",
				"click \"CONNECT\"", "click \"BUY\"", "click \"EXIT\"", "click \"CONSUME\"", "click \"ADMOB\"",
				"click \"HIDEUI\"", "wait 0.2", "screen");
			Assert.Contains("auth google: 1", Harness.Texts(Harness.Screen(output, 0))); // the console
			Assert.Contains("GP sign out debug@test", output);
			Assert.Contains("GP purchase crystal_1", output);
			Assert.Contains("GP clear data", output);
			Assert.Contains("GP consume crystal_1", output);
			Assert.Contains("AM interstitial", output);
			// After HIDEUI only the panel stays visible, so the menu's НАЙТИ ИГРУ label is gone.
			var hidden = Harness.Texts(Harness.Screen(output, 1));
			Assert.Contains("HIDEUI", hidden);
			Assert.DoesNotContain("НАЙТИ ИГРУ", hidden);
		}
	}

	[Fact]
	public void DeveloperMenuLoadsAMapLocally()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// The Home key opens the developer menu. Its map list is captured before map2 is
			// chosen, and a two-second wait gives the map time to load.
			string output = Harness.Client(server, "developer@test", "wait 3", "key Home", "wait 0.2",
				"click \"Загрузить карту\"", "wait 0.2", "screen", "click \"map2\"", "wait 2", "screen");
			Assert.Contains("map5", Harness.Texts(Harness.Screen(output, 0)));
			Assert.Contains("Map.LoadMap( )", output);
			Assert.Contains("СНАЙПЕР", Harness.Texts(Harness.Screen(output, 1))); // class select over the spectator view
			Assert.DoesNotContain("Exception", output);
		}
	}
}
