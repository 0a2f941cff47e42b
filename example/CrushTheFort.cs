using UnityEngine;
using UnityEngine.Networking;

public static partial class Scenes
{
	/// <summary>
	/// Crush the fort: the battle map seen through "Camera (eye)", the scenario on
	/// "SinglePlayerGame", and the warning and timer lines.
	/// </summary>
	static Battle CrushTheFort()
	{
		Battle battle = BattleMap("Camera (eye)", true, false);
		Label("txt_Warning", battle.hud, 640, 560);
		Label("txt_Timer", battle.hud, 640, 690);
		GameObject game = Thing("SinglePlayerGame", 0, 0);
		game.AddComponent<NetworkIdentity>();
		SinglePlayerCrushTheFortScenario scenario = game.AddComponent<SinglePlayerCrushTheFortScenario>();
		scenario.currentNetworkManager = battle.networkManager;
		LeaveHover(scenario.MainMenuOver, scenario.MainMenuOut);
		return battle;
	}
}
