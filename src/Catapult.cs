/*
 * Drives a catapult unit as a Soldier subclass: on the server, performBehaviours re-decides every
 * other frame whether the unit walks, idles or fires, using checkForEnemyInRange and, while
 * holding position, checkForEnemyStructuresInRange, and then pushes the result into the animator's
 * "Walking" and "Firing" flags. attack picks a target with getNearestEnemyOrStructure, searches
 * for a reachable elevation with FiringElevationAngle, turns it into a velocity with
 * AngleBetweenAboutAxis and hands it to the held snowball's Rpc_PrecisionLaunch. attack reads
 * this.ammunition, which Rpc_SetSnowball assigns, and setFaction must run before
 * Rpc_DamageBarrierSnowImpact because it finds the contact point that method uses. The
 * holdingPosition flag doubles detection and throwing range, raises damage from 2 to 3 and stops
 * walking. The remaining methods mirror server state to clients (faction, death) and place and
 * apply level-based upgrades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

/*!
 * \class Catapult
 * \brief Server-side, authoritative script for facilitating the behaviours of Catapults.
 */
public class Catapult : Soldier
{
    public GameObject 						snowballPrefab; /*!< GameObject Prefab for Snowballs */           
    /// <summary>
    /// Spawned by Rpc_DamageBarrierSnowImpact at the position and rotation of
    /// obstacleDestroyingContact.
    /// </summary>
    public GameObject 						snowImpactPrefab;
    /// <summary>
    /// Assigned in setFaction to the child named exactly "bootContact"; it stays unassigned until
    /// setFaction has run on that machine.
    /// </summary>
    public GameObject 						obstacleDestroyingContact;
    
    /// <summary>
    /// A SyncVar, so the server's value reaches every client; when true, range is not halved,
    /// throws deal 3 damage instead of 2, the unit never walks, and enemy forts also count as
    /// reasons to fire.
    /// </summary>
    [SyncVar]public bool                    holdingPosition = false; /*!< Boolean determining whether the catapult has been told to hold positiona and defend */

    /*!
     * Start
     * 
     * \brief Called on initialization of the Catapult, this will generate random upgradableAttributes unique to each catapult
     */
    void Start ()
    {
        // Gives each catapult a power between 35 and 38; with 36, detection reach is 36 × 1.1 =
        // 39.6 while holding and 19.8 otherwise, and attack's gate is 36 × 1.25 = 45.
        this.throwingPower = Random.Range (35f, 38f);
        // Base push strength; upgrade index 3 multiplies it by 1.25, so 0.75 becomes 0.9375.
        this.walkForce = 0.75f;
        
        // The presence of a scene object named "SinglePlayerGame" switches off the NetworkAnimator
        // component on this unit.
        if(GameObject.Find("SinglePlayerGame") != null)
        {
            GetComponent<NetworkAnimator>().enabled = false;
        }
    }


    /*!
	 * OnDestroy
	 * 
	 * \brief Called when this gameObject is destroyed.
	 */
	void OnDestroy ()
	{
        if (isServer)
        {

        }
	}



    /*!
     * Rpc_SetFaction (Implementation of an abstract method)
     * 
     * \brief Faction Setter RPC
     */
    [ClientRpc]
    public override void Rpc_SetFaction(int faction)
    {
        // Runs setFaction on each client so the child lookups and the breath flip happen locally
        // on every machine.
        setFaction ( faction );
    }



    /*!
     * Rpc_SetSnowball
     * 
     * \brief RPC for setting the initial snowball of the catapult
     */
    [ClientRpc]
    public void Rpc_SetSnowball(NetworkInstanceId snowballID )
    {
        // Resolves the network id to this client's instance, so the snowball must already be
        // spawned here when the RPC arrives.
        GameObject snowballObject = ClientScene.FindLocalObject ( snowballID );

        this.ammunition = snowballObject.GetComponent<Snowball>();

        // The held ball is made kinematic, collider-less and invisible, so it rides with the
        // catapult without colliding or being seen until it is launched.
        this.ammunition.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        this.ammunition.gameObject.GetComponent<CircleCollider2D>().enabled = false;
        this.ammunition.gameObject.GetComponent<SpriteRenderer>().enabled = false;

        // Copies the catapult's faction as it is at this moment, so a later faction change does
        // not reach this ball unless it is set again.
        this.ammunition.faction = this.faction;
        this.ammunition.size = 2;
        // Starting damage only; attack overwrites it with 2 or 3 on every throw depending on
        // holdingPosition.
        this.ammunition.damage = 2;

        this.ammunition.gameObject.transform.localScale = new Vector3 (4f, 4f, 4f);
	}



    /*!
     * setFaction (Implementation of an abstract method)
     * 
     * \brief Function that sets the faction of the script and references to the sprite entities
     * \param faction New faction value
     */
    public void setFaction( int faction )
    {
        // The base call runs first so this.faction already holds the new value when the breath
        // test below reads it.
        base.setFaction(faction);
        Transform[] children = getChildren(this.transform);
            
        for ( int x = 0; x < children.Length; x++)
        {
			// The contact name is compared exactly, while the breath name below is lower-cased
			// first and so matches any capitalisation.
			if ( children[x].gameObject.name == "bootContact" )
            {				
                this.obstacleDestroyingContact = children[x].gameObject;
            }

            if (this.faction == 1 && children[x].gameObject.name.ToLower() == "breath")
            {
                Quaternion rotation = children[x].gameObject.transform.rotation;

                // Adds 180 degrees to the Y euler angle of the breath child for faction 1,
                // mirroring it towards negative x, the direction faction 1 attacks.
                children[x].gameObject.transform.eulerAngles = new Vector3(children[x].gameObject.transform.eulerAngles.x, children[x].gameObject.transform.eulerAngles.y + 180f, children[x].gameObject.transform.eulerAngles.z);
            }
        }
    }

    /// <summary>
    /// Server-only per-update state step; the decision flags are recomputed only on even frames,
    /// while the animator flags at the end are written on every call from whatever values the flags
    /// then hold.
    /// </summary>
    public override void performBehaviours()
    {
        if (isServer)
        {
            this.experience = 0;
            string barriersTag = "Faction0Barriers";

            if ( faction == 1 )
            {
                barriersTag = "Faction1Barriers";
            }

            // Status is reset to FALLING at the start of every server update.
            currentStatus = status.FALLING;

            // Halves the cost of the range scans: on odd frames no flag changes and no velocity is
            // touched.
            if ( ( Time.frameCount % 2 ) == 0 )
            {
                falling = false;

                if (dieing)
                {
                    falling = false;
                    blocked = false;
                }
             
                // Enemy soldiers are tested first; forts are tested only while holding position
                // and only when no soldier qualified.
                bool anyEnemyClose = checkForEnemyInRange();

                if (holdingPosition && !anyEnemyClose)
                {
                    anyEnemyClose = checkForEnemyStructuresInRange();
                }

                SnowFortSlot closestSlot = null;

                /* CHECK IF DEAD || DYING*/
                if (health <= 0)
                {
                    // Fires again on every even frame while health stays at or below zero;
                    // Rpc_StartDeath only sets the "Dieing" animator bool the first time, so
                    // repeats just re-clear the flags.
                    Rpc_StartDeath();
                }
                else
                {
                    /* FALLING BEHAVIORS */
                    if (falling)
                    {
                        walking = false;

                        loading = false;

                        attacking = false;

                        inSlot = false;

                        loadingStarted = false;
                    }

                    // The slot flag is cleared on every even-frame pass whatever the other flags
                    // say.
                    inSlot = false;

                    if (blocked)
                    {
                        walking = false;
                        loadingStarted = false;
                    }

                    // attacking simply mirrors the range result, so it turns off as soon as no
                    // target qualifies.
                    if (anyEnemyClose)
                    {
                        attacking = true;
                    }
                    else
                    {
                        attacking = false;
                    }

                    // Firing overrides every movement state, so a catapult in range stands still.
                    if (attacking)
                    {

                        walking = false;
                        falling = false;
                        blocked = false;
                        loading = false;
                    }

                    // Walking needs all four conditions false; for example, holding position with
                    // no enemy in range leaves walking false and, below, idling true.
                    if (!blocked && !falling && !attacking && !holdingPosition)
                    {
                        walking = true;
                    }
                    else
                    {
                        walking = false;
                    }

                    // Idle is defined as the absence of attacking, walking and falling.
                    idling = !(attacking || walking || falling);                    
                }

                if (walking)
                {
                    falling = false;
                }
                else if (!falling || dieing)
                {
                    // Vector2.right * 0 is the zero vector, so this stops vertical motion as well
                    // as horizontal.
                    this.body2D.velocity = (Vector2.right * 0);
                }
            }

            // Written on every server call, so the animator always shows the latest decided state.
            anim.SetBool( "Walking", walking );
            anim.SetBool( "Firing", attacking );
        }
    }



    /*!
     * checkForEnemyInRange
     * 
     * \brief Check if an enemy of the opposite faction is within range 
     */
    public override bool checkForEnemyInRange()
    {
        int unitFaction = 0;

        if ( faction == 0 )
        {
            unitFaction = 1;
        }
           
        // Tag built from this unit's own faction, such as "highGroundTargetMinimumLimit_Faction0";
        // these markers drive the lane-1 cross-lane rule below.
        GameObject[] operableBoundaries = GameObject.FindGameObjectsWithTag( "highGroundTargetMinimumLimit_Faction" + this.faction );

        ArrayList availableTargets = new ArrayList();

        // Only spawners of the opposite faction are scanned, and the first soldier that qualifies
        // ends the search with true.
        foreach ( Spawner spawner in spawners )
        {
            if ( spawner.faction != this.faction )
            {
                foreach ( Soldier enemy in spawner.spawnedSoldiers )
                {
                    // A candidate must exist, be neither dying nor marked dead (dead == -1 is the
                    // live value used here), not be this unit and be on the other faction.
                    if (enemy != null && !(enemy.dieing) && enemy.dead == -1 && enemy != this && enemy.faction != this.faction)
                    {  
                         Vector3 directionVector = enemy.gameObject.transform.position - this.transform.position;

                         // Dropping y makes the distance purely horizontal before height is taken
                         // into account separately.
                         directionVector.y = 0;

                         float distanceToTarget = directionVector.magnitude;

                         // Being higher stretches reach: horizontal 20 with the catapult at y 5
                         // and the enemy at y 2 gives 20 − 3 = 17, while an enemy 3 above gives
                         // 23.
                         float distanceAdjustedForHeight = distanceToTarget - ( this.transform.position.y - enemy.transform.position.y );

                         // Only the sign of x is read from this vector, for the facing test below,
                         // so it comes from the horizontal direction, whatever the height.
                         Vector3 adjustedVector = directionVector.normalized;

                         // Detection reach is 1.1 × throwingPower, halved while walking; attack
                         // uses the same figure as its launch speed.
                         float throwMaxRange = this.throwingPower * 1.1f;
               
						 if ( !this.holdingPosition )
						 {
                             throwMaxRange *= 0.5f;
                         }
                                
						 if ( distanceAdjustedForHeight < throwMaxRange )						
						 {
                
							   // Faction 0 only targets enemies at positive x from itself and
							   // faction 1 only at negative x.
							   if ( ( this.faction == 0 && adjustedVector.x > 0 ) || ( this.faction == 1 && adjustedVector.x < 0 ) )
							   {
								   // A lane difference under 1 counts as the same lane.
								   if ( Mathf.Abs(enemy.currentLane - this.currentLane) < 1 )
									{
									    return true;
									}
                                    else if (this.currentLane == 1f)
                                    {
                                        if (faction == 0)
                                        {
                                            foreach (GameObject boundary in operableBoundaries)
                                            {
                                                if (this.transform.position.x < boundary.transform.position.x && enemy.transform.position.x > boundary.transform.position.x)
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                        else if (faction == 1)
                                        {
                                            foreach (GameObject boundary in operableBoundaries)
                                            {
                                                if (this.transform.position.x > boundary.transform.position.x && enemy.transform.position.x < boundary.transform.position.x)
                                                {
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

        // Reached when no spawner holds a qualifying soldier, including when there are no spawners
        // at all.
        return false;
    }


    /*!
     * checkForEnemyStructureInRange
     * 
     * \brief Check if an enemy fort of the opposite faction is within range of the catapults range
     */
    public bool checkForEnemyStructuresInRange()
    {
        int unitFaction = 0;
        
        if ( faction == 0 )
        {
            unitFaction = 1;
        }

        ArrayList availableTargets = new ArrayList();

        foreach ( Spawner spawner in spawners )
        {
            if ( spawner.faction != this.faction )
            {
                foreach (SnowFort enemy in spawner.spawnedSnowForts)
                {
                    // Only built forts in the same lane count; unlike soldiers, forts get no
                    // cross-lane boundary rule.
                    if (enemy != null && enemy.built && enemy.faction != this.faction && Mathf.Abs(enemy.currentLane - this.currentLane) < 1)
                    {
                         Vector3 directionVector = enemy.gameObject.transform.position - this.transform.position;

                         directionVector.y = 0;

                         float distanceToTarget = directionVector.magnitude;

                         // Same height adjustment as for soldiers; when called from
                         // performBehaviours holdingPosition is true, so the full 1.1 ×
                         // throwingPower reach applies.
                         float distanceAdjustedForHeight = distanceToTarget - ( this.transform.position.y - enemy.transform.position.y );

                         Vector3 adjustedVector = directionVector.normalized;

                         float throwMaxRange = this.throwingPower * 1.1f;
                                    
					     if ( !this.holdingPosition )
					     {
                             throwMaxRange *= 0.5f;
                         }
              
						 if ( distanceAdjustedForHeight < throwMaxRange )						
						 {
                    		// Same facing rule as for soldiers: faction 0 looks towards positive
                    		// x, faction 1 towards negative x.
                    		if ( ( this.faction == 0 && adjustedVector.x > 0 ) || ( this.faction == 1 && adjustedVector.x < 0 ) )
							{								
								 return true;								
							 }
						}
                    }
                }
            }
        }

        return false;
    }
    


    /*!
     * attack
     * 
     * \brief Executes the throw of the snowball from the catapult 
     */
    public void attack()
    {
        // Server-only; clients learn about the throw through the ammunition's RPC.
        if (isServer)
        {
            // The catapult's flashFreeze flag is cleared when the loaded ball does not carry
            // flash-freeze.
            if ( flashFreeze && this.ammunition != null && !this.ammunition.flashFreeze )
            {
				flashFreeze = false;     		
    		}

            GameObject target = getNearestEnemyOrStructure();

            if (target != null)
            {
                // The gate is horizontal distance against 1.25 × throwingPower, wider than the 1.1
                // × reach used for detection, so a target that triggered firing is still inside
                // it.
                float distanceToTarget = Mathf.Abs(target.transform.position.x - this.transform.position.x);

                if (distanceToTarget < (( this.throwingPower * 1.25 )))
                {
                    Vector3 startPosition = this.transform.position;

                    if (this.faction == 1)
                    {
                        // This offset start only feeds the direction vector; the ball itself
                        // launches from the "Ammo" child's position.
                        startPosition = new Vector3(this.transform.position.x + 2, this.transform.position.y, this.transform.position.z);
                    }
                
                    // Soldiers are aimed 2 units above their origin with up to 2 units of random
                    // horizontal scatter; anything without a Soldier component, such as a fort, is
                    // aimed at its origin with up to 2.5 units.
                    Vector3 targetLocation = new Vector3(target.transform.position.x + Random.Range(-2.0f, 2.0f), target.transform.position.y + 2, target.transform.position.z);

                    if ( target.GetComponent<Soldier>() == null )
                    {
                        targetLocation = new Vector3(target.transform.position.x + Random.Range(-2.5f, 2.5f), target.transform.position.y, target.transform.position.z);
                    }

                    this.ammunition.lane = this.currentLane;
                    // The launch point is the position of the descendant named "Ammo", and the
                    // distance for the angle search is measured from there.
                    this.ammunition.startPosition = ( getDescendant( this.transform, "Ammo" ) ).transform.position;

                    // Despite the name this is the top launch speed, 1.1 × throwingPower, halved
                    // when not holding; with power 36 it is 39.6 holding and 19.8 walking.
                    float currentPowerPercentage = this.throwingPower * 1.1f;

                		 if (!this.holdingPosition)
                		 {
                        currentPowerPercentage *= 0.5f;
                        this.ammunition.damage = 2;
                    } else
                		 {
                        this.ammunition.damage = 3;
                    }
              
                    // Throw in the direction of the Enemy
                    Vector3 inTheUnitDirection = (targetLocation - startPosition).normalized;

                    // Determine the distance from the launch to the target
                    float distanceToTargetLocation = Vector3.Distance ( targetLocation, this.ammunition.startPosition );

                    // Calculate the necessary throwing arm raise angle to make the shot. Starting at 10% of the throwing power, the power is raised in steps of 10% until a valid shot is determined
                    float snowBallPowerPercentage = 0.1f;

                    // Tries 10% of the top speed first and, while the angle is NaN (target out of
                    // reach), raises the fraction in steps of 0.1 up to about 100%; with gravity
                    // 9.81, distance 20 and top speed 39.6, 10% to 30% fail and 40% (15.84) gives
                    // about 25.6°.
                    float angle = FiringElevationAngle(Physics.gravity.magnitude, distanceToTargetLocation, currentPowerPercentage * snowBallPowerPercentage );

                    // If even the last step is out of reach, angle stays NaN and is passed on into
                    // the launch vector.
                    if ( System.Single.IsNaN(angle) )
                    {
                        while ( System.Single.IsNaN(angle) && snowBallPowerPercentage <= 1f)
                        {
                            snowBallPowerPercentage += 0.1f;
                            angle = FiringElevationAngle(Physics.gravity.magnitude, distanceToTargetLocation, currentPowerPercentage * snowBallPowerPercentage);
                        }
                    }
                    
					// Raise the launch direction by the elevation angle.
					Vector3 launchAngle = Quaternion.AngleAxis(angle + this.transform.eulerAngles.z, this.transform.right) * this.transform.up;
                    
					// Angle between the catapult's forward direction and the direction to the target
					float anticlockwiseThrowBaseRotation = AngleBetweenAboutAxis(this.transform.TransformDirection(transform.forward), inTheUnitDirection, this.transform.up);

                    // Turn the launch direction towards the target and scale it by the throwing power
                    Vector3 inTheRightAngle = Quaternion.AngleAxis(anticlockwiseThrowBaseRotation, this.transform.up) * launchAngle * ( currentPowerPercentage * snowBallPowerPercentage );

                    this.ammunition.lane = this.currentLane;
                    // Sends the finished velocity and start point to clients through the held
                    // snowball.
                    this.ammunition.Rpc_PrecisionLaunch(inTheRightAngle, this.ammunition.startPosition );
                }
            }
        }
    }




    /*!
     * getNearestEnemyOrStructure
     * 
     * \brief Returns the nearest enemy soldier ahead in the same lane, or the nearest built enemy fort if no soldier is found
     */
    public GameObject getNearestEnemyOrStructure()
    {
        int unitFaction = 0;
        if ( faction == 0 )
        {
            unitFaction = 1;
        }

        GameObject nearestTarget = null;

        foreach ( Spawner spawner in spawners )
        {
            if ( spawner.faction != this.faction )
            {
                foreach ( Soldier enemy in spawner.spawnedSoldiers )
                {
                    if ( enemy != null && enemy != this && enemy.faction != this.faction && Mathf.Abs(enemy.currentLane - this.currentLane) < 1 )
                    {   
                        if ( nearestTarget == null && enemy != null && enemy.health > 0 )
                        {
                            if ( this.faction == 0 && enemy.transform.position.x > this.transform.position.x || this.faction == 1 && enemy.transform.position.x < this.transform.position.x  )
                            {
                                nearestTarget = enemy.gameObject;                                     
                            }
                        }

                        if (nearestTarget != null && enemy != null && enemy.health > 0 && Mathf.Abs(enemy.currentLane - this.currentLane) < 1)
                        {

                            if ( this.faction == 0 && enemy.transform.position.x > this.transform.position.x || this.faction == 1 && enemy.transform.position.x < this.transform.position.x  )
                            {                        
                                if ( Vector3.Distance( enemy.gameObject.transform.position, this.transform.position ) < Vector3.Distance( nearestTarget.transform.position, this.transform.position) )
                                {
                                    nearestTarget = enemy.gameObject;                               
                                }
                            }
                        }
                    }
                }

                if  ( nearestTarget == null )
                {
                    List<GameObject> forts = new List<GameObject>();

                    foreach ( SnowFort fort in spawner.spawnedSnowForts )
                    {
                        // Only built forts are candidates, so forts still under construction are
                        // never aimed at. A destroyed fort may stay in the list for a frame.
                        if ( fort != null && fort.faction != this.faction && Mathf.Abs(fort.currentLane - this.currentLane) < 1 && fort.built )
                        {
                            forts.Add(fort.gameObject);
                        }
                    }

                    foreach ( GameObject fort in forts )
                    {
                        if ( fort != null )
                        {
                            if ( nearestTarget == null && ( ( this.faction == 0 && fort.transform.position.x > this.transform.position.x ) || ( this.faction == 1 && fort.transform.position.x < this.transform.position.x ) ) )
                            {
                                nearestTarget = fort;
                            }    

                            if ( nearestTarget != null )
                            {
                                if ( ( this.faction == 0 && fort.transform.position.x > this.transform.position.x ) || (this.faction == 1 && fort.transform.position.x < this.transform.position.x ))
                                {                        
                                    if ( Vector3.Distance( fort.transform.position, this.transform.position ) < Vector3.Distance( nearestTarget.transform.position, this.transform.position) )
                                    {
                                        nearestTarget = fort;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return nearestTarget;
    }

	/// <summary>
	/// Signed angle in degrees from v1 to v2 about n, via atan2 of n·(v1×v2) over v1·v2; for v1 =
	/// (1,0,0), v2 = (0,1,0) and n = (0,0,1) it returns 90, and swapping v1 and v2 gives −90.
	/// </summary>
	public static float AngleBetweenAboutAxis(Vector3 v1, Vector3 v2, Vector3 n)
	{
		return Mathf.Atan2( Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}


    /// <summary>
    /// Inverts the flat-ground range formula d = v² sin(2θ) / g, giving the lower of the two
    /// possible angles, at most 45°; it returns NaN when g·d / v² exceeds 1 or v is 0, and 0 when
    /// the distance is 0.
    /// </summary>
    private float FiringElevationAngle(float gravity, float distance, float initialVelocity)
    {
        float angle =  0.5f * Mathf.Asin((gravity * distance) / (Mathf.Pow(initialVelocity, 2.0f))) * Mathf.Rad2Deg;

        return angle;
    }



    /*!
     * Rpc_LaunchSnowball
     * 
     * \brief Brings the information regarding the necessary projectile information to this player so that the attack can be executed
     */
    [ClientRpc]
    public void Rpc_LaunchSnowball(Vector3 startPosition, float angle, float power)
    {
        // Copies launch parameters and faction onto the held ball before asking it to start its
        // launch on this client.
        this.ammunition.startPosition = startPosition;
        this.ammunition.angle = angle;
		this.ammunition.power = power;
        this.ammunition.faction = this.faction;

        this.ammunition.Rpc_SetInitialLaunch ();
    }


    /*!
     * damageBarrier
     * 
     * \brief Called on the server when the catapult soldier has a barrier keeping it from moving forward
     */
    public override void damageBarrier ()
    {
        if (isServer)
        {
        }
	}        
	
	

	/*!
	 * Rpc_DamageBarrierSnowImpact
	 * 
	 * \brief Client notifier that the server has performed the actions associated with damaging the barrier
     */
    [ClientRpc]
    public void Rpc_DamageBarrierSnowImpact()
    {
        // Needs obstacleDestroyingContact from setFaction; the spawned effect is not tracked
        // afterwards.
        GameObject snowImpact = (GameObject)Instantiate ( this.snowImpactPrefab, this.obstacleDestroyingContact.transform.position, this.obstacleDestroyingContact.transform.rotation );
    }
	

    /*!
     * Rpc_StartDeath
     * 
     * \brief DMC to clients requesting the soldier to perform death actions because it has expired
     */
    [ClientRpc]
    public void Rpc_StartDeath()
    {
        // Only the first call sets the "Dieing" animator bool; every call still resets the
        // movement flags below.
        if (!dieing)
        {
            anim.SetBool("Dieing", true);
        }

        dieing = true;

        walking = false;
        falling = false;
        blocked = false;
        loading = false;
        attacking = false;
        idling = false;

        // Zero velocity plus kinematic keeps the dying body from being moved by physics.
        body2D.velocity = (Vector2.right * 0);
        body2D.isKinematic = true;
        
        // The transform argument converts to true through UnityEngine.Object's bool operator, so
        // colliders on inactive children are included too, along with this object's own colliders.
        Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>(this.transform);

        foreach (Collider2D collider in colliders)
        {
            collider.enabled = false;
        }

        // Closes the upgrade/control interface if it was open for this unit.
        if (interfaceActive)
        {
            hideInterface(true);
        }
    }



    /*!
     * showControlInterface
     * 
     * \brief Shows the user interface which allows the passing of control between walking and defend
     */
    public void showControlInterface()
    {
        foreach( Spawner spawner in spawners )
        {
            if (spawner.isLocalPlayer && spawner.faction == this.faction)
            {
            }
        }
    }


    /// <summary>
    /// Only the local player's spawner of the same faction updates its buttons; each upgrade costs
    /// level × 100 credits, so a level 2 catapult needs 200.
    /// </summary>
    public override void showUpgradeInterface()
    {
        base.showUpgradeInterface();

        foreach (Spawner spawner in spawners )
        {
            if (spawner.isLocalPlayer && spawner.faction == this.faction)
            {
                spawner.btn_UpgradeHealth.GetComponent<Button>().interactable = spawner.credits >= (this.level * 100);
                spawner.btn_UpgradeSnowballs.GetComponent<Button>().interactable = spawner.credits >= (this.level * 100);
                spawner.btn_UpgradeRange.GetComponent<Button>().interactable = spawner.credits >= (this.level * 100);

                // These three buttons are first placed at z −1000; Speed is then brought to z −14
                // at levels 2 and 3.
                spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, -1000f);
                spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, -1000f);
                spawner.btn_UpgradeAccuracy.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, -1000f);

                // Level 1 offers Health, Snowballs and Range; levels 2 and 3 swap Health for
                // Speed; other levels leave those three buttons where they were.
                if (this.level == 1)
                {
                    spawner.btn_UpgradeHealth.transform.position = new Vector3(this.transform.position.x - 2, this.transform.position.y + 5, -14f );
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 6, -14f);
                    spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x + 2, this.transform.position.y + 5, -14f);
                }

                if (this.level == 2)
                {
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x -  2, this.transform.position.y + 5, -14f);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 6, -14f);
                    spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x + 2, this.transform.position.y + 5, -14f);
                }

                if (this.level == 3)
                {
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x - 2, this.transform.position.y + 5, -14f);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 6, -14f);
                    spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x + 2, this.transform.position.y + 5, -14f);
                }
            }
        }
    }
	
	

	/*!
	 * upgrade
	 * 
	 * \brief Execute the adjusted attributes of this catapult as specified by the user input when upgrade was pressed
	 */
	public override void upgrade(int upgradeIndex)
    {
        // Applied only if readyForPromotion agrees: 0 adds 1 max health, 1 multiplies power by
        // 1.15 (36 becomes 41.4), 2 adds one ammo, 3 multiplies walk force by 1.25, 4 adds 5
        // building bonus, 5 multiplies power by 1.25.
        if ( readyForPromotion() )
        {
            if (upgradeIndex == 0)
			{
                this.maxHealth = ( this.maxHealth + 1 );
            }
            else if (upgradeIndex == 1)
			{
                this.throwingPower = ( this.throwingPower * 1.15f );
            }
            else if (upgradeIndex == 2)
			{
                this.maxAmmo++;
            }
            else if (upgradeIndex == 3)
			{
                this.walkForce = ( this.walkForce * 1.25f );
            }
            else if ( upgradeIndex == 4 )
			{
                this.buildingBonus += 5;

            }
			else if ( upgradeIndex == 5 )
            {
                this.throwingPower = this.throwingPower * 1.25f;
            }

            // Any index, even one outside 0–5, still raises the level, clears experience and
            // refills health to the possibly raised maximum.
            this.level = this.level + 1;
            this.experience = 0;
            this.health = maxHealth;

          	// Closes the upgrade interface on clients through an RPC.
          	Rpc_HideInterface();
        }
    }
}
