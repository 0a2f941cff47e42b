using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests
{
	static Spawner[] Spawners() { return (Spawner[])Object.FindObjectsOfType(typeof(Spawner)); }

	[Fact]
	public void HostTakesASecondPlayerAndLeavesBackToTheMenu()
	{
		using(Play play = new Play())
		{
			Assert.Contains("Host started on port 7777", play.Do("click btn_StartHost", "seconds 1"));
			Assert.Equal("ASFTF_MP_WideOpen", EngineHost.CurrentScene);
			Spawner local = Assert.Single(Spawners());
			Assert.True(local.isLocalPlayer);

			play.Do("join", "seconds 3");
			Assert.Equal(2, Spawners().Length);
			Assert.Single(Spawners(), s => !s.isLocalPlayer);

			play.Do("click btn_Menu", "click btn_LeaveGame");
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
