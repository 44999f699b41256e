/*
 * Startup checks: with a lobby the client logs Main's start and load end and shows the player's
 * name; with no server it stays on the authorization screen without exceptions.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsAuthScreenThenMenu()
	{
		using (ServerProcess server = new ServerProcess())
		{
			string output = Harness.Client(server, "start@test", "wait 3", "screen");
			Assert.Contains("Main.Awake( )", output);
			Assert.Contains("Main.LoadEnd", output);
			Assert.Contains("Player1", Harness.Texts(Harness.Screen(output)));
		}
	}

	[Fact]
	public void NoLobbyServerStaysOnAuthScreen()
	{
		string output = Harness.Client(null, "nolobby@test", "wait 4", "screen");
		Assert.Contains("АВТОРИЗАЦИЯ", Harness.Texts(Harness.Screen(output)));
		Assert.DoesNotContain("Exception", output);
	}
}
