using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Level 3: the battle map with lanes and the tutorial's panel, continue button and
	/// exclamation mark; the level plays the enemy Spawner that it makes itself.
	/// </summary>
	static Battle Level3()
	{
		Battle battle = BattleMap("Main Camera", true, true);
		GameObject game = Thing("SinglePlayerGame", 0, 0);
		game.AddComponent<NetworkIdentity>();
		SinglePlayer_Level3 level = game.AddComponent<SinglePlayer_Level3>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)battle.networkManager;
		level.camera_Main = battle.camera.GetComponent<CameraControl>();
		TutorialPanel(battle, level.continueTutorial, out level.pnl_Tutorial, out level.txt_Tutorial, out level.btn_Continue, out level.exclamationMark);
		LeaveToMenuButton(level.MainMenu, level.MainMenuOver, level.MainMenuOut);
		return battle;
	}

	/// <summary>The tutorial panel with its text and continue button, and the world's exclamation mark.</summary>
	static void TutorialPanel(Battle battle, System.Action onContinue, out RectTransform panel, out Text text, out Button next, out GameObject mark)
	{
		GameObject pnl = Ui("pnl_Tutorial", battle.hud, 640, 400);
		panel = pnl.GetComponent<RectTransform>();
		pnl.AddComponent<Image>();
		pnl.SetActive(false);
		text = Label("txt_Tutorial", pnl.transform, 0, 60);
		next = Press("btn_Continue", pnl.transform, 300, 20, onContinue);
		mark = Thing("exclamationMark", 10000, 10000);
		mark.AddComponent<SpriteRenderer>();
	}

	/// <summary>The in-game menu's leave button: its label and arrow, the level's click and hover.</summary>
	static void LeaveToMenuButton(System.Action leaveGame, System.Action over, System.Action exit)
	{
		GameObject leave = GameObject.Find("btn_LeaveGame");
		leave.GetComponent<Button>().onClick.AddListener(() => leaveGame());
		Label("Text", leave.transform, 0, 0, "Main Menu").enabled = false;
		Picture("Image", leave.transform);
		Host.Hover(leave, over, exit);
	}
}
