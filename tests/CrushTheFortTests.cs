/*
 * Plays a full Crush the Fort game to victory and then a second game that surrenders, checking the
 * scene setup, the enemy's forts and snowmen, the victory texts and the saved best time. The main
 * loop ticks one second at a time for at most 600 seconds, calling the sled whenever energy
 * allows, moving the catapults forward with Siege and recruiting. Over ends the loop once the
 * victory text is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrushTheFortTests
{
	static bool Over() { return Play.Find("txt_Victory").GetComponent<Text>().enabled; }

	// A catapult holding its place throws twice as far (about 40): it holds once it has walked to
	// holdAt, and walks on when holdAt moves ahead of it (the near fort first, then the far one).
	static void Siege(Play play, Spawner local, float holdAt)
	{
		foreach(Soldier s in local.spawnedSoldiers)
		{
			Catapult c = s == null ? null : s.GetComponent<Catapult>();
			// A catapult is toggled when it still holds but stands behind holdAt, or walks but has
			// reached it; only one is toggled per call.
			if(c != null && c.holdingPosition == s.transform.position.x < holdAt)
			{
				play.ScrollTo(s.transform.position.x);
				play.Do("click " + Play.NameOf(s.gameObject), "frames 2", "click btn_CatapultMovement");
				return;
			}
		}
	}

	static void Recruit(Play play, int keep, params string[] order)
	{
		foreach(string b in order)
			if(Play.Find(b).GetComponent<Button>().interactable && Play.Side(true).credits >= keep + 200) { play.Do("click " + b); return; }
	}

	[Fact]
	public void TheFortsFallToCatapultsAndSledsForABestTimeAndSurrenderLoses()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_WideOpenCrushTheFort", "seconds 3");
			Assert.Equal("ASFTF_SP_WideOpen_CrushTheFort", EngineHost.CurrentScene);
			Spawner local = Play.Side(true), enemy = Play.Side(false);
			Assert.Equal(2, enemy.spawnedSnowForts.Count);
			Assert.Equal(4, enemy.spawnedSnowmen.Count);
			Assert.Equal(3, ((SnowFort)enemy.spawnedSnowForts[1]).level);
			Assert.True(enemy.spawnedSoldiers.Count >= 8);
			Assert.NotNull(enemy.GetComponent<EnemySpawnerCrushTheFortAI>());
			Assert.Equal("Crush that fort!", Play.Text("txt_Warning"));

			int catapults = 0;
			for(int i = 0; i < 600 && !Over(); i++)
			{
				if(local.currentEnergy >= local.transportEnergyCost) play.Do("click btn_RequestTransport");
				bool farFort = enemy.spawnedSnowForts.Count < 2;
				// Catapults hold at -14 while both forts stand and at 2 once one has fallen.
				Siege(play, local, farFort ? 2 : -14);
				if(catapults < 3 && local.credits >= local.catapultCost && Play.Find("btn_Catapult").GetComponent<Button>().interactable)
				{
					play.Do("click btn_Catapult");
					catapults++;
				}
				else if(catapults > 1)
					Recruit(play, catapults < 3 ? local.catapultCost : 0, farFort ? new[] { "btn_Hurler", "btn_Defender", "btn_Builder" } : new[] { "btn_Builder", "btn_Hurler", "btn_Defender" });
				play.Do("seconds 1");
			}
			Assert.Equal("Red Victory!", Play.Text("txt_Victory"));
			Assert.Empty(enemy.spawnedSnowForts);
			int best = PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer");
			Assert.Equal("You crushed their fort in " + best + " seconds!!!", Play.Text("txt_TT"));
			play.Do("seconds 1", "click btn_LeaveGame");
			Assert.Equal("Your best time: " + best + " seconds", Play.Text("txt_WideOpen_CrushTheFortTimer"));
			Assert.Equal("1 Single Player Game Played", Play.Text("txt_Stats_SinglePlayer"));
			Assert.Empty(EngineHost.Exceptions);
		}
		using(Play play = new Play())
		{
			play.Do("click btn_SinglePlayer", "click btn_WideOpenCrushTheFort", "seconds 10", "click btn_Menu", "click btn_Surrender", "seconds 1");
			Assert.Equal("Blue Victory", Play.Text("txt_Victory"));
			Assert.Equal("Wow... You, uh. Lost.", Play.Text("txt_TT"));
			// The best time saved by the first game is absent here, so each Play starts without
			// the earlier game's saved prefs.
			Assert.False(PlayerPrefs.HasKey("WideOpen_CrushTheFortTimer"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
