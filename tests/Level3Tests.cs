/*
 * Covers both ways the third tutorial level can end, depending on where the stuck builder is sent.
 * Clicking the path control once sends it up the hill; a sled is then requested and the level is
 * won. Clicking it twice sends it back down, the player's fort falls and the level stays
 * unfinished.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level3Tests
{
	[Fact]
	public void UpTheHillAndOnTheSledTheBuilderTakesTheFortAndTheLevelIsWon()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_Level3", "seconds 5");
			Assert.Equal("One of our builders is stuck a short way behind enemy lines.", Play.Text("txt_Tutorial"));
			for(int i = 0; i < 8; i++) play.Do("click btn_Continue", "seconds 2");
			Assert.Equal("Click the control point so that the arrow points up the hill.", Play.Text("txt_Tutorial"));

			// Eight seconds after the click, the builder is in a lane other than 0.
			play.Do("click btn_PathControl0", "seconds 8");
			Soldier builder = (Soldier)Play.Side(true).spawnedSoldiers[0];
			Assert.NotEqual(0, builder.currentLane);
			Assert.StartsWith("Looks like that builder will make it.", Play.Text("txt_Tutorial"));
			play.Do("click btn_Continue", "frames 3", "click btn_RequestTransport");
			Assert.NotNull(Object.FindObjectOfType<Sled>());

			// Waits at most 40 seconds for the completed flag, then two more.
			for(int i = 0; i < 40 && PlayerPrefs.GetInt("SP_Level3Completed") == 0; i++) play.Do("seconds 1");
			play.Do("seconds 2");
			Assert.Equal(1, PlayerPrefs.GetInt("SP_Level3Completed"));
			Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameWins"));
			Assert.Empty(Play.Side(false).spawnedSnowForts);
			Assert.Empty(EngineHost.Exceptions);

			play.Do("click btn_LeaveGame", "seconds 1");
			Assert.Equal("Main", EngineHost.CurrentScene);
			Assert.True(Play.Find("btn_Level3").transform.FindChild("Image").FindChild("Completed").GetComponent<Image>().enabled);
			// Tool tips are still switched on after the level is finished.
			Assert.Equal(1, PlayerPrefs.GetInt("showToolTips"));
		}
	}

	[Fact]
	public void TheBuilderSentBackDownTheHillFallsAndTheLevelIsLost()
	{
		// A game whose builder, sent back to the lower lane, falls to the hurlers.
		using(Play play = new Play(2))
		{
			play.Do("click btn_SinglePlayer", "click btn_Level3", "seconds 5");
			for(int i = 0; i < 8; i++) play.Do("click btn_Continue", "seconds 2");
			// The second click, five frames after the first, turns the arrow back.
			play.Do("click btn_PathControl0", "frames 5", "click btn_PathControl0", "seconds 8");
			Assert.StartsWith("Looks like that builder isn't going to make it.", Play.Text("txt_Tutorial"));

			Spawner local = Play.Side(true);
			for(int i = 0; i < 60 && local.spawnedSnowForts.Count > 0; i++) play.Do("seconds 1");
			play.Do("seconds 1");
			Assert.Equal("Blue Victory", Play.Text("txt_Victory"));
			Assert.Equal(0, PlayerPrefs.GetInt("SP_Level3Completed"));
		}
	}
}
