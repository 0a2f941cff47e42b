/*
 * Drives a networked snowball projectile whose SyncVars (faction, direction, power, lane,
 * modifiers) configure it, while client RPCs place it and launch its Rigidbody2D with an impulse.
 * Update binds it to a Spawner of its faction, moves it onto a faction layer, and retires it after
 * a lifetime scaled by size. OnTriggerEnter2D filters contacts by lane, then damages or freezes an
 * enemy Soldier, or chips SnowBlocks of forts and snowmen, spawning particle bursts and sounds. A
 * retired snowball is not destroyed: it goes kinematic, loses collider and sprite, and is parked
 * at y 2000, and the launch RPCs re-enable those components.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Snowball : NetworkBehaviour {

	[SyncVar]
	public int faction = -1;

	public GameObject snowImpactPrefab; 

	public GameObject snowImpactLargePrefab;

	[SyncVar]
	public float angle = 90;
	
	[SyncVar]
	public Vector3 direction; 

	[SyncVar]
	public float power = 40;

	[SyncVar]
	public Vector3 startPosition;

	public int damage=1;

	/// <summary>
	/// Scales the lifetime (3.5 seconds per unit) and selects the large burst prefab when above 1;
	/// above 1 it also damages through shields and chips nearby SnowBlocks.
	/// </summary>
	public int size = 1;

	[SyncVar]
	public bool destroyOnImpact = true;

	[SyncVar]
	public bool destroyOnShield = true;

	[SyncVar]
	public bool ignoreSnowballs;

	[SyncVar]
	public float lane = 0;

	[SyncVar]
	public bool piercingCold = false;

	[SyncVar]
	public bool flashFreeze = false;

	/// <summary>
	/// Set by both launch RPCs; Update measures the lifetime from it.
	/// </summary>
	public float createTime;

	public Sprite largerSprite;

	bool setupComplete;

	public Spawner spawner;

	public GameObject hitIndicatorPrefab;

	public AudioClip[] soundImpacts;

	public AudioClip[] soundShieldImpacts;

	public AudioSource snowballAudio;

	// Use this for initialization
	void Start () {
	}

	[ClientRpc]
	public void Rpc_PrecisionLaunch(Vector3 velocity, Vector2 startPosition) {
		createTime = Time.time;
		GetComponent<Rigidbody2D>().mass = 1;
		GetComponent<Rigidbody2D>().gravityScale = 1;
		GetComponent<Rigidbody2D>().isKinematic = true;
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<SpriteRenderer>().transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		GetComponent<SpriteRenderer>().sprite = largerSprite;
		GetComponent<CircleCollider2D>().radius = 0.3f;
		transform.position = startPosition;
		GetComponent<Rigidbody2D>().isKinematic = false;
		GetComponent<CircleCollider2D>().enabled = true;
		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<Rigidbody2D>().AddForce(velocity, ForceMode2D.Impulse);
	}

	[ClientRpc]
	public void Rpc_SetInitialLaunch() {

		createTime = Time.time;
		if (isServer) {
			if (piercingCold) {
				destroyOnImpact = false;
				GetComponent<TrailRenderer>().enabled = true;
			} else {
				destroyOnImpact = true;
				GetComponent<TrailRenderer>().enabled = false;
			}
			Rpc_Launch(angle, startPosition);
		}
	}

	[ClientRpc]
	public void Rpc_Launch(float angle, Vector2 startPosition) {

		GetComponent<Rigidbody2D>().isKinematic = false;
		GetComponent<CircleCollider2D>().enabled = true;
		GetComponent<SpriteRenderer>().enabled = true;
		transform.position = startPosition;
		Vector3 launchVector = Quaternion.AngleAxis(angle, Vector3.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(90, transform.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(270, transform.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(280, transform.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(45, transform.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(80, transform.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(100, transform.forward) * -Vector3.up;

		launchVector = Quaternion.AngleAxis(110, transform.forward) * -Vector3.up;

		// The impulse comes from the synced direction scaled by a tenth of power; power 40 gives
		// four times direction.
		GetComponent<Rigidbody2D>().AddForce(direction *(power*0.1f), ForceMode2D.Impulse);
	}

	// Update is called once per frame
	void Update () {

		// FindObjectsOfType repeats every frame until some Spawner matches; if several match, the
		// last one iterated is kept.
		if (spawner == null && gameObject.layer == LayerMask.NameToLayer("Default")) {
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

			foreach (Spawner part in spawners) {
				if (part.faction == faction) {
					spawner = part;
					if (faction == 0) {
						gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs");
						
					} else {
						gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs");
					}
				}
			}
		}
		
		
		// With size 1 the snowball is parked 3.5 s after launch, with size 2 after 7 s; this
		// repeats each frame after expiry.
		if (Time.time - createTime > 3.5f * size) {
			GetComponent<Rigidbody2D>().isKinematic = true;
			GetComponent<CircleCollider2D>().enabled = false;
			GetComponent<SpriteRenderer>().enabled = false;
			transform.position = new Vector3(0, 2000, 0);
		}
	}

	void FixedUpdate()
	{
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag != "GUI")
		{
			// A lane-0 snowball ignores Ground_Level2 contacts entirely.
			if (collision.gameObject.layer == LayerMask.NameToLayer("Ground_Level2") && lane == 0)
			{

			}
			else
			{

				// Forts, blocks and snowmen miss only on an exact lane mismatch; a soldier misses
				// only when its lane exceeds the snowball's by more than 0.5, so lane 1 against
				// lane 0 misses.
				bool didHit = true;
				Debug.Log(collision.gameObject.name);
				if (lane == 0)
				{
					if (collision.gameObject.transform.root.GetComponent<SnowFort>() != null && collision.gameObject.transform.root.GetComponent<SnowFort>().currentLane != lane)
					{
						didHit = false;
					}
					else if (collision.gameObject.GetComponent<SnowBlock>() != null && collision.gameObject.GetComponent<SnowBlock>().currentLane != lane)
					{
						didHit = false;
					}
					else if (collision.gameObject.transform.root.GetComponent<Snowman>() != null && collision.gameObject.transform.root.GetComponent<Snowman>().currentLane != lane)
					{
						didHit = false;
					}
					else if (collision.gameObject.transform.root.GetComponent<Soldier>() != null)
					{
						if (collision.gameObject.transform.root.GetComponent<Soldier>().currentLane - lane > 0.5f)
						{
							didHit = false;
						}
					}

				}
				

				if (didHit)
				{
				if (collision.gameObject.transform.root.GetComponent<Soldier>() != null)
				{
						//Container for soldiers
						Debug.Log(collision.gameObject.name);
						Soldier sol = collision.gameObject.transform.root.GetComponent<Soldier>();
						if (faction != sol.faction)
						{

							// The name check is case-insensitive, so a collider named "Shield"
							// blocks damage from size-1 snowballs.
							if (size > 1 || collision.gameObject.name.ToLower() != "shield")
							{

								//Only do damage if not a shield
								if (!flashFreeze)
								{
									sol.takeDamage(damage);
									GameObject ind = null;
									// Each damage point above 1 gets its own indicator jittered by
									// x in -1 to 1 and y in -0.5 to 1; damage 3 spawns three.
									if (damage > 1)
									{
										for (int it = 0; it < damage; it++)
										{
											Vector3 pos = new Vector3(sol.transform.position.x + Random.Range(-1.0f, 1.0f), sol.transform.position.y + Random.Range(-0.5f, 1.0f), sol.transform.position.z);
											ind = Instantiate(hitIndicatorPrefab, pos, new Quaternion(0, 0, 0, 0)) as GameObject;
										}
									}
									else
									{
										ind = Instantiate(hitIndicatorPrefab, sol.transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
									}
								}
								else
								{
									//Flash freeze: freeze the soldier instead of dealing damage
									flashFreeze = false;
									// Frozen gets the current time rounded to whole seconds, and
									// clearing flashFreeze makes the next hit deal damage.
									sol.frozen = Mathf.RoundToInt(Time.time);
								}


								playSoundImpact(false);
							
								GetComponent<TrailRenderer>().enabled = false;
							}
							else
							{
								playSoundImpact(true);
							}

							if (size == 1)
							{
								GameObject obj = Instantiate(snowImpactPrefab , transform.position, transform.rotation) as GameObject;
								ParticleSystem snowBurst = obj.GetComponent<ParticleSystem>();
								snowBurst.startSpeed = 0.33f;
							}
							else
							{
								GameObject obj = Instantiate(snowImpactLargePrefab, transform.position, transform.rotation) as GameObject;
								ParticleSystem snowBurst = obj.GetComponent<ParticleSystem>();
								snowBurst.startSpeed = 2f;
							}

							// A shield stops the snowball when destroyOnShield is set even if
							// piercing; it is not parked here, so Update parks it at expiry.
							if (destroyOnImpact || (destroyOnShield && collision.gameObject.name.ToLower() == "shield"))
							{
								GetComponent<Rigidbody2D>().isKinematic = true;
								GetComponent<CircleCollider2D>().enabled = false;
								GetComponent<SpriteRenderer>().enabled = false;
								GetComponent<TrailRenderer>().enabled = false;
							}
						}

				}
				else
				{
                            

                            //Container for everything that's not a soldier
                            bool didDamage = false;
					bool friendly = false;
					
					// Enemy snowballs count unless ignoreSnowballs is set, friendly snowballs
					// never count, and anything without a Snowball root always counts.
					if (collision.gameObject.transform.root.GetComponent<Snowball>() != null && collision.gameObject.transform.root.GetComponent<Snowball>().faction != faction)
						{
	                        if (!ignoreSnowballs)
	                        {
								didDamage = true;
	                        }
	                    }
						else if (collision.gameObject.transform.root.GetComponent<Snowball>() == null)
						{
							didDamage = true;
						}
					

					if (didDamage)
					{
						// Size-1 snowballs only show a small burst; larger ones look at fort or
						// snowman roots to decide friendliness and chip blocks.
						if (size == 1)
						{
							GameObject obj = Instantiate(snowImpactPrefab, transform.position, transform.rotation) as GameObject;
							ParticleSystem snowBurst = obj.GetComponent<ParticleSystem>();
							snowBurst.startSpeed = 0.33f;
						}
						else
						{

							//CHECK FOR FRIENDLIES
							SnowFort fort = collision.gameObject.transform.root.GetComponent<SnowFort>();
							Snowman man = collision.gameObject.transform.root.GetComponent<Snowman>();
							SnowBlock[] blocks = new SnowBlock[]{null,null,null};

							if (fort != null)
							{
								if (fort.faction == faction)
								{
									friendly = true;
								}
								// A snowman root overrides the fort's block list when both
								// components are present.
								blocks = fort.blocks;
							}
							if (man != null)
							{
								if (man.faction == faction)
								{
									friendly = true;
								}
								blocks = new SnowBlock[3] {man.top,man.middle,man.bottom};
							}

							if (!friendly && collision.gameObject.transform.parent != null)
							{
								SnowBlock block = collision.gameObject.transform.parent.GetComponent<SnowBlock>();
								if (block != null && block.built && block.health > 0)
								{
									// The integer Random.Range excludes its upper bound, so the
									// hit block loses 2 to 4 health and its neighbours within 2.5
									// units lose 0 to 3.
									block.health = block.health - Random.Range(2, 5);

									GameObject obj = Instantiate(snowImpactLargePrefab, transform.position, transform.rotation) as GameObject;
									ParticleSystem snowBurst = obj.GetComponent<ParticleSystem>();
									snowBurst.startSpeed = 1.5f;

									// blocks starts as three nulls and only a fort or snowman root
									// replaces it, so null entries are passed over.
									foreach (SnowBlock oblock in blocks)
									{
										//Damage the blocks within range of the hit block
										if (oblock != null && Vector3.Distance(block.transform.position, oblock.transform.position) < 2.5f)
										{
											if (oblock.built)
											{
												if (oblock.health > 0)
												{
							                        //Deal minus health on blocks within the explosion

							                        oblock.health = oblock.health - Random.Range(0, 4);
												}
											}
						                }
									}
								}
							}
						}

						// Friendly structures let the snowball pass; any other counted hit parks
						// it regardless of destroyOnImpact or piercing.
						if (!friendly)
						{
							GetComponent<Rigidbody2D>().isKinematic = true;
							GetComponent<CircleCollider2D>().enabled = false;
							GetComponent<SpriteRenderer>().enabled = false;
							transform.position = new Vector3(0, 2000, 0);
							GetComponent<TrailRenderer>().enabled = false;
						}
					}
				}
				}
			}

		}
	}

	/// <summary>
	/// Lazily caches the AudioSource, then plays a random clip; the integer Random.Range keeps the
	/// index below the length, so the chosen array must not be empty.
	/// </summary>
	public void playSoundImpact(bool shieldImpact)
	{
		if (snowballAudio == null)
		{
			snowballAudio  = gameObject.GetComponent<AudioSource>();
		}
		if (shieldImpact)
		{
			snowballAudio.PlayOneShot(soundShieldImpacts[Random.Range(0, soundShieldImpacts.Length)]);
		}
		else
		{
			snowballAudio.PlayOneShot(soundImpacts[Random.Range(0, soundImpacts.Length)]);
		}
	}
}
