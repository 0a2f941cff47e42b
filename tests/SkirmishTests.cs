/*
 * Plays two skirmishes against the enemy AI. On the small wide-open map, the player requests a
 * sled whenever energy allows and otherwise holds until the enemy's forts are gone. On two hills
 * nothing is done, so the player's fort falls and no win is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkirmishTests
{
	/// <summary>
	/// The match is over once the victory text is enabled.
	/// </summary>
	static bool Over() { return Play.Find("txt_Victory").GetComponent<Text>().enabled; }

	[Fact]
	public void PlayerBeatsTheEnemyAIOnTheSmallMapAndLosesOnTwoHills()
	{
		using(Play play = new Play())
		{
			// Soldiers hold the line; a sled carries three of them to the enemy's fort.
			play.Skirmish("btn_WideOpenSmall");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			Assert.True(enemy.AI);
			for(int i = 0; i < 300 && !Over(); i++)
			{
				if(local.currentEnergy >= local.transportEnergyCost) play.Do("click btn_RequestTransport");
				// Hold is bounded at 1 here, so the loop checks energy again between rounds.
				play.Hold(local, Over, 1);
			}
			Assert.Empty(enemy.spawnedSnowForts);
			Assert.Equal("Red Victory!", Play.Text("txt_Victory"));
			Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameWins"));
			play.Do("seconds 1", "click btn_LeaveGame");
			Assert.Equal("1 Single Player Game Won", Play.Text("txt_Stats_SinglePlayerWon"));
			Assert.Empty(EngineHost.Exceptions);
		}
		using(Play play = new Play())
		{
			// Left alone, the player loses the fort to the enemy's soldiers.
			play.Skirmish("btn_TwoHills");
			Spawner local = Play.Side(true);
			for(int i = 0; i < 300 && !Over(); i++) play.Do("seconds 1");
			Assert.Equal("Blue Victory", Play.Text("txt_Victory"));
			Assert.Empty(local.spawnedSnowForts);
			Assert.Equal(0, PlayerPrefs.GetInt("SinglePlayerGameWins"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
