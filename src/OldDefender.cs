/*
 * Drives a snowball-throwing soldier: each performBehaviours call reads ground contact, enemy
 * range, ammo and slot occupancy, settles on one action, sets the body's velocity and copies the
 * flags into the animator. Range comes from throwingPower, which Start rolls once per unit, and
 * checkForEnemyInRange uses it. The same value later scales the arc and power of each throw in
 * attack. damageBarrier hurts nearby snow blocks through the boot contact object that Start looks
 * up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class OldDefender : Soldier {
	public GameObject snowballPrefab;
	public GameObject snowImpactPrefab;
	public GameObject obstacleDestroyingContact;
	
	// Use this for initialization
	void Start () {
		// Rolled once per unit between 10 and 12; it is the base range in checkForEnemyInRange and
		// the scale for angle and power in attack.
		throwingPower = Random.Range(10.0f, 12.0f);
		walkForce = 1;
		// Looks for a child named bootContact; if none matches, obstacleDestroyingContact keeps
		// its Inspector value, and damageBarrier does nothing while that value is null.
		Transform[] allChildren = getChildren(this.transform);
		foreach(Transform child in allChildren) {
			if(child.gameObject.name == "bootContact") {
				obstacleDestroyingContact = child.gameObject;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void performBehaviours() {
		string barrierName = "Faction0Barriers";
		if(faction == 1) { barrierName = "Faction1Barriers";}
		
		currentStatus = status.FALLING;

		// Check if ground is found (stay falling er)
		falling = !Physics2D.OverlapCircle(groundCheck_fg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground"));
		
		// Check if ground is found (stop falling er)
		if(falling) {
			// Ground is probed at two points with radius 0.4 on the Ground layer; the unit counts
			// as falling only when neither point touches.
			falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground"));
		}
		// A dying unit is never treated as falling, so the velocity step below stops it.
		if(dieing) {falling = false;}
		
		bool enemyInRange = checkForEnemyInRange();
		
		SnowFortSlot inRangeSlot = checkForSlotWithinRange();
		// A dead unit only starts the death RPC and skips every state rule, but the animator flags
		// at the end are still written from the current values.
		if(this.health <= 0) {
			Rpc_StartDeath();
		}
		else {
			if(falling) {
				walking = false;
				loading = false;
				attacking = false;
				inSlot = false;
			}
			else if(inRangeSlot != null) {
				inSlot = true; 
				inRangeSlot.Rpc_SetOccupant(this.netId);
			}
			else {
				inSlot = false;
			}
			
			if(blocked) {walking = false;}
			if(ammo <= 0) {loaded = false;}
			
			if(enemyInRange && ammo < maxAmmo && !loaded) {
				loading = true;
				attacking = false;
			}
			
			// Attacking is decided after loading, so when both hold, the attack branch below
			// clears loading; it also needs readyToFire, ammo and no load already under way.
			if(readyToFire && enemyInRange && ammo > 0 && !loadingStarted) {
				attacking = true;
			}
			else {
				attacking = false;
			}
			
			if(loading && !loadingFinished) {
				walking = false;
				falling = false;
				blocked = false;
				attacking = false;
			}
			if(attacking) {
				walking = false;
				falling = false;
				blocked = false;
				loading = false;
			}
			
			// Walking is the fallback: blocking, falling, loading, attacking, a load in progress
			// or sitting in a slot all keep the unit still.
			if(!blocked && !falling && !loading && !attacking && !loadingStarted && !inSlot) {
				walking = true;
			}
			else {
				walking = false;
			}
			
			idling = !(attacking || walking || falling || loading || loadingStarted);
			if(destroyableBarrierDetected) {
				idling = false;
			}
			if(this.walking) {
				body2D.velocity = Vector2.right * directionModifier * walkForce;
				falling = false;
			}
			else if(!falling || dieing) {
				body2D.velocity = Vector2.right * 0;
			}
		}
		anim.SetBool("falling", falling);
		anim.SetBool("walking", walking);		
		anim.SetBool("loading", loading);
		anim.SetBool("attacking", attacking);
		anim.SetBool("idling", idling);
		anim.SetBool("destroying", destroyableBarrierDetected);
	}

	
	// Override
	public override bool checkForEnemyInRange() {
		int otherFaction = 0;
		if(faction == 0) {otherFaction = 1;}

		// Returns true on the first enemy Soldier in range, measured on x only, and only if it is
		// ahead: to the right for faction 0, to the left for faction 1. Range is throwingPower, or
		// 1.4 times it in a slot, so 10 becomes 14.
		Soldier[] pArray = FindObjectsOfType(typeof(Soldier)) as Soldier[];
		foreach (Soldier current in pArray) {
			if(current != null && current != this) {
				if(current.faction != this.faction) {
					Vector3 differenceVector = current.gameObject.transform.position - this.transform.position;
					differenceVector.y = 0;
					float distance = differenceVector.magnitude;
					Vector3 direction = differenceVector / distance;
					float range = throwingPower;
					if(inSlot) {
						range = throwingPower * 1.4f;
					}
					if(distance < range){
						if((faction == 0 && direction.x > 0) || (faction == 1 && direction.x < 0)) {
								return true;
						}
						
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Throws one snowball at the nearest enemy when ammo remains; experience rises by 2 even when
	/// no enemy is found, but ammo is spent only on an actual throw.
	/// </summary>
	public void attack() {
		if(ammo > 0) {
			this.experience+=2;
			GameObject nearestEnemy = this.getNearestEnemy();
			if(nearestEnemy != null) {
				Transform releasePoint = getDescendant(this.transform, "gloveF").transform;
				float nearestEnemyDistance = Vector3.Distance(nearestEnemy.transform.position, this.transform.position);
				
				float angleModifier = 1.0f;
				// The ratio of distance to throwingPower picks the modifier: above 0.9 gives 0.5,
				// above 0.8 gives 0.4, above 0.66 gives 0.3, above 0.25 gives 0.1, above 0.1 gives
				// -0.1, else 0. With throwingPower 10 and distance 7, the ratio 0.7 gives 0.3.
				if(nearestEnemyDistance / this.throwingPower > .9) {
					angleModifier = 0.5f; // Long range reduces angle by 35 or 45 deg
				}
				else if(nearestEnemyDistance / this.throwingPower > .8) {
					angleModifier = 0.4f; // Long range reduces angle by 35 or 45 deg
				}
				else if(nearestEnemyDistance / this.throwingPower > .66) {
					angleModifier = 0.3f; // Long range reduces angle by 35 or 45 deg
				}
				else if(nearestEnemyDistance / this.throwingPower > .25) {
					angleModifier = 0.1f; // Long range reduces angle by 35 or 45 deg
				}
				else if(nearestEnemyDistance / this.throwingPower > .1) {
					angleModifier = -0.1f; // Long range reduces angle by 35 or 45 deg
				}
				else {
					angleModifier = 0.0f; // Short range shoots at standard angle
				}
				if(this.inSlot) {
					// A throw from a slot keeps only 49 to 66 percent of the modifier.
					angleModifier *= Random.Range(0.49f, 0.66f);
				}
				// The modifier scales a 45-unit offset from 90. A modifier of 0.3 gives 90 - 13.5
				// = 76.5, which becomes 180 - 76.5 = 103.5. When directionModifier is -1 the angle
				// is instead 270 + 13.5 = 283.5.
				float angle = 90.0f - (35.0f + (10.0f)) * angleModifier; // 35 or 45 deg launch angle for a side view plane.
				if(this.directionModifier == -1) {
					angle = 270.0f + (35.0f + (10.0f)) * angleModifier; // 35 or 45 deg launch angle for a side view plane.
				}
				else {
					angle = (180.0f - angle);
				}
				Debug.Log("faction: " + this.faction + ", throw angle: " + angle +  " nearestEnemyDistance / this.throwingPower : " + nearestEnemyDistance / this.throwingPower + "   angle modifier: " + angleModifier);
				
				float power = this.throwingPower * 7;
				float varPowerLowerVal = this.throwingPower * 7 * 0.25f * -1;
				float varPowerUpperVal = this.throwingPower * 7 * 0.25f;
				// Power is 95 percent of seven times throwingPower plus a random term within 25
				// percent of that product. throwingPower 10 gives 66.5 plus up to 17.5 either way,
				// so 49 to 84.
				power = Random.Range(varPowerLowerVal, varPowerUpperVal) + (this.throwingPower * 7 * 0.95f);
				
				// The spawned ball gets its angle, power and faction straight after creation.
				GameObject snowball = (GameObject)GameObject.Instantiate(snowballPrefab, releasePoint.position, new Quaternion(0, 0, 0, 0));
				Snowball ball = snowball.GetComponent<Snowball>();
				ball.angle = angle;
				ball.power = power;
				ball.faction = faction;
				ammo--;
			}
		}
	}
	
	/// <summary>
	/// Every snow block within 2.25 of the boot contact takes 0 or 1 damage, since integer
	/// Random.Range excludes its upper bound, and gets an impact effect. Experience rises by 1 per
	/// call whenever the contact exists, even if no block was near.
	/// </summary>
	public override void damageBarrier() {
		Collider contactCol = obstacleDestroyingContact != null ? obstacleDestroyingContact.GetComponent<Collider>() : null;
		SnowBlock[] blockArray = FindObjectsOfType(typeof(SnowBlock)) as SnowBlock[];
		Debug.Log(Time.frameCount + " damage blocks");
		if(obstacleDestroyingContact != null) {
			foreach(SnowBlock currentBlock in blockArray) {
				Debug.Log("Vector3.Distance (currentBlock.transform.position, this.obstacleDestroyingContact.transform.position)= + " + Vector3.Distance (currentBlock.transform.position, this.obstacleDestroyingContact.transform.position));
				if(Vector3.Distance (currentBlock.transform.position, this.obstacleDestroyingContact.transform.position) < 2.25) {
					currentBlock.takeDamage(Random.Range(0, 2));
					GameObject hazeCloud =	(GameObject)GameObject.Instantiate(snowImpactPrefab, obstacleDestroyingContact.transform.position, obstacleDestroyingContact.transform.rotation);
				}
			}
			
			this.experience+=1;
		}
	}
}
