using UnityEngine;
using UnityEngine.Networking;

/// <summary>The single-player levels: the battle map with each level's own objects.</summary>
public static partial class Scenes
{
	static void Levels()
	{
		EngineHost.RegisterScene("ASFTF_SP_Level1", Level1);
		EngineHost.RegisterScene("ASFTF_SP_Level2", Level2);
		EngineHost.RegisterScene("ASFTF_SP_Level3", Level3);
		EngineHost.RegisterScene("ASFTF_SP_Level4", Level4);
		EngineHost.RegisterScene("ASFTF_SP_WideOpen_Endless_Blue", () => EndlessWaves());
		EngineHost.RegisterScene("ASFTF_SP_WideOpen_CrushTheFort", () => CrushTheFort());
		EngineHost.RegisterScene("ASFTF_SP_WideOpen_Small", () => Skirmish(false));
		EngineHost.RegisterScene("ASFTF_SP_WideOpen", () => Skirmish(false));
		EngineHost.RegisterScene("ASFTF_SP_TwoHills", () => Skirmish(true));
		EngineHost.RegisterScene("ASFTF_SP_BigHill", () => Skirmish(true));
	}

	/// <summary>
	/// A skirmish map: the player against the computer's Spawner placed in the scene; the game is a
	/// plain single-player scenario.
	/// </summary>
	static Battle Skirmish(bool lanes)
	{
		Battle battle = BattleMap("Main Camera", true, lanes);
		Game<SinglePlayerScenario>().currentNetworkManager = battle.networkManager;
		GameObject enemy = Object.Instantiate(battle.prefabs.spawner);
		enemy.name = "EnemySpawner";
		Spawner spawner = enemy.GetComponent<Spawner>();
		spawner.faction = 1;
		spawner.AI = true;
		enemy.AddComponent<EnemySpawnerAI>().activeAI = true;
		return battle;
	}

	/// <summary>
	/// Endless waves: the battle map hosted by the mode's own manager, the scenario on
	/// "SinglePlayerGame", and the countdown and survival-time lines.
	/// </summary>
	static Battle EndlessWaves()
	{
		Battle battle = BattleMap("Main Camera", false, false);
		Label("txt_Warning", battle.hud, 640, 560);
		Label("txt_Timer", battle.hud, 640, 690);
		SinglePlayerEndlessWavesScenario scenario = Game<SinglePlayerEndlessWavesScenario>();
		NetworkManager_SinglePlayerEndlessWaves manager = Thing("NetworkManager", 0, 0).AddComponent<NetworkManager_SinglePlayerEndlessWaves>();
		manager.playerPrefab = battle.prefabs.spawner;
		manager.dontDestroyOnLoad = false;
		scenario.currentNetworkManager = battle.networkManager = manager;
		LeaveToMenuButton(scenario.MainMenu, scenario.MainMenuOver, scenario.MainMenuOut);
		return battle;
	}

	/// <summary>Crush the fort: the battle map seen through "Camera (eye)", the scenario, and the warning and timer lines.</summary>
	static Battle CrushTheFort()
	{
		Battle battle = BattleMap("Camera (eye)", true, false);
		Label("txt_Warning", battle.hud, 640, 560);
		Label("txt_Timer", battle.hud, 640, 690);
		SinglePlayerCrushTheFortScenario scenario = Game<SinglePlayerCrushTheFortScenario>();
		scenario.currentNetworkManager = battle.networkManager;
		LeaveToMenuButton(scenario.MainMenu, scenario.MainMenuOver, scenario.MainMenuOut);
		return battle;
	}
}
