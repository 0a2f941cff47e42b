using UnityEngine;
using UnityEngine.Networking;

public static partial class Scenes
{
	/// <summary>
	/// Level 4: the battle map with the tutorial's panel, continue button and exclamation mark;
	/// the level plays the enemy Spawner that it makes itself.
	/// </summary>
	static Battle Level4()
	{
		Battle battle = BattleMap("Main Camera", true, false);
		GameObject game = Thing("SinglePlayerGame", 0, 0);
		game.AddComponent<NetworkIdentity>();
		SinglePlayer_Level4 level = game.AddComponent<SinglePlayer_Level4>();
		level.currentNetworkManager = (NetworkManager_SinglePlayer)battle.networkManager;
		level.camera_Main = battle.camera.GetComponent<CameraControl>();
		TutorialPanel(battle, level.continueTutorial, out level.pnl_Tutorial, out level.txt_Tutorial, out level.btn_Continue, out level.exclamationMark);
		LeaveToMenuButton(level.MainMenu, level.MainMenuOver, level.MainMenuOut);
		return battle;
	}
}
