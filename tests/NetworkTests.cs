/*
 * Checks networked play through the menu. A host starts on port 7777 and loads the multiplayer
 * map, a second player joins, and leaving returns to the menu with the server stopped. A join to
 * an address with no host falls back to the menu. MatchTests plays full two-player matches: one
 * won by holding on with the host's side, and one ended by surrender in a lobby game.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests
{
	/// <summary>
	/// Returns every Spawner in the scene, one for each connected player.
	/// </summary>
	static Spawner[] Spawners() { return (Spawner[])Object.FindObjectsOfType(typeof(Spawner)); }

	[Fact]
	public void HostTakesASecondPlayerAndLeavesBackToTheMenu()
	{
		using(Play play = new Play())
		{
			Assert.Contains("Host started on port 7777", play.Do("click btn_StartHost", "seconds 1"));
			Assert.Equal("ASFTF_MP_WideOpen", EngineHost.CurrentScene);
			// With only the host connected there is exactly one spawner, and it is the local one.
			Spawner local = Assert.Single(Spawners());
			Assert.True(local.isLocalPlayer);

			play.Do("join", "seconds 3");
			Assert.Equal(2, Spawners().Length);
			Assert.Single(Spawners(), s => !s.isLocalPlayer);

			play.Do("click btn_LeaveGame");
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.False(NetworkServer.active);

			// The menu's buttons are wired again.
			play.Do("click btn_StartHost", "seconds 1");
			Assert.Equal("ASFTF_MP_WideOpen", EngineHost.CurrentScene);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void JoiningTheTypedAddressFailsWhenNobodyAnswers()
	{
		using(Play play = new Play())
		{
			string printed = play.Do("type txt_IPAddress localhost", "click btn_JoinGame");
			Assert.Contains("could not connect to localhost:7777", printed);
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.False(NetworkClient.active);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}

public class MatchTests
{
	[Fact]
	public void HostTakesTheOtherSidesFortsAndTheResultIsKept()
	{
		using(Play play = new Play())
		{
			Social.SignInForTest("Snow General");
			play.Do("click btn_GooglePlayLogin", "click btn_StartHost", "seconds 1", "join", "seconds 3");
			Spawner local = Play.Side(true), other = Play.Side(false);
			// The host's side is faction 0 and the joined side is faction 1.
			Assert.Equal(0, local.faction);
			Assert.Equal(1, other.faction);
			Assert.Single(other.spawnedSnowForts.ToArray());
			Assert.NotNull(local.txt_TT);

			// Hold is given the local spawner, the victory-text check as its stop condition, and
			// 200 as its bound.
			play.Hold(local, () => Play.Find("txt_Victory").GetComponent<UnityEngine.UI.Text>().enabled, 200);
			Assert.Equal("Red Victory!!!", Play.Text("txt_Victory"));
			Assert.Empty(other.spawnedSnowForts);
			Assert.Equal("Red Victory!!!", PlayerPrefs.GetString("LastMPResult"));

			play.Do("seconds 1", "click btn_VictoryMenu");
			// The stats count one match played and one won. The trailing newline in the
			// leaderboard check pins the reported score at exactly 1, so a score such as 10 or 11
			// would not match.
			Assert.Equal("1 Multiplayer Game Played", Play.Text("txt_Stats_MultiPlayer"));
			Assert.Equal("1 Multiplayer Game Won", Play.Text("txt_Stats_MultiPlayerWon"));
			// The win is reported once, however long the match stays on its result.
			Assert.Contains("YOUR_LEADERBOARD_ID: 1" + System.Environment.NewLine, play.Do("click btn_Leaderboard"));
		}
	}

	[Fact]
	public void SurrenderInALobbyMatchEndsItForTheOtherSide()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_Multiplayer", "click btn_LobbyHost", "seconds 1", "join", "seconds 3");
			Spawner local = Play.Side(true);
			play.Do("click btn_Hurler", "seconds 2", "click btn_Menu", "click btn_Surrender", "seconds 2");
			Assert.Equal("Blue Victory!!!", Play.Text("txt_Victory"));
			// The surrendering host loses all its forts, and the other side's victory text is
			// shown.
			Assert.Empty(local.spawnedSnowForts);

			play.Do("click btn_MainMenu");
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.Equal("1 Multiplayer Game Played", Play.Text("txt_Stats_MultiPlayer"));
			// The lost match counts as played but not as won.
			Assert.Equal("0 Multiplayer Games Won", Play.Text("txt_Stats_MultiPlayerWon"));
		}
	}
}
