/*
 * Implements a snowball-throwing soldier. Its decisions run on the server, and its visible effects
 * reach clients through ClientRpc calls. On the server, performBehaviours checks ground, enemies
 * in range and fort slots every other frame. It then settles the walking, loading, attacking,
 * falling and idling flags in a fixed priority and writes them into the animator. attack launches
 * the snowball bound by Rpc_SetSnowball at a raised aim point. damageBarrier chips at enemy snow
 * forts and snowmen near the boot contact. Upgrades raise the level and apply one of several stat
 * changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;

public class Defender : Soldier {
	

	public GameObject snowballPrefab;
	public GameObject snowImpactPrefab;
	public GameObject obstacleDestroyingContact;

	void Start(){
		// Each defender gets its own base throwing power between 10 and 12, so identical units
		// differ slightly in range.
		throwingPower = UnityEngine.Random.Range(10f,12f);
		walkForce = 0.9f;
		// A scene object named SinglePlayerGame marks offline play, where the NetworkAnimator is
		// switched off.
		if(GameObject.Find ("SinglePlayerGame") != null){
			GetComponent<NetworkAnimator>().enabled = false;
		}
	}

	// rpc calls where the tru work takes place


	[ClientRpc]
	public override void Rpc_SetFaction(int faction){
		setFaction(faction);
	}
	[ClientRpc]
	public void Rpc_SetSnowball(NetworkInstanceId snowballID){
		// Runs on every client: the snowball is looked up by network id, then made kinematic, with
		// its collider and sprite turned off, so it is carried invisibly until it is launched.
		GameObject snowball = ClientScene.FindLocalObject(snowballID);
		ammunition = snowball.GetComponent<Snowball>();
		ammunition.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
		ammunition.gameObject.GetComponent<CircleCollider2D>().enabled = false;
		ammunition.gameObject.GetComponent<SpriteRenderer>().enabled = false;
		ammunition.faction = faction;
	}







	public void setFaction(int faction){
		base.setFaction(faction);
		// Scans all children: the one named bootContact becomes the point used by damageBarrier
		// and Rpc_DamageBarrierSnowImpact.
		Transform[] ts = getChildren(transform);
		for(int i = 0;i < ts.Length;i++){
			if(ts[i].gameObject.name == "bootContact"){
				obstacleDestroyingContact = ts[i].gameObject;
			}
			// Faction 1 faces the other way, so any child named breath (in any letter case) is
			// turned 180 degrees about y.
			if(this.faction == 1){
				if(ts[i].gameObject.name.ToLower() == "breath"){
					Quaternion originalRotation = ts[i].gameObject.transform.rotation;
					ts[i].gameObject.transform.eulerAngles = new Vector3(ts[i].gameObject.transform.eulerAngles.x,ts[i].gameObject.transform.eulerAngles.y + 180,ts[i].gameObject.transform.eulerAngles.z);
				}
			}
		}
	}



	public override void performBehaviours(){
		// All decisions are made only on the server. The animator flags set at the end reach
		// clients through the NetworkAnimator.
		if(isServer){
			if(ridingSled){
				anim.SetBool("ridingSled",ridingSled);
			}else{
				string frontBarriers = "Faction0Barriers";
				if(faction == 1){
					frontBarriers = "Faction1Barriers";
				}
				currentStatus = status.FALLING;
				// The full decision pass runs only on even frames, but the animator booleans below
				// are written on every call.
				if(Time.frameCount % 2 == 0){
					// check to see if there's ground to stand on
					if(currentLane == 0){
						falling = !Physics2D.OverlapCircle(groundCheck_fg.position,0.4f,1 << LayerMask.NameToLayer("Ground"));
						if(falling){
							falling = !Physics2D.OverlapCircle(groundCheck_bg.position,0.4f,1 << LayerMask.NameToLayer("Ground"));
						}
					}else if(currentLane > 0){
						falling = !Physics2D.OverlapCircle(groundCheck_fg.position,0.5f,1 << LayerMask.NameToLayer("Ground_Level2"));
						if(falling){
							falling = !Physics2D.OverlapCircle(groundCheck_bg.position,0.5f,1 << LayerMask.NameToLayer("Ground_Level2"));
						}
						if(falling){
							falling = !Physics2D.OverlapCircle(groundCheck_fg.position,0.5f,1 << LayerMask.NameToLayer("Ground_Tran"));
						}
						if(falling){
							falling = !Physics2D.OverlapCircle(groundCheck_bg.position,0.5f,1 << LayerMask.NameToLayer("Ground_Tran"));
						}
					}
					if(dieing){
						falling = false;
					}
					bool enemyInSight = checkForEnemyInRange();
					SnowFortSlot availableSlot = checkForSlotWithinRange();

					if(health <= 0){	
						// paractice caution all you want but you still gotta die
						Rpc_StartDeath();
					}else{
						
						if(falling){
							walking = false;
							loading = false;
							attacking = false;
							inSlot = false;
							loadingStarted = false;
						}else if(availableSlot != null){
							if(availableSlot.occupant == this){
								inSlot = true;
							}else{
								availableSlot.Rpc_SetOccupant(netId);
							}
						}
						else{
							inSlot = false;
						}
						if(blocked){
							walking = false;
							loadingStarted = false;
						}
						if(ammo <= 0){
							loaded = false;
							
						}
														
						
						// Loading starts only with an enemy in range, a magazine below maxAmmo and
						// the loaded flag clear.
						if(enemyInSight && ammo < maxAmmo && !loaded){
							loading = true;
							attacking = false;
						}
						if(enemyInSight && readyToFire && ammo > 0 && !loadingStarted){
							attacking = true;
						}else{
							attacking = false;
						}
						// Loading in progress clears attacking. As a result, the attacking block
						// below only runs when no unfinished load is under way.
						if(loading && !loadingFinished){
							walking = false;
							falling = false;
							blocked = false;
							attacking = false;
						}
						if(attacking){
							walking = false;
							falling = false;
							blocked = false;					
							loading = false;
						}
						// Walking is the fallback when nothing else is happening, including
						// sitting in a slot. Any active state stops it.
						if(!blocked && !falling && !loading && !attacking && !loadingStarted && !inSlot){
							walking = true;
						}else{
							walking = false;
						}
					
						// Working on a barrier keeps the unit out of the idle animation even when
						// no other flag is set.
						idling = !(attacking || walking || falling || loading || loadingStarted);
						if(destroyableBarrierDetected){
							idling = false;
						}
						
						
						if(walking){
							falling = false;
						}else{
							// A non-walking unit is stopped dead unless it is falling, so gravity
							// can still carry a falling unit down. A dying unit is always stopped.
							if(!falling || dieing){
								body2D.velocity = Vector2.right * 0f;
							}
						}
						
						
					}
				}
			}
			anim.SetBool("ridingSled",ridingSled);
			anim.SetBool("falling",falling);
			anim.SetBool("walking",walking);
			anim.SetBool("loading",loading);
			anim.SetBool("attacking",attacking);
			anim.SetBool("idling",idling);
			anim.SetBool("destroying",destroyableBarrierDetected);
		}
	}
	/// <summary>
	/// Returns true for the first live enemy soldier in the same lane that is ahead and within
	/// reach. For faction 0 ahead means positive x, for faction 1 negative x. Reach is
	/// throwingPower×1.2, or ×1.25 in a slot. The horizontal distance is shortened by how much
	/// higher this unit stands. Example: throwingPower 11 gives reach 13.2, and an enemy 14 units
	/// away standing 1 unit lower counts as 13, so it is in range.
	/// </summary>
	public override bool checkForEnemyInRange(){
		int opposingFaction = 0;
		if(faction == 0){
			opposingFaction = 1;
		}
		ArrayList potentialTargets = new ArrayList();
		foreach(Spawner spawner in spawners){
			if(spawner.faction != faction){
				foreach(Soldier so in spawner.spawnedSoldiers){
					if(so != null){
						if(!so.dieing && so.dead == -1){
							if(so != this){
								if(so.faction != faction){
									if(Mathf.Abs(so.currentLane - currentLane) < 1){
										Vector3 dir = so.gameObject.transform.position - transform.position;
							 				dir.y = 0;
							 				float distance = dir.magnitude;
											distance = distance - (transform.position.y - so.transform.position.y);
								 		dir = dir.normalized; 
								 		float power = throwingPower*1.2f;
								 		if(inSlot){
								 			power = throwingPower * 1.25f;
								 		}
								 		if(distance < power ){
											if((faction == 0 && dir.x > 0) || (faction == 1 && dir.x < 0)){
												return true;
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
		return false;
	}
	
	
	public void attack(){
		if(isServer){
			// The soldier's flashFreeze flag is dropped once its carried snowball no longer has
			// flashFreeze.
			if(flashFreeze && ammunition != null){
				if(!ammunition.flashFreeze){
					flashFreeze = false;
				}
			}
			if(ammo > 0){
				// Experience is granted for every call with ammo, even when no target is found.
				experience = experience + 4;
				
				GameObject enemy = getNearestEnemy();
				if(enemy != null){
					Vector3 thisPos = transform.position;
					Vector3 enemyPos = new Vector3(enemy.transform.position.x,enemy.transform.position.y,enemy.transform.position.z);
					float distanceToEnemyx = Vector3.Distance(enemyPos,thisPos);
					Vector3 perpToEnemy = Vector3.Cross(enemyPos - thisPos,Vector3.up);	
					
					float pow = throwingPower * 1.15f;
						if(inSlot){
							pow = pow * 1.33f;
							}
						
						// Distance as a fraction of effective reach, where reach is pow adjusted
						// by the height difference. Example: throwingPower 10 gives pow 11.5; an
						// enemy 9.2 units away at the same height gives 0.8, so the aim point is
						// raised by 2 to 5 units.
						float distTo = distanceToEnemyx /( pow- (thisPos.y - enemyPos.y));
						if(distTo > 0.9){
							enemyPos = enemyPos + (Vector3.up * UnityEngine.Random.Range(3f,7f));
						}else if(distTo > 0.75){
							enemyPos = enemyPos + (Vector3.up * UnityEngine.Random.Range(2f,5f));
						}else if(distTo > 0.5){
							enemyPos = enemyPos + (Vector3.up * UnityEngine.Random.Range(2.5f,3.5f));
						}else if(distTo > 0.33){
							enemyPos = enemyPos + (Vector3.up * UnityEngine.Random.Range(2f,3f));
						}else{
							enemyPos = enemyPos + (Vector3.up * UnityEngine.Random.Range(1f,2f));
						}
						
					// This is where the magic happens => http://en.wikipedia.org/wiki/Trajectory_of_a_projectile
					float v = pow-(((thisPos.y - enemyPos.y) * 0.5f));
					float min = pow * 0.9f;
					float max = pow * 1.1f;
					v = UnityEngine.Random.Range(min,max);
					Vector3 dir = (enemyPos - thisPos).normalized;
					// The throw direction starts at the front glove, the same point the snowball
					// is launched from, so the arc begins where the hand is.
					dir = (enemyPos - getDescendant(transform,"gloveF").transform.position).normalized;
					ammunition.startPosition = getDescendant(transform,"gloveF").transform.position;
					ammunition.direction = dir; 		

					// The launch power is the fixed pow, not the randomised v above.
					ammunition.power = pow;
								
					ammunition.faction = faction;
					ammunition.Rpc_SetInitialLaunch();
					ammunition.lane = currentLane;

					// Each throw uses one unit of ammo. At zero, performBehaviours clears loaded
					// so a reload can start.
					ammo = ammo - 1;
				
					Debug.Log(faction + ": \tthis.ammunition.angle:" + ammunition.angle + ", this.ammunition.power:" + ammunition.power);
				}
			}
		}
	}
	public override void damageBarrier(){
		if(isServer){
			Collider col = obstacleDestroyingContact.GetComponent<Collider>();

			bool damaged = false;
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner s in spawners){
				if(s.faction != faction){
					foreach(SnowFort sf in s.spawnedSnowForts){
						// Only forts within 10 x-units and snowmen within 4 x-units are tested.
						// Each block or snowman part within reach of the boot contact loses 0 or 1
						// health, since the integer Random.Range excludes its upper bound.
						if(Mathf.Abs(sf.currentPosition.x - currentPosition.x) < 10){
							foreach(SnowBlock sb in sf.blocks){
								
								if(Vector3.Distance(sb.transform.position,obstacleDestroyingContact.transform.position) < 2.25f){
									sb.health = sb.health - UnityEngine.Random.Range(0,2);
									damaged = true;
								}
							}
						}
					}
					foreach(Snowman snowman in s.spawnedSnowmen){
						if(snowman != null){
							if(Mathf.Abs(snowman.currentPosition.x - currentPosition.x) < 4){
								if(Vector3.Distance(snowman.top.block.transform.position,obstacleDestroyingContact.transform.position) < 3f){
									snowman.top.health = snowman.top.health - UnityEngine.Random.Range(0,2);
									damaged = true;
								}
								if(Vector3.Distance(snowman.middle.block.transform.position,obstacleDestroyingContact.transform.position) < 3f){
									snowman.middle.health = snowman.middle.health - UnityEngine.Random.Range(0,2);
									damaged = true;
								}
								if(Vector3.Distance(snowman.bottom.block.transform.position,obstacleDestroyingContact.transform.position) < 3f){
									snowman.bottom.health = snowman.bottom.health - UnityEngine.Random.Range(0,2);
									damaged = true;
								}
							}
						}
					}
				}
			}
			// Experience is given when anything was in reach, even if every roll came out as 0.
			if(damaged){
				experience = experience + 5;
			}
			Rpc_DamageBarrierSnowImpact();
		}

	}
	[ClientRpc]
	public void Rpc_DamageBarrierSnowImpact (){
		// Each client spawns its own impact effect at the boot contact, whether or not anything
		// was hit.
		GameObject imp = (GameObject)Instantiate(snowImpactPrefab,obstacleDestroyingContact.transform.position,obstacleDestroyingContact.transform.rotation);
	}
	[ClientRpc]
	public void Rpc_StartDeath(){
		if(!dieing){
			// Picks death animation 1 or 2. Rounding a value from 1 to 2.4 gives 1 below 1.5 and 2
			// from 1.5 up. Only the first death call picks one.
			anim.SetInteger("dieing",Mathf.RoundToInt(UnityEngine.Random.Range(1f,2.4f)));
		}
		dieing = true;
		walking = false;
		falling = false;
		blocked = false;
		loading = false;
		attacking = false;
		idling = false;
		body2D.velocity = Vector2.right * 0f;
		body2D.isKinematic = true;
		// Every collider on the soldier and its children is switched off, so the corpse no longer
		// takes hits or blocks others.
		Collider2D[] cols = gameObject.GetComponentsInChildren<Collider2D>(transform);
		foreach(Collider2D col in cols){
			col.enabled = false;
		}
		if(interfaceActive){
			hideInterface(true);
		}
	}
	public override void showUpgradeInterface(){
		base.showUpgradeInterface();
		
		foreach(Spawner s in spawners){
			if(s.isLocalPlayer){
				if(s.faction == faction){
					// Each of the three upgrades needs credits of at least level×100; for example,
					// a level 2 defender needs 200.
					s.btn_UpgradeHealth.GetComponent<Button>().interactable = s.credits >= level*100;
					s.btn_UpgradeSpeed.GetComponent<Button>().interactable = s.credits >= level*100;
					s.btn_UpgradeSnowballs.GetComponent<Button>().interactable = s.credits >= level*100;

					// Upgrades that do not apply to a defender are moved to z -1000.
					s.btn_UpgradeRange.transform.position = new Vector3(transform.position.x,transform.position.y + 2,-1000);
					s.btn_UpgradeBuildingSpeed.transform.position = new Vector3(transform.position.x,transform.position.y + 2,-1000); 
					s.btn_UpgradeAccuracy.transform.position = new Vector3(transform.position.x,transform.position.y + 2,-1000);

					// Levels 1 to 3 share one layout: health to the left, speed higher in the
					// middle, snowballs to the right. At other levels these buttons stay where
					// they were.
					if(level == 1){			
						s.btn_UpgradeHealth.transform.position = new Vector3(transform.position.x - 2, transform.position.y + 4.5f, -14f);	
						s.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 5.5f, -14f);	
						s.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x + 2, transform.position.y + 4.5f, -14f);	
					}
					if(level == 2){	
						s.btn_UpgradeHealth.transform.position = new Vector3(transform.position.x - 2, transform.position.y + 4.5f, -14f);	
						s.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 5.5f, -14f);	
						s.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x + 2, transform.position.y + 4.5f, -14f);	
					}
					if(level == 3){	
						s.btn_UpgradeHealth.transform.position = new Vector3(transform.position.x - 2, transform.position.y + 4.5f, -14f);	
						s.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 5.5f, -14f);	
						s.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x + 2, transform.position.y + 4.5f, -14f);	
					}

				}
			}
		}
	}
	public override void upgrade(int upgradeIndex){
		// Indices 1 and 5 both multiply throwingPower by 1.25. Any index, even one with no
		// matching branch, still raises the level, resets experience and refills health.
		if(readyForPromotion()){
		
			if(upgradeIndex == 0){
				maxHealth = maxHealth + 2;
			}else if(upgradeIndex == 1){
				throwingPower = throwingPower * 1.25f;
			}else if(upgradeIndex == 2){
				maxAmmo = maxAmmo + 1;
			}else if(upgradeIndex == 3){
				walkForce = walkForce * 1.4f;
			}else if(upgradeIndex == 4){
				buildingBonus = buildingBonus + 5;
			}else if(upgradeIndex == 5){
				throwingPower = throwingPower * 1.25f;
			}
			level = level + 1;
			experience = 0;
			health = maxHealth;
			Rpc_HideInterface();
		}
	}

}
