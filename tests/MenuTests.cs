/*
 * Each test starts its own server process, runs one or more scripted clients against it with the
 * harness, and checks what they drew and what the server logged. A client script is a list of
 * commands (wait, click on a text or a point, call, send, screen). Each "screen" command records a
 * capture, which Harness.Screen reads back by its index and Harness.Texts reduces to its text
 * draws. Clients that sign in with the same address share a profile. Two tests give a client a
 * temporary prefs file, so a later client can read what an earlier one saved, and delete the file
 * in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class MenuTests
{
	// The view icon beside the second row of the main menu's inventory list (1280x720), shown while
	// the pointer is over that row.
	static readonly string[] ViewSecondRow = { "mouse 900 420", "wait 0.2", "click 1106 417", "wait 0.3" };

	[Fact]
	public void SignInShowsProfileAndSameAccountGetsItAgain()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// A fresh account is expected to start with level 1, 20 crystals, 5000 coins and an
			// AK47 in its inventory.
			List<string> first = Harness.Texts(Harness.Screen(Harness.Client(server, "profile-a@test", "wait 4", "screen")));
			Assert.Contains("Player1", first);
			Assert.Contains("1", first);	// level
			Assert.Contains("20", first);	// crystals
			Assert.Contains("5000", first);	// coins
			Assert.Contains("AK47", first);	// the inventory list
			// A second address gets the next name. Signing in again with the first address gets
			// Player1 back, and no Player3 is made, so the profile is found again rather than
			// created twice.
			Assert.Contains("Player2", Harness.Texts(Harness.Screen(Harness.Client(server, "profile-b@test", "wait 4", "screen"))));
			List<string> again = Harness.Texts(Harness.Screen(Harness.Client(server, "profile-a@test", "wait 4", "screen")));
			Assert.Contains("Player1", again);
			Assert.DoesNotContain("Player3", again);
		}
	}

	[Fact]
	public void ClassChoiceMovesSelectionAndListsThatClassesWeapons()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "classes@test", "wait 4", "click \"СНАЙПЕР\"", "wait 0.3", "screen");
			List<string> screen = Harness.Screen(output);
			// The bar drawn at y 413 and missing at y 244 shows that the selection has moved to
			// the sniper row.
			Assert.Contains("tex 30 413 169 45 -", screen);	// the selection bar on the sniper row
			Assert.DoesNotContain("tex 30 244 169 45 -", screen);
			List<string> texts = Harness.Texts(screen);
			Assert.Contains("L96", texts);
			Assert.Contains("VINTOREZ", texts);
			Assert.DoesNotContain("AK47", texts);
		}
	}

	[Fact]
	public async Task LoadoutTakesOnlyPurchasedWeaponsAndIsRestoredAtNextSignIn()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string prefs = Path.GetTempFileName();
			try
			{
				// The script picks KRISS VECTOR before owning it, opens its view from the second
				// row, buys it for coins, goes back and picks it again. Only the second pick
				// should take.
				string menu = await Harness.ClientAsync(server, "loadout@test", prefs, Harness.Concat(
					new[] { "wait 4", "click \"РАЗВЕДЧИК\"", "wait 0.3", "click \"KRISS VECTOR\"", "wait 0.3" }, ViewSecondRow,
					new[] { "click \"КУПИТЬ ЗА МОНЕТЫ\"", "wait 0.5", "click \"НАЗАД\"", "wait 0.3", "click \"KRISS VECTOR\"", "wait 0.3" }));
				Assert.Single(Regex.Matches(menu, "sound MenuCamera"));	// the pick before the purchase is refused
				// The saved prefs hold the slot key and weapon id 10, separated by a tab.
				Assert.Contains("weaponset_1_primary_1\t10", File.ReadAllText(prefs));
				// A new client that reads the same prefs file joins a match with that class. Its
				// HUD must show the chosen weapon's 25/150.
				string match = await Harness.ClientAsync(server, "loadout@test", prefs, Harness.Concat(Harness.JoinMatch("РАЗВЕДЧИК"), new[] { "screen" }));
				List<string> hud = Harness.Texts(Harness.Screen(match));
				Assert.Contains("25", hud);	// KRISS VECTOR's clip and spare ammo, not MP5's 30/120
				Assert.Contains("150", hud);
			}
			finally { File.Delete(prefs); }
		}
	}

	[Fact]
	public void WeaponViewBuysOnlyWithFunds()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// Buying for crystals comes first and has to fail. Buying for coins comes second and
			// has to succeed, with a screen after each.
			string output = Harness.Client(server, "weaponview@test", Harness.Concat(
				new[] { "wait 4", "click \"РАЗВЕДЧИК\"", "wait 0.3" }, ViewSecondRow,
				new[] { "click \"КУПИТЬ ЗА КРИСТАЛЛЫ\"", "wait 0.5", "screen", "click \"КУПИТЬ ЗА МОНЕТЫ\"", "wait 0.5", "screen" }));
			List<string> unpaid = Harness.Texts(Harness.Screen(output, 0));
			Assert.Contains("KRISS VECTOR", unpaid);
			Assert.Contains("20", unpaid);	// 50 crystals asked, 20 held: nothing changes
			Assert.Contains("КУПИТЬ ЗА КРИСТАЛЛЫ", unpaid);
			List<string> bought = Harness.Texts(Harness.Screen(output, 1));
			Assert.Contains("КУПЛЕНО", bought);
			Assert.Contains("0", bought);	// 5000 coins paid
			Assert.DoesNotContain("5000", bought);
			// The server logs the purchase for account 1 and weapon 10, and it never logs a
			// refusal, so the failed crystal attempt is not expected to appear in the log.
			Assert.Contains("lobby: 1 bought weapon 10", server.Log);
			Assert.DoesNotContain("refused", server.Log);
		}
	}

	[Fact]
	public void ShopFiltersByClassAndOpensTheCardsWeapon()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// Calling SetActive directly swaps the main menu for the shop without going through
			// the menu buttons. The weapon view that follows shows DEAGLE, so the first КУПИТЬ on
			// the pistol page belongs to DEAGLE's card.
			string output = Harness.Client(server, "shop@test", "wait 4", "call GUIMain.SetActive false", "call GUIShop.SetActive true",
				"wait 0.3", "click \"ПИСТОЛЕТЫ\"", "wait 0.3", "screen", "click \"КУПИТЬ\"", "wait 0.5", "screen");
			List<string> cards = Harness.Texts(Harness.Screen(output, 0));
			Assert.Contains("COLT1911", cards);
			Assert.Contains("ПРОСМОТР", cards);	// purchased
			Assert.Contains("DEAGLE", cards);
			Assert.Contains("15", cards);	// its crystal price
			Assert.DoesNotContain("AK47", cards);
			List<string> view = Harness.Texts(Harness.Screen(output, 1));
			Assert.Contains("DEAGLE", view);
			Assert.Contains("КУПИТЬ ЗА МОНЕТЫ", view);
		}
	}

	[Fact]
	public void ProfileScreenShowsStatsAndWeaponCards()
	{
		using (ServerProcess server = new ServerProcess())
		{
			// The same SetActive swap opens the profile screen directly.
			string output = Harness.Client(server, "inventory@test", "wait 4", "call GUIMain.SetActive false", "call GUIInv.SetActive true",
				"wait 0.3", "screen");
			List<string> texts = Harness.Texts(Harness.Screen(output));
			Assert.Contains("ПРОФИЛЬ", texts);
			Assert.Contains("Player1", texts);
			Assert.Contains("1000", texts);	// exp to the next level
			Assert.Contains("0%", texts);	// win rate
			Assert.Contains("AK47", texts);
			Assert.Contains("ПРОСМОТР", texts);
		}
	}

	[Fact]
	public async Task PageRefreshSendsMoneyAgain()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string prefs = Path.GetTempFileName();
			try
			{
				// This client keeps its first capture from before the purchase, waits 10 s, then
				// sends cb_refresh to Main and captures again.
				Task<string> page = Harness.ClientAsync(server, "refresh@test", new[] { "wait 4", "screen", "wait 10", "send Main cb_refresh", "wait 1", "screen" });
				// The second client only starts once the server has logged account 1's sign-in, so
				// both clients use the same account.
				Harness.WaitFor(() => server.Log.Contains("lobby: auth 1 "), 20);
				// the same account spends its coins elsewhere meanwhile
				await Harness.ClientAsync(server, "refresh@test", prefs, "wait 3", "call GUIMain.SetActive false", "call GUIShop.SetActive true",
					"wait 0.3", "click \"ПИСТОЛЕТЫ\"", "wait 0.3", "click \"КУПИТЬ\"", "wait 0.5", "click \"КУПИТЬ ЗА МОНЕТЫ\"", "wait 0.5");
				// Weapon 14 is bought with coins while the first client is still waiting.
				Assert.Contains("bought weapon 14", server.Log);
				// The first capture still shows 5000. After the refresh the coins read 0, so the
				// refresh fetched the money again.
				string output = await page;
				Assert.Contains("5000", Harness.Texts(Harness.Screen(output, 0)));
				List<string> refreshed = Harness.Texts(Harness.Screen(output, 1));
				Assert.DoesNotContain("5000", refreshed);
				Assert.Contains("0", refreshed);
			}
			finally { File.Delete(prefs); }
		}
	}
}
