/*
 * Plays the second tutorial level. The enemy fort starts unbuilt, the player upgrades a fort and
 * sends a builder, and the enemy answers with a level 2 hurler before its AI is switched on
 * without catapults. After that, a loop runs once a second until the enemy has no fort. It spends
 * credits on snowmen and a second fort, otherwise sends soldiers, and requests the medic whenever
 * energy allows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level2Tests
{
	[Fact]
	public void TutorialStepsSetTheEnemyOnAndTakingItsFortsWinsTheLevel()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_Level2", "seconds 5");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			Assert.StartsWith("Commander! Scouts", Play.Text("txt_Tutorial"));
			Assert.False(((SnowFort)enemy.spawnedSnowForts[0]).built);
			play.Do("click btn_Continue", "seconds 4", "click btn_Continue", "seconds 4", "click btn_Continue", "seconds 1");
			Assert.Contains("<b>Use it to upgrade your snowfort.</b>", Play.Text("txt_Tutorial"));

			SnowFort fort = (SnowFort)local.spawnedSnowForts[0];
			play.Do("click btn_Upgrade", "seconds 1");
			Assert.Equal(2, fort.level);
			Assert.StartsWith("Next, <b>send a builder", Play.Text("txt_Tutorial"));
			play.Do("click btn_Builder", "seconds 1");
			Assert.Single(enemy.spawnedSoldiers);
			play.Do("click btn_Continue", "seconds 1", "click btn_Continue", "seconds 1");
			// The boosted hurler is the enemy's second soldier, at index 1.
			Hurler boosted = (Hurler)enemy.spawnedSoldiers[1];
			Assert.Equal(2, boosted.level);
			Assert.StartsWith("Defend your base", Play.Text("txt_Tutorial"));
			play.Do("click btn_Continue", "seconds 1");
			Assert.True(enemy.GetComponent<EnemySpawnerAI>().activeAI);
			Assert.False(enemy.GetComponent<EnemySpawnerAI>().allowCatapults);

			// Two snowmen and a second fort behind the lines, then hurlers with one builder among them to
			// take the forts, and the medic whenever there is the energy for it.
			for(int i = 0; i < 300 && enemy.spawnedSnowForts.Count > 0; i++)
			{
				// Each snowman's x is -30 + 6 × count, so the first goes to -30 and the second to
				// -24. When neither a snowman nor a fort is due, a builder is sent only while none
				// of the player's soldiers is one, and a hurler otherwise.
				if(local.credits >= 250 && local.spawnedSnowmen.Count < 2) play.Do("click btn_Snowman", "move " + (-30 + 6 * local.spawnedSnowmen.Count) + " 3", "frames 35", "press");
				else if(local.credits >= 250 && local.spawnedSnowForts.Count < 2) play.Do("click btn_Snowfort", "move -15 3", "frames 35", "press");
				else play.Do(System.Array.Exists(local.spawnedSoldiers.ToArray(), s => s is Builder) ? "click btn_Hurler" : "click btn_Builder");
				if(local.currentEnergy >= local.medicEnergyCost) play.Do("click btn_RequestMedic");
				play.Do("seconds 1");
			}
			play.Do("seconds 1");
			Assert.Equal(1, PlayerPrefs.GetInt("SP_Level2Completed"));
			Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameWins"));

			play.Do("click btn_VictoryMenu", "seconds 1");
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.True(Play.Find("btn_Level2").transform.FindChild("Image").FindChild("Completed").GetComponent<Image>().enabled);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
