/*
 * Builder is a soldier unit whose server-side state machine runs on every other frame and chooses
 * between falling, loading, attacking, building, holding a fort slot and walking, then copies
 * those flags to the animator. Nearby enemies in the same lane and ahead lead to loading and then
 * attack, which zeroes the health of enemies within throwingPower. Damaged friendly blocks near
 * the shovel contact lead to building, which raises fort and snowman block health. damageBarrier
 * lowers the health of enemy blocks near that same contact. The ClientRpc methods replay spray,
 * impact and death visuals on every client.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.Networking;

public class Builder : Soldier  {


	public GameObject snowballPrefab;
	public GameObject snowImpactPrefab;
	public GameObject snowImpactLargePrefab;
	public GameObject obstacleDestroyingContact;
	public ParticleSystem shovelSpray;


	/// <summary>
	/// Distance from the shovel contact within which damaged friendly blocks count as buildable;
	/// Start replaces it with a random value between 1.4 and 1.8.
	/// </summary>
	float detectBlockRange = 1.5f;

	/// <summary>
	/// Randomises stats per unit so builders differ slightly. throwingPower, between 4 and 5, is
	/// both the enemy detection distance and the radius passed to attack.
	/// </summary>
	void Start(){
		
		throwingPower = Random.Range(4f,5f);
		walkForce = 1.2f * 0.75f;
		detectBlockRange = Random.Range(1.4f,1.8f);

		
		// When an object named SinglePlayerGame exists, the NetworkAnimator is switched off.
		if (GameObject.Find("SinglePlayerGame") != null) {
			GetComponent<NetworkAnimator> ().enabled = false;		
		}
	}



	[ClientRpc]
	public override void Rpc_SetFaction(int faction)
	{
		setFaction(faction);
	}


	/// <summary>
	/// Finds the child named shovelContact, which every range check below measures from. For
	/// faction 1 it turns the breath children and the shovel spray 180 degrees about y, so effects
	/// face the side that faction looks toward.
	/// </summary>
	public void setFaction(int faction){
		base.setFaction(faction);

		Transform[] childList = getChildren(transform);
		for (int i = 0; i < childList.Length; i++) {
			if (childList [i].gameObject.name == "shovelContact") {
				obstacleDestroyingContact = childList[i].gameObject;
			}
			if (this.faction == 1 && childList [i].gameObject.name.ToLower() == "breath") {
				Quaternion rot = childList [i].gameObject.transform.rotation;
				childList [i].gameObject.transform.eulerAngles = new Vector3 (childList [i].gameObject.transform.eulerAngles.x, childList [i].gameObject.transform.eulerAngles.y + 180, childList [i].gameObject.transform.eulerAngles.z);
			}
		}
		if (this.faction == 1) {
			Quaternion rot = shovelSpray.gameObject.transform.rotation;
			shovelSpray.gameObject.transform.eulerAngles = new Vector3 (shovelSpray.gameObject.transform.eulerAngles.x, shovelSpray.gameObject.transform.eulerAngles.y + 180, shovelSpray.gameObject.transform.eulerAngles.z);
		}

	}

	public override void performBehaviours(){
		
		// Runs only on the server. While riding a sled, the whole decision block is skipped and
		// only the animator flags below are refreshed.
		if(isServer){
			if (ridingSled) {
				anim.SetBool ("ridingSled", ridingSled);
			} else {

				string destroyMask = "Faction0Barriers";
				if (faction == 1) {
					destroyMask = "Faction1Barriers";
				}

				currentStatus = status.FALLING;

				// State is recomputed only on even frames. On odd frames the animator receives the
				// flags left from the previous even frame.
				if (Time.frameCount % 2 == 0) {

					

					///////////// check for falling

					if (currentLane == 0) {

						// Lane 0 counts as grounded if either the front or the back check point
						// overlaps the Ground layer within 0.4.
						falling = (Physics2D.OverlapCircle (groundCheck_fg.position, .4f, 1 << LayerMask.NameToLayer ("Ground")) == false);
						if (falling) {

							falling = (Physics2D.OverlapCircle (groundCheck_bg.position, .4f, 1 << LayerMask.NameToLayer ("Ground")) == false);

						}


					} else if (currentLane > 0) {

						// Lanes above 0 check the front and then the back point, first against
						// Ground_Level2 and then against Ground_Tran, so standing on a transition
						// ramp also counts as grounded.
						falling = (Physics2D.OverlapCircle (groundCheck_fg.position, .5f, 1 << LayerMask.NameToLayer ("Ground_Level2")) == false);

						if (falling) {
							falling = (Physics2D.OverlapCircle (groundCheck_bg.position, .5f, 1 << LayerMask.NameToLayer ("Ground_Level2")) == false);

						}

						// check transition lane

						if (falling) {
							falling = (Physics2D.OverlapCircle (groundCheck_fg.position, .5f, 1 << LayerMask.NameToLayer ("Ground_Tran")) == false);
						}
	
						if (falling) {
							falling = (Physics2D.OverlapCircle (groundCheck_bg.position, .5f, 1 << LayerMask.NameToLayer ("Ground_Tran")) == false);
						}
					}

					// A dying unit is never treated as falling, so the falling animation cannot
					// replace the death animation.
					if (dieing) {
						falling = false;
					}


					bool nearbyEnemy = checkForEnemyInRange ();


					SnowFortSlot nearbySlot = checkForSlotWithinRange ();
					SnowBlock[] buildableBlocks = checkForBuildableBlocksInRange ();


					if (health <= 0) {
						// Fires on every evaluated frame while health is at or below zero.
						// Rpc_StartDeath only picks a new death animation the first time.
						Rpc_StartDeath ();
						hideInterface (true);
					} else {



						if (falling) {
							walking = false;
							building = false;
							loading = false;
							attacking = false;
							inSlot = false;
						} else if(nearbySlot != null){
							// If another unit holds the slot, this unit requests it through
							// Rpc_SetOccupant. inSlot only becomes true on a later evaluation,
							// once occupant equals this unit.
							if (nearbySlot.occupant == this) {
								inSlot = true;
							} else {
								nearbySlot.Rpc_SetOccupant (netId);
							}
						}else{
							inSlot = false;
						}
							


						if (blocked) {
							walking = false;
							loadingStarted = false;
						}

						if (ammo <= 0) {
							loaded = false;
						}
							


						// From here the blocks run in priority order and later ones override
						// earlier ones. Example: an enemy is near, ammo is 0, maxAmmo is 3 and the
						// unit is not loaded. Loading becomes true, attacking fails because ammo
						// is 0, building is refused and walking stays false.
						if (nearbyEnemy && ammo < maxAmmo && !loaded) {
							loading = true;
							attacking = false;
							building = false;
						}
							




						// Attacking needs readyToFire, an enemy, ammo and no load in progress. The
						// block at 188 then clears loading, so attacking wins over loading.
						if (readyToFire && nearbyEnemy && ammo > 0 && !loadingStarted) {
							attacking = true;
							building = false;
						} else {
							attacking = false;
						}


						if (loading && !loadingFinished) {
							walking = false;
							falling = false;
							blocked = false;
							building = false;
							attacking = false;
						}
							
						if (attacking) {
							walking = false;
							falling = false;
							blocked = false;
							loading = false;
							building = false;
						}



						// Building happens only when the unit is not attacking, loading or falling
						// and at least one damaged friendly block is within detectBlockRange.
						if (!attacking && !loading && !falling && buildableBlocks.Length > 0) {
							building = true;
							walking = false;
							blocked = false;
						} else {
						
							building = false;
						}




						// Walking is the fallback when nothing else applies. Sitting in a slot
						// also stops it.
						if (!blocked && !falling && !loading && !attacking && !loadingStarted && !building && !inSlot) {
							walking = true;
						} else {
							walking = false;
						}





						idling = !(attacking || walking || falling || loading || loadingStarted || building);


						// Keeps idling false while a destroyable barrier is detected, so the
						// destroying animation is not overridden by idle.
						if (destroyableBarrierDetected) {
							idling = false;
						}




						if (walking) {
							falling = false;
						} else {

							// Vector2.right * 0 sets the whole velocity to zero, vertical part
							// included. A unit that is falling and not dying keeps its velocity so
							// it can keep dropping.
							if (!falling || dieing) {
								body2D.velocity = Vector2.right * 0;						
							}

						}
							
					}
				}
			}
			anim.SetBool ("ridingSled", ridingSled);
			anim.SetBool ("falling", falling);
			anim.SetBool ("walking", walking);
			anim.SetBool ("loading", loading);
			anim.SetBool ("attacking", attacking);
			anim.SetBool ("idling", idling);
			anim.SetBool ("destroying", destroyableBarrierDetected);
			anim.SetBool ("building", building);
			anim.speed = 1;
		}

	}




	#region enemy detection


	/// <summary>
	/// Returns true at the first living enemy in an opposing spawner that meets all the checks. It
	/// must be in a lane differing by less than 1 and within 2 vertically. The horizontal distance
	/// plus the vertical distance must be below throwingPower. Example: dx 3 and dy 1.5 give 4.5,
	/// which passes at throwingPower 4.8 but not at 4.2.
	/// </summary>
	public override bool checkForEnemyInRange(){
		int factionInverted = 0;
		if (faction == 0) {
			factionInverted = 1;
		}

		ArrayList enemies = new ArrayList ();
		foreach (Spawner spawner in spawners) {
			if (spawner.faction != faction) {
				
				foreach (Soldier  soldier in spawner.spawnedSoldiers) {
					if (soldier != null) {
						if (!soldier.dieing && soldier.dead == -1 && soldier != this && soldier.faction != faction && Mathf.Abs(soldier.currentLane - currentLane) < 1) {
							
							
							if (Mathf.Abs(soldier.transform.position.y - transform.position.y) < 2) {
								
								
								Vector3 distance = soldier.gameObject.transform.position - transform.position;
								distance.y = 0;
								float magnitude = distance.magnitude;
								
								// The direction comes from horizontal distance only. An enemy at
								// exactly the same x gives a zero magnitude, and the resulting
								// non-numeric dir.x passes neither facing test.
								Vector3 dir = distance / magnitude;
								magnitude += Mathf.Abs (soldier.gameObject.transform.position.y - transform.position.y);
								
								
								if (magnitude < throwingPower) {
									
									// Faction 0 only targets enemies to its right (+x) and faction
									// 1 only targets enemies to its left.
									if (faction == 0 && dir.x > 0 || faction == 1 && dir.x < 0) {
										
										// An enemy in a different but near lane is skipped unless
										// it is within 2 units in x.
										if (soldier.currentLane != currentLane) {
											if (Mathf.Abs (soldier.transform.position.x - transform.position.x) > 2) {
												continue;
											}
										}
										return true;
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}


	/// <summary>
	/// On the server it spends one ammo, grants 100 experience and plays the spray on clients. It
	/// then sets health to 0 on every enemy from getEnemiesWithinRange, and their own state logic
	/// turns that into death.
	/// </summary>
	public void attack(){
		if (ammo > 0) {
			if (isServer) {
				ammo -= 1;
				experience += 100;
				Rpc_RefreshingSpray ();
			}
			if (isServer) {
				GameObject[] enemies= getEnemiesWithinRange (throwingPower);
				foreach (GameObject enemy in enemies) {
					Soldier enemySoldier = enemy.GetComponent<Soldier> ();
					enemySoldier.health = 0;
				}
			}
		}
	}


	[ClientRpc]
	public void Rpc_RefreshingSpray(){
		
		Debug.Log ("Emitting refreshing Spray");
		shovelSpray.gameObject.transform.position = new Vector3(obstacleDestroyingContact.transform.position.x, obstacleDestroyingContact.transform.position.y + 1, 0);
		shovelSpray.Emit (100);
		// startSpeed is set after Emit, so the new speed only affects later emissions.
		shovelSpray.startSpeed = throwingPower * 1;

	}




	/// <summary>
	/// Hits enemy forts within 10 units in x and in the same lane; each block within 3 of the
	/// contact loses 1 to 9 health, since the integer Random.Range excludes its maximum. Enemy
	/// snowmen within 4 in x lose 1 to 5 per part. Each part has its own radius: top 3.25, middle
	/// 3.1 and bottom 2.25.
	/// </summary>
	public override void damageBarrier (){
		if (isServer) {
			
			Collider collider = obstacleDestroyingContact.GetComponent<Collider> ();
			bool found = false;
			foreach (Spawner spawner in spawners) {
				if (spawner.faction != faction) {
				
					foreach (SnowFort snowfort in spawner.spawnedSnowForts) {
						if(Mathf.Abs(snowfort.currentPosition.x - currentPosition.x) < 10 && Mathf.Abs(snowfort.currentLane - currentLane) < 1){
							foreach (SnowBlock block in snowfort.blocks) {
								if (Vector3.Distance (block.transform.position, obstacleDestroyingContact.transform.position) < 3) {
									block.health -= UnityEngine.Random.Range (1, 10);
									found = true;
								}
							}
						}
					}

					foreach (Snowman snowman in spawner.spawnedSnowmen) {
						if (Mathf.Abs(snowman.currentPosition.x - currentPosition.x) < 4) {
							if (Vector3.Distance (snowman.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3.25) {
								snowman.top.health -= UnityEngine.Random.Range (1, 6);
								found = true;
							}
							if (Vector3.Distance (snowman.middle.block.transform.position, obstacleDestroyingContact.transform.position) < 3.1) {
								snowman.middle.health -= UnityEngine.Random.Range (1, 6);
								found = true;
							}
							if (Vector3.Distance (snowman.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 2.25) {
								snowman.bottom.health -= UnityEngine.Random.Range (1, 6);
								found = true;
							}
						}
					}
				}
			}
			// Experience rises by 2 once per call, however many blocks were hit. The impact effect
			// plays even when nothing was hit.
			if (found) {
				experience += 2;
			}
			Rpc_DamageBarrierSnowImpact ();
		}
	}

	[ClientRpc]
	public void Rpc_DamageBarrierSnowImpact(){
		GameObject snowImpact = (GameObject)Instantiate (snowImpactPrefab, obstacleDestroyingContact.transform.position, obstacleDestroyingContact.transform.rotation);
	}


	[ClientRpc]
	public void Rpc_StartDeath(){
		if (!dieing) {
			// A random value from 1 to 2.4 rounds to 1 or 2, choosing one of two death animations.
			// For example, 1.6 rounds to 2.
			anim.SetInteger ("dieing", Mathf.RoundToInt(UnityEngine.Random.Range (1f, 2.4f)));
		}
		dieing = true;
		walking = false;
		falling = false;
		blocked = false;
		loading = false;
		attacking = false;
		idling = false;
		body2D.velocity = Vector2.right * 0;
		// Making the body kinematic and disabling every child collider stops the corpse from being
		// pushed or hit further.
		body2D.isKinematic = true;
		Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D> (transform);
		foreach (Collider2D col in colliders) {
			col.enabled = false;
		}
		if (interfaceActive) {
			hideInterface (true);
		}
	}



	/// <summary>
	/// Repairs friendly forts within 10 in x, with no lane check, and friendly snowmen within 10 in
	/// x. Every active fort block and every snowman part within 3 of the contact gains 2 to 3
	/// health plus buildingBonus.
	/// </summary>
	public void buildSnowBlock(){
		if (isServer) {



			Collider collider = obstacleDestroyingContact.GetComponent<Collider> ();
			bool found = false;
			foreach (Spawner spawner in spawners) {
				if (spawner.faction == faction) {

					foreach (SnowFort snowfort in spawner.spawnedSnowForts) {
						if(Mathf.Abs(snowfort.currentPosition.x - currentPosition.x) < 10){
							foreach (SnowBlock block in snowfort.blocks) {
								// The radius here is 3, wider than detectBlockRange (1.4 to 1.8).
								// A single call can therefore raise blocks that
								// checkForBuildableBlocksInRange did not report.
								if (block.active && Vector3.Distance (block.transform.position, obstacleDestroyingContact.transform.position) < 3) {
									block.health += UnityEngine.Random.Range (2, 4) + buildingBonus;
									found = true;
								}
							}
						}
					}

					foreach (Snowman snowman in spawner.spawnedSnowmen) {
						if (Mathf.Abs(snowman.currentPosition.x - currentPosition.x) < 10) {
							if (Vector3.Distance (snowman.bottom.transform.position, obstacleDestroyingContact.transform.position) < 3) {
								snowman.bottom.health += UnityEngine.Random.Range (2, 4) + buildingBonus;
								found = true;
							}
							if (Vector3.Distance (snowman.middle.transform.position, obstacleDestroyingContact.transform.position) < 3) {
								snowman.middle.health += UnityEngine.Random.Range (2, 4) + buildingBonus;
								found = true;
							}
							if (Vector3.Distance (snowman.top.transform.position, obstacleDestroyingContact.transform.position) < 3) {
								snowman.top.health += UnityEngine.Random.Range (2, 4) + buildingBonus;
								found = true;
							}
						}
					}
				}
			}
			// Experience (+5) and the impact effect happen only if at least one block was
			// repaired.
			if (found) {
				experience += 5;
				if (isServer) {
					Rpc_DamageBarrierSnowImpact ();
				}
			}
		}
	}

	/// <summary>
	/// Collects friendly fort blocks and snowman parts that are active, placed, below maxHealth and
	/// within detectBlockRange of the shovel contact. It returns an empty array when none qualify,
	/// which performBehaviours reads as nothing to build.
	/// </summary>
	public SnowBlock[] checkForBuildableBlocksInRange(){

		ArrayList blocks = new ArrayList ();
		foreach (Spawner spawner in spawners) {
			if (spawner.faction == faction) {

				foreach (SnowFort snowfort in spawner.spawnedSnowForts) {
					foreach (SnowBlock block in snowfort.blocks) {
						if (block != null) {
							if (block.active && block.placed && block.health < block.maxHealth && block.faction == faction && Vector3.Distance (obstacleDestroyingContact.transform.position, block.gameObject.transform.position) < detectBlockRange) {
								blocks.Add (block);
							}
						}
					}
				}

				foreach (Snowman snowman in spawner.spawnedSnowmen) {
					if (snowman.bottom != null) {
						if (snowman.bottom.active && snowman.bottom.placed && snowman.bottom.health < snowman.bottom.maxHealth && snowman.faction == faction && Vector3.Distance (obstacleDestroyingContact.transform.position, snowman.bottom.gameObject.transform.position) < detectBlockRange) {
							blocks.Add (snowman.bottom);
						}
					}
					if (snowman.middle != null) {
						if (snowman.middle.active && snowman.middle.placed && snowman.middle.health < snowman.middle.maxHealth && snowman.faction == faction && Vector3.Distance (obstacleDestroyingContact.transform.position, snowman.middle.gameObject.transform.position) < detectBlockRange) {
							blocks.Add (snowman.middle);
						}
					}
					if (snowman.top != null) {
						if (snowman.top.active && snowman.top.placed && snowman.top.health < snowman.top.maxHealth && snowman.faction == faction && Vector3.Distance (obstacleDestroyingContact.transform.position, snowman.top.gameObject.transform.position) < detectBlockRange) {
							blocks.Add (snowman.top);
						}
					}
				}
			}
		}
		SnowBlock[] filled = new SnowBlock[blocks.Count];
		blocks.CopyTo(filled);

		return filled;
	}




	#endregion


	#region Bar Graph


	/// <summary>
	/// Only the local player's spawner of the same faction is changed. The three builder upgrades
	/// are enabled when credits are at least level × 100; for example, level 2 needs 200.
	/// </summary>
	public override void showUpgradeInterface(){
		base.showUpgradeInterface ();

		foreach (Spawner spawner in spawners) {
			if (spawner.isLocalPlayer && spawner.faction == faction) {
				
				spawner.btn_UpgradeHealth.GetComponent<Button> ().interactable = spawner.credits >= level * 100;
				spawner.btn_UpgradeSpeed.GetComponent<Button> ().interactable = spawner.credits >= level * 100;
				spawner.btn_UpgradeBuildingSpeed.GetComponent<Button> ().interactable = spawner.credits >= level * 100;

				// Range, snowball and accuracy buttons are moved to z -1000 while the builder's
				// own three buttons are arranged above the unit.
				spawner.btn_UpgradeRange.transform.position = new Vector3 (transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeSnowballs.transform.position = new Vector3 (transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeAccuracy.transform.position = new Vector3 (transform.position.x, transform.position.y + 2, -1000);

				// Only levels 1 to 3 reposition the buttons. Level 1 uses z -20 and levels 2 and 3
				// use z -14.
				if (level == 1) {
					spawner.btn_UpgradeHealth.transform.position = new Vector3 (transform.position.x - 2, transform.position.y + 4.5f, -20);
					spawner.btn_UpgradeSpeed.transform.position = new Vector3 (transform.position.x, transform.position.y + 5.5f, -20);
					spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3 (transform.position.x + 2, transform.position.y + 4.5f, -20);
				}

				if (level == 2) {
					spawner.btn_UpgradeHealth.transform.position = new Vector3 (transform.position.x - 2, transform.position.y + 4.5f, -14);
					spawner.btn_UpgradeSpeed.transform.position = new Vector3 (transform.position.x, transform.position.y + 5.5f, -14);
					spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3 (transform.position.x + 2, transform.position.y + 4.5f, -14);
				}
				if (level == 3) {
					spawner.btn_UpgradeHealth.transform.position = new Vector3 (transform.position.x - 2, transform.position.y + 4.5f, -14);
					spawner.btn_UpgradeSpeed.transform.position = new Vector3 (transform.position.x, transform.position.y + 5.5f, -14);
					spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3 (transform.position.x + 2, transform.position.y + 4.5f, -14);
				}
			}
		}
	}


	#endregion

	#region Upgrades

	/// <summary>
	/// Index 0 adds 1 max health, 1 and 5 multiply throwingPower by 1.25, 2 adds 1 max ammo and 3
	/// multiplies walkForce by 1.33. Index 4 adds 5 buildingBonus and 1 throwingPower. Any other
	/// index still promotes. A throwingPower of 4 upgraded with index 1 becomes 5, which widens
	/// both enemy detection and the attack radius.
	/// </summary>
	public override void upgrade(int upgradeIndex){
		if (readyForPromotion()) {
			if (upgradeIndex == 0) {
			
				maxHealth = maxHealth + 1;
			
			} else if (upgradeIndex == 1) {
				throwingPower = throwingPower * 1.25f;
			} else if (upgradeIndex == 2) {
				maxAmmo += 1;
			} else if(upgradeIndex == 3) {
				walkForce = walkForce * 1.33f;
			} else if (upgradeIndex == 4) {
				buildingBonus += 5;
				throwingPower = throwingPower + 1;
			} else if (upgradeIndex == 5) {
				throwingPower = throwingPower * 1.25f;
			}
			// Promotion raises the level, resets experience, restores full health and hides the
			// upgrade interface.
			level = level + 1;
			experience = 0;
			health = maxHealth;
			Rpc_HideInterface ();
		}
	}

	#endregion

}
