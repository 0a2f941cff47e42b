using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One block of a snow fort or one ball of a snowman. The child block holds the sprites and the
/// collider and stands only while the block is built and has health left; otherwise the
/// blockPlaceholder shows in its place.
/// </summary>
public class SnowBlock : NetworkBehaviour
{
	[SyncVar]
	public bool active = true;
	[SyncVar]
	public bool built = false;
	[SyncVar]
	public bool placed = false;
	[SyncVar]
	public int faction = -1;
	[SyncVar]
	public int health = 0;
	[SyncVar]
	public int currentLane = 0;
	public int maxHealth = 20;
	
	/// <summary>
	/// The team whose soldiers this block stops. -1 stops no one.
	/// </summary>
	[SyncVar]
	public int blockingFaction = -1;
	
	public GameObject block;
	public GameObject blockPlaceholder;
	
	void Start()
	{
		updateFactionColors();
	}
	
	void Update()
	{
		// placed follows the fort or snowman the block stands in
		if(transform.root.GetComponent<SnowFort>() != null)
			placed = transform.root.GetComponent<SnowFort>().placed;
		if(transform.root.GetComponent<Snowman>() != null)
			placed = transform.root.GetComponent<Snowman>().placed;
		
		// Builders raise health; a full block is built and stays built when it is knocked down.
		if(health >= maxHealth)
			built = true;
		
		// With no health left the block and its collider are off and the placeholder shows until
		// the builders raise it again. An inactive upgrade block shows neither.
		bool standing = active && built && health > 0;
		block.SetActive(standing);
		blockPlaceholder.SetActive(active && !standing);
		
		setLayer();
	}
	
	/// <summary>
	/// Each block goes under the child named Blocks of its fort or snowman. If that child is
	/// missing, the block stays directly under the parent. For a snowman, index 0 is the bottom,
	/// 1 the middle and 2 the top.
	/// </summary>
	[ClientRpc]
	public void Rpc_Setup(NetworkInstanceId parentID, string name, Vector3 localPosition, int index, float scale)
	{
		// The parent must already exist on this client before the setup RPC arrives.
		GameObject parent = ClientScene.FindLocalObject(parentID);
		
		gameObject.transform.parent = parent.transform;
		if(parent.transform.FindChild("Blocks") != null)
			gameObject.transform.parent = parent.transform.FindChild("Blocks");
		
		gameObject.name = name;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localScale = new Vector3(scale, scale, 1f);
		
		if(parent.GetComponent<SnowFort>() != null)
			parent.GetComponent<SnowFort>().blocks[index] = this;
		
		if(parent.GetComponent<Snowman>() != null)
		{
			Snowman snowman = parent.GetComponent<Snowman>();
			if(index == 0)
				snowman.bottom = this;
			else if(index == 1)
				snowman.middle = this;
			else
				snowman.top = this;
		}
	}
	
	public void updateFactionColors()
	{
		// Inactive children are included, so a knocked down block is coloured too.
		SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		foreach(SpriteRenderer sprite in sprites)
		{
			if(sprite.gameObject.tag == "FactionColour")
			{
				if(faction == 0)
				{
					sprite.color = new Color(1f, 0.1f, 0.1f, 1f);
				}
				else
				{
					sprite.color = new Color(0.6f, 0.6f, 1f, 1f);
				}
			}
		}
		setLayer();
	}
	
	/// <summary>
	/// A block that stops team 0 is one of team 1's barriers, and the other way round. Soldiers
	/// walk through their own side's barriers.
	/// </summary>
	void setLayer()
	{
		if(blockingFaction == 0)
			block.layer = LayerMask.NameToLayer("Faction1Barriers");
		else if(blockingFaction == 1)
			block.layer = LayerMask.NameToLayer("Faction0Barriers");
		else
			block.layer = LayerMask.NameToLayer("Default");
	}
	
	public void takeDamage(int damage)
	{
		// Health is not clamped, so it can drop below zero.
		health -= damage;
	}
}
