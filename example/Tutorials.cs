using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Levels 1 to 4, the tutorials: the battle map (with the upper lane for level 3) and the level on
/// "SinglePlayerGame", with the tutorial panel (its text and the Continue button, which the levels
/// show and hide by moving them), the exclamation mark, and the leave button wired to the level's
/// way back to the menu. Each level makes the enemy Spawner it plays itself.
/// </summary>
public static partial class Scenes
{
	static void Level1()
	{
		Battle battle = BattleMap("Main Camera", true, false);
		SinglePlayer_Level1 level = Game<SinglePlayer_Level1>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)battle.networkManager;
		level.camera_Main = battle.camera.GetComponent<CameraControl>();
		TutorialPanel(battle, level.continueTutorial, out level.pnl_Tutorial, out level.txt_Tutorial, out level.btn_Continue, out level.exclamationMark);
		LeaveToMenuButton(level.MainMenu, level.MainMenuOver, level.MainMenuOut);
	}

	static void Level2()
	{
		Battle battle = BattleMap("Main Camera", true, false);
		SinglePlayer_Level2 level = Game<SinglePlayer_Level2>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)battle.networkManager;
		level.camera_Main = battle.camera.GetComponent<CameraControl>();
		TutorialPanel(battle, level.continueTutorial, out level.pnl_Tutorial, out level.txt_Tutorial, out level.btn_Continue, out level.exclamationMark);
		LeaveToMenuButton(level.MainMenu, level.MainMenuOver, level.MainMenuOut);
	}

	static void Level3()
	{
		Battle battle = BattleMap("Main Camera", true, true);
		SinglePlayer_Level3 level = Game<SinglePlayer_Level3>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)battle.networkManager;
		level.camera_Main = battle.camera.GetComponent<CameraControl>();
		TutorialPanel(battle, level.continueTutorial, out level.pnl_Tutorial, out level.txt_Tutorial, out level.btn_Continue, out level.exclamationMark);
		LeaveToMenuButton(level.MainMenu, level.MainMenuOver, level.MainMenuOut);
	}

	static void Level4()
	{
		Battle battle = BattleMap("Main Camera", true, false);
		SinglePlayer_Level4 level = Game<SinglePlayer_Level4>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)battle.networkManager;
		level.camera_Main = battle.camera.GetComponent<CameraControl>();
		TutorialPanel(battle, level.continueTutorial, out level.pnl_Tutorial, out level.txt_Tutorial, out level.btn_Continue, out level.exclamationMark);
		LeaveToMenuButton(level.MainMenu, level.MainMenuOver, level.MainMenuOut);
	}

	/// <summary>The single-player game: the level's component on the object the soldiers look for.</summary>
	static T Game<T>() where T : SinglePlayerScenario
	{
		GameObject game = Thing("SinglePlayerGame", 0, 0);
		game.AddComponent<NetworkIdentity>();
		return game.AddComponent<T>();
	}

	static void TutorialPanel(Battle battle, System.Action onContinue, out RectTransform panel, out Text text, out Button next, out GameObject mark)
	{
		GameObject pnl = Ui("pnl_Tutorial", battle.hud, 640, 400);
		panel = pnl.GetComponent<RectTransform>();
		pnl.AddComponent<Image>();
		pnl.SetActive(false);
		text = Label("txt_Tutorial", pnl.transform, 0, 60);
		next = Press("btn_Continue", pnl.transform, 300, 20, onContinue);
		Label("Text", next.transform, 0, 0, "Continue");
		mark = Thing("exclamationMark", 10000, 10000);
		mark.AddComponent<SpriteRenderer>();
	}

	/// <summary>The leave button's label and arrow, which the level shows and turns on hover, and its click.</summary>
	static void LeaveToMenuButton(System.Action leaveGame, System.Action over, System.Action exit)
	{
		GameObject leave = GameObject.Find("btn_LeaveGame");
		leave.GetComponent<Button>().onClick.AddListener(() => leaveGame());
		Label("Text", leave.transform, 0, 0, "Main Menu").enabled = false;
		Picture("Image", leave.transform);
		Host.Hover(leave, over, exit);
	}
}
