/*
 * Runs a single-player survival round: the player fortifies for a minute, then faces enemy waves
 * until losing, and the time survived is the score. Start spawns the player's spawner and records
 * the start time. Update shows countdown warnings, sets up the faction 1 spawner with an inactive
 * EnemySpawnerEndlessWavesAI, moves its forts away, switches the AI on after 60 seconds, counts
 * the game and keeps the longest survival time. A loss submits survivalTime to the leaderboard and
 * shows the result once the submission returns.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;

public class SinglePlayerEndlessWavesScenario : SinglePlayerScenario {

	public  float startTimeTick;
	bool AIStarted = false;
	bool positionsSet = false;
	Text txt_Warning;
	Text txt_Timer;
	/// <summary>
	/// Rounded seconds since Start, refreshed every 30th frame until gameOver is set in the loss
	/// callback; it is the leaderboard score.
	/// </summary>
	float survivalTime;
	bool gameOver = false;
	void Start(){
		startTimeTick = Time.time;
		txt_Warning = GameObject.Find ("txt_Warning").GetComponent<Text>();
		txt_Timer = GameObject.Find ("txt_Timer").GetComponent<Text>();
		GameObject player = (GameObject)Instantiate (currentNetworkManager.playerPrefab, new Vector3(0, 0, 00), new Quaternion(00, 0, 00, 00));
		NetworkServer.Spawn (player);
		player.GetComponent<Spawner> ().faction = 1;
		player.GetComponent<Spawner> ().AI = false;
		player.GetComponent<Spawner> ().credits = 2000;
		player.GetComponent<Spawner> ().baseMaxSoldiers = 100;
		player.GetComponent<Spawner> ().baseEnergyRegen = 3;
		startTime = DateTime.Now;
	}

	void Update(){
		// The setup phase runs only until AIStarted, and after that each frame just clears the
		// warning.
		if(!AIStarted){
			
			// The thresholds are checked in order and the first match picks the message, so 20 s
			// falls under 30 and shows the 30-seconds text.
			if(Time.time - startTimeTick < 5){
				txt_Warning.text = "Scouts are reporting \nenemy forces\nabout a minute out!";
			}
			else if(Time.time - startTimeTick < 15){
				txt_Warning.text = "They're getting closer.\nFortify!";
			}
			else if(Time.time - startTimeTick < 30){
				txt_Warning.text = "About 30 seconds left.";
			}
			else if(Time.time - startTimeTick < 45){
				txt_Warning.text = "15 seconds to go!\nPrepare!";
			}
			else if(Time.time - startTimeTick < 51){
				txt_Warning.text = "10 seconds! Dig in!";
			}
			else if(Time.time - startTimeTick < 70){
				txt_Warning.text = "They'e here!";
			}
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(!enemySetUp && spawners.Length == 2 ){
				CameraControl cc = FindObjectOfType<CameraControl>();
				foreach(Spawner sp in spawners){
					if(sp.faction == 1){
						sp.AI = true;
						// The AI component is added but switched off, so faction 1 stays idle
						// until the 60-second step below; enemySetUp keeps this from repeating.
						sp.gameObject.AddComponent<EnemySpawnerEndlessWavesAI>();
						enemySetUp = true;
						sp.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = false;
					}
					else{
						// The other spawner gets 6250 credits with economyOverride, and the camera
						// is limited to x between -20 and 20.
						sp.credits = 6250;
						sp.economyOverride = true;
						cc.minX = -20;
						cc.maxX = 20;
					}
				}
			}
			if(!positionsSet && spawners.Length == 2){
				foreach(Spawner sp in spawners){
					if(sp.faction == 1 && sp.spawnedSnowForts.Count > 0){
						foreach(SnowFort sf in sp.spawnedSnowForts){
							// Faction 1 forts are moved to x = -10000, far outside that camera
							// range; positionsSet is set only once at least one fort exists, so
							// this retries until then.
							sf.currentPosition = new Vector3(-10000, sf.currentPosition.y, sf.currentPosition.z);
							positionsSet = true;
						}
					}
				}
			}
			// After 60 seconds the AI is switched on, which also ends the setup phase.
			if(Time.time - startTimeTick > 60 && !AIStarted && spawners.Length == 2){
				foreach(Spawner sp in spawners){
					if(sp.faction == 1){
						sp.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = true;
						AIStarted = true;
					
					}
				}
			}
		}
		else{
			txt_Warning.text = string.Empty;
		}
		// Counts the game once the fortify phase has ended; a game lost sooner is counted with
		// the loss.
		if(!gameCounted && Time.time - startTimeTick > 60){
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);

		}
		if(!meatGrinder1AchievementSent){
			if(enemySoldiersKilled >= 50){
				Social.ReportProgress(achievementID_meatGrinder1, 100, (bool success) =>{
					meatGrinder1AchievementSent = true;
				});
			}
		}
		if(!meatGrinder2AchievementSent){
			if(enemySoldiersKilled >= 100){
				Social.ReportProgress(achievementID_meatGrinder2, 100, (bool success) =>{
					meatGrinder2AchievementSent = true;
				});
			}
		}
		if(Time.frameCount % 30 == 0 && !gameOver){
			survivalTime = Mathf.RoundToInt(Time.time - startTimeTick);
			txt_Timer.text = Mathf.RoundToInt(Time.time - startTimeTick) + " seconds";
			// The stored time keeps the largest value, and a missing key reads as 0, so the first
			// check stores; a stored 120 with 130.4 s now stores 130.
			if(PlayerPrefs.GetInt ("WideOpen_EndlessWavesTimer") < Time.time - startTimeTick){
				PlayerPrefs.SetInt ("WideOpen_EndlessWavesTimer", Mathf.RoundToInt(Time.time - startTimeTick));
			}
			
		}
	}

	public float calculateScore(){
		float calcScore = 0;
		TimeSpan t =  DateTime.Now.Subtract(startTime);
		int enemyNum = 0;
		int playerNum = 0;
		int credNum = 0;
		int minNum = 0;
		int threshholdNum = 1;
		int finalMinNum = 0;
		int maxMins = t.Minutes;
		if(maxMins > 15){
			for(int i = 15; i < maxMins; i++){
				if(i % 3 == 0){
					threshholdNum--;
				}
				finalMinNum += threshholdNum;
			}
		}
		else{
			for(int i = 15; i >= maxMins; i--){
				if(i % 3 == 0){
					threshholdNum++;
				}
				finalMinNum += threshholdNum;
			}
		}
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner sp in spawners){
			if(sp.faction == 0){
				credNum = sp.credits;
				playerNum = (sp.spawnedSnowForts.Count) + (sp.spawnedSnowmen.Count);
			}
		}
		minNum = playerNum * 2;
		
		enemyNum = Mathf.RoundToInt(credNum / 1000);
		calcScore = (finalMinNum + minNum) *((enemySoldiersKilled + 1f) /( soldiersKilled + enemySoldiersKilled + 1f));
		return calcScore;

	}
	public override void logSinglePlayerLoss(){
		// All loss handling, including setting resultLogged, happens only in the score callback, so
		// until it runs, each call submits the score again.
		if(!resultLogged){
			Social.ReportScore (Mathf.RoundToInt(survivalTime), leaderBoard, (bool success) =>{
				resultLogged = true;
				gameOver = true;
				// A game lost before the count at 60 seconds is counted here.
				if(!gameCounted) PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
				GameObject vic = GameObject.Find("txt_Victory");
				vic.GetComponent<Text>().text = "Blue Victory";
				vic.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
				Text txt_TT = GameObject.Find ("txt_TT").GetComponent<Text>();
				txt_TT.text = "You held your ground for\n" + survivalTime + " seconds";
			});

		}
	}
	/// <summary>
	/// Hover handlers for the leave button: over shows its label and turns its image to 180
	/// degrees, and out hides the label and turns it back to 90.
	/// </summary>
	public void MainMenuOver(){
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find ("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation =  Quaternion.AngleAxis (180, Vector3.forward);
	}
	public void MainMenuOut(){
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find ("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation =  Quaternion.AngleAxis (90, Vector3.forward);
	}
	/// <summary>
	/// Leaving logs a loss, which submits the score, before networking is stopped, the transport
	/// re-initialised and the main scene loaded.
	/// </summary>
	public void MainMenu(){
		logSinglePlayerLoss();
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}
}
