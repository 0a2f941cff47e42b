using System;
using UnityEngine;
using UnityEngine.Networking;

public static partial class Scenes
{
	/// <summary>
	/// Endless waves: the battle map hosted by the mode's own manager (not BattleMap's single-player
	/// one), the scenario on "SinglePlayerGame", and the countdown and survival-time lines.
	/// </summary>
	static Battle EndlessWaves()
	{
		Battle battle = BattleMap("Main Camera", false, false);
		Label("txt_Warning", battle.hud, 640, 560);
		Label("txt_Timer", battle.hud, 640, 690);
		GameObject game = Thing("SinglePlayerGame", 0, 0);
		game.AddComponent<NetworkIdentity>();
		SinglePlayerEndlessWavesScenario scenario = game.AddComponent<SinglePlayerEndlessWavesScenario>();
		NetworkManager_SinglePlayerEndlessWaves manager = Thing("NetworkManager", 0, 0).AddComponent<NetworkManager_SinglePlayerEndlessWaves>();
		manager.playerPrefab = battle.prefabs.spawner;
		manager.dontDestroyOnLoad = false;
		scenario.currentNetworkManager = battle.networkManager = manager;
		LeaveHover(scenario.MainMenuOver, scenario.MainMenuOut);
		return battle;
	}

	// The leave button's label and icon, which a mode's MainMenuOver/Out show and turn.
	static void LeaveHover(Action over, Action outOf)
	{
		GameObject leave = GameObject.Find("btn_LeaveGame");
		Picture("Image", leave.transform);
		Label("Text", leave.transform, 0, 0, "Main Menu").enabled = false;
		Host.Hover(leave, over, outOf);
	}
}
