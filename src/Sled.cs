using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// Transport sled that, on the server, runs along its lane toward the enemy spawner, picks up to
/// three of its side's soldiers on the way, drops them in front of the first enemy fort it nears
/// and is destroyed once it passes that spawner.
/// </summary>
public class Sled : NetworkBehaviour {
	[SyncVar] public int faction;

	[SyncVar] public float currentLane = 0;

	private Spawner mySpawner;
	private Spawner enemySpawner;
	private Rigidbody2D body2D;

	private List<Soldier> riders = new List<Soldier>();
	private bool delivered;
	private SnowFort fortAhead;

	private float speed = 4.0f;
	private int maxRiders = 3;

	public void Launch()
	{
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

		// Faction 1 runs left, so its sprite is mirrored.
		if(faction == 1) {
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
	}

	void FixedUpdate()
	{
		if(isServer)
		{
			if(body2D == null)
			{
				body2D = GetComponent<Rigidbody2D>();
			}
			int direction = (faction == 1 ? -1 : 1);
			body2D.velocity = Vector2.right * direction * speed;

			// riders that were knocked out get off so their own death can run
			for(int i = riders.Count-1; i >= 0; i--)
			{
				if(riders[i] == null)
				{
					riders.RemoveAt(i);
				}
				else if(riders[i].health <= 0)
				{
					riders[i].Rpc_Offboard();
					riders.RemoveAt(i);
				}
			}

			if(!delivered)
			{
				pickUpSoldiers();
			}

			// riders sit one behind the other and move with the sled
			for(int i = 0; i < riders.Count; i++)
			{
				riders[i].transform.position = new Vector3(transform.position.x - direction * i * 0.6f, transform.position.y + 0.5f, riders[i].transform.position.z);
				riders[i].GetComponent<Rigidbody2D>().velocity = Vector2.right * direction * speed;
			}

			// at the enemy's doorstep the riders get off, and the sled carries no one after that
			if(!delivered && enemyFortAhead(direction))
			{
				dropRiders();
				delivered = true;
			}

			if((faction == 0 && transform.position.x > enemySpawner.transform.position.x) || (faction == 1 && transform.position.x < enemySpawner.transform.position.x))
			{
				dropRiders();
				NetworkServer.Destroy(gameObject);
			}
		}
	}

	// boards own soldiers (not catapults, not in a fort slot) that the sled reaches on its lane
	private void pickUpSoldiers()
	{
		foreach(Soldier s in mySpawner.spawnedSoldiers)
		{
			if(riders.Count < maxRiders && s != null && s.GetComponent<Catapult>() == null && !s.ridingSled && !s.inSlot && !s.dieing && s.health > 0)
			{
				if(s.currentLane == currentLane && Mathf.Abs(s.transform.position.x - transform.position.x) < 1f)
				{
					s.Rpc_Onboard();
					riders.Add(s);
				}
			}
		}
	}

	// the first enemy fort on this lane that comes within 3 units ahead (the riders take a fort
	// within 2 units, so it leaves the enemy's list), until the sled is less than 1 unit before it
	private bool enemyFortAhead(int direction)
	{
		foreach(SnowFort fort in enemySpawner.spawnedSnowForts)
		{
			if(fort != null && fort.faction != faction && Mathf.Abs(fort.currentLane - currentLane) < 1)
			{
				float distance = (fort.transform.position.x - transform.position.x) * direction;
				if(fortAhead == null && distance > 0 && distance < 3)
				{
					fortAhead = fort;
				}
			}
		}
		return fortAhead != null && (fortAhead.transform.position.x - transform.position.x) * direction < 1;
	}

	private void dropRiders()
	{
		foreach(Soldier s in riders)
		{
			s.Rpc_Offboard();
		}
		riders.Clear();
	}

	[ClientRpc]
	public void Rpc_SetLane(float lane)
	{
		currentLane = lane;

		if(lane == 0)
		{
			gameObject.layer = LayerMask.NameToLayer("UI");
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer("TranOnly");
		}

		SpriteRenderer[] sr = GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();

		// Lane 0 draws in front and every other lane behind.
		string sortingLayer = "Midbackground";
		if(lane == 0)
		{
			sortingLayer = "Midforeground";
		}
		foreach(SpriteRenderer s in sr)
		{
			s.sortingLayerName = sortingLayer;
		}
		foreach(MeshRenderer m in mr)
		{
			m.sortingLayerName = sortingLayer;
		}
	}
}
