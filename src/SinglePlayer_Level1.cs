/*
 * Runs the first single-player level as a scripted tutorial driven by one integer, currentStep.
 * Start spawns a second player object over the network as faction 1. Update then finds both
 * Spawners, turns the faction 1 one into an idle AI opponent and keeps the faction 0 one as the
 * player. Once the AI side reports setupComplete, Update walks a chain of if blocks keyed on
 * currentStep every frame: some blocks advance the step when a game condition is met, and others
 * wait for continueTutorial to add one. Tooltips are forced off while the scene lives and restored
 * in OnDestroy, and losing every AI fort records level completion and an achievement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The step blocks in Update are tested in source order each frame. A block that advances the step
/// can therefore let a later block for the new value run in the same frame, for example 0 to 1 to
/// 2, or 14 to 15 to 16.
/// </summary>
public class SinglePlayer_Level1 : SinglePlayerScenario
{
	/// <summary>
	/// Passed to Social.ReportProgress with 100 percent once the AI spawner has no snow forts left.
	/// </summary>
	public string achievementID = string.Empty;

	public NetworkManager_SinglePlayer currentNetworkManager;
	/// <summary>
	/// Set once the faction 1 Spawner has its EnemySpawnerAI, which stops the spawner search at the
	/// top of Update.
	/// </summary>
	bool AISet;
	/// <summary>
	/// Keeps SinglePlayerGameCount from rising more than once per scene instance.
	/// </summary>
	bool gameCounterIncremented;
	/// <summary>
	/// Keeps SinglePlayerGameWins from rising more than once per scene instance, however often
	/// logSinglePlayerWin is called.
	/// </summary>
	bool gameWinCounterIncremented;
	/// <summary>
	/// Assigned in Start from the spawned object. Update reads setupComplete, spawnedSoldiers and
	/// spawnedSnowForts from it on every frame, so it must be set before the first Update.
	/// </summary>
	public Spawner AISpawner;
	/// <summary>
	/// Found in Update as the faction 0 Spawner. Most steps index spawnedSnowForts[0] on it, so the
	/// player needs at least one fort while those steps run.
	/// </summary>
	public Spawner playerSpawner;
	public RectTransform pnl_Tutorial;
	public Text txt_Tutorial;
	public Button btn_Continue;
	public GameObject exclamationMark;
	/// <summary>
	/// Steps 0 to 35 drive the main tutorial and 100 to 112 explain the HUD. continueTutorial adds
	/// one, and a value with no block of its own just waits for the next continue.
	/// </summary>
	public int currentStep;
	public CameraControl camera_Main;
	/// <summary>
	/// Holds the showToolTips value read in Start, before Update starts writing 0 to that
	/// preference.
	/// </summary>
	int prevToolTipSetting;
	
	/// <summary>
	/// Creates the network manager's player prefab at the origin and spawns it on the network. It
	/// is set up as a faction 1, non-AI spawner with 2000 credits and kept as AISpawner. Update
	/// later flips it to AI once two Spawners exist.
	/// </summary>
	void Start()
	{
		GameObject go = (GameObject) Instantiate(currentNetworkManager.playerPrefab, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f));
		NetworkServer.Spawn(go);

		go.GetComponent<Spawner>().faction = 1;
		go.GetComponent<Spawner>().AI = false;
		go.GetComponent<Spawner>().credits = 2000;

		// Read here, before the first Update overwrites the preference with 0, so the player's own
		// setting survives.
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");

		AISpawner = go.GetComponent<Spawner>();
	}

	/// <summary>
	/// Sets local y to 20 inside the button's parent, which brings it back after hideContinueButton
	/// moved it away.
	/// </summary>
	void showContinueButton()
	{
		btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x, 20, 1);
	}

	/// <summary>
	/// Hides the button by moving it to world y 20000 rather than deactivating it, so
	/// showContinueButton can restore it just by setting its local y.
	/// </summary>
	void hideContinueButton()
	{
		btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x, 20000, 1);
	}
	
	void Update()
	{
		if(!AISet)
		{
			// Waits until exactly two Spawners exist: the player's and the one spawned in Start.
			// With one Spawner, or three, it tries again next frame.
			Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];

			if(spawnerArray.Length == 2)
			{
				foreach(Spawner thisSpawner in spawnerArray)
				{
					if(thisSpawner.faction == 1)
					{
						// The faction 1 Spawner is flagged as AI and given an EnemySpawnerAI,
						// whose activeAI is switched off straight away. AddComponent runs before
						// GetComponent reads the component back.
						thisSpawner.AI = true;
						thisSpawner.gameObject.AddComponent<EnemySpawnerAI>();
						AISet = true;
						thisSpawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
					}
				}
			}
		}
		
		if(playerSpawner == null)
		{
			// Repeats each frame until a faction 0 Spawner is found. If there were several, the
			// last one in the array would be kept.
			Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			
			foreach(Spawner thisSpawner in spawnerArray)
			{
				if(thisSpawner.faction == 0)
				{
					playerSpawner = thisSpawner;
				}
			}
		}

		// Counts the game as played only after 60 seconds in the level, and the flag stops it
		// counting again.
		if(!gameCounterIncremented && Time.timeSinceLevelLoad > 60)
		{
			gameCounterIncremented = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
		}

		// Tooltips are forced off every frame so they cannot cover tutorial prompts.
		// prevToolTipSetting holds the old value, which OnDestroy puts back.
		PlayerPrefs.SetInt("showToolTips", 0);

		// No tutorial step runs until the AI spawner reports its setup finished.
		if(AISpawner.setupComplete)
		{
			// Past the camera intro, if the AI has fewer than two soldiers the tutorial jumps to
			// 35. For example, at step 20 with the AI count dropping from 2 to 1, step 35 runs
			// later in this frame and closes the panel. HUD steps of 100 and above are also past
			// 5, so the check covers them too.
			if(currentStep > 5 && AISpawner.spawnedSoldiers.Count < 2)
			{
				currentStep = 35;
			}
			// Hide the interface
			if(currentStep <= 5 || (currentStep > 16 && currentStep < 32))
			{
			 	SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
			}

			// The HUD explanation steps, 100 and above, keep the fort interface hidden as well.
			if(currentStep >= 100)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
			}
			
			string ability;
			GameObject creditsIndicator;
			Outline creditsIndicatorOutline;
			GameObject soldierCountIndicator;
			Outline soldierCountIndicatorOutline;
			GameObject energyIndicatorFill;
			GameObject energyIndicatorGauge;
			Image energyIndicatorGaugeImage;
			
			// Before step 5 every ability button is parked far off screen at y 10000, z -10000.
			// Later steps bring single buttons back to y 10 as each one is introduced.
			if(currentStep < 5)
			{
				ability = "btn_Hurler";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_Defender";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_Builder";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_Catapult";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_Snowfort";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_Snowman";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_RequestMedic";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_RequestTransport";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_PiercingCold";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_FlashFreeze";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
				ability = "btn_EmergencyFieldPromotion";
				GameObject.Find(ability).transform.position = new Vector3(GameObject.Find(ability).transform.position.x, 10000, -10000);
			}

			// Locks camera input and opens the four defensive slots of every AI fort. Step 1 then
			// runs in the same frame.
			if(currentStep == 0)
			{
				camera_Main.inputEnabled = false;
				foreach (SnowFort thisFort in AISpawner.spawnedSnowForts)
				{
					thisFort.slots[0].closed = false;
					thisFort.slots[1].closed = false;
					thisFort.slots[2].closed = false;
					thisFort.slots[3].closed = false;
				}
				currentStep = 1;
			}
			if(currentStep == 1)
			{
				// Mute the ai sound
				AISpawner.GetComponent<AudioSource>().volume = 0;
				// Send an enemy to set off the attack
				AISpawner.Cmd_SpawnSoldier(0);
				// Two soldiers are requested on the AI side. The currentStep > 5 check compares
				// AISpawner.spawnedSoldiers.Count against 2.
				AISpawner.Cmd_SpawnSoldier(2);
				currentStep = 2;
				// The AI fort slots are opened again after the spawn requests, in the same way as
				// in step 0.
				foreach (SnowFort thisFort in AISpawner.spawnedSnowForts)
				{
					thisFort.slots[0].closed = false;
					thisFort.slots[1].closed = false;
					thisFort.slots[2].closed = false;
					thisFort.slots[3].closed = false;
				}
			}
			
			if(currentStep == 2)
			{
				// Waits for the camera to be within 10 units of minX; with minX at -50, x must be
				// below -40. The message is then shown with the continue button, which moves on to
				// step 3.
				if(camera_Main.transform.position.x < camera_Main.minX + 10)
				{
					pnl_Tutorial.gameObject.SetActive (true);
					showContinueButton();
					txt_Tutorial.text = "Commander! \nAn enemy snowfort has been left relatively unguarded!\nLet's take it before reinforcements arrive!";
				}
			}
			
			if(currentStep == 3)
			{
				pnl_Tutorial.gameObject.SetActive(false);
				// Pans the camera to the right edge. Step 4 waits until it is within 10 units of
				// maxX.
				camera_Main.movetoXPosition(camera_Main.maxX, Time.time);
				currentStep = 4;
			}
			
			if(currentStep == 4)
			{
				if(camera_Main.transform.position.x > camera_Main.maxX - 10)
				{
					pnl_Tutorial.gameObject.SetActive (true);
					showContinueButton();
					txt_Tutorial.text = "There's only two defenders but they're entrenched and won't be so easy to remove. Let's send an overwhelming force to ensure minimal casualties.";
				}
			}
			
			if(currentStep == 5)
			{
				pnl_Tutorial.gameObject.SetActive(false);
				// Pans back to the left edge. Step 6 checks the same minX + 10 threshold, starting
				// later in this frame.
				camera_Main.movetoXPosition(camera_Main.minX, Time.time);
				currentStep = 6;
			}
			
			// Steps 100 to 112 explain the HUD, and each waits for continue. The % 30 tests toggle
			// a highlight every 30 frames, about twice a second at 60 frames per second.
			if(currentStep == 100)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "First, a little about your view of the situation.\n\n";
			}

			if(currentStep == 101)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "This is your credit indicator. Credits can be spent on creating or updating snowforts and snowmen or on enlisting and promoting soldiers.";

				// Flips the credits outline on frames 30, 60, 90 and so on, so it blinks while
				// this step lasts.
				if(Time.frameCount % 30 == 0)
				{
					creditsIndicator = GameObject.Find("txt_Credits");
					creditsIndicatorOutline = creditsIndicator.GetComponent<Outline>();

					if(creditsIndicatorOutline.enabled)
					{
						creditsIndicatorOutline.enabled = false;
					}

					else
					{
						creditsIndicatorOutline.enabled = true;
					}
				}
			}

			if(currentStep == 102)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "Credits go up over time based on how many snowforts and snowmen you have.";

				if(Time.frameCount % 30 == 0)
				{
					creditsIndicator = GameObject.Find("txt_Credits");
					creditsIndicatorOutline = creditsIndicator.GetComponent<Outline>();
					
					if(creditsIndicatorOutline.enabled)
					{
						creditsIndicatorOutline.enabled = false;
					}
					
					else
					{
						creditsIndicatorOutline.enabled = true;
					}
				}
			}

			if(currentStep == 103)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "This indicator shows the number of soldiers you have and the maximum number of soldiers you can currently field.";

				if(Time.frameCount % 30 == 0)
				{
					creditsIndicator = GameObject.Find("txt_Credits");
					creditsIndicatorOutline = creditsIndicator.GetComponent<Outline>();
					// Forces the credits outline back on, since blinking in 101 or 102 may have
					// left it switched off.
					creditsIndicatorOutline.enabled = true;
					soldierCountIndicator = GameObject.Find("txt_SoldierCount");
					soldierCountIndicatorOutline = soldierCountIndicator.GetComponent<Outline>();

					if(soldierCountIndicatorOutline.enabled)
					{
						soldierCountIndicatorOutline.enabled = false;
					}
					
					else
					{
						soldierCountIndicatorOutline.enabled = true;
					}
				}
			}

			if(currentStep == 104)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "The number and size of snowforts determines the maximum number of soldiers that can be brought out at one time. So build and upgrade those snowforts!";

				if(Time.frameCount % 30 == 0)
				{
					soldierCountIndicator = GameObject.Find("txt_SoldierCount");
					soldierCountIndicatorOutline = soldierCountIndicator.GetComponent<Outline>();
					if(soldierCountIndicatorOutline.enabled)
					{
						soldierCountIndicatorOutline.enabled = false;
					}
					
					else
					{
						soldierCountIndicatorOutline.enabled = true;
					}
				}
			}

			if(currentStep == 105)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "This is your energy bar. Energy goes up over time and is based on the number of snowmen you have made.";

				if(Time.frameCount % 30 == 0)
				{
					soldierCountIndicator = GameObject.Find("txt_SoldierCount");
					soldierCountIndicatorOutline = soldierCountIndicator.GetComponent<Outline>();
					soldierCountIndicatorOutline.enabled = true;
					energyIndicatorFill = GameObject.Find("HUDEnergyBar");
					energyIndicatorGaugeImage = energyIndicatorFill.GetComponent<Image>();
					
					// Alternates the bar background between two colours every 30 frames, choosing
					// by comparing against the dark one. The fill image below does the same with
					// its own pair of colours.
					if(energyIndicatorGaugeImage.color == new Color32(0, 0, 0, 100))
					{
						energyIndicatorGaugeImage.color = new Color(150f, 150f, 150f, 100f);
					}
					
					else
					{
						energyIndicatorGaugeImage.color = new Color32(0, 0, 0, 100);
					}
					
					energyIndicatorGauge = GameObject.Find("CurrentEnergy");
					energyIndicatorGaugeImage = energyIndicatorGauge.GetComponent<Image>();
					
					if(energyIndicatorGaugeImage.color == new Color32(135, 225, 255, 255))
					{
						energyIndicatorGaugeImage.color = new Color32(255, 255, 255, 255);
					}
					
					else
					{
						energyIndicatorGaugeImage.color = new Color32(135, 225, 255, 255);
					}
				}
			}

			if(currentStep == 106)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "Energy can be used for a number of special abilities.";
				
				// Sets both energy images back to the colours step 105 compares against, then
				// moves to 109 in the same frame.
				energyIndicatorFill = GameObject.Find("HUDEnergyBar");
				energyIndicatorGaugeImage = energyIndicatorFill.GetComponent<Image>();
				energyIndicatorGaugeImage.color = new Color32(0, 0, 0, 100);
				energyIndicatorGauge = GameObject.Find("CurrentEnergy");
				energyIndicatorGaugeImage = energyIndicatorGauge.GetComponent<Image>();
				energyIndicatorGaugeImage.color = new Color32(135, 225, 255, 255);

				currentStep = 109;
			}

			if(currentStep == 107)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "For example: Summon medic brings out a Saint Bernard carrying a barrel of hot chocolate. Any nearby soldiers will be warmed and healed.";

				if(Time.frameCount % 30 == 0)
				{
					ability = "btn_RequestMedic";

					// Toggles the medic button between y 10, shown, and y 10000, parked, every 30
					// frames, using y == 10 as the shown test.
					if(GameObject.Find(ability).transform.position.y != 10)
					{
						GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100 );
					}

					else
					{
						GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
					}
				}
			}

			if(currentStep == 111)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "Emergency Field Promotion: The <b>selected soldier</b> will be instantly be ready for a promotion. Promotions fully heal the soldier and grant the soldier an improvement.";

				if(Time.frameCount % 30 == 0)
				{
					// Flash Freeze is parked on each toggle, so only the promotion button flashes
					// during this step.
					ability = "btn_FlashFreeze";
					GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
					ability = "btn_EmergencyFieldPromotion";

					if(GameObject.Find(ability).transform.position.y != 10)
					{
						GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100 );
					}

					else
					{
						GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
					}
				}
			}

			if(currentStep == 112)
			{
				ability = "btn_EmergencyFieldPromotion";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
				// Parks the promotion button and sends the tutorial back to step 6, whose block
				// runs later in this frame.
				currentStep = 6;
			}
			
			if(currentStep == 6)
			{
				if(camera_Main.transform.position.x < camera_Main.minX + 10)
				{
					pnl_Tutorial.gameObject.SetActive (true);
					SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
					// Puts the exclamation marker 5 units above the player's first fort.
					exclamationMark.transform.position = new Vector3(interactedFort.transform.position.x, interactedFort.transform.position.y + 5, 0);
					txt_Tutorial.text = "This is our fort. It generates income over time and it's size influences the number of soldiers we can field.";
					showContinueButton();
				}
			}
			
			// We are going to explain the secton of a fort
			if(currentStep == 7)
			{
				pnl_Tutorial.gameObject.SetActive (true);
				
				// Moves the marker off screen now that the fort is being explained.
				exclamationMark.transform.position = new Vector3(10000, 10000, 0);
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				// Calls the fort's hover handler and interface directly, so its slot controls
				// appear without the pointer being over the fort.
				interactedFort.OnMouseOver();
				interactedFort.showFortInterface();
				txt_Tutorial.text = "Currently it has enough room for two soldiers.\nThese two positions are currently closed (indicated by the X).\n<b>Open them by clicking on them.</b>";
				hideContinueButton();
				currentStep = 8;
			}
			
			// Wait for a player to open these slots
			if(currentStep == 8)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.OnMouseOver();
				interactedFort.showFortInterface();
				// The upgrade option still isn't explained
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				// Advances only when slots 0 and 1 are both open; slots 2 and 3 are not checked.
				if(!interactedFort.slots[0].closed && !interactedFort.slots[1].closed)
				{
					currentStep = 9;
				}
			}
			
			// Open/closed slots explained
			if(currentStep == 9)
			{
				// Returns camera input, which step 0 locked.
				camera_Main.inputEnabled = true;
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "Excellent. The next two soldiers to reach those defensive positions will entrench themselves there.";
				showContinueButton();
				currentStep = 10;
			}
			
			// hide the interface so we can see the guys file
			if(currentStep == 10)
			{
				// Keeps the interface hidden every frame until continue moves on to step 11.
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
			}
			
			// We are going to explain the different soldier types
			if(currentStep == 11)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "Soldiers don't know the meaning of retreat, and unless in a fort will always be advancing on the enemy. There are multiple types of Infantry:";
				showContinueButton();
			}

			if(currentStep == 12)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "The first: Hurlers. A long range offensive focused unit, capable of throwing the most snow over the longest range.";
				playerSpawner.hurlerReady = false;
				ability = "btn_Hurler";
				// Shows the Hurler button at y 10 while it is described. Step 13 parks it again.
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				showContinueButton();
			}

			if(currentStep == 13)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "The second: Defenders. A mid range defensive unit. Armed with a shield, this soldier can soak up incoming damage... But is also capable of returning fire.";
				playerSpawner.defenderReady = false;
				ability = "btn_Hurler";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
				ability = "btn_Defender";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				showContinueButton();
			}
			
			if(currentStep == 14)
			{
				ability = "btn_Defender";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
				// Parks the Defender button and moves on, so step 15 runs in the same frame and
				// shows both Hurler and Defender.
				currentStep ++;
			}

			// Allow the only two soldiers to be summoned
			if(currentStep == 15)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "Let's get some soldiers into that snowfort.\n\n<b>Summon two soldiers.</b>";
				ability = "btn_Hurler";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				ability = "btn_Defender";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				ability = "btn_Builder";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
				currentStep = 16;
				hideContinueButton();
			}
			
			if(currentStep == 16)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				// Waits for exactly two player soldiers, then parks both buttons. Step 24 later
				// waits for three.
				if(playerSpawner.spawnedSoldiers.Count == 2)
				{
					ability = "btn_Hurler";
					GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
					ability = "btn_Defender";
					GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10000, -10000 );
					txt_Tutorial.text = "Now might be a good time to create a Snowman.\nSnowmen generate income and Energy.  Energy is used for special abilities.\nSnow for the snow god!";
					showContinueButton();
					currentStep = 17;
				}
			}
			
			// introduce the snowman
			if(currentStep == 18)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				ability = "btn_Snowman";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				hideContinueButton();
				currentStep ++;
			}
			
			// focus on creating the snowman
			if(currentStep == 19)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "<b>Click the snowman button.</b> This will allow you to position your snowman for building.\nA gold snowman is a good position, a grey snowman is bad.";
				
				// Advances once the player spawner reports placing mode. Step 20 then passes
				// straight on to 21 in the same frame.
				if(playerSpawner.placing)
				{
					currentStep ++;
				}
				hideContinueButton();
			}
			
			if(currentStep == 20)
			{
				currentStep ++;
			}
			
			// wait for the snowman placement
			if(currentStep == 21)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "Now place that snowman at a valid location.\n<b>Double click a location on the ground to place it.</b>";
				// Any entry in spawnedSnowmen advances the step, whether or not the snowman has
				// been built yet.
				if(playerSpawner.spawnedSnowmen.Count > 0)
				{
					currentStep ++;
				}
				hideContinueButton();
			}

			if(currentStep == 22)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				ability = "btn_Builder";
				// The Builder button is set to y 10 both before and after the message, so it is
				// visible while this step waits for continue.
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				interactedFort.hideInterface();
				interactedFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "Now we need the third type of infantry: Builders. Capable of building and upgrading Snowforts and Snowmen. Builders are deadly at close range.";
				playerSpawner.builderReady = false;
				ability = "btn_Builder";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				showContinueButton();
			}
			
			if(currentStep == 23)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				hideContinueButton();
				txt_Tutorial.text = "<b>Summon a builder to actually build the snowman</b>. Until it's built any enemy can destroy that snowman just by getting close to it.";
				// builderReady, set false in step 22, is set true here, just as the player is
				// asked to summon a builder.
				playerSpawner.builderReady = true;
				currentStep ++;
			}
			
			// wait for builder to be summoned
			if(currentStep == 24)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				// An exact check, so a count of two or four keeps the tutorial on this step.
				if(playerSpawner.spawnedSoldiers.Count == 3)
				{
					currentStep ++;
				}
			}
			
			if(currentStep == 25)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "Excellent. Once that builder is done building the snowman, it'll continue advancing unless other projects are given to it.";
				showContinueButton();
			}
			
			// Now its time to explain promotions
			if(currentStep == 26)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				// Waits for continue, which moves on to step 27, where the promotion button
				// appears.
				txt_Tutorial.text = "Soldiers can be promoted either through doing various actions, or you can use some energy for an Emergency Field Promotion.";
			}
			
			// We need to give them enough energy for the promotion to take place
			if(currentStep == 27)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				ability = "btn_EmergencyFieldPromotion";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, 0);
				// Tops energy up to 60 when it is lower: 35 becomes 60, while 80 stays 80. The
				// selection is also cleared.
				if(playerSpawner.currentEnergy < 60f)
				{
					playerSpawner.currentEnergy = 60f;
				}
				playerSpawner.currentSelection = null;
				currentStep = 28;
			}
			
			if(currentStep == 28)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				// Selection is cleared every frame here, so no soldier is selected until the
				// player is asked to pick one in step 30.
				playerSpawner.currentSelection = null;
				txt_Tutorial.text = "Promoted soldiers can be upgraded.  This gives them special abilities, as well as healing any damage.";
			}
			
			if(currentStep == 29)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				showContinueButton();
				currentStep ++;
			}

			if(currentStep == 30)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "Use some energy to promote one of your soldiers.\n\n<b>Select a soldier and click the Emergency Field Promotion Button</b>";
				// Advances once energy drops below 60. After a top-up to exactly 60, any spending
				// passes; from 80, more than 20 must be spent.
				if(playerSpawner.currentEnergy < 60f)
				{
					currentStep ++;
				}
				hideContinueButton();
			}
			
			// Tell the user about selecting promoted soldiers
			if(currentStep == 31)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
				txt_Tutorial.text = "Great!  It's up to you if you want to upgrade the soldier now.  It's often a good idea to wait until some damage is taken. But having a more powerful soldier can never be a bad thing.";
				showContinueButton();
				currentStep ++;
			}

			if(currentStep == 32)
			{
				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				interactedFort.hideInterface();
			}
			
			// Finally show them the release button
			if(currentStep == 33)
			{
				txt_Tutorial.text = "Time to take that fort!\n\nRequest some more soldiers and release the ones in your fort by clicking on the icons below them.";
				btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x, -10000, btn_Continue.transform.position.z);

				SnowFort interactedFort = playerSpawner.spawnedSnowForts[0] as SnowFort;
				// Advances when slots 0 and 1 both have no occupant, meaning the entrenched
				// soldiers have been released.
				if(interactedFort.slots[0].occupant == null && interactedFort.slots[1].occupant == null)
				{
					currentStep ++;
				}
				hideContinueButton();
				
				// Shows the unit buttons, Snowfort, Snowman, RequestMedic and
				// EmergencyFieldPromotion at y 10, z -100. Catapult, RequestTransport,
				// PiercingCold and FlashFreeze stay where they are.
				ability = "btn_Hurler";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
				ability = "btn_Defender";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
				ability = "btn_Builder";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
				ability = "btn_Snowfort";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
				ability = "btn_Snowman";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
				ability = "btn_RequestMedic";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
				ability = "btn_EmergencyFieldPromotion";
				GameObject.Find(ability).transform.position = new Vector3( GameObject.Find(ability).transform.position.x, 10, -100);
			}
			if(currentStep == 34)
			{
				txt_Tutorial.text = "Good luck!";
				showContinueButton();
			}
			if(currentStep == 35)
			{
				// The end state: the panel stays closed from here on, whether the tutorial arrived
				// by finishing or by the AI soldier check.
				pnl_Tutorial.gameObject.SetActive(false);
			}
			// Runs every frame while setupComplete holds, so the completion flag and the
			// achievement report repeat on each frame the AI has no forts.
			if(AISpawner.spawnedSnowForts.Count == 0)
			{
				PlayerPrefs.SetInt("SP_Level1Completed", 1);
				Social.ReportProgress(achievementID, 100f, success => {});
			}
		}
	}
	
	/// <summary>
	/// Besides the step blocks themselves, this is the only place that changes the step. From 109,
	/// for example, one call gives 110, which has no block, and a second call reaches 111.
	/// </summary>
	public void continueTutorial()
	{
		currentStep ++;
	}

	/// <summary>
	/// Adds one to SinglePlayerGameWins the first time it is called in this scene; later calls do
	/// nothing.
	/// </summary>
	public override void logSinglePlayerWin()
	{
		if(!gameWinCounterIncremented)
		{
			gameWinCounterIncremented = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}

	public void MainMenuOver()
	{
		// Shows the leave button's label while the pointer is over it; MainMenuOut hides it again.
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		// The arrow turns 180 degrees while the pointer is over the button, and back to 90 on exit.
		GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(180f, Vector3.forward);
	}
	
	public void MainMenuOut()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.FindChild("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.AngleAxis(90f, Vector3.forward);
	}
	
	public void MainMenu()
	{
		// Stops the client and the host, then shuts down and reinitialises the network transport
		// before loading the Main scene.
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	void OnDestroy()
	{
		PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
	}
}
