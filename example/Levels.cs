using UnityEngine;
using UnityEngine.Networking;

/// <summary>The single-player levels: the battle map with each level's own objects.</summary>
public static partial class Scenes
{
	static void Levels()
	{
		foreach(string level in new[] { "ASFTF_SP_Level1", "ASFTF_SP_Level2", "ASFTF_SP_Level3", "ASFTF_SP_Level4" })
			EngineHost.RegisterScene(level, () => BattleMap("Main Camera", true, false));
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
		GameObject game = Thing("SinglePlayerGame", 0, 0);
		game.AddComponent<NetworkIdentity>();
		game.AddComponent<SinglePlayerScenario>().currentNetworkManager = battle.networkManager;
		GameObject enemy = Object.Instantiate(battle.prefabs.spawner);
		enemy.name = "EnemySpawner";
		Spawner spawner = enemy.GetComponent<Spawner>();
		spawner.faction = 1;
		spawner.AI = true;
		enemy.AddComponent<EnemySpawnerAI>().activeAI = true;
		return battle;
	}
}
