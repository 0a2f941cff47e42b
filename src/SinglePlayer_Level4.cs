using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
/// <summary>
/// Script for modifying level 4 of single player to create intro tutorial.
/// </summary>
public class SinglePlayer_Level4 : SinglePlayerScenario{
	/// <summary>
	/// Current network manager for the game running
	/// </summary>
	public NetworkManager_SinglePlayer currentNetworkManager;

	/// <summary>
	/// Prevent AI from being set a second time via Update();
	/// </summary>
	private bool AISet;
	/// <summary>
	/// Tracks if the session a real single player session to be logged.
	/// </summary>
	private bool gameCounterIncremented;
	/// <summary>
	/// Tracks if a win for the player has been tallied for logging.
	/// </summary>
	private bool gameWinCounterIncremented;


	/// <summary>
	/// AI spawner.
	/// </summary>
	public Spawner AISpawner;
	/// <summary>
	/// The player spawner.
	/// </summary>
	public Spawner playerSpawner;
	/// <summary>
	/// The tutorial display that appears for the player.
	/// </summary>
	public RectTransform pnl_Tutorial;
	/// <summary>
	/// Tutorial text object.
	/// </summary>
	public Text txt_Tutorial;
	/// <summary>
	/// Continue button for the tutorial messages.
	/// </summary>
	public Button btn_Continue;
	/// <summary>
	/// The exclamation mark icon that moves around during camera movements.
	/// </summary>
	public GameObject exclamationMark;
	/// <summary>
	/// The current step of the tutorial
	/// </summary>
	public int currentStep = 0;
	/// <summary>
	/// The main camera.
	/// </summary>
	public CameraControl camera_Main;

	public string achievementID = string.Empty;

	/// <summary>
	/// Reference to whether or not the tips and tricks were shown before the tutorial.
	/// </summary>
	private int prevToolTipSetting;

	/// <summary>
	/// Spawns single player level 4 board with the single player AI and creates references to 
	/// AI Spawners.
	/// </summary>
	void Start () {
		//Instantiates new Spawner, assigns it's faction to enemy, gives it's AI it's own code for single player.
		GameObject AIplayer = GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0,0,0), new Quaternion(0,0,0,0)) as GameObject;

		// The object is spawned on the network before its synced fields are set. Faction 1 is what
		// Update later searches for to find the enemy spawner. AI stays false here and is switched
		// on only once Update finds both spawners.
		NetworkServer.Spawn(AIplayer);
		AIplayer.GetComponent<Spawner>().faction = 1;
		AIplayer.GetComponent<Spawner>().AI = false;
		AIplayer.GetComponent<Spawner>().credits = 2000;

		// Saves the player's tooltip preference before Update forces it to 0 on every frame. The
		// saved value is only stored here and is not written back in this class.
		prevToolTipSetting = PlayerPrefs.GetInt ("showToolTips");

		AISpawner = AIplayer.GetComponent<Spawner>();
	}

	/// <summary>
	/// Shows the continue button by moving it into the main interface.
	/// </summary>
	private void showContinueButton()
	{
		// Uses local position, while hideContinueButton moves the world position far off screen.
		btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x,20f,1f);
	}

	/// <summary>
	/// Hides the continue button by moving it out of the main interface.
	/// </summary>
	private void hideContinueButton()
	{
		btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x,20000,1f);
	}
	
	/// <summary>
	/// Executes every frame to determine if any action is required by the level code. Sets single player AI
	/// on reference to the player spawner. Creates references to both spawners in the game.
	/// </summary>
	void Update () {

		//grabs the AI spawner created by the game
		if(!AISet)
		{
			Spawner[] targets = GameObject.FindObjectsOfType(typeof(Spawner)) as Spawner[];
			
			// Waits until exactly two spawners exist, the player's and the enemy's, so the AI is
			// attached only after both are registered.
			if(targets.Length == 2)
			{
				foreach(Spawner spawner in targets)
				{
					if(spawner.faction == 1)
					{
						//gives the game's intended AI control over the other spawner to create an enemy.
						spawner.AI = true;
						spawner.gameObject.AddComponent<EnemySpawnerAI>();
						// Setting this flag stops later frames from adding a second EnemySpawnerAI
						// to the same object.
						AISet = true;
						// The AI is added inactive so it does nothing during the tutorial. Step 14
						// switches it on.
						spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
					}
				}
			}
		}

		//creates a reference to a the player spawner as well.
		if(playerSpawner == null)
		{
			Spawner[] targets = GameObject.FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner spawner in targets)
			{
				if(spawner.faction == 0)
				{
					playerSpawner = spawner;
				}
			}
		}

		//Logs a single player game once the level has been running for a minute.
		if(!gameCounterIncremented && Time.timeSinceLevelLoad > 60f)
		{
			gameCounterIncremented = true;
			PlayerPrefs.SetInt ("SinglePlayerGameCount", PlayerPrefs.GetInt ("SinglePlayerGameCount") + 1);
		}

		// Runs every frame, so tooltips stay off even if something else turns them back on;
		// OnDestroy puts back the setting that Start kept.
		PlayerPrefs.SetInt ("showToolTips", 0);

		//code executes once the single player game is setup.
		if(AISpawner.setupComplete)
		{
			//do not allow any machines to be built in the initial setting of the level.
			if(currentStep < 5)
			{
				// Build buttons are hidden by moving them far off screen rather than disabling
				// them. This repeats every frame while currentStep is below 5. Each
				// GameObject.Find returns null if a button is missing from the scene, and the line
				// then throws.
				GameObject.Find("btn_Hurler").transform.position = new Vector3(GameObject.Find("btn_Hurler").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_Defender").transform.position = new Vector3(GameObject.Find("btn_Defender").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_Builder").transform.position = new Vector3(GameObject.Find("btn_Builder").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_Catapult").transform.position = new Vector3(GameObject.Find("btn_Catapult").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_Snowfort").transform.position = new Vector3(GameObject.Find("btn_Snowfort").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_Snowman").transform.position = new Vector3(GameObject.Find("btn_Snowman").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_RequestMedic").transform.position = new Vector3(GameObject.Find("btn_RequestMedic").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_RequestTransport").transform.position = new Vector3(GameObject.Find("btn_RequestTransport").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_PiercingCold").transform.position = new Vector3(GameObject.Find("btn_PiercingCold").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_FlashFreeze").transform.position = new Vector3(GameObject.Find("btn_FlashFreeze").transform.position.x, 10000, -10000f);
				GameObject.Find("btn_EmergencyFieldPromotion").transform.position = new Vector3(GameObject.Find("btn_EmergencyFieldPromotion").transform.position.x, 10000, -10000f);
			}

			//gives AI and player the appropriate credits, depending on the step.
			if(currentStep < 8)
			{
				// Credits are reset every frame until step 8, so anything spent during the early
				// tutorial is refilled on the next frame.
				AISpawner.credits = 1500;
				playerSpawner.credits = 1200;
			}

			//initiates tutorial by closing the gate for the AI as required.
			if(currentStep == 0)
			{
				//makes sure the AI cannot attack until it reaches it's destination
				foreach(SnowFort aiFort in AISpawner.spawnedSnowForts)
				{
					// Sets slots 0 to 3 on every enemy fort, so each fort must have at least four
					// slots.
					aiFort.slots[0].closed = false;
					aiFort.slots[1].closed = false;
					aiFort.slots[2].closed = true;
					aiFort.slots[3].closed = true;
				}

				currentStep = 1;
			}
		
			//aids ai in executing the various movement functions through the steps.
			if(currentStep == 1)
			{
				// Mutes the enemy spawner before it spawns its first soldier.
				AISpawner.GetComponent<AudioSource>().volume = 0f;
				AISpawner.Cmd_SpawnSoldier(0);
				currentStep = 2; //here is where you need to change this variable to skip the opening messages.
			}

			//start of tutorial: introduces the concept of bases with altitude differences
			if(currentStep == 2)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				// Steps 2, 4, 5, 7, 9, 10, 11, 12, 15 and 16 never advance by themselves. They
				// repeat every frame until continueTutorial raises currentStep.
				txt_Tutorial.text = "Commander! Scouts are reporting that the enemy has a base on higher ground.";

				showContinueButton();
			}

			//indicates that the enemy is now present, hides tutorial.
			if(currentStep == 3)
			{
				AISpawner.Cmd_SpawnSoldier(0);
				// Assumes the player already has at least one spawned snow fort. Index 0 throws if
				// the list is empty.
				SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				fort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(false);
				// The camera starts panning toward the enemy side. Step 4 waits for it to arrive.
				camera_Main.movetoXPosition(camera_Main.maxX,Time.time);
				currentStep++;
			}

			//player continues to explore with the AI until it hits the hill
			if(currentStep == 4)
			{
				// Counts as arrived within 10 units of maxX. With maxX = 100, any x above 90 shows
				// the message.
				if(camera_Main.transform.position.x > (camera_Main.maxX - 10))
				{
					SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
					fort.hideInterface();
					pnl_Tutorial.gameObject.SetActive(true);
					// Re-issued every frame while the message is up, which keeps the camera pinned
					// at maxX.
					camera_Main.movetoXPosition(camera_Main.maxX,Time.time);
					txt_Tutorial.text = "This gives them a bit of a defensive advantage.";
					
					showContinueButton();
				}
			}

			//mentions gameplay advantages for enemy in higher altitude
			if(currentStep == 5)
			{
				SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				fort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(true);
				camera_Main.movetoXPosition(camera_Main.maxX,Time.time);
				txt_Tutorial.text = "They'll have increased range and our troops will be slowed down while climbing the hill.";
				
				showContinueButton();
			}

			//new movement function
			if(currentStep == 6)
			{
				// Pans back to the player's side. The increment lets step 7 show its message in
				// the same frame.
				camera_Main.movetoXPosition(camera_Main.minX,Time.time);
				currentStep++;
			}

			//mentions solutions have arrived
			if(currentStep == 7)
			{
				SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				fort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(true);
				txt_Tutorial.text = "Fortunately we have a couple of solutions...";
				
				showContinueButton();
			}

			if(currentStep == 8)
			{	
				currentStep++;
			}

			//brings up catapult
			if(currentStep == 9)
			{
				string targetGameObjectName = "btn_Catapult";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10f, -100f);
				// Readiness is cleared every frame while these steps show, so the revealed buttons
				// cannot be used during the explanation.
				playerSpawner.catapultReady = false;

				txt_Tutorial.text = "Introducing the catapult. Capable of long range and high damage, the catapult can easily reach that higher ground.";
				
				showContinueButton();
			}

			//hides catapult
			if(currentStep == 10)
			{
				string targetGameObjectName = "btn_Catapult";
				// Moves the catapult button back off screen and brings the transport button in, so
				// only one featured button shows at a time.
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10000f, -100f);
				targetGameObjectName = "btn_RequestTransport";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10f, -100f);
				playerSpawner.catapultReady = false;
				playerSpawner.transportReady = false;
				txt_Tutorial.text = "The second way to that base is the snow-rocket propelled sled. ";
				
				showContinueButton();
			}
			//brings up transport
			if(currentStep == 11)
			{
				string targetGameObjectName = "btn_RequestTransport";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10f, -100f);
				
				playerSpawner.catapultReady = false;
				playerSpawner.transportReady = false;
				txt_Tutorial.text = "The second way to that base is the snow-rocket propelled sled.\nA marvel of snow engineering. The sled can pick up and deliver up to 3 troops right to their doorstep.";

				showContinueButton();
			}
			//hides transport
			if(currentStep == 12)
			{
				string targetGameObjectName = "btn_RequestTransport";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10000f, -100f);
				
				playerSpawner.catapultReady = false;
				playerSpawner.transportReady = false;
				txt_Tutorial.text = "Build an army and take that base!\n\nGood luck!";

				showContinueButton();
			}
			//brings up all the player interfaces
			if(currentStep == 13)
			{
				pnl_Tutorial.gameObject.SetActive(false);
				
				//moves to reveal primary objects
				string targetGameObjectName = "btn_Hurler";
				// Restores every button hidden before step 5 to the on-screen height used by steps
				// 9 and 11.
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_Defender";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_Builder";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_Catapult";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_Snowfort";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_Snowman";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_RequestMedic";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_RequestTransport";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				//powers
				targetGameObjectName = "btn_PiercingCold";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_FlashFreeze";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);
				targetGameObjectName = "btn_EmergencyFieldPromotion";
				GameObject.Find(targetGameObjectName).transform.position = new Vector3(GameObject.Find(targetGameObjectName).transform.position.x, 10, -100f);

				currentStep++;
			}
			// enables AI to begin playing.
			if(currentStep == 14 && playerSpawner.spawnedSoldiers.Count > 0)
			{
				AISpawner.GetComponent<EnemySpawnerAI>().activeAI = true;
				// The enemy AI is kept from using catapults.
				AISpawner.GetComponent<EnemySpawnerAI>().allowCatapults = false;	

				pnl_Tutorial.gameObject.SetActive(false);

				currentStep++;
			}

			//explains more wonky business about catapults
			if(currentStep == 15)
			{
				// The catapult tip appears only once the player owns a soldier with a Catapult
				// component. It then repeats each frame until the player continues.
				if(playerSpawner.spawnedSoldiers.Count > 0)
				{
					foreach(Soldier soldier in playerSpawner.spawnedSoldiers)
					{
						if(soldier.GetComponent<Catapult>())
						{
							camera_Main.movetoXPosition(camera_Main.minX,Time.time);
							pnl_Tutorial.gameObject.SetActive(true);
							showContinueButton();
							txt_Tutorial.text = "A little more about catapults: Catapults can be commanded to hold position. Catapults that are holding position double their range and will actively target enemy structures and soldiers.";
						}
					}
				}
			}

			if(currentStep == 16)
			{
				pnl_Tutorial.gameObject.SetActive(false);
			}

			// Checked every frame once setup is done. After the last enemy fort is gone,
			// completion and the achievement report repeat on every following frame.
			if(AISpawner.spawnedSnowForts.Count == 0)
			{
				PlayerPrefs.SetInt("SP_Level4Completed",1);
				// Reports 100 as full progress. The result of the callback is ignored.
				Social.ReportProgress(achievementID,100,(bool success)=>{});
			}
		}
	}

	/// <summary>
	/// Continues the tutorial.
	/// </summary>
	public void continueTutorial()
	{
		// Advances by one from any step, including steps that also advance themselves.
		currentStep++;
	}

	/// <summary>
	/// The player has won the game, this code records that achievement.
	/// </summary>
	public override void logSinglePlayerWin()
	{
		// The flag limits the win count to one per instance of this level.
		if(!gameWinCounterIncremented)
		{
			gameWinCounterIncremented = true;
			PlayerPrefs.SetInt ("SinglePlayerGameWins", PlayerPrefs.GetInt ("SinglePlayerGameWins") + 1);
		}
	}
	
	/// <summary>
	/// Executes when mouse is over the back to main menu button.
	/// </summary>
	public void MainMenuOver()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(180f, Vector3.forward);
	}
	
	/// <summary>
	/// Executes when mouse is not over the back to main menu button.
	/// </summary>
	public void MainMenuOut()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(90f, Vector3.forward);
	}
	
	/// <summary>
	/// Shuts down the Network client and Server to take the player out of the game.
	/// </summary>
	public void MainMenu()
	{
		// Stops the client and the host, then restarts the transport layer before loading the menu
		// scene, so a later game starts on a freshly initialised transport.
		currentNetworkManager.StopClient ();
		currentNetworkManager.StopHost ();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	void OnDestroy()
	{
		PlayerPrefs.SetInt ("showToolTips", prevToolTipSetting);
	}
}
