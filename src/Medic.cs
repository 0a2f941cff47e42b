/*
 * Moves a networked medic unit from its own faction's spawner toward the enemy's, healing nearby
 * soldiers on the way. Launch finds both Spawners by faction, places the medic one unit above its
 * own spawner and mirrors it for faction 1. On the server, FixedUpdate drives it at 1.8 units per
 * second, asks its spawner every 4 seconds to heal soldiers within 10 units in its lane, and
 * destroys it once it passes the enemy spawner. Rpc_SetLane sets lane, physics layer and draw
 * order on clients.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Medic : NetworkBehaviour {
	/// <summary>
	/// Faction 0 walks right; faction 1 walks left and is mirrored.
	/// </summary>
	[SyncVar] public int faction;

	public Spawner mySpawner;
	public Spawner enemySpawner;

	[SyncVar] public bool launched;
	[SyncVar] public bool stopped;

	[SyncVar] public float currentLane = 0;

	/// <summary>
	/// Holds the time of the last heal; Launch sets it, so the first heal comes about 4 seconds
	/// after launch.
	/// </summary>
	[SyncVar] private float healTimer;
	public Rigidbody2D body2D;

	public AudioClip[] soundFootSteps;
	public AudioClip[] soundBarks;
	public AudioSource medicAudio;

	// Use this for initialization
	void Start () {
	
	}
	public void Launch()
	{
		healTimer = Time.time;
		// Every spawner of another faction becomes enemySpawner, so with several the last one in
		// the returned array is kept.
		Spawner[] sp = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner s in sp)
		{
			if(s.faction == faction)
			{
				mySpawner = s;
			}
			else
			{
				enemySpawner = s;
			}
		}
		gameObject.layer = LayerMask.NameToLayer("UI");

		transform.position = new Vector3(mySpawner.transform.position.x, mySpawner.transform.position.y+1.0f, mySpawner.transform.position.z);

		if(faction == 1) {
			// Negating the x scale flips the sprite so faction 1 faces left.
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}

		launched=true;

		playSoundBark();
	}

	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate()
	{
		if(isServer)
		{
			// The first server step only caches the body; velocity is set from the next step on.
			if(body2D == null)
			{
				body2D = GetComponent<Rigidbody2D>();
			}
			else if(body2D != null)
			{
				if(launched && !stopped)
				{
					// Example: faction 1 gives (1,0) * -1 * 1.8 = (-1.8, 0), moving left.
					body2D.velocity = Vector2.right * (faction ==1 ? -1:1) * 1.8f;
				}
			}

			if(Time.time - healTimer > 4)
			{
				healTimer = Time.time;

				mySpawner.Cmd_HealSoldiersInRange(transform.position, 10, currentLane);
			}
			// The comparison flips with direction: faction 0 is removed once right of the enemy
			// spawner, faction 1 once left of it.
			if((faction == 0 && transform.position.x > enemySpawner.transform.position.x) || (faction ==1 && transform.position.x < enemySpawner.transform.position.x))
			{
				NetworkServer.Destroy(gameObject);
			}
		}

		// Runs on every instance: a 0.005 chance per fixed step, about one bark per 200 steps (4
		// seconds at 50 steps per second).
		if(Random.Range(0.0f, 1.0f) > (1.0f-0.005f))
		{
			playSoundBark();
		}
	}
	[ClientRpc]
	public void Rpc_SetLane(float lane)
	{
		currentLane =lane;
		
		// Both factions map lane 0 to the "UI" layer and any other lane to "TranOnly".
		if(faction == 0)
		{
			if(lane == 0)
			{
				gameObject.layer = LayerMask.NameToLayer("UI");
			}
			else if(lane == 1)
			{
				gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
			else
			{
				gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
		}
		else
		{
			if(lane == 0)
			{
				gameObject.layer = LayerMask.NameToLayer("UI");
			}
			else if(lane == 1)
			{
				gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
			else
			{
				gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
		}
		
		SpriteRenderer[] sr = GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
		
		// Lane 0 draws in "Midforeground"; any other lane draws behind it in "Midbackground".
		if(lane == 0)
		{
			Medvedya.SpriteDeformerTools.SpriteDeformerAnimation[] sda = GetComponentsInChildren<Medvedya.SpriteDeformerTools.SpriteDeformerAnimation>();
			foreach(SpriteRenderer s in sr)
			{
				s.sortingLayerName = "Midforeground";
			}
			foreach(MeshRenderer m in mr) 
			{
				m.sortingLayerName = "Midforeground";
			}
		}
		else
		{
			foreach(SpriteRenderer s in sr)
			{
				s.sortingLayerName = "Midbackground";
			}
			foreach(MeshRenderer m in mr) 
			{
				m.sortingLayerName = "Midbackground";
			}
		}
	}

	//called from animation
	public void playSoundFootstep()
	{
		if(medicAudio == null)
		{
			medicAudio = gameObject.GetComponent<AudioSource>();
		}
		// The integer overload of Random.Range excludes its upper bound, so any index is valid,
		// but the clip array must not be empty.
		medicAudio.PlayOneShot(soundFootSteps[Random.Range(0,soundFootSteps.Length)]);
	}

	public void playSoundBark()
	{
		if(medicAudio == null)
		{
			medicAudio = gameObject.GetComponent<AudioSource>();
		}
		medicAudio.PlayOneShot(soundBarks[Random.Range(0,soundBarks.Length)]);
	}
}
