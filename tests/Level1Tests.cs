/*
 * Walks the first tutorial level click by click. Each Continue moves the tutorial text on one
 * step. Several steps wait for the player to do what the text asks, such as opening fort slots,
 * summoning soldiers, placing a snowman or promoting a hurler, before the text moves on. Once the
 * tutorial panel is gone, hurlers and builders are sent until the enemy has no fort. The win then
 * shows as stored flags and as the Completed mark on the menu's level button.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level1Tests
{
	[Fact]
	public void TutorialStepsLeadToTakingTheEnemyFortAndTheMarkOnTheMenu()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_Level1", "seconds 5");
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			// The enemy waits while the tutorial runs.
			Assert.False(enemy.GetComponent<EnemySpawnerAI>().activeAI);
			Assert.StartsWith("Commander!", Play.Text("txt_Tutorial"));
			// The camera goes to the enemy's fort and back to ours.
			play.Do("click btn_Continue", "seconds 4", "click btn_Continue", "seconds 4");
			Assert.StartsWith("This is our fort", Play.Text("txt_Tutorial"));
			play.Do("click btn_Continue", "seconds 1", "click btn_Slot1", "click btn_Slot2", "seconds 1");
			SnowFort fort = (SnowFort)local.spawnedSnowForts[0];
			Assert.False(fort.slots[0].closed || fort.slots[1].closed);
			Assert.StartsWith("Excellent.", Play.Text("txt_Tutorial"));

			play.Do("click btn_Continue", "seconds 1", "click btn_Continue", "seconds 1", "click btn_Continue", "seconds 1", "click btn_Continue", "seconds 1");
			Assert.EndsWith("<b>Summon two soldiers.</b>", Play.Text("txt_Tutorial"));
			play.Do("click btn_Hurler", "seconds 1.2", "click btn_Defender", "seconds 1", "click btn_Continue", "seconds 1");
			Assert.StartsWith("<b>Click the snowman button.</b>", Play.Text("txt_Tutorial"));
			// The snowman is placed by moving the pointer with "move -25 3", letting 35 frames
			// pass and then pressing.
			play.Do("click btn_Snowman", "seconds 1", "move -25 3", "frames 35", "press", "seconds 1");
			Assert.Single(local.spawnedSnowmen);
			play.Do("click btn_Continue", "seconds 1", "click btn_Builder", "seconds 1");
			Assert.StartsWith("Excellent. Once that builder", Play.Text("txt_Tutorial"));

			// An emergency field promotion of the hurler in the fort.
			play.Do("click btn_Continue", "seconds 1", "click btn_Continue", "seconds 1", "click btn_Continue", "seconds 1");
			Soldier hurler = (Soldier)local.spawnedSoldiers[0];
			// The hurler is selected by clicking its own game object, and the promotion button is
			// clicked a few frames later.
			play.Do("click " + Play.NameOf(hurler.gameObject), "frames 4", "click btn_EmergencyFieldPromotion", "seconds 1");
			Assert.True(hurler.readyForPromotion());
			Assert.StartsWith("Great!", Play.Text("txt_Tutorial"));

			// The two in the fort are released, and the slots closed behind them.
			play.Do("click btn_Continue", "seconds 1", "point SnowFort(Clone)", "click btn_Slot1", "click btn_Slot2", "click btn_Slot1", "click btn_Slot2", "seconds 1");
			Assert.Equal("Good luck!", Play.Text("txt_Tutorial"));
			play.Do("click btn_Continue", "seconds 1");
			Assert.Null(Play.Find("pnl_Tutorial"));

			// Even rounds send a hurler and odd rounds a builder, one each second, for at most 200
			// rounds.
			for(int i = 0; i < 200 && enemy.spawnedSnowForts.Count > 0; i++) play.Do(i % 2 == 0 ? "click btn_Hurler" : "click btn_Builder", "seconds 1");
			play.Do("seconds 1");
			Assert.Equal(1, PlayerPrefs.GetInt("SP_Level1Completed"));
			Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameWins"));

			play.Do("click btn_LeaveGame", "seconds 1");
			Assert.Equal("Main", EngineHost.CurrentScene);
			// The mark is the enabled Image found under the button's Image and then Completed
			// children.
			Assert.True(Play.Find("btn_Level1").transform.FindChild("Image").FindChild("Completed").GetComponent<Image>().enabled);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
