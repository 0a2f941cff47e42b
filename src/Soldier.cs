/*
 * Base behaviour for a networked soldier unit in a two-faction snowball game, built on the legacy
 * Unity networking layer. The server owns movement and state and publishes them through SyncVars,
 * and clients ease their transforms toward the synced position. Update runs the per-frame loop:
 * freeze timing, lazy lookup of all Spawner objects, a behaviour hook every fifth frame, barrier
 * linecasts, and capture or removal of enemy forts and snowmen. Hovering shows a health and rank
 * overlay for the local player's own soldiers. Freeze, flash-freeze and piercing-cold visuals are
 * made by adding and removing effect components on the torso and launcher sprites. Subclasses
 * supply behaviour through the virtual hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class Soldier : NetworkBehaviour
{
	/// <summary>
	/// Stays -1 until setFaction assigns it. Faction 0 walks right and any other value is mirrored.
	/// Rpc_ShowPromotion uses it directly as an index into spawners.
	/// </summary>
	[SyncVar] public int faction = -1;
	/// <summary>
	/// Either +1 or -1. Update multiplies the walk velocity by it, so faction 0 moves toward +x and
	/// the other faction toward -x.
	/// </summary>
	public int directionModifier = 1;
	/// <summary>
	/// takeDamage subtracts from it with no lower bound. On the server, Update forces it to 0 while
	/// dieing is set. showInterface lights the first `health` pips.
	/// </summary>
	[SyncVar] public int health = 3;
	[SyncVar] public int maxHealth = 3;
	[SyncVar] public int level = 1;
	/// <summary>
	/// Compared against the per-level thresholds in readyForPromotion.
	/// </summary>
	[SyncVar] public int experience;
	/// <summary>
	/// loadAmmo raises it one step at a time up to maxAmmo. A Builder's setLoadingFinished fills it
	/// to maxAmmo in one step.
	/// </summary>
	[SyncVar] public int ammo;
	public int maxAmmo = 1;
	[SyncVar] public bool loaded;
	/// <summary>
	/// Also acts as the attack range. getEnemiesWithinRange accepts targets closer than
	/// throwingPower * 1.1, so the default of 10 gives 11 units.
	/// </summary>
	[SyncVar] public float throwingPower = 10;
	[SyncVar] public int currentStatus = 1;
	/// <summary>
	/// Horizontal speed. Update writes it straight into the rigidbody velocity each frame while
	/// walking and readyToWalk are both true.
	/// </summary>
	[SyncVar] public float walkForce = 1;
	public int buildingBonus;

	[SyncVar] public bool falling;
	[SyncVar] public bool walking;
	/// <summary>
	/// Toggled by setWalkPosition and setNotWalkPosition. While it is false, Update stops setting
	/// the walk velocity, even when walking is true.
	/// </summary>
	[SyncVar] public bool readyToWalk = true;
	/// <summary>
	/// The server recomputes it every fifth frame from the linecasts in Update.
	/// </summary>
	[SyncVar] public bool blocked;
	[SyncVar] public bool loading;
	/// <summary>
	/// Set by Rpc_StartDeath. Once it is set, the server pins health at 0 and skips fort and
	/// snowman interactions.
	/// </summary>
	[SyncVar] public bool dieing;
	[SyncVar] public bool loadingStarted;
	[SyncVar] public bool loadingFinished;
	[SyncVar] public bool readyToFire;
	[SyncVar] public bool attacking;
	[SyncVar] public bool idling;
	[SyncVar] public bool building;
	[SyncVar] public bool destroyableBarrierDetected;
	[SyncVar] public bool inSlot;
	[SyncVar] public bool ridingSled;
	/// <summary>
	/// When true, Update calls onFrozenChanged with the current frame count on every frame.
	/// </summary>
	public bool testfreeze;
	/// <summary>
	/// -1 means not frozen. Any other value is a time in seconds: Update thaws the soldier once
	/// Time.time exceeds it by 10. For example, frozen = 30 thaws after Time.time passes 40. The
	/// hook adds or removes the iced effect.
	/// </summary>
	[SyncVar(hook = "onFrozenChanged")]	public int frozen = -1;
	/// <summary>
	/// Its hook also copies the value onto the carried snowball. The server clears it once the
	/// snowball's own flag is false.
	/// </summary>
	[SyncVar(hook = "onFlashFreezeChanged")]	public bool flashFreeze = false;
	/// <summary>
	/// True while the health and rank overlay is shown. hideInterface does nothing unless this is
	/// set.
	/// </summary>
	protected bool interfaceActive;
	/// <summary>
	/// Tracks whether the pointer is over the soldier. Update only auto-hides the overlay when this
	/// is false.
	/// </summary>
	private bool mouseActive;
 	public GameObject rankGO;
	public Sprite sprite_rank1;
	public Sprite sprite_rank2;
	public Sprite sprite_rank3;
	public GameObject healthGO;
	/// <summary>
	/// Stays empty until Update gathers the SpriteRenderers under healthGO. A length of 0 is what
	/// triggers that gathering.
	/// </summary>
	private SpriteRenderer[] healthSprites = new SpriteRenderer[0];


	protected Animator anim;
	protected Rigidbody2D body2D;
	protected Transform groundCheck_fg;
	protected Transform groundCheck_bg;
	protected Transform blockCheck1;
	protected Transform blockCheck2;
	/// <summary>
	/// The carried snowball. Its flashFreeze flag mirrors this soldier's, Rpc_SetLane gives it a
	/// lane and layer, and finalizeDeath destroys it.
	/// </summary>
	public Snowball ammunition;
	private float attackRange;
	/// <summary>
	/// Filled lazily in Update with FindObjectsOfType and never refreshed, so spawners created
	/// later are not included. Methods that loop over it without a null check need Update to have
	/// run first.
	/// </summary>
	protected Spawner[] spawners;
	private GameObject hotspotGO;
	
	/// <summary>
	/// -1 while alive. On the server, finalizeDeath stores Time.time here, and Update destroys the
	/// object 2 seconds later.
	/// </summary>
	public float dead = -1;
	/// <summary>
	/// The server writes the transform position here every frame. Clients interpolate toward it.
	/// </summary>
	[SyncVar] public Vector3 currentPosition;
	/// <summary>
	/// Lane 0, lane 1, or another value (see Rpc_SetLane). The searches treat lanes less than 1
	/// apart as the same lane.
	/// </summary>
	[SyncVar] public float currentLane;
	/// <summary>
	/// Keeps showPiercingCold from stacking a second set of lightning components.
	/// </summary>
	private bool piercingColdActive;

	public AudioClip[] soundFootSteps;
	public AudioSource soldierAudio;
	public AudioClip[] soundClicks;
	public AudioClip[] soundLoading;
	public AudioClip[] soundShovel;
	public AudioClip[] soundSnowImpacts;


	/// <summary>
	/// Caches components and named helper transforms. The ground checks and Hotspot are searched at
	/// any depth, but the block checks only among direct children. A missing Hotspot makes Awake
	/// throw, because getDescendant returns null.
	/// </summary>
	void Awake()
	{
		anim = GetComponent<Animator>();
		body2D = GetComponent<Rigidbody2D>();
		groundCheck_fg = getDescendant(transform, "groundCheck_fg");
		groundCheck_bg = getDescendant(transform, "groundCheck_bg");
		hotspotGO = getDescendant(transform, "Hotspot").gameObject;
		body2D.gravityScale = 1;
		blockCheck1 = transform.Find("blockCheck1");
		blockCheck2 = transform.Find("blockCheck2");
	}

	//networking methods

	[ClientRpc] public virtual void Rpc_ShowPromotion()
	{
		GameObject GO = (GameObject)Instantiate (spawners[faction].promotionIndicatorPrefab , transform.position ,  new Quaternion (0 , 0 , 0 , 0));
	
	}
	
	/// <summary>
	/// Server-to-client call that runs setFaction on every client, so the visuals match the synced
	/// faction.
	/// </summary>
	[ClientRpc] public virtual void Rpc_SetFaction(int faction)
	{
		setFaction (faction);
	}

	/// <summary>
	/// Sets the facing direction, the physics layers, the faction tint and the sprite sorting, then
	/// clears any freeze visuals. For any non-zero faction, each call negates the x scale again, so
	/// calling it twice mirrors the soldier back.
	/// </summary>
	public void setFaction(int faction)
	{
		anim = GetComponent<Animator> ();
		this.faction = faction;

		Transform[] allChildren = getChildren(transform);

		
		if (this.faction == 0) 
		{
			Vector3 tmpscale = transform.localScale;
			tmpscale.x *= 1;
			transform.localScale = tmpscale;
			directionModifier = 1;
			gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
		} else 
		{
			Vector3 tmpscale = transform.localScale;
			tmpscale.x *= -1;
			transform.localScale = tmpscale;
			directionModifier = -1;
			gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
		}

		for (int i = 0; i < allChildren.Length; i++)
		{
			Transform child = allChildren[i];
			
			// FactionColour children turn red for faction 0 and blue otherwise. FactionColour2
			// children turn green for both factions.
			if (child.tag == "FactionColour")
			{
				SpriteRenderer rend = child.GetComponent<SpriteRenderer>();

				if (this.faction == 0)
				{
					rend.color = new Color(1, 0, 0, 1);
				}
				else
				{
					rend.color = new Color(0, 0, 1, 1);
				}
			}
			else if (child.tag == "FactionColour2")
			{
				SpriteRenderer rend = child.GetComponent<SpriteRenderer>();

				if (this.faction == 0)
				{
					rend.color = new Color(0, 1, 0, 1);
				}
				else
				{
					rend.color = new Color(0, 1, 0, 1);
				}
			}
		}

		Transform[] tchildren = getChildren (transform);
		// One random offset is shared by every child renderer, so the soldier's own sprites keep
		// their relative order while different soldiers stack by different amounts.
		int randomoffset = Random.Range (-1000 , -2000);
		foreach (Transform item in tchildren) {
			SpriteRenderer trenderer = item.GetComponent<SpriteRenderer>();
			// Children only change layer for faction 0 or 1, while the root object takes the
			// Faction1 layer for any non-zero value.
			if(faction == 0)
			{
				item.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
			}else if(faction == 1)
			{
				item.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
			}

			if(trenderer != null)
			{
				trenderer.sortingOrder += randomoffset;
				trenderer.sortingLayerName = "Midforeground";
			}
		}

		// Resets frozen to -1 and removes the ice components. The flash-freeze reset also clears
		// the snowball's flag.
		onFrozenChanged(-1);
		onFlashFreezeChanged (false);
	}


	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animator>();
	}
	
	void FixedUpdate ()
	{

	}

	public void OnMouseUp()
	{
		// Plays a random click clip, whatever index is passed.
		playSoundClick(0);
	}

	/// <summary>
	/// Runs on every frame the pointer is over the soldier, so the pips follow health changes while
	/// hovering.
	/// </summary>
	public void OnMouseOver()
	{
		mouseActive = true;
		showInterface();
	}

	/// <summary>
	/// Keeps the overlay when the local player's spawner has this soldier selected. Otherwise it
	/// hides it.
	/// </summary>
	public void OnMouseExit()
	{
		mouseActive = false;

		if (spawners != null)
		{
			foreach(Spawner spawner in spawners)
			{
				if (spawner.isLocalPlayer)
				{
					if(spawner.currentSelection != gameObject)
					{
						hideInterface();
					}
				}
			}
		}
	}

	/// <summary>
	/// Only acts for a living soldier whose faction matches the local player's spawner. For
	/// example, with health 2 and three pips, pips 0 and 1 are enabled and healthGO moves to x =
	/// -0.25.
	/// </summary>
	public void showInterface()
	{
		if (spawners != null && health > 0)
		{
			foreach (Spawner spawner in spawners)
			{
				if (faction == spawner.faction && spawner.isLocalPlayer)
				{
					interfaceActive = true;

					if (healthGO != null && healthSprites != null) 
					{
						for (int i = 0; i < healthSprites.Length; i++)
						{
							healthSprites [i].enabled = (i < health);
						}
					} 
					healthGO.transform.localPosition = new Vector3 (health * -0.125f, healthGO.transform.localPosition.y, healthGO.transform.localPosition.z);

					if (rankGO != null)
					{
						SpriteRenderer rankRenderer = rankGO.GetComponent<SpriteRenderer>();
						// While a promotion is pending, the next rank's sprite is shown darkened;
						// for example, level 1 shows rank1 at 0.8 alpha. The upgrade buttons are
						// bound only if this soldier is the current selection.
						if (readyForPromotion())
						{
							rankRenderer.enabled = true;
							rankRenderer.color = new Color(0, 0, 0, 0.8f);
							
							if (level == 1)
							{
								rankRenderer.sprite = sprite_rank1;
							}
							else if (level == 2)
							{
								rankRenderer.sprite = sprite_rank2;
							}
							else if (level == 3)
							{
								rankRenderer.sprite = sprite_rank3;
							}

							if(spawner.currentSelection == gameObject)
							{
								showUpgradeInterface();
							}
						}
						else
						{
							hideUpgradeInterface();
							rankRenderer.color = new Color(255, 255, 255, 255);
							
							// Otherwise the earned rank is shown one step behind the level: level
							// 2 shows rank1 and level 4 shows rank3. Level 1 shows no icon.
							if (level == 2)
							{
								rankRenderer.sprite = sprite_rank1;
							}
							else if (level == 3)
							{
								rankRenderer.sprite = sprite_rank2;
							}
							else if (level == 4)
							{
								rankRenderer.sprite = sprite_rank3;
							}

							if (level > 1)
							{
								rankRenderer.enabled = true;
							}
							else
							{
								rankRenderer.enabled = false;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Points all six upgrade buttons of the local player's same-faction spawner at this soldier's
	/// netId and faction. Only their target is set here; their position is not changed.
	/// </summary>
	public virtual void showUpgradeInterface()
	{
		foreach (Spawner spawner in spawners)
		{
			if (spawner.isLocalPlayer && spawner.faction == faction)
			{
				spawner.btn_UpgradeHealth.currentSoldierNetID = netId;
				spawner.btn_UpgradeHealth.faction = faction;
				spawner.btn_UpgradeRange.currentSoldierNetID = netId;
				spawner.btn_UpgradeRange.faction = faction;
				spawner.btn_UpgradeSnowballs.currentSoldierNetID = netId;
				spawner.btn_UpgradeSnowballs.faction = faction;
				spawner.btn_UpgradeSpeed.currentSoldierNetID = netId;
				spawner.btn_UpgradeSpeed.faction = faction;
				spawner.btn_UpgradeBuildingSpeed.currentSoldierNetID = netId;
				spawner.btn_UpgradeBuildingSpeed.faction = faction;
				spawner.btn_UpgradeAccuracy.currentSoldierNetID = netId;
				spawner.btn_UpgradeAccuracy.faction = faction;
			}
		}
	}

	/// <summary>
	/// Empty hook for subclasses.
	/// </summary>
	public virtual void upgrade(int upgradeIndex)
	{

	}

	[ClientRpc] public void Rpc_HideInterface()
	{
		Debug.Log("Rpc_HideInterface");
		hideInterface();
	}

	/// <summary>
	/// Upgrade buttons are only hidden when the flag is passed. Repeated calls after the first do
	/// nothing until the overlay is shown again.
	/// </summary>
	public void hideInterface(bool hideUpgradeInterface = false)
	{
		if (interfaceActive)
		{
			interfaceActive = false;
			
			if (healthGO != null)
			{
				foreach (SpriteRenderer healthSprite in healthSprites)
				{
					healthSprite.enabled = false;
				}
			}

			if (rankGO != null)
			{
				rankGO.GetComponent<SpriteRenderer>().enabled = false;
			}

			if (hideUpgradeInterface)
			{
				this.hideUpgradeInterface();
			}
		}
	}
	
	/// <summary>
	/// Parks the local player's six upgrade buttons at z = -1000, two units above this soldier.
	/// This happens whatever the soldier's faction.
	/// </summary>
	public void hideUpgradeInterface()
	{
		foreach (Spawner spawner in spawners)
		{
			if (spawner.isLocalPlayer)
			{
				spawner.btn_UpgradeHealth.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeRange.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeAccuracy.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
			}
		}
	}

	/// <summary>
	/// The thresholds are strict: level 1 needs at least 21 experience, level 2 at least 41 and
	/// level 3 at least 101. Level 4 or higher never qualifies.
	/// </summary>
	public bool readyForPromotion()
	{
		if (level == 1 && experience > 20)
		{
			return true;
		}
		else if (level == 2 && experience > 40)
		{
			return true;
		}
		else if (level == 3 && experience > 100)
		{
			return true;
		}

		return false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (testfreeze)
		{
			onFrozenChanged(Time.frameCount);
		}

		if (spawners == null)
		{
			spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		}

		if (anim != null)
		{
			// A frozen soldier's animator is paused and any loading it had started is cancelled.
			if (frozen > -1)
			{
				loadingStarted = false;
				anim.speed = 0;
			}
			else
			{
				anim.speed = 1;
			}
		}

		if (!isServer)
		{
			// Moves 15 * deltaTime of the remaining gap each frame. At 60 fps that is 0.25 of the
			// distance per frame.
			transform.position = Vector3.Lerp(gameObject.transform.position, currentPosition, Time.deltaTime * 15);

			// Every fifth frame, the click hotspot on clients is raised and enlarged while a
			// promotion is pending. The other branch only restores the position.
			if (Time.frameCount % 5 == 0)
			{
				if (readyForPromotion())
				{
					hotspotGO.transform.localPosition = new Vector3(0, 1.0f, -14);
					hotspotGO.transform.localScale = new Vector3(1, 1.5f, 1);
				}
				else
				{
					hotspotGO.transform.localPosition = new Vector3(0, 0.33f, -12);
				}
			}
			
			//hide healthbar in case character died host-side
			if (health == 0 && interfaceActive)
			{
				hideInterface(true);
			}
		}
		else
		{
			// The server publishes its authoritative position for clients to follow.
			currentPosition = transform.position;
			
			//client rods can't set animator properties like clients so we do it here
			if (ridingSled)
			{
				loadingStarted = false;
				loadingFinished = true;
				loaded = true;
				readyToFire = true;
			}
		}

		// While frozen, everything in this branch is skipped: walking, behaviours, blocking and
		// fort checks.
		if (frozen == -1)
		{
			if (isServer)
			{
				if (dieing)
				{
					health = 0;
				}
			}
			
			// Removes the soldier 2 seconds after finalizeDeath on the server. The fall-out check
			// below y = -10 is not limited to the server.
			if((isServer && dead > -1 && Time.time - dead > 2) || transform.position.y < -10)
			{
				NetworkServer.Destroy(gameObject);
			}

			if (Time.frameCount % 5 == 0)
			{
				performBehaviours();
			}

			// Velocity is written directly each frame, so it overrides any horizontal physics push
			// while walking.
			if (walking && readyToWalk) 
			{
				body2D.velocity = Vector2.right * directionModifier * walkForce;
			}

			if (isServer && Time.frameCount % 5 == 0)
			{
				//turn off icefx if no icewalls present (in case the soldier has falling on the ice)
				if (flashFreeze)
				{
					if (ammunition != null && ammunition.flashFreeze == false)
					{
						flashFreeze = false;
					}
				}

				// Each segment starts at the soldier's x and the check point's height and ends at
				// the check point. The third segment instead rises 1.5 units toward blockCheck1's
				// x.
				Vector2 BC1_Pos = new Vector2(transform.position.x, blockCheck1.position.y);
				Vector2 BC2_Pos = new Vector2(transform.position.x, blockCheck2.position.y);
				
				// Looks for the enemy faction's barrier layer: faction 0 tests Faction1Barriers
				// and any other faction tests Faction0Barriers.
				string mask = "Faction0Barriers";
				
				if (faction == 0)
				{
					mask = "Faction1Barriers";
				}
				
				// The chain stops at the first hit. The six casts cover three segments against two
				// layer masks.
				bool barrierBlock = false;
				if (barrierBlock == false)
				{
					barrierBlock = Physics2D.Linecast (BC1_Pos, blockCheck1.position, 1 << LayerMask.NameToLayer (mask));
				}
				if (barrierBlock == false)
				{
					barrierBlock = Physics2D.Linecast (BC2_Pos, blockCheck2.position, 1 << LayerMask.NameToLayer (mask));
				}
				if (barrierBlock == false)
				{
					barrierBlock = Physics2D.Linecast (BC1_Pos, new Vector3 (blockCheck1.position.x, blockCheck1.position.y + 1.5f, blockCheck1.position.z), 1 << LayerMask.NameToLayer (mask));
				}

				mask = "BlockFaction1ButNotSnowballs";				
				if (faction == 0)
				{
					mask = "BlockFaction0ButNotSnowballs";
				}

				if (barrierBlock == false)
				{
					barrierBlock = Physics2D.Linecast (BC1_Pos, blockCheck1.position, 1 << LayerMask.NameToLayer (mask));
				}
				if (barrierBlock == false)
				{
					barrierBlock = Physics2D.Linecast (BC2_Pos, blockCheck2.position, 1 << LayerMask.NameToLayer (mask));
				}
				if (barrierBlock == false)
				{
					barrierBlock = Physics2D.Linecast (BC1_Pos, new Vector3 (blockCheck1.position.x, blockCheck1.position.y + 1.5f, blockCheck1.position.z), 1 << LayerMask.NameToLayer (mask));
				}

				if(barrierBlock)
				{
					Debug.Log("blocked!!!");
				}
				
				// Both flags take the same value, whichever of the two masks caused the hit.
				blocked = barrierBlock;
				destroyableBarrierDetected = blocked;

				if(!dieing)
				{
					foreach (Spawner spawner in spawners)
					{
						// Breaking right after Remove keeps the loop from enumerating a changed
						// collection. At most one dead entry is cleared per spawner per pass.
						foreach(Object gone in spawner.spawnedSnowForts) if(gone == null) { spawner.spawnedSnowForts.Remove(gone); break; }
	
						if(spawner.faction != faction)
						{
							foreach(SnowFort fort in spawner.spawnedSnowForts)
							{
								// An enemy fort in the same lane within 2 units on x is captured
								// if built: its slots are cleared, its faction changes, and it
								// moves to every other spawner's list. An unbuilt one is
								// destroyed. Only one fort per spawner is handled per pass.
								if(fort != null && Mathf.Abs(fort.currentLane - currentLane) < 1)
								{
									if(Mathf.Abs(fort.gameObject.transform.position.x - transform.position.x) <= 2)
									{
										if(fort != null && fort.placed && fort.faction != faction && fort.currentLane == currentLane)
										{
											if(fort.built)
											{
												fort.clearSlots ();
												fort.setFaction(faction);
												
												spawner.spawnedSnowForts.Remove(fort);
												
												foreach (Spawner otherSpawner in spawners) 
												{
													if(spawner != otherSpawner)
													{
														otherSpawner.spawnedSnowForts.Add(fort);
													}
												}
											}else
											{
												fort.destroy();
											}
											break;
										}
									}
								}
							}
	
							foreach(Snowman snowman in spawner.spawnedSnowmen)
							{
								if(Mathf.Abs(snowman.currentLane - currentLane) < 1)
								{
									if(Mathf.Abs(snowman.gameObject.transform.position.x - transform.position.x) <= 1)
									{
										// Unbuilt enemy snowmen within 1 unit on x are destroyed,
										// one per spawner per pass.
										if(snowman!= null && snowman.placed && snowman.built == false && snowman.faction != faction)
										{
											snowman.destroy();
											break;								
										}
									}
								}
							}
						}
					}

				}
			}
			
		}
		else
		{
			// Thaws the soldier 10 seconds after the time stored in frozen.
			if (Time.time - frozen > 10)
			{
				frozen = -1;
			}
		}
		
		if (Time.frameCount % 5 == 0)
		{
			// Gathers the health pips once, then hides the overlay so they start invisible. If
			// healthGO has no SpriteRenderer children, this repeats every fifth frame.
			if (healthSprites.Length == 0)
			{
				SpriteRenderer[] temp = healthGO.GetComponentsInChildren <SpriteRenderer>();
				healthSprites = new SpriteRenderer[temp.Length];
				for (int i = 0; i < temp.Length; i++)
				{
					healthSprites [i] = temp [i];
				}

				hideInterface(true);
			}

			if (spawners != null)
			{
				foreach (Spawner spawner in spawners)
				{
					// Applies to own-faction soldiers when the local player has selected something
					// else. The upgrade buttons are also hidden when that selection is not a
					// Soldier.
					if (spawner.faction == faction && spawner.isLocalPlayer && spawner.currentSelection != gameObject)
					{
						if (interfaceActive)
						{
							bool hideUpgradeInterface = false;
							if (spawner.currentSelection != null && spawner.currentSelection.GetComponent<Soldier>() == null)
							{
								hideUpgradeInterface = true;
							}
							
							//hide interface again if mouse is not on soldier to ensure consistency
							if (mouseActive == false)
							{
								hideInterface(hideUpgradeInterface);
							}
						}
						
						// A pending promotion keeps the darkened rank icon visible without
						// hovering. Level 1 shows rank1, level 2 shows rank2, and any other level
						// shows rank3.
						if (readyForPromotion() && rankGO != null)
						{
							SpriteRenderer rankRenderer = rankGO.GetComponent<SpriteRenderer>();
							rankRenderer.enabled = true;
							
							if (level == 1)
							{
								rankRenderer.sprite = sprite_rank1;
							}
							else if (level == 2)
							{
								rankRenderer.sprite = sprite_rank2;
							}
							else
							{
								rankRenderer.sprite = sprite_rank3;
							}

							rankGO.GetComponent<SpriteRenderer>().color =  new Color(0, 0, 0, 0.8f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Subclass hook, called every fifth unfrozen frame.
	/// </summary>
	public virtual void performBehaviours()
	{
		
	}

	[ClientRpc] public void Rpc_StartDeath()
	{
		if (!dieing)
		{
			// RoundToInt over 1.0–2.4 yields 1 or 2, picking one of two death animations. The
			// animation is only picked on the first call.
			anim.SetInteger("dieing", Mathf.RoundToInt(Random.Range (1.0f, 2.4f)));
		}

		if (interfaceActive)
		{
			hideInterface(true);
		}

		// Expects direct children named Rank and Health. Only the first SpriteRenderer found under
		// Health is disabled.
		gameObject.transform.FindChild("Rank").GetComponent<SpriteRenderer>().enabled = false;
		gameObject.transform.FindChild("Health").GetComponentInChildren<SpriteRenderer>().enabled = false;

		dieing = true;
		walking = false;
		falling = false;
		blocked = false;
		loading = false;
		attacking = false;
		idling = false;
		body2D.velocity = Vector2.right * 0;

		// The transform argument converts to true through UnityEngine.Object's bool conversion, so
		// colliders on inactive children are included.
		Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>(transform);
		
		foreach (Collider2D collider in colliders)
		{
			collider.enabled =  false;
		}
	}

	/// <summary>
	/// Snowball loading handling
	/// </summary>
	public void loadAmmo()
	{
		// Adds one round per call. A call at capacity ends loading instead: with maxAmmo 1, the
		// first call raises ammo from 0 to 1 and the second clears loading.
		if (ammo < maxAmmo) 
		{
			ammo += 1;
		} else 
		{
			loading = false;
		}
	}

	public void setLoadingStarted()
	{
		loadingStarted = true;
		loadingFinished = false;
		loaded = false;
		readyToFire = false;
		
		if(this.GetType().ToString() == "Defender")
		{
			anim.speed = Random.Range(0.75f,1f);
		}
		
		// In a slot while loading, the animation runs at 1.9–2.1× speed. Otherwise it runs at
		// 0.9–1.1×.
		if(inSlot && loading)
		{
			anim.speed = Random.Range(-0.1f, 0.1f) + 2;
		}
		else
		{
			anim.speed = Random.Range(-0.1f, 0.1f) + 1;
		}
	}
	/// <summary>
	/// Matches the exact runtime type name. A Builder refills ammo and stops loading without
	/// resetting the animator speed, while other types reset the speed to 1 and leave ammo
	/// unchanged.
	/// </summary>
	public virtual void setLoadingFinished()
	{
		if (this.GetType().ToString() == "Builder") {
			loadingStarted = false;
			loadingFinished = true;
			loaded = true;
			readyToFire = true;
			ammo = maxAmmo;
			loading = false;
		}
		else
		{
			loadingStarted = false;
			loadingFinished = true;
			loaded = true;
			readyToFire = true;
			anim.speed = 1;
		}
	}

	public void takeDamage(int damage)
	{
		health -= damage;
	}
	
	/// <summary>
	/// On the server's first call, it destroys the snowball, adds one to the scenario kill counter
	/// for the soldier's faction, frees any fort slot this soldier occupies, and stamps dead. On
	/// clients, or on later server calls, it only deactivates the object.
	/// </summary>
	public void finalizeDeath()
	{
		if(isServer && dead == -1)
		{
			if(ammunition != null && ammunition.gameObject != null)
			{
				NetworkServer.Destroy(ammunition.gameObject);
			}
			bool soldierKilled = false;
			foreach (Spawner item in spawners) 
			{
				if(item.faction == faction)
				{
					if(item.SPScenario != null)
					{
						if(faction == 0)
						{
							item.SPScenario.soldiersKilled += 1;
							
						}
						else if(faction == 1)
						{
							item.SPScenario.enemySoldiersKilled += 1;
						}
					}

					foreach(SnowFort  fort in item.spawnedSnowForts)
					{
						if(fort.faction == faction)
						{
							foreach(SnowFortSlot fortSlot in fort.slots)
							{
								if(fortSlot != null && fortSlot.occupant == this)
								{
									fortSlot.occupant = null;
									soldierKilled = true;
									break;
								}
							}
						}
					}
				}
			}
				
			dead = Time.time;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Default for subclasses: always reports an enemy in range.
	/// </summary>
	public virtual bool checkForEnemyInRange()
	{
		return true;
	}

	public void destroySnowBlocks()
	{
		damageBarrier();
	}
	
	public virtual void damageBarrier()
	{
		
	}
	
	/// <summary>
	/// Depth-first and pre-order, excluding t itself. For example, A with children B (holding C)
	/// and D returns [B, C, D].
	/// </summary>
	public Transform[] getChildren(Transform t)
	{
		ArrayList allChildren = new ArrayList();
		
		foreach (Transform child in t)
		{
			allChildren.Add(child);
			allChildren.AddRange(getChildren(child));
		}
		
		Transform[] results = new Transform[allChildren.Count];
		allChildren.CopyTo(results);
		
		return results;
	}

	/// <summary>
	/// Builds the same depth-first list and returns the first transform with a matching name, or
	/// null if none matches. The whole list is rebuilt on every call.
	/// </summary>
	public Transform getDescendant(Transform t, string name)
	{
		ArrayList allChildren = new ArrayList();
		
		foreach (Transform child in t)
		{
			allChildren.Add(child);
			allChildren.AddRange(getChildren(child));
		}
		
		Transform[] results = new Transform[allChildren.Count];
		allChildren.CopyTo(results);
		
		foreach (Transform child in results)
		{
			if (child.name == name)
			{
				return child;
			}
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Considers living soldiers from enemy spawners within one lane that are ahead: x greater for
	/// faction 0, x smaller for faction 1. It keeps the nearest by straight-line distance. Returns
	/// null if none qualify, or for any other faction value.
	/// </summary>
	public GameObject getNearestEnemy()
	{
		int enemyFaction = 0;
		if (faction == 0)
		{
			enemyFaction = 1;
		}
		
		GameObject closestTarget = null;
		
		foreach (Spawner spawner in spawners)
		{
			if (spawner.faction != faction)
			{
				foreach(Soldier soldier in spawner.spawnedSoldiers)
				{
					if(soldier != null && soldier != this && soldier.faction != faction && Mathf.Abs(soldier.currentLane - currentLane) < 1)
					{
						if(closestTarget == null)
						{
							if (soldier != null && soldier.health > 0 && (faction == 0 && soldier.transform.position.x > transform.position.x || faction == 1 && soldier.transform.position.x < transform.position.x))
							{	
								closestTarget = soldier.gameObject;
							}
						}
						
						if (closestTarget != null && soldier != null && soldier.health > 0 && Mathf.Abs(soldier.currentLane - currentLane) < 1 && (faction == 0 && soldier.transform.position.x > transform.position.x || faction == 1 && soldier.transform.position.x < transform.position.x))
						{	
							if (Vector3.Distance(soldier.gameObject.transform.position, transform.position) < Vector3.Distance(closestTarget.transform.position, transform.position))
							{
								closestTarget = soldier.gameObject;
							}
						}
					}
				}
			}
		}

		return closestTarget;
	}
	
	/// <summary>
	/// Collects living enemies ahead within one lane, closer than throwingPower * 1.1. Soldiers
	/// whose lane differs slightly are kept only when their x gap is at most 2.
	/// </summary>
	public GameObject[] getEnemiesWithinRange(float maxRange)
	{
		int enemyFaction = 0;
		if (faction == 0)
		{
			enemyFaction = 1;
		}
		
		ArrayList enemiesWithinRange = new ArrayList();
		
		foreach (Spawner spawner in spawners)
		{
			if (spawner.faction != faction)
			{
				foreach(Soldier soldier in spawner.spawnedSoldiers)
				{
					if(soldier != null && soldier.health > 0 && soldier != this && soldier.faction != faction && Mathf.Abs(soldier.currentLane - currentLane) < 1 &&  Vector3.Distance(soldier.transform.position, transform.position) < throwingPower * 1.1f)
					{
						if (faction == 0 && soldier.transform.position.x > transform.position.x || faction == 1 && soldier.transform.position.x < transform.position.x){
							
							
							if (soldier.currentLane != currentLane && Mathf.Abs(soldier.transform.position.x - transform.position.x) > 2)
							{
								continue;
							}
							
							
							enemiesWithinRange.Add(soldier.gameObject);
						}
					}
				}
			}
		}
		
		GameObject[] results = new GameObject[enemiesWithinRange.Count];
		enemiesWithinRange.CopyTo(results);
		return results;
	}

	/// <summary>
	/// Searches own built forts in exactly the same lane, within 10 units on x. It returns the
	/// first active, open slot that is free or held by this soldier, was not its previous occupant,
	/// and lies within 0.66 on x. Returns null otherwise.
	/// </summary>
	public SnowFortSlot checkForSlotWithinRange()
	{
		foreach (Spawner spawner in spawners)
		{
			if (spawner.faction == faction)
			{
				foreach(SnowFort fort in spawner.spawnedSnowForts)
				{	
					if(fort.currentLane == currentLane)
					{
						if(Mathf.Abs(fort.gameObject.transform.position.x - transform.position.x) <= 10)
						{	
							if(fort != null && fort.placed && fort.built && fort.faction == faction)
							{	
								foreach(SnowFortSlot slot in fort.slots)
								{
									if(slot != null && faction == slot.faction && slot.active && slot.closed == false)
									{
										if(slot.occupant == null || slot.occupant == this)
										{
											if(slot.previousOccupant != this)
											{
												if(faction == 0)
												{
													if(Mathf.Abs(slot.gameObject.transform.position.x - transform.position.x) < 0.66f)
													{
														return slot;
													}
												}
												else if(faction == 1)
												{
													if(Mathf.Abs(transform.position.x - slot.gameObject.transform.position.x) < 0.66f)
													{
														return slot;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		return null;
	}
	
	public void playSoundFootstep()
	{
		if (soldierAudio == null)
		{
			soldierAudio = gameObject.GetComponent<AudioSource>();
		}	
		// Lazily fetches the AudioSource, then plays a random clip. The integer Range excludes its
		// upper bound, so any index is valid, but an empty array makes it out of range.
		soldierAudio.PlayOneShot(soundFootSteps [Random.Range(0,soundFootSteps.Length)]);
	}
	
	public void setWalkPosition()
	{
		readyToWalk = true;
	}
	public void setNotWalkPosition()
	{
		readyToWalk = false;
	}
	
	public void playSoundClick(int Index)
	{
		if (soldierAudio == null)
		{
			soldierAudio = gameObject.GetComponent<AudioSource>();
		}	
		soldierAudio.PlayOneShot( soundClicks [Random.Range(0,soundClicks.Length)]);
	}
	
	public void playSoundShovel()
	{
		if (soldierAudio == null)
		{
			soldierAudio = gameObject.GetComponent<AudioSource>();
		}	
		soldierAudio.PlayOneShot( soundShovel [Random.Range(0,soundShovel.Length)]);
	}
	
	public void playSoundSnowImpact()
	{
		if (soldierAudio == null)
		{
			soldierAudio = gameObject.GetComponent<AudioSource>();
		}	
		soldierAudio.PlayOneShot( soundSnowImpacts [Random.Range(0,soundSnowImpacts.Length)]);
	}
	
	public void playSoundLoading()
	{
		if (soldierAudio == null)
		{
			soldierAudio = gameObject.GetComponent<AudioSource>();
		}
		
		soldierAudio.PlayOneShot( soundLoading [Random.Range(0,soundLoading.Length)]);
	}

	//Rod sled management
	
	[ClientRpc] public void Rpc_Offboard()
	{
		// Steps one unit back toward the soldier's own side when leaving a sled: left for faction
		// 0, right otherwise.
		if (ridingSled)
		{
			if (faction == 0)
			{
				transform.position += Vector3.right * -1;
			}
			else
			{
				transform.position += Vector3.right * 1;
			}
		}
		ridingSled = false;
	}
	
	[ClientRpc] public void Rpc_Onboard()
	{
		ridingSled = true;
	}
	
	/// <summary>
	/// Lane 0 uses the base layers and the Midforeground sorting layer. Lane 1 uses the _Level2
	/// layers and any other lane the _Tran layers, both drawn in Midbackground. Hotspot and the two
	/// block checks keep their layers.
	/// </summary>
	[ClientRpc] public void Rpc_SetLane(float lane)
	{
		currentLane = lane;

		if(faction == 0)
		{
			if(lane == 0)
			{
				gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
			}else if(lane == 1)
			{
				gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Level2");
			}else
			{
				gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Tran");
			}
		}else
		{
			if(lane == 0)
			{
				gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
			}else if(lane == 1)
			{
				gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Level2");
			}else
			{
				gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Tran");
			}
		}
		
		Transform[] allChildren = getChildren(transform);
		
		foreach (Transform child in allChildren)
		{
			if(child.gameObject.name != "Hotspot" && child.gameObject.name != "blockCheck1" && child.gameObject.name != "blockCheck2")
			{
				if(lane == 0)
				{
					if(faction == 0)
					{
						child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
					}else
					{
						child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
					}

					if(ammunition != null)
					{
						ammunition.lane = currentLane;
						if(faction == 0)
						{
							ammunition.gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs");
						}else
						{
							ammunition.gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs");
						}
					}

					SpriteRenderer rend = child.GetComponent<SpriteRenderer>();
					if(rend != null)
					{
						rend.sortingLayerName = "Midforeground";
					}
				}
				else
				{
					if(lane == 1)
					{
						if(faction == 0)
						{
							child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Level2");
						}else
						{
							child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Level2");
						}

						if(ammunition != null)
						{
							ammunition.lane = currentLane;
							if(faction == 0)
							{
								ammunition.gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs_Level2");
							}else
							{
								ammunition.gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs_Level2");
							}
						}
					}else
					{
						if(faction == 0)
						{
							child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Tran");
						}else
						{
							child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Tran");
						}
						
						if(ammunition != null)
						{
							ammunition.lane = currentLane;
							if(faction == 0)
							{
								ammunition.gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs_Tran");
							}else
							{
								ammunition.gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs_Tran");
							}
						}
					}

					SpriteRenderer rend = child.GetComponent<SpriteRenderer>();
					if(rend != null)
					{
						rend.sortingLayerName = "Midbackground";
					}
				}
			}
		}
	}

	/// <summary>
	/// Any value above -1 adds iced components to tagged torso sprites, the torso and launcher
	/// sprites, while -1 removes them all. The field is assigned at the end because a SyncVar hook
	/// replaces the automatic assignment.
	/// </summary>
	public void onFrozenChanged(int value)
	{
		if (value > -1)
		{
			GameObject _body = getDescendant(transform, "torso").gameObject;
			Transform[] allChildren = getChildren(_body.transform);
			
			
			foreach (Transform child in allChildren)
			{
				if (child.tag == "FactionColour" || child.tag == "FactionColour2")
				{
					if(child.gameObject.GetComponent<SpriteRenderer>() != null)
					{
						child.gameObject.AddComponent<_2dxFX_IcedFX>();
					}
				}
			}
			
			_body.gameObject.AddComponent<_2dxFX_IcedFX>();
			


			Transform _launcher = transform.FindChild("Launcher");
			
			if (_launcher != null)
			{
				GameObject _node = _launcher.gameObject;
				allChildren = getChildren(_node.transform);
				
				foreach (Transform child in allChildren)
				{
					if(child.gameObject.GetComponent<SpriteRenderer>() != null)
					{
						child.gameObject.AddComponent<_2dxFX_IcedFX>();
					}
				}
			}
		}
		else
		{
			_2dxFX_IcedFX[] iceFX = gameObject.GetComponentsInChildren<_2dxFX_IcedFX>();
			
			foreach (_2dxFX_IcedFX item in iceFX)
			{
				item.Iced = 0;
				Destroy(item);
			}
		}

		frozen = value;
	}

	/// <summary>
	/// Copies the flag to the snowball first. The server's check in Update clears the flag when the
	/// snowball's copy becomes false.
	/// </summary>
	public void onFlashFreezeChanged(bool value)
	{
		if (ammunition != null)
		{
			ammunition.flashFreeze = value;
		}

		flashFreeze = value;

		if (flashFreeze)
		{
			GameObject _body = getDescendant(transform, "torso").gameObject;
			Transform[] allChildren = getChildren(_body.transform);
			
			
			foreach (Transform child in allChildren)
			{
				if (child.tag == "FactionColour" || child.tag == "FactionColour2")
				{
					if(child.gameObject.GetComponent<SpriteRenderer>() != null)
					{
						child.gameObject.AddComponent<_2dxFX_Ice>();
					}
				}
			}
			
			_body.gameObject.AddComponent<_2dxFX_Ice>();
			
			Transform _launcher = transform.FindChild("Launcher");
			
			if (_launcher != null)
			{
				GameObject _node = _launcher.gameObject;
				allChildren = getChildren(_node.transform);
				
				foreach (Transform child in allChildren)
				{
					if(child.gameObject.GetComponent<SpriteRenderer>() != null)
					{
						child.gameObject.AddComponent<_2dxFX_Ice>();
					}
				}
			}
		}
		else
		{
			_2dxFX_Ice[] iceFX = gameObject.GetComponentsInChildren<_2dxFX_Ice>();
			
			foreach (_2dxFX_Ice item in iceFX)
			{
				Destroy(item);
			}
		}
	}

	/// <summary>
	/// Adds lightning components to the same torso and launcher sprites once. Later calls do
	/// nothing until clearPiercingCold removes them and resets the guard.
	/// </summary>
	public void showPiercingCold()
	{
		if (!piercingColdActive)
		{
			GameObject _body = getDescendant(transform, "torso").gameObject;
			Transform[] allChildren = getChildren(_body.transform);
			
			foreach (Transform child in allChildren)
			{
				if (child.tag == "FactionColour" || child.tag == "FactionColour2")
				{
					if(child.gameObject.GetComponent<SpriteRenderer>() != null)
					{
						child.gameObject.AddComponent<_2dxFX_Lightning>();
					}
				}
			}
			
			_body.gameObject.AddComponent<_2dxFX_Lightning>();
			
			Transform _launcher = transform.FindChild("Launcher");
			
			if (_launcher != null)
			{
				GameObject _node = _launcher.gameObject;
				allChildren = getChildren(_node.transform);
				
				foreach (Transform child in allChildren)
				{
					if (child.gameObject.GetComponent<SpriteRenderer>() != null)
					{
						child.gameObject.AddComponent<_2dxFX_Lightning>();
					}
				}
			}

			piercingColdActive = true;
		}
	}

	public void clearPiercingCold()
	{
		_2dxFX_Lightning[] piercingColdFX = gameObject.GetComponentsInChildren<_2dxFX_Lightning>();
		
		foreach (_2dxFX_Lightning item in piercingColdFX)
		{
			Destroy(item);
		}

		piercingColdActive = false;
	}
	
	//reset flags which can be caused by pushed away state
	public void clearFlags()
	{
		loadingStarted = false;
		loading = false;
		falling = false;
	}
}
