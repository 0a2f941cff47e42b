using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;

/// <summary>
/// Base of the single-player levels and modes. Spawner calls logSinglePlayerWin or
/// logSinglePlayerLoss every 10th frame while a winner stands, so each is logged once (ex); the
/// levels override them with their own messages and flags.
/// </summary>
public class SinglePlayerScenario : NetworkBehaviour {
	public NetworkManager currentNetworkManager;
	protected DateTime startTime;

	// once-only flags of the modes: ev (enemy set up), ew (intro over), ex (win or loss logged)
	protected bool ev = false;
	protected bool ew = false;
	protected bool ex = false;

	protected bool meatGrinder1AchievementSent = false;
	protected bool meatGrinder2AchievementSent = false;
	public string achievementID_meatGrinder1 = string.Empty;
	public string achievementID_meatGrinder2 = string.Empty;
	public string leaderBoard = string.Empty;

	// counted by Soldier.finalizeDeath: faction 1 deaths and faction 0 deaths
	public int enemySoldiersKilled = 0;
	public int soldiersKilled = 0;

	public virtual void logSinglePlayerWin() {
		if(!ex) {
			ex = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}

	public virtual void logSinglePlayerLoss() {
		if(!ex) {
			ex = true;
			GameObject vic = GameObject.Find("txt_Victory");
			vic.GetComponent<Text>().text = "Blue Victory";
			vic.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
		}
	}
}
