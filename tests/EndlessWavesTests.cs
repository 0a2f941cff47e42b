/*
 * Plays the blue endless-waves map from the main menu, through its opening countdown and the waves
 * that follow, until the player's fort is lost, and then checks the stored best time on the menu.
 * Each play.Do step moves the game forward, so every assertion depends on the running total of
 * simulated seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndlessWavesTests
{
	[Fact]
	public void CountdownThenWavesUntilTheFortFallsAndTheTimeHeldIsKept()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_WideOpenEndlessBlue", "seconds 1");
			Assert.Equal("ASFTF_SP_WideOpen_Endless_Blue", EngineHost.CurrentScene);
			Assert.Equal("Scouts are reporting \nenemy forces\nabout a minute out!", Play.Text("txt_Warning"));
			// At 21 seconds in, the warning has moved on to its second message.
			play.Do("seconds 20");
			Assert.Equal("About 30 seconds left.", Play.Text("txt_Warning"));
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			EnemySpawnerEndlessWavesAI ai = enemy.GetComponent<EnemySpawnerEndlessWavesAI>();
			Assert.False(ai.activeAI);
			Assert.Empty(enemy.spawnedSoldiers);
			play.Do("seconds 27");
			Assert.Equal("10 seconds! Dig in!", Play.Text("txt_Warning"));

			// After 61 seconds in total (1 + 20 + 27 + 13), the countdown is over, the warning is
			// cleared and the enemy starts.
			play.Do("seconds 13");
			Assert.True(ai.activeAI);
			Assert.Equal("", Play.Text("txt_Warning"));
			Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount"));
			play.Do("seconds 20");
			Assert.True(enemy.spawnedSoldiers.Count >= 3);

			for(int i = 0; i < 300 && !Play.Find("txt_Victory").GetComponent<Text>().enabled; i++) play.Do("seconds 1");
			Assert.Empty(local.spawnedSnowForts);
			Assert.Equal("Blue Victory", Play.Text("txt_Victory"));
			int held = PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer");
			Assert.Equal("You held your ground for\n" + held + " seconds", Play.Text("txt_TT"));
			// Ten more seconds must leave the kept time unchanged, so the stored time stays fixed
			// once the game is over.
			play.Do("seconds 10");
			Assert.Equal(held, PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer"));

			play.Do("click btn_LeaveGame");
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.Equal("Your best time: " + held + " seconds", Play.Text("txt_WideOpen_EndlessWavesTimer"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
