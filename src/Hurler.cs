/*
 * Runs a snowball-throwing soldier whose decisions are made on the server and mirrored to clients
 * through ClientRpc calls. Every other frame, performBehaviours probes the ground, looks for
 * enemies and fort slots, and reduces a set of boolean flags to one animator state. The attack
 * method aims the held Snowball, which Rpc_SetSnowball assigns and hides, at the nearest enemy and
 * launches it. The damageBarrier method chips at enemy fort blocks and snowman parts near the boot
 * contact. The upgrade methods spend experience on stats, and their buttons are gated by credits
 * against level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class Hurler : Soldier {

    public GameObject snowballPrefab;
    /// <summary>
    /// Instantiated on each client at the boot contact whenever damageBarrier runs.
    /// </summary>
    public GameObject snowImpactPrefab;
    /// <summary>
    /// Reassigned by setFaction to the child named "bootContact". damageBarrier measures every
    /// distance from this object.
    /// </summary>
    public GameObject obstacleDestroyingContact;

    // Use this for initialization
    void Start() {
        // Doubles as range and launch strength: range is 1.1 times this value (15.4 to 18.7 here),
        // and attack uses it as the snowball's power.
        this.throwingPower = Random.Range(14.0f, 17.0f);
        // Raised only by upgrade index 3, which multiplies it by 1.25.
        this.walkForce = 1.2f;

        //Turn off the network animator if in single player mode.
        if(GameObject.Find("SinglePlayerGame") != null) {
            // When a "SinglePlayerGame" object is in the scene, animator syncing is turned off and
            // the local Animator runs alone.
            this.GetComponent<NetworkAnimator>().enabled = false;
        }
    }

    void OnDestroy() {
        if(isServer) {
        }
    }

    [ClientRpc]
    public override void Rpc_SetFaction(int faction) {
        // Runs setFaction on every client, so each one finds the boot contact and flips the breath
        // child locally.
        this.setFaction(faction);
    }

    [ClientRpc]
    public void Rpc_SetSnowball(NetworkInstanceId snowballID) {
        // Resolves the server's snowball by network id. The hurler keeps it as ammunition until
        // attack launches it.
        GameObject snowball = ClientScene.FindLocalObject(snowballID);

        this.ammunition = snowball.GetComponent<Snowball>();
        // The held snowball is frozen, made non-colliding and invisible, so it sits inert until
        // Snowball.Rpc_SetInitialLaunch is called on it.
        this.ammunition.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        this.ammunition.gameObject.GetComponent<CircleCollider2D>().enabled = false;
        this.ammunition.gameObject.GetComponent<SpriteRenderer>().enabled = false;

        // Copies the hurler's current faction, so the faction must be set before this RPC arrives.
        this.ammunition.faction = faction;
    }

    public void setFaction(int faction) {
        // The base call comes first, and the breath test below reads this.faction after it.
        base.setFaction(faction);

        Transform[] children = getChildren(this.transform);
        for(int i = 0; i < children.Length; i++) {
            // The name match is case-sensitive, and if several children match, the last one wins.
            // The breath match below ignores case.
            if(children[i].gameObject.name == "bootContact") {
                obstacleDestroyingContact = children[i].gameObject;
            }

            if(this.faction == 1 && children[i].gameObject.name.ToLower() == "breath") {
                Quaternion before = children[i].gameObject.transform.rotation;
                // Adds 180 degrees about y to mirror the breath for faction 1. Each call adds
                // another 180, so a second call with faction 1 restores the original facing.
                children[i].gameObject.transform.eulerAngles = new Vector3(children[i].gameObject.transform.eulerAngles.x, children[i].gameObject.transform.eulerAngles.y + 180, children[i].gameObject.transform.eulerAngles.z);
            }
        }
    }

    /// <summary>
    /// Only the server decides state. While riding a sled, only the animator parameters are
    /// written.
    /// </summary>
    public override void performBehaviours() {
        if(isServer) {
            if(ridingSled) {
                anim.SetBool("ridingSled", ridingSled);
            } else {
                string layerDesired = "Faction0Barriers";
                if(faction == 1) {
                    layerDesired = "Faction1Barriers";
                }

                currentStatus = status.FALLING;

                // Decisions run on even frames only. On odd frames the flags keep their last
                // values and only the animator parameters below are rewritten.
                if(Time.frameCount % 2 == 0) {
                    if(currentLane == 0) {
                        // Lane 0 probes the "Ground" layer with radius 0.4. The unit counts as
                        // falling only if neither the foreground nor the background point touches
                        // ground. Lanes below 0 match no branch, so falling keeps its previous
                        // value.
                        falling = (Physics2D.OverlapCircle(groundCheck_fg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground")) ? false : true);
                        if(falling) {
                            falling = (Physics2D.OverlapCircle(groundCheck_bg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground")) ? false : true);
                        }
                    } else if(currentLane > 0) {
                        // Lanes above 0 test the foreground and then the background point, first
                        // against "Ground_Level2" and then against "Ground_Tran".
                        falling = (Physics2D.OverlapCircle(groundCheck_fg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Level2")) ? false : true);
                        if(falling) {
                            falling = (Physics2D.OverlapCircle(groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Level2")) ? false : true);
                        }
                        if(falling) {
                            falling = (Physics2D.OverlapCircle(groundCheck_fg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Tran")) ? false : true);
                        }
                        if(falling) {
                            falling = (Physics2D.OverlapCircle(groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Tran")) ? false : true);
                        }
                    }
                    // A dying unit is treated as grounded and unblocked, so the velocity step at
                    // the end stops it.
                    if(dieing) {
                        falling = false;
                        blocked = false;
                    }

                    bool enemyInRange = checkForEnemyInRange();
                    SnowFortSlot activeSlot = checkForSlotWithinRange();

                    // While health stays at or below 0, the death RPC is sent on every evaluated
                    // frame. Rpc_StartDeath picks the death animation only on the first call.
                    if(health <= 0) {
                        Rpc_StartDeath();
                    } else {
                        // Falling cancels every action and releases the slot flag.
                        if(falling) {
                            walking = false;
                            loading = false;
                            attacking = false;

                            inSlot = false;
                            loadingStarted = false;
                        } else {
                            // If the slot is already held by this unit, inSlot becomes true.
                            // Otherwise the slot is asked by RPC to take this unit, and inSlot is
                            // left unchanged until a later pass sees occupant == this.
                            if(activeSlot != null) {
                                if(activeSlot.occupant == this) {
                                    inSlot = true;
                                } else {
                                    activeSlot.Rpc_SetOccupant(this.netId);
                                }
                            } else {
                                inSlot = false;
                            }
                        }
                        if(blocked) {
                            walking = false;
                            loadingStarted = false;
                        }
                        if(ammo <= 0) {
                            loaded = false;
                        }
                        // readyToFire is only ever set here, never cleared.
                        if(ammo > 0 && !readyToFire && !loadingStarted) {
                            readyToFire = true;
                        }
                        // Starts reloading when an enemy is in range, ammo is below the maximum
                        // and the unit is not loaded.
                        if(enemyInRange && ammo < maxAmmo && !loaded) {
                            loading = true;
                            attacking = false;
                        }
                        // Decides attacking from the current conditions, whatever the lines above
                        // set.
                        if(readyToFire 
                            && enemyInRange 
                            && ammo > 0 
                            && !loadingStarted
                        ) {
                            attacking = true;
                        } else {
                            attacking = false;
                        }
                        // Loading takes priority over attacking until loadingFinished. Example:
                        // loading with loadingFinished false and an enemy in range: attacking is
                        // set true above, cleared here, and the next block is skipped, so the unit
                        // keeps loading.
                        if(loading && !loadingFinished) {
                            walking = false;
                            falling = false;
                            blocked = false;

                            attacking = false;
                        }
                        // Reached with attacking true only when no unfinished load cancelled it.
                        // The attack then wins and clears loading.
                        if(attacking) {
                            walking = false;
                            falling = false;
                            blocked = false;
                            loading = false;
                        }
                        // Walking is the fallback when no other state applies and the unit holds
                        // no slot.
                        if(!blocked
                            && !falling
                            && !loading
                            && !attacking
                            && !loadingStarted
                            && !inSlot
                        ) {
                            walking = true;
                        } else {
                            walking = false;
                        }

                        // A detected destroyable barrier suppresses idling, so the "destroying"
                        // animation can play instead.
                        idling = !(attacking || walking || falling || loading || loadingStarted);
                        if(destroyableBarrierDetected) {
                            idling = false;
                        }
                    }
                    // This runs even when health is at or below 0. A non-walking unit that is
                    // grounded or dying has its whole velocity zeroed, while a falling, living
                    // unit is left to gravity.
                    if(walking) {
                        falling = false;
                    } else if(!falling || dieing) {
                        body2D.velocity = Vector2.right * 0.0f;
                    }
                }
            }

            // Written on every server call, including odd frames, so the animator always reflects
            // the latest flags.
            anim.SetBool("ridingSled", ridingSled);
            anim.SetBool("falling", falling);
            anim.SetBool("walking", walking);
            anim.SetBool("loading", loading);
            anim.SetBool("attacking", attacking);
            anim.SetBool("idling", idling);
            anim.SetBool("destroying", destroyableBarrierDetected);
        }
    }

    public override bool checkForEnemyInRange() {
        int enemyFaction = 0;
        if(faction == 0) {
            enemyFaction = 1;
        }

        ArrayList enemies = new ArrayList();

        // Only soldiers from spawners of other factions are candidates. Null, dying, dead (dead !=
        // -1) and same-faction soldiers are skipped.
        foreach(Spawner spawner in spawners) {
            if(spawner.faction != this.faction) {
                foreach(Soldier soldier in spawner.spawnedSoldiers) {
                    if(soldier != null && !soldier.dieing && soldier.dead == -1 && soldier != this && soldier.faction != this.faction) {
                        // Only targets whose lane differs by less than 1 count.
                        if(Mathf.Abs(soldier.currentLane - this.currentLane) < 1) {
                            Vector3 direction = soldier.gameObject.transform.position - transform.position;
                            direction.y = 0;
                            float distance = direction.magnitude;
                            // The horizontal gap is reduced by the hurler's height above the
                            // target. Example: gap 18, hurler at y 2, enemy at y 0, giving 16;
                            // with throwingPower 15 the reach is 16.5, so the enemy is in range.
                            distance = distance - (transform.position.y - soldier.transform.position.y);
                            // The facing test below reads the sign of x from the horizontal
                            // direction, whatever the height adjustment.
                            direction = direction.normalized;
                            // A slot extends reach from 1.1 to 1.25 times throwingPower.
                            float reach = this.throwingPower * 1.1f;
                            if(this.inSlot) {
                                reach = this.throwingPower * 1.25f;
                            }
                            if(distance < reach) {
                                // Faction 0 only targets enemies to its right (positive x), and
                                // faction 1 only those to its left. The first match ends the
                                // search.
                                if(this.faction == 0 && direction.x > 0 || this.faction == 1 && direction.x < 0) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    public void attack() {
        // Experience is granted for any call with ammo, even when no target is found and nothing
        // is thrown.
        if(isServer && ammo > 0) {
            experience = experience + 4;
            GameObject enemyTarget = getNearestEnemy();
            if(enemyTarget != null) {
                Vector3 startPos = this.transform.position;
                Vector3 enemyPos = new Vector3(enemyTarget.transform.position.x, enemyTarget.transform.position.y, enemyTarget.transform.position.z);
                // Full 3D distance, unlike the horizontal gap used in checkForEnemyInRange.
                float distToEnemy = Vector3.Distance(enemyPos, startPos);
                // A slot multiplies power by 1.33 here, while reach uses 1.25.
                float power = this.throwingPower * 1f;
                if(inSlot) {
                    power *= 1.33f;
                }
                // The ratio of distance to height-adjusted power picks how far above the target to
                // aim. Example: distance 12, power 15, hurler 1 higher gives 12 / 14 ≈ 0.86, which
                // falls in the 0.75 band and adds a random 1.5 to 3.5 upward. Ratios of 0.33 or
                // less add no lift.
                if(distToEnemy / (power - (startPos.y - enemyPos.y)) > 0.9) {
                    float randomComponent = Random.Range(1.5f, 4.0f);
                    Debug.Log(">.9       "+randomComponent+"     "+faction);
                    enemyPos = enemyPos + (Vector3.up * randomComponent);
                } else if(distToEnemy / (power - (startPos.y - enemyPos.y)) > 0.75f) {
                    float randomComponent = Random.Range(1.5f, 3.5f);
                    Debug.Log(">.8       "+randomComponent+"     "+faction);
                    enemyPos = enemyPos + (Vector3.up * randomComponent);
                } else if(distToEnemy / (power - (startPos.y - enemyPos.y)) > 0.5f) {
                    float randomComponent = Random.Range(0.5f, 1.5f);
                    Debug.Log(">.5       "+randomComponent+"     "+faction);
                    enemyPos = enemyPos + (Vector3.up * randomComponent);
                } else if(distToEnemy / (power - (startPos.y - enemyPos.y)) > 0.33) {
                    float randomComponent = Random.Range(-0.25f, 1.25f);
                    Debug.Log(">.33       "+randomComponent+"     "+faction);
                    enemyPos = enemyPos + (Vector3.up * randomComponent);
                }
                float angleAdjustFactor = power - (startPos.y - enemyPos.y) * 0.5f;
                angleAdjustFactor = Random.Range(power * 0.9f, power * 1.1f);
                // Only the direction is derived from the lifted aim point. The range comes from
                // the power passed separately.
                Vector3 trajectory = (enemyPos - startPos).normalized;
                // The throw starts from the descendant named "gloveF", not from the unit's origin.
                ammunition.startPosition = getDescendant(transform, "gloveF").transform.position;
                ammunition.direction = trajectory;
                ammunition.power = power;
                ammunition.faction = faction;
                ammunition.lane = currentLane;
                // The launch RPC is sent before ammo is decremented. All launch fields above must
                // be set first.
                ammunition.Rpc_SetInitialLaunch();
                ammo = ammo - 1;
                Debug.Log(faction+": \tthis.ammunition.angle:"+ammunition.angle+", this.ammunition.power:"+ammunition.power);
            }
        }
    }

    [ClientRpc]
    public void Rpc_LaunchSnowball(Vector3 startPosition, float angle, float power) {
        // Unlike attack, this path sets an angle instead of a direction and leaves the lane
        // untouched.
        this.ammunition.startPosition = startPosition;
        this.ammunition.angle = angle;
        this.ammunition.power = power;
        this.ammunition.faction = faction;

        this.ammunition.Rpc_SetInitialLaunch();
    }

    public override void damageBarrier() {
        if(isServer) {
            Collider boundary = obstacleDestroyingContact.GetComponent<Collider>();
            bool barrierDamaged = false;
            // Only fortifications spawned by other factions are considered.
            foreach(Spawner spawner in spawners) {
                if(spawner.faction != this.faction) {
                    foreach(SnowFort fort in spawner.spawnedSnowForts) {
                        // Forts more than 10 units away in x are skipped before any per-block
                        // distance is measured.
                        if(fort != null
                            && Mathf.Abs(fort.currentPosition.x - this.currentPosition.x) < 10
                        ) {
                            foreach(SnowBlock block in fort.blocks) {
                                if(Vector3.Distance(block.transform.position, obstacleDestroyingContact.transform.position) < 2.25f) {
                                    // Random.Range with int bounds excludes the maximum, so each
                                    // block in reach loses 0 or 1 health. The hit still counts as
                                    // damage when the roll is 0.
                                    block.health = block.health - Random.Range(0, 2);
                                    barrierDamaged = true;
                                }
                            }
                        }
                    }

                    // Snowmen use a narrower 4-unit x filter, but a wider 3-unit radius is checked
                    // against each of the top, middle and bottom parts.
                    foreach(Snowman snowman in spawner.spawnedSnowmen) {
                        if(snowman != null
                            && Mathf.Abs(snowman.currentPosition.x - this.currentPosition.x) < 4
                        ) {
                            if(Vector3.Distance(snowman.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
                                snowman.top.health = snowman.top.health - Random.Range(0, 2);
                                barrierDamaged = true;
                            }
                            if(Vector3.Distance(snowman.middle.block.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
                                snowman.middle.health = snowman.middle.health - Random.Range(0, 2);
                                barrierDamaged = true;
                            }
                            if(Vector3.Distance(snowman.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
                                snowman.bottom.health = snowman.bottom.health - Random.Range(0, 2);
                                barrierDamaged = true;
                            }
                        }
                    }
                }
            }
            if(barrierDamaged) {
                experience = experience + 5;
            }
            // The impact effect is shown on every call, whether or not anything was in reach.
            Rpc_DamageBarrierSnowImpact();
        }
    }

    [ClientRpc]
    public void Rpc_DamageBarrierSnowImpact() {
        // The effect is created locally on each client and not network-spawned. The reference is
        // not kept.
        GameObject snowImpact = (GameObject)Instantiate(snowImpactPrefab, obstacleDestroyingContact.transform.position, obstacleDestroyingContact.transform.rotation);
    }

    [ClientRpc]
    public void Rpc_StartDeath() {
        if(!dieing) {
            // RoundToInt of a value from 1.0 to 2.4 yields 1 for values below 1.5 (about 36% of
            // the range) and 2 otherwise. It is chosen only on the first death call.
            anim.SetInteger("dieing", Mathf.RoundToInt(Random.Range(1.0f, 2.4f)));
        }
        dieing = true;

        walking = false;
        falling = false;
        blocked = false;
        loading = false;
        attacking = false;
        idling = false;

        // Stops the body and disables the child 2D colliders, so the unit no longer takes part in
        // physics contacts or overlap probes.
        this.body2D.velocity = Vector2.right * 0.0f;
        this.body2D.isKinematic = true;
        Collider2D[] colliders = base.gameObject.GetComponentsInChildren<Collider2D>(this.transform);
        foreach(Collider2D collider in colliders) {
            collider.enabled = false;
        }
        // Closes this unit's upgrade interface if it is open.
        if(interfaceActive) {
            this.hideInterface(true);
        }
    }

    public override void showUpgradeInterface() {
        base.showUpgradeInterface();

        foreach(Spawner spawner in spawners) {
            // Only the local player's spawner of this unit's faction shows buttons.
            if(spawner.isLocalPlayer && spawner.faction == this.faction) {
                // Each upgrade costs level × 100 credits; for example, a level 2 unit needs 200
                // credits to enable these buttons.
                spawner.btn_UpgradeHealth.GetComponent<UnityEngine.UI.Button>().interactable = (spawner.credits >= this.level * 100) ? true : false;
                spawner.btn_UpgradeSnowballs.GetComponent<UnityEngine.UI.Button>().interactable = (spawner.credits >= this.level * 100) ? true : false;
                spawner.btn_UpgradeRange.GetComponent<UnityEngine.UI.Button>().interactable = (spawner.credits >= this.level * 100) ? true : false;
                // These three buttons are first parked at z = -1000. Levels 2 and 3 then bring the
                // speed button back into the arc.
                spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000f);
                spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000f);
                spawner.btn_UpgradeAccuracy.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000f);
                if(this.level == 1) {
                    // Buttons form an arc above the unit: left at (-2, +5), centre at (0, +6) and
                    // right at (+2, +5). Above level 3 none are placed.
                    spawner.btn_UpgradeHealth.transform.position = new Vector3(this.transform.position.x - 2f, this.transform.position.y + 5f, -14f);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 6f, -14f);
                    spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x + 2f, this.transform.position.y + 5f, -14f);
                }
                if(this.level == 2) {
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x - 2f, this.transform.position.y + 5f, -14f);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 6f, -14f);
                    spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x + 2f, this.transform.position.y + 5f, -14f);
                }
                if(this.level == 3) {
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x - 2f, this.transform.position.y + 5f, -14f);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 6f, -14f);
                    spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x + 2f, this.transform.position.y + 5f, -14f);
                }
            }
        }
    }

    //These are the button response functions
    public override void upgrade(int upgradeIndex) {
        // Indices 1 and 5 both scale throwingPower (by 1.15 and 1.25), which raises both reach and
        // launch power. For example, 16 becomes 18.4 with index 1, giving a reach of 20.24. Index
        // 3 scales walkForce. Any other index changes no stat but still levels up.
        if(readyForPromotion()) {
            if(upgradeIndex == 0) {   //btn_UpgradeHealth
                this.maxHealth = this.maxHealth + 1;
            } else if(upgradeIndex == 1) {    //btn_UpgradeSpeed
                this.throwingPower = this.throwingPower * 1.15f;
            } else if(upgradeIndex == 2) {    //btn_UpgradeSnowballs
                this.maxAmmo = this.maxAmmo + 1;
            } else if(upgradeIndex == 3) {    //btn_UpgradeRange
                this.walkForce = this.walkForce * 1.25f;
            } else if(upgradeIndex == 4) {    //btn_UpgradeBuildingSpeed
                this.buildingBonus = this.buildingBonus + 5;
            } else if(upgradeIndex == 5) {    //btn_UpgradeAccuracy
                this.throwingPower = this.throwingPower * 1.25f;
            }

            this.level = this.level + 1;
            this.experience = 0;
            // Health is refilled to the possibly raised maximum, then the interface is hidden on
            // clients.
            this.health = this.maxHealth;

            this.Rpc_HideInterface();
        }
    }
}
