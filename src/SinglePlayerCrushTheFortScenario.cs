/*
 * Runs a single-player round in which the player attacks a prepared enemy fort and is timed. Start
 * spawns the player's network spawner and records the start time. Update then finds the spawners
 * every frame and, guarded by one-shot flags and elapsed seconds, builds the faction 1 base with
 * placeFort1, placeSnowmen, soldiers and AI, then upgrades and garrisons its two forts, steers the
 * camera and counts the game after 8 seconds. A win or a loss is shown once through the shared
 * resultLogged flag, and a win also stores the best time and reports it to a leaderboard.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;


public class SinglePlayerCrushTheFortScenario : SinglePlayerScenario {


	/// <summary>
	/// Time.time at Start; every elapsed-seconds check in Update and the stored win time are
	/// measured from it.
	/// </summary>
	public  float startTimeTick;
	bool AIStarted = false;
	bool positionsSet = false;
	Text txt_Warning;
	Text txt_Timer;
	/// <summary>
	/// Whole seconds elapsed, refreshed every 30th frame in Update; the win message and leaderboard
	/// score use this value, so it can trail the true time by up to 30 frames.
	/// </summary>
	float survivalTime;
	bool gameOver = false;

	void Start(){
		startTimeTick = Time.time;
		txt_Timer = GameObject.Find ("txt_Timer").GetComponent<Text>();
		// The player spawner is spawned on the server, then set to faction 1, human-controlled,
		// with 3000 credits, a 100-soldier cap and energy regen 3.
		GameObject player = (GameObject)Instantiate (currentNetworkManager.playerPrefab, new Vector3(0, 0, 00), new Quaternion(00, 0, 00, 00));
		NetworkServer.Spawn (player);
		player.GetComponent<Spawner> ().faction = 1;
		player.GetComponent<Spawner> ().AI = false;
		player.GetComponent<Spawner> ().credits = 3000;
		player.GetComponent<Spawner> ().baseMaxSoldiers = 100;
		player.GetComponent<Spawner> ().baseEnergyRegen = 3;
		// startTime is wall-clock time read by calculateScore, separate from the Time.time tick
		// above.
		startTime = DateTime.Now;
		Camera.main.transform.position = new Vector3(-10, Camera.main.transform.position.y, Camera.main.transform.position.z);
	}

	void Update(){
		// Spawners are looked up fresh every frame, and most steps below act only when exactly two
		// exist.
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		// Runs once (enemySetUp) and waits until both spawners exist and the first one reports
		// setup complete, so the fort, snowmen and soldiers are placed on a ready spawner.
		if(!enemySetUp && spawners.Length == 2 && spawners[0].setupComplete){
			CameraControl cc = FindObjectOfType<CameraControl>();
			foreach(Spawner sp in spawners){
				if(sp.faction == 1){
					//place fort 1
					//place snowmen
					placeFort1(sp);
					placeSnowmen(sp);
					// Credits are set to 20000, then nine soldiers are requested with type
					// arguments 2, 0, 0, 0, 2, 0, 0, 0, 3; the positions step below reads indices
					// 0 to 7 of spawnedSoldiers.
					sp.credits = 20000;
					sp.spawnSoldier(2);
					sp.spawnSoldier(0);
					sp.spawnSoldier(0);
					sp.spawnSoldier(0);
					sp.spawnSoldier(2);
					sp.spawnSoldier(0);
					sp.spawnSoldier(0);
					sp.spawnSoldier(0);
					sp.spawnSoldier(3);
					sp.AI = true;
					
					
					// The faction 1 spawner is handed to EnemySpawnerCrushTheFortAI, and
					// enemySetUp stops this whole block from running again.
					sp.gameObject.AddComponent<EnemySpawnerCrushTheFortAI>();
					enemySetUp = true;
					sp.economyOverride = true;
				}
				else{
					// Any other spawner is reset to 3000 credits and keeps its normal economy.
					sp.credits = 3000;
					sp.economyOverride = false;
				}
			}
		}
		if(!positionsSet && spawners.Length == 2){
			foreach(Spawner sp in spawners){
				// Waits until faction 1 holds exactly two forts; positionsSet then keeps this step
				// from repeating.
				if(sp.faction == 1 && sp.spawnedSnowForts.Count == 2){
					foreach(SnowFort sf in sp.spawnedSnowForts){
						sp.credits = 20000;
						// Each fort is lowered to y = -0.5 and set to level 3, with every block
						// active, placed, built and at full health, and all of its slots opened.
						sf.currentPosition = new Vector3(sf.currentPosition.x , -0.5f, sf.currentPosition.z);
						positionsSet = true;
						sf.level = 3;
						foreach(SnowBlock block in sf.blocks){
							block.active = true;
							block.placed = true;
							block.built = true;
							block.health = block.maxHealth;
						}
						// updateFortToLevel runs after the blocks are filled in, so it sees the
						// level-3, fully built fort.
						sf.updateFortToLevel();
						foreach(SnowFortSlot slot in sf.slots){
							slot.active = true;
							slot.closed = false;
						}
					}
					// Soldiers 0-3 go beside slots 0-3 of fort 1 (x offset +1, then +2) and
					// soldiers 4-7 beside slots 0-3 of fort 0 (x offset +1.5), all at y = 1; at
					// least eight spawned soldiers and four slots per fort are needed, or the
					// indexing throws.
					Soldier soldier = (Soldier)sp.spawnedSoldiers[0];
					SnowFort fort = (SnowFort)sp.spawnedSnowForts[1];
					SnowFortSlot slott = fort.slots[0];
					soldier.transform.position = new Vector3(slott.transform.position.x + 1, 1, soldier.currentPosition.y);
					soldier = (Soldier)sp.spawnedSoldiers[1];
					fort = (SnowFort)sp.spawnedSnowForts[1];
					slott = fort.slots[1];
					soldier.transform.position = new Vector3(slott.transform.position.x + 2, 1, soldier.currentPosition.y);
					soldier = (Soldier)sp.spawnedSoldiers[2];
					fort = (SnowFort)sp.spawnedSnowForts[1];
					slott = fort.slots[2];
					soldier.transform.position = new Vector3(slott.transform.position.x + 2, 1, soldier.currentPosition.y);
					soldier = (Soldier)sp.spawnedSoldiers[3];
					fort = (SnowFort)sp.spawnedSnowForts[1];
					slott = fort.slots[3];
					soldier.transform.position = new Vector3(slott.transform.position.x + 2, 1, soldier.currentPosition.y);

					soldier = (Soldier)sp.spawnedSoldiers[4];
					fort = (SnowFort)sp.spawnedSnowForts[0];
					slott = fort.slots[0];
					soldier.transform.position = new Vector3(slott.transform.position.x + 1.5f, 1, soldier.currentPosition.y);
					soldier = (Soldier)sp.spawnedSoldiers[5];
					fort = (SnowFort)sp.spawnedSnowForts[0];
					slott = fort.slots[1];
					soldier.transform.position = new Vector3(slott.transform.position.x + 1.5f, 1, soldier.currentPosition.y);
					soldier = (Soldier)sp.spawnedSoldiers[6];
					fort = (SnowFort)sp.spawnedSnowForts[0];
					slott = fort.slots[2];
					soldier.transform.position = new Vector3(slott.transform.position.x + 1.5f, 1, soldier.currentPosition.y);
					soldier = (Soldier)sp.spawnedSoldiers[7];
					fort = (SnowFort)sp.spawnedSnowForts[0];
					slott = fort.slots[3];
					soldier.transform.position = new Vector3(slott.transform.position.x + 1.5f, 1, soldier.currentPosition.y);
					// Once the forts are garrisoned, the camera pans to its right limit and the
					// warning shows the goal; the 4-second check below later pulls it back to
					// minX.
					Camera.main.GetComponent<CameraControl>().movetoXPosition(Camera.main.GetComponent<CameraControl>().maxX, Time.time);
					GameObject.Find("txt_Warning").GetComponent<Text>().text = "Crush that fort!";

				}
			}
		}
		// After 60 seconds this only sets AIStarted, once a faction 1 spawner is present.
		if(Time.time - startTimeTick > 60 && !AIStarted && spawners.Length == 2){
			foreach(Spawner sp in spawners){
				if(sp.faction == 1){
					AIStarted = true;
				}
			}
		}
		if(!gameCounted){
			// Until gameCounted is set, once the camera is past x = 20 and more than 4 seconds have
			// passed, it is sent back to minX; this is called again on every such frame.
			if(GameObject.Find("Camera (eye)").GetComponent<CameraControl>().transform.position.x > 20f && Time.time - startTimeTick > 4){
				Camera.main.GetComponent<CameraControl>().movetoXPosition(Camera.main.GetComponent<CameraControl>().minX, Time.time);
			}
		}
		// At 8 seconds faction 1 gets one more type-3 soldier and its credits drop to 3000, the
		// warning is cleared and the game is counted; gameCounted is set even without two
		// spawners, so that extra soldier is then skipped for good.
		if(!gameCounted && Time.time - startTimeTick > 8){
			if(spawners.Length == 2){
				foreach(Spawner sp in spawners){
					if(sp.faction == 1){
						sp.spawnSoldier(3);
						sp.credits = 3000;
					}
					GameObject.Find("txt_Warning").GetComponent<Text>().text = string.Empty ;
				}
			}
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			
		}
		// Each achievement flag is set only in the callback, whatever success is, so the report
		// repeats every frame until the callback runs.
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
		// Every 30th frame the elapsed time is rounded to whole seconds, so 42.6 s shows "43
		// seconds".
		if(Time.frameCount % 30 == 0 && !gameOver){
			survivalTime = Mathf.RoundToInt(Time.time - startTimeTick);
			txt_Timer.text = Mathf.RoundToInt(Time.time - startTimeTick) + " seconds";
		}
	}
	/// <summary>
	/// Makes the faction's fort: the instance becomes the spawner's current selection in placing
	/// mode at (24, 0.5, -10), and only then is placeFort(true) called.
	/// </summary>
	void placeFort1(Spawner sp){
		//make a fort
		GameObject sf = (GameObject)Instantiate (sp.fortPrefab, new Vector3(0, 0, 0), new Quaternion(00, 0, 00, 00));
		SnowFort snowFort = sf.GetComponent<SnowFort>();
		snowFort.faction = sp.faction;
		sp.currentSelection = sf;
		sp.placing = true;
		snowFort.currentPosition = new Vector3(24, .5f, -10);
		sf.transform.position = snowFort.currentPosition;
		sp.placeFort(true);
	}
	/// <summary>
	/// Places four snowmen the same way as placeFort1, each set as the current selection before
	/// placeSnowman(true): three at x = 32, 36 and 40 at the spawner's height, and one at x = 19, y
	/// = -0.4, all at z = -10.
	/// </summary>
	void placeSnowmen(Spawner sp){
		GameObject snow1 = (GameObject)Instantiate (sp.snowmanPrefab, new Vector3(0, 0, 0), new Quaternion(00,0, 00, 00));
		Snowman snowman = snow1.GetComponent<Snowman>();
		snowman.faction = sp.faction;
		sp.currentSelection = snow1;
		sp.placing = true;
		snowman.currentPosition = new Vector3(32, sp.transform.position.y, -10);
		snow1.transform.position = snowman.currentPosition;
		sp.placeSnowman(true);
		//2
		snow1 = (GameObject)Instantiate (sp.snowmanPrefab, new Vector3(0, 0, 0), new Quaternion(00, 0, 00, 00));
		snowman = snow1.GetComponent<Snowman>();
		snowman.faction = sp.faction;
		sp.currentSelection = snow1;
		sp.placing = true;
		snowman.currentPosition = new Vector3(36, sp.transform.position.y, -10);
		snow1.transform.position = snowman.currentPosition;
		sp.placeSnowman(true);
		//3
		snow1 = (GameObject)Instantiate (sp.snowmanPrefab, new Vector3(0, 0, 0), new Quaternion(00, 0, 00, 00));
		snowman = snow1.GetComponent<Snowman>();
		snowman.faction = sp.faction;
		sp.currentSelection = snow1;
		sp.placing = true;
		snowman.currentPosition = new Vector3(40, sp.transform.position.y, -10);
		snow1.transform.position = snowman.currentPosition;
		sp.placeSnowman(true);
		//4
		snow1 = (GameObject)Instantiate (sp.snowmanPrefab, new Vector3(0, 0, 0), new Quaternion(00, 0, 00, 00));
		snowman = snow1.GetComponent<Snowman>();
		snowman.faction = sp.faction;
		sp.currentSelection = snow1;
		sp.placing = true;
		snowman.currentPosition = new Vector3(19, -.4f, -10);
		snow1.transform.position = snowman.currentPosition;
		sp.placeSnowman(true);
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
		// t.Minutes is the minutes component, 0 to 59, not total minutes. At 15 or less, i counts
		// down from 15 to that value and adds a weight that starts at 1 and rises at each multiple
		// of 3, so 12 minutes gives 2+2+2+3 = 9. Above 15 the weight falls instead, so 18 minutes
		// gives 0+0+0 = 0.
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
		// Credits and the building count come from the faction 0 spawner; if there is none, both
		// stay 0.
		foreach(Spawner sp in spawners){
			if(sp.faction == 0){
				credNum = sp.credits;
				playerNum = (sp.spawnedSnowForts.Count) + (sp.spawnedSnowmen.Count);
			}
		}
		minNum = playerNum * 2;

		enemyNum = Mathf.RoundToInt(credNum / 1000);
		// The sum is scaled by (enemy kills + 1) / (all kills + 1), so with no kills it is
		// unchanged; 9 minute points plus 2*3 buildings, with 9 enemy kills and 10 losses, gives
		// 15 * 10/20 = 7.5.
		calcScore = (finalMinNum + minNum) *((enemySoldiersKilled + 1f) /( soldiersKilled + enemySoldiersKilled + 1f));
		return calcScore;
		
	}
	public override void logSinglePlayerLoss(){
		// The resultLogged flag makes loss and win handling run only once, whichever comes first.
		if(!resultLogged){
			resultLogged = true;
			// A game that ends before the count at 8 seconds is counted here.
			if(!gameCounted) PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			GameObject vic = GameObject.Find("txt_Victory");
			// A loss shows the blue side's victory with a blue outline.
			vic.GetComponent<Text>().text = "Blue Victory";
			vic.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
			Text txt_TT = GameObject.Find ("txt_TT").GetComponent<Text>();
			txt_TT.text = "Wow... You, uh. Lost.";
		}
	}
	public override void logSinglePlayerWin(){
		if(!resultLogged){
			resultLogged = true;
			if(!gameCounted) PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			GameObject vic = GameObject.Find("txt_Victory");
			vic.GetComponent<Text>().text = "Red Victory!";
			vic.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);
			Text txt_TT = GameObject.Find ("txt_TT").GetComponent<Text>();
			txt_TT.text = "You crushed their fort in " + survivalTime + " seconds!";
			// The lowest time is kept: it is written when none is stored or the stored value is
			// larger than the current elapsed time, so a stored 95 with 80.4 s now stores 80.
			if(!PlayerPrefs.HasKey("WideOpen_CrushTheFortTimer") || PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer") > Time.time - startTimeTick){
				PlayerPrefs.SetInt ("WideOpen_CrushTheFortTimer", Mathf.RoundToInt(Time.time - startTimeTick));
			}
			// When the leaderboard call returns, the message is rewritten with extra exclamation
			// marks, whatever success is.
			Social.ReportScore(Mathf.RoundToInt(survivalTime), leaderBoard, (bool success) =>{
				txt_TT.text = "You crushed their fort in " + survivalTime + " seconds!!!";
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
	/// Leaving counts as a loss unless a result is already logged; networking is then stopped and
	/// the transport re-initialised before the main scene loads.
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
