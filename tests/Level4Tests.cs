/*
 * Plays the fourth tutorial level. After seven Continue steps the player builds a catapult, which
 * switches the enemy AI on. Defenders are then sent once a second, and the sled carries them
 * uphill, until the level's completed flag is set. The menu then shows the level's mark, and tool
 * tips remain on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level4Tests
{
	[Fact]
	public void CatapultAndSledTakeTheBaseOnTheHillAndTheLevelIsWon()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_Level4", "seconds 5");
			Assert.Equal("Commander! Scouts are reporting that the enemy has a base on higher ground.", Play.Text("txt_Tutorial"));
			for(int i = 0; i < 7; i++) play.Do("click btn_Continue", "seconds 3");
			Assert.StartsWith("Build an army and take that base!", Play.Text("txt_Tutorial"));
			play.Do("click btn_Continue", "seconds 1");

			Spawner local = Play.Side(true);
			// Building a catapult is what starts the enemy and moves the tutorial on to its next
			// message.
			play.Do("click btn_Catapult", "seconds 2");
			Assert.True(Play.Side(false).GetComponent<EnemySpawnerAI>().activeAI);
			Assert.StartsWith("A little more about catapults", Play.Text("txt_Tutorial"));
			play.Do("click btn_Continue", "seconds 1");

			// Defenders walk out behind the catapult; the sled picks up three and carries them into
			// the enemy's forts, which they take.
			Button sled = Play.Find("btn_RequestTransport").GetComponent<Button>();
			for(int i = 0; i < 150 && PlayerPrefs.GetInt("SP_Level4Completed") == 0; i++)
			{
				// The sled is requested only when its button is interactable and at least four
				// soldiers are out.
				if(sled.interactable && local.spawnedSoldiers.Count >= 4) play.Do("click btn_RequestTransport");
				play.Do("click btn_Defender", "seconds 1");
			}
			play.Do("seconds 1");
			Assert.Equal(1, PlayerPrefs.GetInt("SP_Level4Completed"));
			Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameWins"));
			Assert.Empty(EngineHost.Exceptions);

			play.Do("click btn_LeaveGame", "seconds 1");
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.True(Play.Find("btn_Level4").transform.FindChild("Image").FindChild("Completed").GetComponent<Image>().enabled);
			Assert.Equal(1, PlayerPrefs.GetInt("showToolTips"));
		}
	}
}
