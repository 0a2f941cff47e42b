/*
 * Exercises the main menu without starting a game. It covers the defaults on a fresh start, stored
 * preferences shown after reloading Main, moving between panels, the music and sound switches,
 * signing in, and each level button loading its own scene. Where a test sets PlayerPrefs values,
 * it reloads Main before checking the menu's text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Asks Play to print the named object and reports whether the output says it is on screen.
	/// </summary>
	static bool Shown(Play play, string name) { return play.Do("print " + name).Contains("on screen"); }

	[Fact]
	public void MenuOpensWithStatsBestTimesMarksAndMarchingSoldiers()
	{
		using(Play play = new Play())
		{
			Assert.Equal(1, PlayerPrefs.GetInt("Music"));
			Assert.Equal(1, PlayerPrefs.GetInt("showToolTips"));
			Assert.Equal("0 Single Player Games Played", Play.Text("txt_Stats_SinglePlayer"));
			Assert.Equal("0 Multiplayer Games Won", Play.Text("txt_Stats_MultiPlayerWon"));
			Assert.Equal("You don't have a time yet.", Play.Text("txt_WideOpen_EndlessWavesTimer"));

			PlayerPrefs.SetInt("SinglePlayerGameWins", 1);
			PlayerPrefs.SetInt("WideOpen_CrushTheFortTimer", 42);
			PlayerPrefs.SetInt("SP_Level2Completed", 1);
			// Thirty seconds let the marching soldiers on the menu run far enough to test their
			// wrap-around below.
			play.Do("load Main", "seconds 30");
			Assert.Equal("1 Single Player Game Won", Play.Text("txt_Stats_SinglePlayerWon"));
			Assert.Equal("Your best time: 42 seconds", Play.Text("txt_WideOpen_CrushTheFortTimer"));
			Assert.True(Play.Find("btn_Level2").transform.FindChild("Image").FindChild("Completed").GetComponent<Image>().enabled);
			Assert.False(Play.Find("btn_Level1").transform.FindChild("Image").FindChild("Completed").GetComponent<Image>().enabled);

			// Ten soldiers walk 1.4 a second from 13 behind the middle; past 15 a soldier goes back
			// behind the last one, so after 30 seconds none is further on.
			MainMenu menu = Object.FindObjectOfType<MainMenu>();
			Assert.Equal(10, menu.soldiers.Count);
			// Multiplying by directionModifier makes the check hold whichever way the soldiers
			// face, and 15.1 leaves a little room over the 15 turn-back point.
			foreach(GameObject soldier in menu.soldiers)
				Assert.True(soldier.transform.localPosition.x * menu.directionModifier < 15.1f);
		}
	}

	[Fact]
	public void NavigationShowsTheLevelsTheGamesAndTheWayBack()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_Tutorials");
			Assert.False(Shown(play, "Panel_MainMenu"));
			Assert.True(Shown(play, "btn_Level1"));
			Assert.False(Shown(play, "btn_WideOpen"));

			// Going Back and then to Single Player shows both the tutorial levels and the
			// wide-open maps, unlike the tutorials button alone.
			play.Do("click btn_SinglePlayerBack", "click btn_SinglePlayer");
			Assert.True(Shown(play, "btn_Level1"));
			Assert.True(Shown(play, "btn_WideOpen"));

			RectTransform store = Play.Find("btn_Store").GetComponent<RectTransform>();
			play.Do("click btn_SinglePlayerBack", "point btn_Store");
			// Pointing at the store button gives it a left offset of 5, and pointing elsewhere
			// puts it back to 20.
			Assert.Equal(5, store.offsetMin.x);
			play.Do("point btn_Multiplayer");
			Assert.Equal(20, store.offsetMin.x);
		}
	}

	[Fact]
	public void MusicAndSoundSwitchesAreKeptForTheNextMenu()
	{
		using(Play play = new Play())
		{
			play.Do("click btn_Music", "click btn_Sound");
			Assert.Equal(0, PlayerPrefs.GetInt("Music"));
			Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
			Assert.Equal(0, AudioListener.volume);

			play.Do("load Main");
			MainMenu menu = Object.FindObjectOfType<MainMenu>();
			// After the reload, the muted state comes from the stored preferences: the music
			// source is muted, the icon is tinted and the sound waves are hidden.
			Assert.True(menu.musicAudioSource.mute);
			Assert.Equal(new Color(255, 0, 0, 1), Play.Find("Music").GetComponent<Image>().color);
			Assert.False(Play.Find("SoundWaves").GetComponent<Image>().enabled);

			play.Do("click btn_Music", "click btn_Sound");
			Assert.False(menu.musicAudioSource.mute);
			Assert.True(Play.Find("SoundWaves").GetComponent<Image>().enabled);
			Assert.Equal(1, AudioListener.volume);
		}
	}

	[Fact]
	public void GooglePlaySignInLeaderboardAndAchievements()
	{
		using(Play play = new Play())
		{
			// Without a signed-in player, the login click changes nothing visible.
			play.Do("click btn_GooglePlayLogin");
			Assert.False(Play.Find("txt_PlayerName").GetComponent<Text>().enabled);
			Assert.False(Shown(play, "btn_Leaderboard"));

			// SignInForTest makes the next login click succeed with the given name.
			Social.SignInForTest("Snow General");
			play.Do("click btn_GooglePlayLogin");
			Assert.Equal("Snow General", Play.Text("txt_PlayerName"));
			Assert.True(Shown(play, "btn_Leaderboard"));
			Assert.False(Play.Find("txt_Stats_SinglePlayer").GetComponent<Text>().enabled);
			Assert.Contains("Leaderboards", play.Do("click btn_Leaderboard"));

			// Signed in, a menu view reports the builder's achievement once enough was built.
			PlayerPrefs.SetInt("StructuresBuilt", 30);
			play.Do("load Main");
			// With 30 structures built, loading the menu stores the achievement flag and reports
			// it as complete.
			Assert.Equal(1, PlayerPrefs.GetInt("achievement_master_builder"));
			Assert.Contains("ACHIEVEMENT_ID_MASTER_BUILDER: 100%", play.Do("click btn_Achievements"));
		}
	}

	[Fact]
	public void EachLevelButtonLoadsItsScene()
	{
		using(Play play = new Play())
		{
			string[][] levels = {
				new[] { "btn_Level1", "ASFTF_SP_Level1" }, new[] { "btn_Level2", "ASFTF_SP_Level2" },
				new[] { "btn_Level3", "ASFTF_SP_Level3" }, new[] { "btn_Level4", "ASFTF_SP_Level4" },
				new[] { "btn_WideOpenSmall", "ASFTF_SP_WideOpen_Small" }, new[] { "btn_WideOpen", "ASFTF_SP_WideOpen" },
				new[] { "btn_TwoHills", "ASFTF_SP_TwoHills" }, new[] { "btn_BigHill", "ASFTF_SP_BigHill" },
				new[] { "btn_WideOpenEndlessBlue", "ASFTF_SP_WideOpen_Endless_Blue" },
				new[] { "btn_WideOpenCrushTheFort", "ASFTF_SP_WideOpen_CrushTheFort" } };
			foreach(string[] level in levels)
			{
				// Each level starts from a fresh Main, so the click always comes from the single
				// player panel.
				play.Do("load Main", "click btn_SinglePlayer", "click " + level[0]);
				Assert.Equal(level[1], EngineHost.CurrentScene);
			}
			play.Do("load Main", "click btn_Multiplayer");
			Assert.Equal("NetworkLobby", EngineHost.CurrentScene);
		}
	}
}
