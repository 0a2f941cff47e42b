using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;

/// <summary>
/// Base of the single-player levels and modes. Spawner calls logSinglePlayerWin or
/// logSinglePlayerLoss every 10th frame while a winner stands, so each is logged once
/// (resultLogged); the levels override them with their own messages and flags.
/// </summary>
public class SinglePlayerScenario : NetworkBehaviour {
	public NetworkManager currentNetworkManager;
	protected DateTime startTime;

	// once-only flags of the modes
	protected bool enemySetUp = false;
	protected bool gameCounted = false;
	protected bool resultLogged = false;

	protected bool meatGrinder1AchievementSent = false;
	protected bool meatGrinder2AchievementSent = false;
	public string achievementID_meatGrinder1 = string.Empty;
	public string achievementID_meatGrinder2 = string.Empty;
	public string leaderBoard = string.Empty;

	// counted by Soldier.finalizeDeath: faction 1 deaths and faction 0 deaths
	public int enemySoldiersKilled = 0;
	public int soldiersKilled = 0;

	public virtual void logSinglePlayerWin() {
		if(!resultLogged) {
			resultLogged = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}

	public virtual void logSinglePlayerLoss() {
		if(!resultLogged) {
			resultLogged = true;
			GameObject vic = GameObject.Find("txt_Victory");
			vic.GetComponent<Text>().text = "Blue Victory";
			vic.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
		}
	}
}
