/*
 * Runs one player's side of a networked two-faction snow battle. On the server it assigns
 * factions, places each side's starting fort, spends credits and energy on soldiers, structures
 * and abilities, adds income and energy over time, and ends the match when one side has no forts
 * left. ClientRpc methods register spawned objects into the three lists on every client, set up
 * the HUD and play sounds, while the owning client (isLocalPlayer) turns mouse and touch input
 * into structure previews and soldier selection. Update ties this together: it retries setup until
 * forts exist, prunes destroyed entries, refreshes the readiness flags every fourth frame and
 * checks for a winner every tenth frame. Client actions reach the server only through Command
 * methods, which check readiness, credits and ownership again before spending.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Two instances are expected, one per side: setup runs only while FindObjectsOfType finds exactly
/// two spawners, and it then points otherSpawner at the opposing one, whose lists the win check,
/// surrender and detonation read directly.
/// </summary>
public class Spawner : NetworkBehaviour {
	// used for telling individual soldiers about the spawners
	public static List<Spawner> sSpawners = new List<Spawner>();

	// references to spawned soldiers
	public ArrayList spawnedSoldiers = new ArrayList();
	/// <summary>
	/// The fort and snowman lists hold SnowFort and Snowman components filled by the register RPCs;
	/// on the server an empty fort list means this side has lost, and the snowman list feeds the
	/// energy and income formulas.
	/// </summary>
	public ArrayList spawnedSnowForts = new ArrayList();
	public ArrayList spawnedSnowmen = new ArrayList();

	// faction identifier
	[SyncVar]
	public int faction;

	// object references to spawn
	public GameObject[] soldiers;
	public GameObject fortPrefab;
	public GameObject snowmanPrefab;
	public GameObject snowballPrefab;
	public GameObject hitIndicatorPrefab;
	public GameObject healIndicatorPrefab;
	public GameObject promotionIndicatorPrefab;
	public GameObject sledPrefab;
	public GameObject medicPrefab;

	public bool testSpawn;
	public bool testSpawnDefender;
	public bool testSpawnBuilder;

	/// <summary>
	/// Becomes true once this side has a registered fort, or once two forts exist anywhere in the
	/// scene; until then Update keeps calling setup.
	/// </summary>
	public bool setupComplete = false;
	/// <summary>
	/// True while a fort or snowman preview is held; it disables the spawn buttons, blocks soldier
	/// selection and makes clicks place or cancel the preview.
	/// </summary>
	public bool placing = false;
	/// <summary>
	/// Frame count when the current preview was created; Update ignores placing clicks until 30
	/// frames have passed since then.
	/// </summary>
	private int placingTime;

	public GameObject currentSelection = null; // used in placing things (localplayer only)

	// position of this spawner
	[SyncVar]
	private Vector3 currentPosition;

	// economy
	[SyncVar] public int credits = 1200;
	/// <summary>
	/// Server-side timestamps for the five-second income tick and the half-second energy tick in
	/// Update.
	/// </summary>
	private float lastIncomeTime;
	private float lastEnergyRegenTime;

	// GUI elements
	private Text txt_Credits;
	/// <summary>
	/// HUD references are looked up by object name in Rpc_SetupGUI, only on the owning client; on
	/// other peers they stay null, which is why Update and Rpc_HideGUI check them before use.
	/// </summary>
	private Text txt_SoldierCount;
	private ButtonSpawn btn_Hurler;
	private ButtonSpawn btn_Defender;
	private ButtonSpawn btn_Builder;
	private ButtonSpawn btn_Catapult;
	private ButtonSpawn btn_Snowfort;
	private ButtonSpawn btn_Snowman;
	private ButtonRequestTransport btn_RequestTransport;
	private ButtonEmergencyFieldPromotion btn_EmergencyFieldPromotion;
	private ButtonRequestMedic btn_RequestMedic;
	private ButtonFlashFreeze btn_FlashFreeze;
	private ButtonPiercingCold btn_PiercingCold;

	/// <summary>
	/// Set by name lookups in Rpc_SetupGUI without null checks, so the owning client's scene must
	/// contain all six upgrade buttons under these names.
	/// </summary>
	public UpgradeSoldierButton btn_UpgradeHealth;
	public UpgradeSoldierButton btn_UpgradeSpeed;
	public UpgradeSoldierButton btn_UpgradeSnowballs;
	public UpgradeSoldierButton btn_UpgradeRange;
	public UpgradeSoldierButton btn_UpgradeAccuracy;
	public UpgradeSoldierButton btn_UpgradeBuildingSpeed;
	
	// player cooldown timers
	[SyncVar] public bool globalReady = true;
	/// <summary>
	/// The server recomputes these flags every fourth frame in Update and syncs them to clients,
	/// where they set button interactability; Commands read the server's own copies before acting.
	/// </summary>
	[SyncVar] public bool hurlerReady = true;
	[SyncVar] public bool defenderReady = true;
	[SyncVar] public bool builderReady = true;
	[SyncVar] public bool catapultReady = true;
	[SyncVar] public bool transportReady = true;
	[SyncVar] public bool medicReady = true;
	[SyncVar] public bool piercingColdReady = true;
	[SyncVar] public bool flashFreezeReady = true;
	[SyncVar] public bool emergencyPromotionReady = true;

	/// <summary>
	/// Time of each kind's last spawn or ability use; starting at -100 means every wait has already
	/// elapsed at the start, e.g. Time.time 0 minus -100 is 100, more than the longest 20-second
	/// wait.
	/// </summary>
	private float cooldown_Global = -100f;
	private float cooldown_Hurler = -100f;
	private float cooldown_Defender = -100f;
	private float cooldown_Builder = -100f;
	private float cooldown_Catapult = -100f;
	private float cooldown_Transport = -100f;
	
	/// <summary>
	/// Time.time when piercing cold started, or -1 while it is off; the server's win-check block
	/// switches it off 15 seconds after the start.
	/// </summary>
	[SyncVar] public float piercingColdActive = -1f;

	// energy costs
	[SyncVar] public float currentEnergy; 
	/// <summary>
	/// Replaced by calculateMaxEnergy every time updateEnergyBar runs, so this starting value only
	/// lasts until the first HUD refresh; currentEnergy starts at 0 and is capped at this value.
	/// </summary>
	[SyncVar] public float maxEnergy = 100f;

	/// <summary>
	/// Credit prices of the four soldier types; spawnSoldier charges them by soldierType 0 hurler,
	/// 1 builder, 2 defender, 3 catapult.
	/// </summary>
	public int hurlerCost = 125;
	public int defenderCost = 150;
	public int builderCost = 200;
	public int catapultCost = 750;
	/// <summary>
	/// Energy prices of the abilities; the emergency promotion price is multiplied by the target
	/// soldier's level.
	/// </summary>
	public int medicEnergyCost = 80;
	public int transportEnergyCost = 100;
	public int flashFreezeEnergyCost = 50;
	public int piercingColdEnergyCost = 120;
	public int emergencyPromotionEnergyCost = 60;
	/// <summary>
	/// Energy cost preview for the HUD bar; any negative value hides the cost marker in
	/// updateEnergyBar.
	/// </summary>
	public float currentEnergyCost = -1f;
	
	// base values
	public float baseEnergy = 100f;
	/// <summary>
	/// Energy per second before snowman bonuses; the server applies half of the regen on each
	/// half-second tick.
	/// </summary>
	public float baseEnergyRegen = 1f;
	/// <summary>
	/// Switched to 2 when a Ground3 object exists; written into the direction indicator Animator's
	/// Map parameter.
	/// </summary>
	public int directionIndicatorMapIndex = 1;
	/// <summary>
	/// Soldier cap before built forts add to it in calculateMaxSoldiers.
	/// </summary>
	public int baseMaxSoldiers = 2;
	
	// floating text prefab (for purchases, etc)
	public GameObject floatingTextPrefab;
	public Text txt_TT;

	/// <summary>
	/// When true, every built fort and every built snowman adds 5 more credits per income tick.
	/// </summary>
	public bool AI = false;
	public bool surrendered = false;
	[SyncVar] public bool winner = false;
	/// <summary>
	/// Server-side latch so the winning spawner sends its end-of-match RPCs only once.
	/// </summary>
	private bool winLossSent = false;
	/// <summary>
	/// Assigned only inside setup on the server, so it stays null on clients and before setup; the
	/// win check waits until it is set.
	/// </summary>
	private Spawner otherSpawner;
	
	public GameObject[] snowExplosionPrefab;
	public GameObject[] noConstructionZoneGOs;

	public GameObject directionIndicatorGO;
	public Animator directionIndicatorAnim;

	public GameObject EnergyBar;
	public GameObject EnergyBarCurrent;
	public GameObject EnergyBarProjected;
	public GameObject EnergyBarCurrentCost;
	public GameObject EnergyBarWarning;

	/// <summary>
	/// Credit prices of the abilities, charged alongside their energy costs; at 0 their credit
	/// checks always pass.
	/// </summary>
	public int medicCost = 0;
	public int transportCost = 0;
	public int flashFreezeCost = 0;
	public int piercingColdCost = 0;
	public int emergencyPromotionCost = 0;
	
	public SinglePlayerScenario SPScenario;
	/// <summary>
	/// When true the server skips the five-second income tick entirely.
	/// </summary>
	public bool economyOverride = false;
	
	/// <summary>
	/// Static buffer reused by PointIsOverUI so a touch check does not allocate a new list; it is
	/// shared by every spawner.
	/// </summary>
	private static List<RaycastResult> tempRaycastResults = new List<RaycastResult>();

	public AudioClip[] soundClicks;
	public AudioClip[] soundTrumpetCalls;
	public AudioSource spawnerAudio;
	public AudioSource spawnerAudio2D;

	void Start() {
		// Starts the income clock at scene start so the first credits arrive five seconds later.
		lastIncomeTime = Time.time;

		if(FindObjectOfType<SinglePlayerScenario>() != null) {
			SPScenario = FindObjectOfType<SinglePlayerScenario>();
		}
	}
	
	/// <summary>
	/// Runs only on the server and only while exactly two spawners exist. It picks this spawner's
	/// faction, moves it 15 units beyond the camera bound on its side and drops it onto the Ground
	/// layer, then builds a starting fort at once 8 units inward. Update keeps calling it until
	/// setupComplete is set.
	/// </summary>
	private void setup() {
		if(isServer && FindObjectsOfType(typeof(Spawner)).Length == 2) {
			CameraControl cameraControl = FindObjectOfType(typeof(CameraControl)) as CameraControl;

			// find no-construction zones
			noConstructionZoneGOs = GameObject.FindGameObjectsWithTag("NoConstructionZone");
			
			// factions are 0 and 1
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			// The first spawner in the array with a faction of 0 or less is treated as side zero;
			// this spawner takes 0 if it is that one and 1 otherwise.
			Spawner spawnerZero = this;
			foreach(Spawner sp in spawners) {
				// With exactly two spawners in the array this leaves otherSpawner as the opposing
				// one.
				if(sp != this) otherSpawner = sp;
			}
			foreach(Spawner sp in spawners) {
				if(sp.faction <= 0) {
					spawnerZero = sp;
					break;
				}
			}
			if(spawnerZero == this) faction = 0;
			else faction = 1;
			
			// set spawner position based on faction
			if(faction == 0) currentPosition = new Vector3(cameraControl.minX-15, 5f, 0f);
			else currentPosition = new Vector3(cameraControl.maxX+15, 5f, 0f);

			// Casts down from y 10 onto the Ground layer so the spawner rests on the terrain; with
			// no hit within 100 units, hit.point is the zero vector.
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(currentPosition.x, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
			currentPosition = hit.point;

			currentSelection = null;
			hit = Physics2D.Raycast(new Vector2(0, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
			// A local fort object becomes the current selection with placing set, so placeFort
			// below reads its position, lane and level exactly as it reads a preview a player
			// placed.
			GameObject temp = (GameObject) Instantiate(fortPrefab, new Vector3(0, 0, -10), new Quaternion(0, 0, 0, 0));
			temp.GetComponent<SnowFort>().faction = faction;
			currentSelection = temp;
			placing = true;

			// populate side forts
			SnowFort f1 = currentSelection.GetComponent<SnowFort>();
			// Faction 0 stands at the left bound, so its starting fort goes 8 units to the right;
			// faction 1 mirrors this to the left.
			if(faction == 0) f1.currentPosition = new Vector3(currentPosition.x+8, currentPosition.y, -10);
			else f1.currentPosition = new Vector3(currentPosition.x-8, currentPosition.y, -10);
			currentSelection.transform.position = f1.currentPosition;
			// instantBuild true makes Cmd_PlaceFort spawn the fort fully built; placeFort's
			// cancelSpawn then clears the selection and placing flag.
			placeFort(true);

			// Both RPCs act only on the owning client: one moves its camera to its own side, the
			// other wires up its HUD.
			Rpc_setInitialCameraPosition();
			Rpc_SetupGUI();
			// The fort count rises only once Rpc_RegisterSnowFort has run here; if it has not,
			// Update's other branch sets setupComplete once two forts exist in the scene.
			if(spawnedSnowForts.Count > 0) setupComplete = true;
		}
	}

	/// <summary>
	/// Runs on every client, but only the owning client acts. It finds HUD objects by name, tints
	/// faction-coloured panels red for faction 0 and blue for faction 1, mirrors the soldier button
	/// icons for faction 1, keeps only this faction's direction indicator and starts the button
	/// slide-in animations. txt_Credits, txt_SoldierCount and the six upgrade buttons are used
	/// without checks, so they must exist in the scene.
	/// </summary>
	[ClientRpc]
	private void Rpc_SetupGUI() {
		if(isLocalPlayer) {
			GameObject txtTT = GameObject.Find("txt_TT");
			if(txtTT != null) {
				txt_TT = txtTT.GetComponent<Text>();
				// Ground3 marks the second map layout; the index later selects the indicator's Map
				// parameter.
				if(GameObject.Find("Ground3") != null) directionIndicatorMapIndex = 2;
			}
			
			CatapultMovementButton cm = FindObjectOfType<CatapultMovementButton>();
			if(cm != null) cm.faction = faction;

			var factionBackgrounds = GameObject.FindGameObjectsWithTag("FactionColour");
			foreach (var bg in factionBackgrounds) {
				Image bgImage = bg.GetComponent<Image>();
				if(bgImage != null) {
					if(faction == 0) bgImage.color = new Color(1, 0.1f, 0.1f, 0.9f);
					else bgImage.color = new Color(0.6f, 0.6f, 1, 0.9f);
				}
			}

			// moves buttons around for spawner on right
			if(faction != 0) {
				GameObject hurlerGO = GameObject.Find("btn_Hurler");
				GameObject builderGO = GameObject.Find("btn_Builder");
				GameObject defenderGO = GameObject.Find("btn_Defender");
				GameObject catapultGO = GameObject.Find("btn_Catapult");
				// A negative x scale flips the icon horizontally for the right-hand side.
				if(hurlerGO != null) hurlerGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
				if(builderGO != null) builderGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
				if(defenderGO != null) defenderGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
				if(catapultGO != null) catapultGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
			}
			
			// Hides the other faction's indicator and keeps this faction's one, whose Animator
			// Rpc_SetDirectionBoundaryPath drives.
			if(faction == 0) {
				GameObject dir1 = GameObject.Find("DirectionIndicator1");
				if(dir1 != null) dir1.SetActive(false);
				dir1 = GameObject.Find("DirectionIndicator0");
				directionIndicatorGO = dir1;
			}
			if(faction == 1) {
				GameObject dir0 = GameObject.Find("DirectionIndicator0");
				if(dir0 != null) dir0.SetActive(false);
				dir0 = GameObject.Find("DirectionIndicator1");
				directionIndicatorGO = dir0;
			}
			if(directionIndicatorGO != null) directionIndicatorAnim = directionIndicatorGO.GetComponent<Animator>();
		}
		
		if(isLocalPlayer) {
			txt_Credits = GameObject.Find("txt_Credits").GetComponent<Text>();
			txt_Credits.text = string.Empty;

			txt_SoldierCount = GameObject.Find("txt_SoldierCount").GetComponent<Text>();
			txt_SoldierCount.text = string.Empty;
			
			if(GameObject.Find("btn_Hurler") != null) btn_Hurler = GameObject.Find("btn_Hurler").GetComponent<ButtonSpawn>();
			if(GameObject.Find("btn_Defender") != null) btn_Defender = GameObject.Find("btn_Defender").GetComponent<ButtonSpawn>();
			if(GameObject.Find("btn_Builder") != null) btn_Builder = GameObject.Find("btn_Builder").GetComponent<ButtonSpawn>();
			if(GameObject.Find("btn_Catapult") != null) btn_Catapult = GameObject.Find("btn_Catapult").GetComponent<ButtonSpawn>();
			if(GameObject.Find("btn_Snowfort") != null) btn_Snowfort = GameObject.Find("btn_Snowfort").GetComponent<ButtonSpawn>();
			if(GameObject.Find("btn_Snowman") != null) btn_Snowman = GameObject.Find("btn_Snowman").GetComponent<ButtonSpawn>();

			if(GameObject.Find("btn_RequestTransport") != null) btn_RequestTransport = GameObject.Find("btn_RequestTransport").GetComponent<ButtonRequestTransport>();
			if(GameObject.Find("btn_RequestMedic") != null) btn_RequestMedic = GameObject.Find("btn_RequestMedic").GetComponent<ButtonRequestMedic>();
			if(GameObject.Find("btn_EmergencyFieldPromotion") != null) btn_EmergencyFieldPromotion = GameObject.Find("btn_EmergencyFieldPromotion").GetComponent<ButtonEmergencyFieldPromotion>();
			if(GameObject.Find("btn_PiercingCold") != null) btn_PiercingCold = GameObject.Find("btn_PiercingCold").GetComponent<ButtonPiercingCold>();
			if(GameObject.Find("btn_FlashFreeze") != null) btn_FlashFreeze = GameObject.Find("btn_FlashFreeze").GetComponent<ButtonFlashFreeze>();

			btn_UpgradeHealth = GameObject.Find("btn_UpgradeHealth").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeSpeed = GameObject.Find("btn_UpgradeSpeed").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeSnowballs = GameObject.Find("btn_UpgradeSnowballs").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeRange = GameObject.Find("btn_UpgradeRange").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeAccuracy = GameObject.Find("btn_UpgradeAccuracy").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeBuildingSpeed = GameObject.Find("btn_UpgradeBuildingSpeed").GetComponent<UpgradeSoldierButton>();
			
			var factionBackgrounds = GameObject.FindGameObjectsWithTag("FactionColour");
			foreach (var bg in factionBackgrounds) {
				Image bgImage = bg.GetComponent<Image>();
				if(bgImage != null) {
					if(faction == 0) bgImage.color = new Color(1, 0.1f, 0.1f, 0.9f);
					else bgImage.color = new Color(0.6f, 0.6f, 1, 0.9f);
				}
			}
			// moves buttons around for spawner on right
			if(faction != 0) {
				GameObject hurlerGO = GameObject.Find("btn_Hurler");
				GameObject builderGO = GameObject.Find("btn_Builder");
				GameObject defenderGO = GameObject.Find("btn_Defender");
				GameObject catapultGO = GameObject.Find("btn_Catapult");
				if(hurlerGO != null) hurlerGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
				if(builderGO != null) builderGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
				if(defenderGO != null) defenderGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
				if(catapultGO != null) catapultGO.transform.FindChild("Image").transform.localScale = new Vector3(-1, 1, 1);
			}

			ButtonSpawn[] spawnbuttons = FindObjectsOfType(typeof(ButtonSpawn)) as ButtonSpawn[];
			foreach(ButtonSpawn sb in spawnbuttons) {
				// Each spawn button starts its slide into place from the current time; the ability
				// buttons below do the same.
				sb.moveToPosition(Time.time);
			}
			if(btn_EmergencyFieldPromotion != null) btn_EmergencyFieldPromotion.moveToPosition(Time.time);
			if(btn_RequestTransport != null) btn_RequestTransport.moveToPosition(Time.time);
			if(btn_RequestMedic != null) btn_RequestMedic.moveToPosition(Time.time);
			if(btn_FlashFreeze != null) btn_FlashFreeze.moveToPosition(Time.time);
			if(btn_PiercingCold != null) btn_PiercingCold.moveToPosition(Time.time);
		}
	}

	/// <summary>
	/// Sent by the winning spawner at the end of the match; on the owning client it hides the
	/// counters and every action button, which assumes Rpc_SetupGUI has already set txt_Credits and
	/// txt_SoldierCount.
	/// </summary>
	[ClientRpc]
	public void Rpc_HideGUI() {
		if(isLocalPlayer) {
			txt_Credits.enabled = false;
			txt_SoldierCount.enabled = false;
			if(btn_Hurler != null) {btn_Hurler.enabled = false; btn_Hurler.gameObject.SetActive(false);}
			if(btn_Defender != null) btn_Defender.gameObject.SetActive(false);
			if(btn_Builder != null) btn_Builder.gameObject.SetActive(false);
			if(btn_Catapult != null) btn_Catapult.gameObject.SetActive(false);
			if(btn_Snowfort != null) btn_Snowfort.gameObject.SetActive(false);
			if(btn_Snowman != null) btn_Snowman.gameObject.SetActive(false);
			if(btn_EmergencyFieldPromotion != null) btn_EmergencyFieldPromotion.gameObject.SetActive(false);
			if(btn_RequestTransport != null) btn_RequestTransport.gameObject.SetActive(false);
			if(btn_RequestMedic != null) btn_RequestMedic.gameObject.SetActive(false);
			if(btn_FlashFreeze != null) btn_FlashFreeze.gameObject.SetActive(false);
			if(btn_PiercingCold != null) btn_PiercingCold.gameObject.SetActive(false);
			if(btn_UpgradeHealth != null) btn_UpgradeHealth.gameObject.SetActive(false);
			if(btn_UpgradeSpeed != null) btn_UpgradeSpeed.gameObject.SetActive(false);
			if(btn_UpgradeSnowballs != null) btn_UpgradeSnowballs.gameObject.SetActive(false);
			if(btn_UpgradeRange != null) btn_UpgradeRange.gameObject.SetActive(false);
			if(btn_UpgradeAccuracy != null) btn_UpgradeAccuracy.gameObject.SetActive(false);
			if(btn_UpgradeBuildingSpeed != null) btn_UpgradeBuildingSpeed.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sent by the winning spawner with its own faction. The match counters in PlayerPrefs change
	/// only outside single-player and only while the victory text is still hidden, and the text is
	/// shown at the end, so a repeated call does not count again.
	/// </summary>
	[ClientRpc]
	private void Rpc_ShowWinLossMessage(int winningFaction) {
		GameObject txt_victory = GameObject.Find("txt_Victory");
		
		if(FindObjectOfType<SinglePlayerScenario>() == null && GameObject.Find("SinglePlayerGame") == null && txt_victory.GetComponent<Text>().enabled == false) {
			// The game count rises on every client, while the win count below rises only on the
			// client that owns the winning spawner.
			PlayerPrefs.SetInt("MultiPlayerGameCount", PlayerPrefs.GetInt("MultiPlayerGameCount") + 1);
			if(faction == winningFaction) {
				if(isLocalPlayer) PlayerPrefs.SetInt("MultiPlayerGameWins", PlayerPrefs.GetInt("MultiPlayerGameWins") + 1);

				if(faction == 0) {
					txt_victory.GetComponent<Text>().text = "Red Victory!!!";
					txt_victory.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);
					PlayerPrefs.SetString("LastMPResult", txt_victory.GetComponent<Text>().text);
				}
				else {
					txt_victory.GetComponent<Text>().text = "Blue Victory!!!";
					txt_victory.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
					PlayerPrefs.SetString("LastMPResult", txt_victory.GetComponent<Text>().text);
				}
			} else {
				if(faction == 0) {
					txt_victory.GetComponent<Text>().text = "Blue Victory!!!";
					txt_victory.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
					PlayerPrefs.SetString("LastMPResult", txt_victory.GetComponent<Text>().text);
				}
				else {
					txt_victory.GetComponent<Text>().text = "Red Victory!!!";
					txt_victory.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);
					PlayerPrefs.SetString("LastMPResult", txt_victory.GetComponent<Text>().text);
				}
			}
		}

		txt_victory.GetComponent<Text>().enabled = true;
		// Moves the victory menu button to screen y 90 and keeps its x.
		GameObject.Find("btn_VictoryMenu").GetComponent<RectTransform>().position = new Vector3(GameObject.Find("btn_VictoryMenu").GetComponent<RectTransform>().position.x, 90, 0);
	}

	[ClientRpc]
	private void Rpc_setInitialCameraPosition() {
		if(isLocalPlayer) {
			CameraControl cameraControl = FindObjectOfType(typeof(CameraControl)) as CameraControl;
			if(faction == 0) cameraControl.movetoXPosition(cameraControl.minX, Time.time);
			else cameraControl.movetoXPosition(cameraControl.maxX, Time.time);
		}
	}

	/// <summary>
	/// Sets every own soldier's health to 0, hands the first fort in the list to the opposing
	/// spawner with its slots cleared and its faction changed, then empties this side's fort list,
	/// so the server's next win check finds no forts here.
	/// </summary>
	[Command]
	public void Cmd_Surrender() {
		foreach(Soldier s in spawnedSoldiers) {
			s.health = 0;
		}

		foreach(SnowFort sf in spawnedSnowForts) {
			sf.clearSlots();
			sf.setFaction(otherSpawner.faction);
			otherSpawner.spawnedSnowForts.Add(sf);
			break;
		}
		spawnedSnowForts.Clear();
	}
	
	/// <summary>
	/// Sent by the winner's object with its faction. On the client that owns the winning spawner it
	/// logs a single-player win, or in multiplayer reads the player's leaderboard score, adds one
	/// and reports it back, so the score counts wins. Every other case logs a single-player loss
	/// when a scenario exists.
	/// </summary>
	[ClientRpc]
	public void Rpc_SetWinOrLoss(int winningFaction) {
		if(faction == winningFaction) {
			if(isLocalPlayer) {
				if(FindObjectOfType<SinglePlayerScenario>() != null) FindObjectOfType<SinglePlayerScenario>().logSinglePlayerWin();
				else {
					PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_ID", LeaderboardStart.PlayerCentered, 10, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) => {
						if(data.Status == ResponseStatus.Success) {
		   					// We got leaderboard data, we can now query the loaded scores.
		   					int score = 0;
		      				// With no earlier score, score stays 0 and the first win reports 1.
		      				if(data.PlayerScore != null) score = (int) data.PlayerScore.value;
							score++;

							Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) => {
							});
						}
					});
				}
			} else {
				if(FindObjectOfType<SinglePlayerScenario>() != null) FindObjectOfType<SinglePlayerScenario>().logSinglePlayerLoss();
			}
		} else {
			if(FindObjectOfType<SinglePlayerScenario>() != null) FindObjectOfType<SinglePlayerScenario>().logSinglePlayerLoss();
		}
	}

	/// <summary>
	/// Runs on every peer for both spawners: parts gated by isServer change the game state, parts
	/// gated by isLocalPlayer handle this player's input and HUD, and the rest runs everywhere.
	/// </summary>
	void Update () {
		// Setup waits until 2 seconds after level load, both spawners exist and fewer than two
		// forts do; once two or more forts exist, any peer simply marks setup done.
		if(setupComplete == false && FindObjectsOfType(typeof(Spawner)).Length == 2 && FindObjectsOfType(typeof(SnowFort)).Length < 2 && Time.timeSinceLevelLoad > 2) {
			setup();
		}
		else if(setupComplete == false && FindObjectsOfType(typeof(SnowFort)).Length >= 2) {
			setupComplete = true;
		}

		// remove destroyed objects from the collections
		foreach(UnityEngine.Object gone in spawnedSoldiers) if(gone == null) { spawnedSoldiers.Remove(gone); break; }
		foreach(UnityEngine.Object gone in spawnedSnowForts) if(gone == null) { spawnedSnowForts.Remove(gone); break; }
		foreach(UnityEngine.Object gone in spawnedSnowmen) if(gone == null) { spawnedSnowmen.Remove(gone); break; }

		// currentPosition is a SyncVar set in setup, so every peer puts its copy of the spawner at
		// the same place.
		this.gameObject.transform.position = currentPosition;
		
		// win detection
		if(Time.frameCount % 10 == 0 && Time.timeSinceLevelLoad > 5 && otherSpawner != null && isServer) {
			// checks to see if piercing cold is active and whether it should disable
			if(piercingColdActive > -1f && (Time.time - piercingColdActive) > 15) {
				// Piercing cold lasts 15 seconds: started at t 100, it ends on the first
				// tenth-frame check after t 115, and each soldier and its snowball are disarmed.
				piercingColdActive = -1f;
				foreach(Soldier sol in spawnedSoldiers) {
					sol.clearPiercingCold();
					if(sol.ammunition != null) sol.ammunition.piercingCold = false;
				}
			}
		
			// if all structures are gone, game ends.
			if(spawnedSnowForts.Count == 0) {
				// A side with no forts loses; since both spawners run this check, either one can
				// set the winner flags of both.
				winner = false;
				otherSpawner.winner = true;
			}
			else if(otherSpawner.spawnedSnowForts.Count == 0) {
				winner = true;
				otherSpawner.winner = false;
			}
			
			// Only the spawner whose winner flag is set sends the end messages, once each.
			if(winner && !winLossSent) {
				winLossSent = true;
				Rpc_ShowWinLossMessage(faction);
				Rpc_SetWinOrLoss(faction);
				Rpc_HideGUI();
			}
		}

		// updates GUI information
		if(Time.frameCount % 4 == 0) {
			// Every peer refreshes its energy bar every fourth frame, which also recomputes
			// maxEnergy.
			updateEnergyBar();
			if(isLocalPlayer && txt_Credits != null) {
				txt_Credits.text = credits.ToString();
				// Shrinks the 1.33 pulse that Rpc_RegisterSoldier starts by 5% per refresh while
				// it exceeds 1; it ends near 0.98 after six refreshes.
				if(txt_Credits.transform.localScale.x > 1) txt_Credits.transform.localScale = new Vector3(txt_Credits.transform.localScale.x*0.95f, txt_Credits.transform.localScale.x*0.95f, txt_Credits.transform.localScale.x*0.95f);
			}
			if(txt_SoldierCount != null) txt_SoldierCount.text = spawnedSoldiers.Count + " / " + calculateMaxSoldiers() + " soldiers";
			if(btn_Builder != null && btn_Defender != null && btn_Hurler != null) {
				// While placing, all soldier buttons are disabled, and so is the button of the
				// structure type not being placed.
				if(placing) {
					// set all buttons false
					btn_Builder.disableButton();
					if(btn_Catapult != null) btn_Catapult.disableButton();
					btn_Defender.disableButton();
					btn_Hurler.disableButton();
					
					if(currentSelection.GetComponent<SnowFort>()) {
						if(btn_Snowman != null) btn_Snowman.disableButton();
					}
					else if(currentSelection.GetComponent<Snowman>()) {
						if(btn_Snowfort != null) btn_Snowfort.disableButton();
					}
				}
				else {
					if(btn_Hurler != null) btn_Hurler.GetComponent<Button>().interactable = (globalReady && hurlerReady);
					if(btn_Defender != null) btn_Defender.GetComponent<Button>().interactable = (globalReady && defenderReady);
					if(btn_Builder != null) btn_Builder.GetComponent<Button>().interactable = (globalReady && builderReady);
					if(btn_Catapult != null) btn_Catapult.GetComponent<Button>().interactable = (globalReady && catapultReady);
					// Structures cost a flat 250 credits, matching the checks in Cmd_PlaceFort and
					// Cmd_PlaceSnowman.
					if(btn_Snowfort != null) btn_Snowfort.GetComponent<Button>().interactable = (globalReady && credits >= 250);
					if(btn_Snowman != null) btn_Snowman.GetComponent<Button>().interactable = (globalReady && credits >= 250);
				}
				
				if(btn_RequestTransport != null) btn_RequestTransport.GetComponent<Button>().interactable = (globalReady && transportReady);
				if(btn_RequestMedic != null) btn_RequestMedic.GetComponent<Button>().interactable = (globalReady && medicReady);
				if(btn_PiercingCold != null) btn_PiercingCold.GetComponent<Button>().interactable = (globalReady && piercingColdReady);
				// Flash freeze needs a selected soldier as its target.
				if(btn_FlashFreeze != null) btn_FlashFreeze.GetComponent<Button>().interactable = (globalReady && currentSelection != null && currentSelection.GetComponent<Soldier>() != null && flashFreezeReady);
				bool showBtnEmergencyFieldPromotion = false;
				if(btn_EmergencyFieldPromotion != null && currentSelection != null && currentSelection.GetComponent<Soldier>() != null) {
					Soldier s = currentSelection.GetComponent<Soldier>();
					// Promotion shows for selected soldiers up to level 3 whose price in energy is
					// available: at level 2 with a cost of 60 per level it needs 120 energy.
					if(s.level <= 3 && currentEnergy >= s.level * emergencyPromotionEnergyCost) {
						showBtnEmergencyFieldPromotion = true;
					}
				}
				
				if(btn_EmergencyFieldPromotion != null) btn_EmergencyFieldPromotion.GetComponent<Button>().interactable = (globalReady && showBtnEmergencyFieldPromotion && emergencyPromotionReady);
			}
		}

		// placing structures
		if(placing) {
			// Clicks within 30 frames of the preview appearing are ignored.
			if(Time.frameCount - placingTime > 30) {
				// With a mouse, one click off the UI acts; with touch it takes a double tap off
				// the UI, and the nested check drops touches that are moving. A valid spot places
				// the structure, any other spot cancels the preview.
				if(Input.touchSupported == false && EventSystem.current.IsPointerOverGameObject() == false && placing && currentSelection != null && Input.GetMouseButtonDown(0) || (Input.touchSupported && Input.touchCount > 0 && PointIsOverUI(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y) == false && Input.GetTouch(0).tapCount >= 2)) {
					if(Input.touchSupported == false || Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Moved)
					if(currentSelection.GetComponent<SnowFort>() != null && currentSelection.GetComponent<SnowFort>().checkIfValidBuildPosition()
						|| currentSelection.GetComponent<Snowman>() != null && currentSelection.GetComponent<Snowman>().checkIfValidBuildPosition()) {
						if(currentSelection.GetComponent<SnowFort>() != null) placeFort();
						else if(currentSelection.GetComponent<Snowman>() != null) placeSnowman();
					}
					else {
						cancelSpawn();
					}
				} else if(Input.touchSupported == false && Input.GetMouseButtonDown(0) && (EventSystem.current.IsPointerOverGameObject() == true) || (Input.touchSupported && Input.touchCount > 0 && PointIsOverUI(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y))){
					cancelSpawn();
				}
			}
		}

		// soldier selection
		if(isLocalPlayer && placing == false) {
			// The raycast at the pointer hits only this faction's soldier layer, so only own
			// soldiers can be selected; a click on empty world space hides the selected soldier's
			// panel and deselects it, while a click on UI keeps the selection.
			if(Input.GetMouseButtonDown(0)) {
				string ct = "Faction0Soldiers";
				if(faction == 1) ct = "Faction1Soldiers";
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100, 1 << LayerMask.NameToLayer(ct));
				if(hit.transform != null && hit.transform.GetComponent<Soldier>() != null) {
					cancelSpawn();
					currentSelection = hit.transform.gameObject;
				} else {
					if(currentSelection != null && currentSelection.GetComponent<Soldier>() != null && !EventSystem.current.IsPointerOverGameObject()) {
						currentSelection.GetComponent<Soldier>().hideInterface(true);
						currentSelection = null;
					}
				}
			}
		}

		// cooldown timers for soldiers
		if(isServer) {
			if(Time.frameCount % 4 == 0) {
				// Each flag combines elapsed time, credits and the soldier cap: a hurler spawned
				// at t 10 is ready again after t 15 if credits are at least 125 and the cap is not
				// full. globalReady puts a one-second gap after any spawn or ability.
				bool maxSoldiersNotReached = spawnedSoldiers.Count < calculateMaxSoldiers();
				globalReady = (Time.time - cooldown_Global > 1f);
				hurlerReady = (Time.time - cooldown_Hurler > 5f && credits >= hurlerCost && maxSoldiersNotReached);
				defenderReady = (Time.time - cooldown_Defender > 8f && credits >= defenderCost && maxSoldiersNotReached);
				builderReady = (Time.time - cooldown_Builder > 10f && credits >= builderCost && maxSoldiersNotReached);
				catapultReady = (Time.time - cooldown_Catapult > 20f && credits >= catapultCost && maxSoldiersNotReached);
				transportReady = (currentEnergy >= transportEnergyCost);
				medicReady = (currentEnergy >= medicEnergyCost);
				// Updated only while a soldier is selected, because the price scales with its
				// level; otherwise the previous value stays.
				if(currentSelection != null && currentSelection.GetComponent<Soldier>() != null) emergencyPromotionReady = (credits >= emergencyPromotionCost && currentEnergy >= (emergencyPromotionEnergyCost * currentSelection.GetComponent<Soldier>().level));
				flashFreezeReady = (credits >= flashFreezeCost && currentEnergy >= flashFreezeEnergyCost);
				piercingColdReady = (credits >= piercingColdCost && currentEnergy >= piercingColdEnergyCost);
			}

			if(Time.time - lastIncomeTime > 5f && economyOverride == false) {
				// A negative balance, which detonations can leave, is raised to 0 before the
				// tick's income is added.
				if(credits < 0) {
					credits = 0;
				}

				lastIncomeTime = Time.time;
				credits = credits + calculateIncome();
			}

			if(Time.time - lastEnergyRegenTime > 0.5f) {
				// Regen is per second and applied in half-second steps: a regen of 2 adds 1 energy
				// per tick, capped at maxEnergy.
				currentEnergy = currentEnergy + calculateEnergyRegen() * 0.5f;
				if(currentEnergy > maxEnergy) currentEnergy = maxEnergy;
				lastEnergyRegenTime = Time.time;
			}
		}
		
		// keeps the selected soldier's interface visible
		if(currentSelection != null && currentSelection.GetComponent<Soldier>() != null) {
			// Called every frame so the selected soldier's panel stays up; deselection hides it.
			currentSelection.GetComponent<Soldier>().showInterface();
		}

		// world UI things
		if(Time.frameCount % 20 == 0 && isLocalPlayer) {
			// Every 20 frames the owning client greys the no-construction zones while placing and
			// restores their normal tint otherwise; the array is filled in setup on the server, so
			// elsewhere it holds whatever the inspector assigned.
			if(placing) {
				foreach(GameObject ncz in noConstructionZoneGOs) {
					ncz.GetComponent<SpriteRenderer>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
				}
			} else {
				foreach(GameObject ncz in noConstructionZoneGOs) {
					ncz.GetComponent<SpriteRenderer>().color = new Color(0.902f, 0.921f, 0.941f, 1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Sizes the HUD energy bar at 2 units per energy point: the frame to maxEnergy, the current
	/// fill to currentEnergy and the projected fill to currentEnergy unless a cost exceeds it. HUD
	/// parts still missing are looked up by name on every call; only the frame is checked before
	/// the others are used. With maxEnergy 100 the frame is 200 wide.
	/// </summary>
	public void updateEnergyBar() {
		maxEnergy = calculateMaxEnergy();
		
		if(EnergyBar == null) EnergyBar = GameObject.Find("HUDEnergyBar");
		if(EnergyBarCurrent == null) EnergyBarCurrent = GameObject.Find("CurrentEnergy");
		if(EnergyBarProjected == null) EnergyBarProjected = GameObject.Find("ProjectedEnergy");
		if(EnergyBarWarning == null) EnergyBarWarning = GameObject.Find("NotEnoughEnergyWarning");
		if(EnergyBarCurrentCost == null) EnergyBarCurrentCost = GameObject.Find("EnergyCost");
		
		if(EnergyBar != null && EnergyBar.GetComponent<RectTransform>() != null) {
			EnergyBar.GetComponent<RectTransform>().sizeDelta = new Vector2(maxEnergy * 2, 10);
			EnergyBarCurrent.GetComponent<RectTransform>().sizeDelta = new Vector2(currentEnergy * 2, 10);
			EnergyBarProjected.GetComponent<RectTransform>().sizeDelta = new Vector2(currentEnergy * 2, 10);
			// No cost preview: the warning is hidden and the cost marker is pushed far back on z
			// so it is not drawn.
			if(currentEnergyCost < 0) {
				EnergyBarWarning.GetComponent<Text>().enabled = false;
				EnergyBarCurrentCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentEnergyCost * 2, 0);
				EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition = new Vector3(EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.x, EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.y, -10000);
			} else {
				// Cost above current energy: the warning shows and the projected bar stretches to
				// the cost, e.g. 40 energy and a cost of 80 draw an 80-wide current bar under a
				// 160-wide projected one.
				if((currentEnergy * 2) - (currentEnergyCost * 2) < 0) {
					EnergyBarWarning.GetComponent<Text>().enabled = true;
					EnergyBarProjected.GetComponent<RectTransform>().sizeDelta = new Vector2(currentEnergyCost * 2, 10);
					EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition = new Vector3(EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.x, EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.y, -10000);
				} else {
					EnergyBarWarning.GetComponent<Text>().enabled = false;
					EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition = new Vector3(EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.x, EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.y, 0);
					// Affordable cost: the marker sits where the bar will end after paying, e.g.
					// 100 energy and a cost of 30 put it at x 140.
					EnergyBarCurrentCost.GetComponent<RectTransform>().anchoredPosition = new Vector2((currentEnergy * 2) - (currentEnergyCost * 2), 0);
					Image[] images = EnergyBarCurrentCost.GetComponentsInChildren<Image>();
					foreach(Image img in images) {
						if(currentEnergyCost > currentEnergy) {
							img.color = new Color(0, 0, 0, 1);
						} else {
							img.color = new Color32(135, 255, 255, 255);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each built snowman adds 10 minus a falloff that grows by 1 after every even index, built or
	/// not, until it reaches 8. With base 100 and three built snowmen: index 0 adds 10, index 1
	/// adds 9, index 2 adds 9, total 128.
	/// </summary>
	public float calculateMaxEnergy() {
		float t = baseEnergy;
		float max = 0f;
		for(int i = 0; i < spawnedSnowmen.Count; i++) {
			Snowman s = (Snowman)spawnedSnowmen[i];
			if(s.built) t += 10f - max;
			if(i % 2 == 0 && max < 8) max += 1f;
		}

		return t;
	}

	/// <summary>
	/// Each built snowman adds 1 minus a falloff that grows by 0.15 per snowman, built or not, and
	/// stops rising at 0.9, so later snowmen add about 0.1 each. With base 1 and three built
	/// snowmen: 1 + 1 + 0.85 + 0.7 = 3.55.
	/// </summary>
	public float calculateEnergyRegen() {
		float t = baseEnergyRegen;
		float max = 0f;
		foreach(Snowman s in spawnedSnowmen) {
			if(s.built) {
				t += 1f - max;
			}
			if(max < 0.8f) max += 0.15f;
		}
		return t;
	}

	/// <summary>
	/// Base plus level+1 for each built fort: base 2 with built forts at levels 1 and 2 gives 2 + 2
	/// + 3 = 7.
	/// </summary>
	public int calculateMaxSoldiers() {
		int ret = baseMaxSoldiers;
		foreach(SnowFort sf in spawnedSnowForts) {
			if(sf.built) ret += (sf.level+1);
		}
		return ret;
	}

	/// <summary>
	/// Base 10 per tick, plus for each built fort its level times 5 minus a falloff rising by 1 per
	/// fort up to 4, plus for each built snowman 15 minus a falloff rising by 2 up to 14. Two
	/// level-1 forts and two snowmen, not AI, give 10 + 5 + 4 + 15 + 13 = 47.
	/// </summary>
	public int calculateIncome() {
		int ret = 10;
		int t = 0;
		foreach(SnowFort sf in spawnedSnowForts) {
			if(sf.built) {
				ret += (sf.level * 5) - t;
				if(t < 4) t++;
				if(AI == true) ret += 5;
			}
		}

		int y = 0;
		foreach(Snowman s in spawnedSnowmen) {
			if(s.built) {
				ret += 15 - y;
				if(y < 13) y+=2;
				if(AI == true) ret += 5;
			}
		}
		return ret;
	}

	// spawning of soldiers
	[Command]
	public void Cmd_SpawnSoldier(int soldierType) {
		// spawnSoldier repeats every readiness and cap check on the server, so this only forwards
		// the request.
		if (isServer) {
			spawnSoldier(soldierType);
		}
	}

	/// <summary>
	/// On the server, spawns soldierType 0 hurler, 1 builder, 2 defender or 3 catapult only if that
	/// type's ready flag is set and the cap is not full; any other type, or a call off the server,
	/// does nothing. The soldiers prefab array must follow the same order.
	/// </summary>
	public void spawnSoldier(int soldierType) {
		bool needSpawn = false;
		if(isServer) {
			if(soldierType == 0 && hurlerReady) needSpawn = true;
			if(soldierType == 1 && builderReady) needSpawn = true;
			if(soldierType == 2 && defenderReady) needSpawn = true;
			if(soldierType == 3 && catapultReady) needSpawn = true;
			// Checked again here because the ready flags are only refreshed every fourth frame.
			if(spawnedSoldiers.Count >= calculateMaxSoldiers()) needSpawn = false;
		}

		if(needSpawn) {
			GameObject soldierGO = (GameObject)Instantiate(soldiers[soldierType], transform.position, transform.rotation);
			cooldown_Global = Time.time;
			// Must run before the RPCs below, which name the soldier and snowball by netId;
			// clients can resolve those ids only for objects that have been network-spawned.
			NetworkServer.Spawn(soldierGO);

			soldierGO.GetComponent<Soldier>().currentPosition = currentPosition;

			// assigns faction to spawned soldier
			if(soldierType == 0) {
				soldierGO.GetComponent<Hurler>().Rpc_SetFaction(faction);
				cooldown_Hurler = Time.time;
				credits -= hurlerCost;
			}
			if(soldierType == 1) {
				soldierGO.GetComponent<Builder>().Rpc_SetFaction(faction);
				cooldown_Builder = Time.time;
				credits -= builderCost;
			}
			if(soldierType == 2) {
				soldierGO.GetComponent<Defender>().Rpc_SetFaction(faction);
				cooldown_Defender = Time.time;
				credits -= defenderCost;
			}
			if(soldierType == 3) {
				soldierGO.GetComponent<Catapult>().Rpc_SetFaction(faction);
				cooldown_Catapult = Time.time;
				credits -= catapultCost;
			}
		
			// Hurlers, defenders and catapults each get their own networked snowball; builders get
			// none.
			if(soldierType == 0 || soldierType == 2) {
				GameObject projectileGO = (GameObject)Instantiate(snowballPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
				NetworkServer.Spawn(projectileGO);
				
				if(soldierType == 0) {
					soldierGO.GetComponent<Hurler>().Rpc_SetSnowball(projectileGO.GetComponent<Snowball>().netId);
				}
				if(soldierType == 2) {
					soldierGO.GetComponent<Defender>().Rpc_SetSnowball(projectileGO.GetComponent<Snowball>().netId);
				}
			}
			if(soldierType == 3) {
				GameObject projectileGO = (GameObject)Instantiate(snowballPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
				NetworkServer.Spawn(projectileGO);
				
				if(soldierType == 3) {
					soldierGO.GetComponent<Catapult>().Rpc_SetSnowball(projectileGO.GetComponent<Snowball>().netId);
				}
			}
			// Clients add the soldier to their own spawnedSoldiers through this RPC; the list is
			// not synced any other way.
			Rpc_RegisterSoldier(soldierGO.GetComponent<Soldier>().netId);
		}
	}

	[ClientRpc]
	public void Rpc_RegisterSoldier(NetworkInstanceId id) {
		// FindLocalObject gives null when the object is not present on this client, and then
		// nothing is registered.
		GameObject soldierGO = ClientScene.FindLocalObject(id);
		if(soldierGO != null) {
			spawnedSoldiers.Add(soldierGO.GetComponent<Soldier>());
			// plays the sound of the trumpet depending on the soldier type associated with button
			if(soldierGO.GetComponent<Hurler>() != null) playSoundTrumpetCall(0);
			if(soldierGO.GetComponent<Builder>() != null) playSoundTrumpetCall(1);
			if(soldierGO.GetComponent<Defender>() != null) playSoundTrumpetCall(2);

			if(isLocalPlayer) {
				// Starts the credits pulse that Update shrinks back.
				txt_Credits.transform.localScale = new Vector3(1.33f, 1.33f, 1.33f);
			}
		}
	}
	
	/// <summary>
	/// Destroys the current selection only if it is an unplaced fort or snowman preview, then
	/// clears the selection and the placing flag; a selected soldier is just deselected, and with
	/// nothing selected only placingTime is reset.
	/// </summary>
	public void cancelSpawn() {
		placingTime = 0;
		if(currentSelection != null) {
			if(currentSelection.GetComponent<SnowFort>() != null) {
				if(!currentSelection.GetComponent<SnowFort>().placed) DestroyImmediate(currentSelection);
			} else if(currentSelection.GetComponent<Snowman>() != null) {
				if(!currentSelection.GetComponent<Snowman>().placed) DestroyImmediate(currentSelection);
			}
			currentSelection = null;
			placing = false;
		}
	}

	/// <summary>
	/// Toggle: the first call makes a local, non-networked fort preview with only local blocks, and
	/// a call while placing cancels it. The preview takes the mouse's screen x and a y one unit
	/// above the ground under world x 0.
	/// </summary>
	public void spawnFort() {
		if(!placing) {
			currentSelection = null;
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(0, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
			GameObject temp = (GameObject) Instantiate(fortPrefab, new Vector3(Input.mousePosition.x, hit.point.y+1f, -10), new Quaternion(0, 0, 0, 0));
			temp.GetComponent<SnowFort>().faction = faction;
			temp.GetComponent<SnowFort>().spawnLocalBlocksOnly();
			currentSelection = temp;
			placing = true;
			placingTime = Time.frameCount;
		} else {
			// cancel spawn
			cancelSpawn();
		}
	}

	/// <summary>
	/// Reads position, lane and level from the preview before cancelSpawn removes it, then asks the
	/// server for the real fort; the reads must come first.
	/// </summary>
	public void placeFort(bool instantBuild = false) {
		Vector3 spawnLoc = currentSelection.transform.position;
		float lane = currentSelection.GetComponent<SnowFort>().currentLane;
		int level = currentSelection.GetComponent<SnowFort>().level;
		cancelSpawn();
		// func to place that calls a chain of spawn generations
		Cmd_PlaceFort(spawnLoc, lane, instantBuild, level);
		if(isLocalPlayer) playSoundClick(1);
	}

	[Command]
	public void Cmd_PlaceFort(Vector3 position, float lane, bool instantBuild, int level) {
		// The server checks the request itself: a new fort starts at the prefab's level at most,
		// and one that is not built at once stands only where a preview may be placed.
		if(credits >= 250 && level <= fortPrefab.GetComponent<SnowFort>().level) {
			// The fort is created unspawned so the position check runs before anything reaches
			// clients; a rejected fort is destroyed on the server alone.
			GameObject fortGO = (GameObject) Instantiate(fortPrefab, position, new Quaternion(0, 0, 0, 0));
			fortGO.GetComponent<SnowFort>().currentLane = lane;
			if(!instantBuild && !fortGO.GetComponent<SnowFort>().checkIfValidBuildPosition()) { DestroyImmediate(fortGO); return; }
			NetworkServer.Spawn(fortGO);
			fortGO.GetComponent<SnowFort>().currentPosition = position;
			fortGO.GetComponent<SnowFort>().placed = true;
			fortGO.GetComponent<SnowFort>().level = level;
			
			fortGO.GetComponent<SnowFort>().faction = faction;
			Rpc_RegisterSnowFort(fortGO.GetComponent<SnowFort>().netId);
			// Charged only once the fort exists and has been registered; the 250 price matches the
			// button check in Update.
			credits -= 250;

			// Used for the starting fort: blocks are spawned for the current level, every active
			// block is built at full health and every inactive one is set to 0 health.
			if(instantBuild) {
				fortGO.GetComponent<SnowFort>().spawnBlocks();
				SnowFort fort = fortGO.GetComponent<SnowFort>();
				fort.updateFortToLevel();
				foreach(SnowBlock s in fort.blocks) {
					if(s != null) {
						s.placed = true;
						if(s.active) {
							s.built = true;
							s.health = s.maxHealth;
						} else {
							s.health = 0;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Every client adds the fort to this spawner's list; the StructuresBuilt stat rises only on
	/// the owning client and only for forts of its own faction.
	/// </summary>
	[ClientRpc]
	public void Rpc_RegisterSnowFort(NetworkInstanceId id) {
		GameObject fort = ClientScene.FindLocalObject(id);
		if(fort != null) {
			spawnedSnowForts.Add(fort.GetComponent<SnowFort>());
			if(isLocalPlayer && fort.GetComponent<SnowFort>().faction == faction) PlayerPrefs.SetInt("StructuresBuilt", PlayerPrefs.GetInt("StructuresBuilt") + 1);
		}
	}

	/// <summary>
	/// Same toggle as spawnFort, with the preview half a unit above the ground.
	/// </summary>
	public void spawnSnowman() {
		if(!placing) {
			currentSelection = null;
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(0, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
			GameObject temp = (GameObject) Instantiate(snowmanPrefab, new Vector3(Input.mousePosition.x, hit.point.y+0.5f, -10), new Quaternion(0, 0, 0, 0));
			temp.GetComponent<Snowman>().faction = faction;
			temp.GetComponent<Snowman>().spawnLocalBlocksOnly();
			currentSelection = temp;
			placing = true;
			placingTime = Time.frameCount;
		} else {
			// cancel spawn
			cancelSpawn();
		}
	}

	/// <summary>
	/// Same order as placeFort: read the preview's position and lane, cancel it, then ask the
	/// server.
	/// </summary>
	public void placeSnowman(bool instantBuild = false) {
		Vector3 spawnLoc = currentSelection.transform.position;
		float lane = currentSelection.GetComponent<Snowman>().currentLane;
		cancelSpawn();
		// func to place that calls a chain of spawn generations
		Cmd_PlaceSnowman(spawnLoc, lane, instantBuild);
		if(isLocalPlayer) playSoundClick(1);
	}

	[Command]
	public void Cmd_PlaceSnowman(Vector3 position, float lane, bool instantBuild) {
		if(credits >= 250) {
			GameObject snowmanGO;
			snowmanGO = (GameObject) Instantiate(snowmanPrefab, position, new Quaternion(0, 0, 0, 0));
			// The server checks the place itself, as for a fort.
			snowmanGO.GetComponent<Snowman>().currentLane = lane;
			if(!instantBuild && !snowmanGO.GetComponent<Snowman>().checkIfValidBuildPosition()) { DestroyImmediate(snowmanGO); return; }
			NetworkServer.Spawn(snowmanGO);
			snowmanGO.GetComponent<Snowman>().currentPosition = position;
			snowmanGO.GetComponent<Snowman>().placed = true;
			
			snowmanGO.GetComponent<Snowman>().faction = faction;
			Rpc_RegisterSnowman(snowmanGO.GetComponent<Snowman>().netId);
			credits -= 250;

			// An instant snowman has its top, middle and bottom placed, built and at full health.
			if(instantBuild) {
				snowmanGO.GetComponent<Snowman>().spawnBlocks();
				Snowman snowman = snowmanGO.GetComponent<Snowman>();
				snowman.top.placed = true;
				snowman.top.built = true;
				snowman.top.health = snowman.top.maxHealth;
				snowman.middle.placed = true;
				snowman.middle.built = true;
				snowman.middle.health = snowman.middle.maxHealth;
				snowman.bottom.placed = true;
				snowman.bottom.built = true;
				snowman.bottom.health = snowman.bottom.maxHealth;
			}
		}
	}

	/// <summary>
	/// Mirrors Rpc_RegisterSnowFort for snowmen; these entries drive the energy and income
	/// formulas.
	/// </summary>
	[ClientRpc]
	public void Rpc_RegisterSnowman(NetworkInstanceId id) {
		GameObject snowman = ClientScene.FindLocalObject(id);
		if(snowman != null) {
			spawnedSnowmen.Add(snowman.GetComponent<Snowman>());
			if(isLocalPlayer && snowman.GetComponent<Snowman>().faction == faction) PlayerPrefs.SetInt("StructuresBuilt", PlayerPrefs.GetInt("StructuresBuilt") + 1);
		}
	}

	// commands for changing the forts
	[Command]
	public void Cmd_CycleSlot(NetworkInstanceId id) {
		// The id is resolved on the server, and a missing slot is ignored by cycleSlot.
		GameObject fortSlot = ClientScene.FindLocalObject(id);
		cycleSlot(fortSlot);
	}

	public void cycleSlot(GameObject slotGO) {
		if(slotGO != null) {
			SnowFortSlot sfs = slotGO.GetComponent<SnowFortSlot>();
			sfs.cycle();
		}
	}

	// Snow fort upgrading and explosion
	[Command]
	public void Cmd_UpgradeSnowFort(NetworkInstanceId id) {
		GameObject fortGO = ClientScene.FindLocalObject(id);
		upgradeSnowFort(fortGO);
	}

	/// <summary>
	/// Upgrades only a built fort of this faction for its current level times 100 credits: a level
	/// 2 fort costs 200 and becomes level 3. Clients hide its panel and rebuild it at the new
	/// level.
	/// </summary>
	public void upgradeSnowFort(GameObject snowFortGO) {
		if(snowFortGO != null) {
			SnowFort fort = snowFortGO.GetComponent<SnowFort>();
			if(fort != null && fort.faction == faction && credits >= (fort.level*100) && fort.built) {
				credits -= (fort.level*100);
				fort.level = fort.level+1;
				fort.Rpc_HideInterface();
				fort.Rpc_UpdateFortToLevel(fort.level);
			}
		}
	}

	[Command]
	public void Cmd_DetonateStructure(NetworkInstanceId id) {
		GameObject structureGO = ClientScene.FindLocalObject(id);
		// Unknown ids are ignored; the helpers check build state and faction.
		if(structureGO == null) return;
		if(structureGO.GetComponent<SnowFort>() != null) {
			detonateSnowFort(structureGO);
		} else if(structureGO.GetComponent<Snowman>() != null) {
			detonateSnowman(structureGO);
		}
	}

	/// <summary>
	/// Blows up a built fort of this faction for 300 credits, which can take the balance below 0.
	/// Enemy soldiers within one lane and within 6 plus twice the fort's level on x are killed, so
	/// a level 2 fort reaches 10 units either side. Slots are cleared before the fort is destroyed.
	/// </summary>
	public void detonateSnowFort(GameObject snowFortGO) {
		SnowFort fort = snowFortGO.GetComponent<SnowFort>();
		if(fort.built && fort.faction == faction) {
			credits -= 300;
			Rpc_ShowDetonation(fort.transform.position, 1);
			fort.GetComponent<SnowFort>().clearSlots();
			foreach(Soldier s in otherSpawner.spawnedSoldiers) {
				// damage from close range explosion
				if(Mathf.Abs(s.currentLane - fort.currentLane) < 1f) {
					if(Mathf.Abs(s.transform.position.x - fort.transform.position.x) <= (6 + (fort.level*2))) {
						s.health = 0;
					}
				}
			}
			fort.destroy();
		}
	}

	/// <summary>
	/// Same as detonateSnowFort for a snowman, with a fixed kill reach of 6 units on x.
	/// </summary>
	public void detonateSnowman(GameObject snowmanGO) {
		Snowman snowman = snowmanGO.GetComponent<Snowman>();
		if(snowman.built && snowman.faction == faction) {
			credits -= 300;
			Rpc_ShowDetonation(snowman.transform.position, 1);
			foreach(Soldier s in otherSpawner.spawnedSoldiers) {
				// damage from close range explosion
				if(Mathf.Abs(s.currentLane - snowman.currentLane) < 1f) {
					if(Mathf.Abs(s.transform.position.x - snowman.transform.position.x) <= 6f) {
						s.health = 0;
					}
				}
			}
			snowman.destroy();
		}
	}

	[ClientRpc]
	public void Rpc_ShowDetonation(Vector3 position, int explosionLevel) {
		// explosionLevel indexes snowExplosionPrefab, so the array needs an entry at that index;
		// both callers pass 1.
		GameObject expGO = (GameObject) Instantiate(snowExplosionPrefab[explosionLevel], position, transform.rotation);
	}
	
	// command for leveling up soldiers
	[Command]
	public void Cmd_UpgradeSoldier(NetworkInstanceId id, int upgradeIndex) {
		GameObject soldierGO = ClientScene.FindLocalObject(id);
		upgradeSoldier(soldierGO, upgradeIndex);
	}

	/// <summary>
	/// Price is the soldier's level times 100, so a level 1 soldier costs 100; upgradeIndex is
	/// passed to Soldier.upgrade unchanged.
	/// </summary>
	public void upgradeSoldier(GameObject soldierGO, int upgradeIndex) {
		if(ownsSoldier(soldierGO)) {
			Soldier sold = soldierGO.GetComponent<Soldier>();
			if(credits >= (sold.level*100)) {
				credits -= (sold.level*100);
				sold.upgrade(upgradeIndex);
				sold.Rpc_HideInterface();
				sold.Rpc_ShowPromotion();
			}
		}
	}
	
	// whether the object is one of this spawner's own soldiers
	private bool ownsSoldier(GameObject soldierGO) {
		// Ownership means membership in this spawner's registered list, so every Command that
		// takes a soldier id acts only on this side's soldiers.
		if(soldierGO == null) return false;
		Soldier s = soldierGO.GetComponent<Soldier>();
		return s != null && spawnedSoldiers.Contains(s);
	}

	// is touch over UI
	public bool PointIsOverUI(float x, float y)
	{
		// Any UI raycast hit at the point counts, whatever element it is.
		PointerEventData eventPosition = new PointerEventData(EventSystem.current);
		eventPosition.position = new Vector2(x, y);
		
		// The shared buffer is cleared before each use.
		tempRaycastResults.Clear();
		
		EventSystem.current.RaycastAll(eventPosition, tempRaycastResults);
		return (tempRaycastResults.Count > 0);
	}

	// sounds
	public void playSoundClick(int Index) {
		// The 2D source is found by name on first use; Index selects from soundClicks, and
		// placement plays clip 1.
		if(spawnerAudio2D == null) spawnerAudio2D = GameObject.Find("AudioSource_2D").GetComponent<AudioSource>();
		if(spawnerAudio2D) {
			spawnerAudio2D.PlayOneShot(soundClicks[Index]);
		}
	}
	
	public void playSoundTrumpetCall(int Index) {
		// Trumpet calls play from the spawner's own AudioSource, fetched on first use.
		if(spawnerAudio == null) spawnerAudio = this.gameObject.GetComponent<AudioSource>();
		if(spawnerAudio) {
			spawnerAudio.PlayOneShot(soundTrumpetCalls[Index]);
		}
	}

	// field promotion
	[Command]
	public void Cmd_EmergencyFieldPromotion(NetworkInstanceId id) {
		GameObject soldierGO = ClientScene.FindLocalObject(id);
		if(ownsSoldier(soldierGO)) {
			Soldier s = soldierGO.GetComponent<Soldier>();
			// Price scales with level: credits level times emergencyPromotionCost and energy level
			// times emergencyPromotionEnergyCost, so level 2 at 60 energy per level costs 120
			// energy. The soldier's experience is set to 1000 and its level is not changed here.
			if(credits >= s.level*emergencyPromotionCost && currentEnergy >= s.level*emergencyPromotionEnergyCost) {
				credits -= (s.level*emergencyPromotionCost);
				currentEnergy -= (s.level*emergencyPromotionEnergyCost);
				s.experience = 1000;
				s.Rpc_HideInterface();
				s.Rpc_ShowPromotion();
			}
		}
	}

	[Command]
	public void Cmd_RequestTransport() {
		// Uses the ready flag Update computed from current energy; a spawned sled also starts the
		// global cooldown.
		if(transportReady) {
			GameObject sledGO = (GameObject) Instantiate(sledPrefab, transform.position, transform.rotation);
			cooldown_Global = Time.time;
			NetworkServer.Spawn(sledGO);
			credits -= transportCost;
			currentEnergy -= transportEnergyCost;
			
			// Clients give the sled this faction and launch it through the RPC.
			Rpc_SendRequestedTransport(sledGO.GetComponent<Sled>().netId);
		}
	}

	[Command]
	public void Cmd_RequestMedic() {
		if(medicReady) {
			GameObject medicGO = (GameObject) Instantiate(medicPrefab, transform.position, transform.rotation);
			cooldown_Global = Time.time;
			NetworkServer.Spawn(medicGO);
			credits -= medicCost;
			currentEnergy -= medicEnergyCost;
			
			// Clients give the medic this faction and launch it through the RPC.
			Rpc_SendRequestedMedic(medicGO.GetComponent<Medic>().netId);
		}
	}

	[Command]
	public void Cmd_FlashFreeze(NetworkInstanceId id) {
		// The global cooldown starts before the ownership check; only an own soldier is charged
		// for and frozen.
		if(flashFreezeReady) {
			cooldown_Global = Time.time;
			GameObject soldierGO = ClientScene.FindLocalObject(id);
			if(ownsSoldier(soldierGO)) {
				Soldier s = soldierGO.GetComponent<Soldier>();
				credits -= flashFreezeCost;
				currentEnergy -= flashFreezeEnergyCost;
				s.onFlashFreezeChanged(true);
			}
		}
	}

	[Command]
	public void Cmd_PiercingCold() {
		// Records the start time read by the 15-second timeout in Update and arms every current
		// soldier and its snowball; soldiers spawned later are not armed.
		if(piercingColdReady) {
			cooldown_Global = Time.time;
			piercingColdActive = Time.time;
			credits -= piercingColdCost;
			currentEnergy -= piercingColdEnergyCost;
			
			foreach(Soldier s in spawnedSoldiers) {
				s.showPiercingCold();
				if(s.ammunition != null) s.ammunition.piercingCold = true;
			}
		}
	}

	[ClientRpc]
	public void Rpc_SendRequestedTransport(NetworkInstanceId sledID) {
		// A sled not yet present on this client is skipped.
		GameObject sledGO = ClientScene.FindLocalObject(sledID);
		if(sledGO != null) {
			Sled sled = sledGO.GetComponent<Sled>();
			sled.faction = faction;
			sled.Launch();
			playSoundTrumpetCall(4);
		}
	}

	[ClientRpc]
	public void Rpc_SendRequestedMedic(NetworkInstanceId medicID) {
		GameObject medicGO = ClientScene.FindLocalObject(medicID);
		if(medicGO != null) {
			Medic medic = medicGO.GetComponent<Medic>();
			medic.faction = faction;
			medic.Launch();
			playSoundTrumpetCall(3);
		}
	}

	[Command]
	public void Cmd_ToggleCatapultMovement(NetworkInstanceId catapultID) {
		GameObject catapultGO = ClientScene.FindLocalObject(catapultID);
		// Only own catapults can switch between holding position and moving.
		if(ownsSoldier(catapultGO) && catapultGO.GetComponent<Catapult>() != null) {
			Catapult catapult = catapultGO.GetComponent<Catapult>();
			catapult.holdingPosition = !catapult.holdingPosition;
			playSoundTrumpetCall(1);
		}
	}
	
	[Command]
	public void Cmd_SetDirectionBoundaryPath(string boundaryName, int path) {
		// Relays the choice to every client unchanged.
		Rpc_SetDirectionBoundaryPath(boundaryName, path);
	}

	[ClientRpc]
	public void Rpc_SetDirectionBoundaryPath(string boundaryName, int path) {
		// Sets the named marker's direction on every client; the owning client's indicator
		// animates only for markers of its own faction. A name containing (1) drives the Lane2
		// parameter, any other name Lane, and Map is set from directionIndicatorMapIndex.
		GameObject boundaryMarker = GameObject.Find(boundaryName);
		if(boundaryMarker != null && boundaryMarker.GetComponent<PathControlBoundaryMarker>() != null) {
			boundaryMarker.GetComponent<PathControlBoundaryMarker>().currentDirection = path;
			if(directionIndicatorMapIndex == 1) {
				if(directionIndicatorAnim != null && boundaryMarker.GetComponent<PathControlBoundaryMarker>().faction == faction) {
					if(boundaryName.IndexOf("(1)") > -1) {
						directionIndicatorAnim.SetInteger("Lane2", path);
					} else {
						directionIndicatorAnim.SetInteger("Lane", path);
					}
					directionIndicatorAnim.SetInteger("Map", directionIndicatorMapIndex);
				}
			} else {
				if(directionIndicatorAnim != null && boundaryMarker.GetComponent<PathControlBoundaryMarker>().faction == faction) {
					if(boundaryName.IndexOf("(1)") > -1) {
						directionIndicatorAnim.SetInteger("Lane2", path);
					} else {
						directionIndicatorAnim.SetInteger("Lane", path);
					}
					directionIndicatorAnim.SetInteger("Map", directionIndicatorMapIndex);
				}
			}
		}
	}
	
	[Command]
	public void Cmd_ChangeSoldierLane(NetworkInstanceId soldierID, float soldierLane) {
		GameObject soldierGO = ClientScene.FindLocalObject(soldierID);
		if(ownsSoldier(soldierGO)) {
			// Only own soldiers can be moved to another lane.
			soldierGO.GetComponent<Soldier>().Rpc_SetLane(soldierLane);
		}
	}

	[Command]
	public void Cmd_ChangeSledLane(NetworkInstanceId sledID, float sledLane) {
		GameObject sledGO = ClientScene.FindLocalObject(sledID);
		// Sleds and medics are not kept in a list, so their faction field decides ownership.
		if(sledGO != null && sledGO.GetComponent<Sled>() != null && sledGO.GetComponent<Sled>().faction == faction) {
			sledGO.GetComponent<Sled>().Rpc_SetLane(sledLane);
		}
	}

	[Command]
	public void Cmd_ChangeMedicLane(NetworkInstanceId medicID, float medicLane) {
		GameObject medicGO = ClientScene.FindLocalObject(medicID);
		if(medicGO != null && medicGO.GetComponent<Medic>() != null && medicGO.GetComponent<Medic>().faction == faction) {
			medicGO.GetComponent<Medic>().Rpc_SetLane(medicLane);
		}
	}
	
	[Command]
	public void Cmd_HealSoldiersInRange(Vector3 center, float range, float lane) {
		// for each soldier
		foreach(Soldier s in spawnedSoldiers) {
			Vector3 d = s.gameObject.transform.position - center;
			if(s.health > 0 && Mathf.Abs(s.currentLane - lane) < 1 && d.magnitude < range) {
				if(s.health < s.maxHealth) {
					Rpc_ShowHealIndicator(s.currentPosition);
					s.health = s.health + 1;
				}
				if(s.frozen != -1) s.frozen = -1;
			}
		}
	}
	
	[ClientRpc]
	public void Rpc_ShowHealIndicator(Vector3 position) {
		// Creates the heal effect locally on each client at the given position.
		GameObject indicator = (GameObject) Instantiate(healIndicatorPrefab, position, transform.rotation);
	}
}
