using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The snowman: three balls, each a SnowBlock, that builders raise. Once all three are built the
/// snowman counts for its side's income, energy and energy regeneration.
/// </summary>
public class Snowman : NetworkBehaviour 
{
	public SnowBlock top;
	public SnowBlock middle;
	public SnowBlock bottom;
	
	[SyncVar]
	public bool placed = false;
	[SyncVar]
	public bool built = false;
	public GameObject SnowblockPrefab;
	
	[SyncVar]
	public int faction = -1;
	[SyncVar]
	public Vector3 currentPosition;
	[SyncVar]
	public float currentLane = 0f;
	
	public GameObject btn_Detonate;
	
	void Start()
	{
		btn_Detonate = GameObject.Find("btn_Detonate");
	}
	
	void Update()
	{
		// As with the fort, the SyncVar position is applied on every frame.
		transform.position = currentPosition;
		
		// On the server the balls are spawned lazily from Update, as the fort's blocks are.
		if(isServer && top == null)
		{
			spawnBlocks();
		}
		
		if(!placed)
		{
			Vector2 mousePosition = Input.mousePosition;
			setPosition(mousePosition);
			
			// A gold snowman is a good position, a grey snowman is bad.
			Color tint = new Color32(255, 210, 26, 220);
			if(!checkIfValidBuildPosition())
				tint = new Color(0.5f,0.5f,0.5f,0.5f);
			
			foreach(SnowBlock block in new SnowBlock[]{top, middle, bottom})
				if(block != null)
					block.blockPlaceholder.GetComponent<SpriteRenderer>().color = tint;
		}
		else if(!built)
		{
			built = top.built && middle.built && bottom.built;
		}
	}
	
	/// <summary>
	/// This builds a client-only copy of the three balls with no networking, under the child named
	/// Blocks, for the placement preview.
	/// </summary>
	public void spawnLocalBlocksOnly()
	{
		if(top == null)
		{
			bottom = makeBlock(false, "SnowmanBottom", new Vector3(0f,0.3f,-1f), 0, 1.1f);
			middle = makeBlock(false, "SnowmanMiddle", new Vector3(0f,0.85f,-1.1f), 1, 0.9f);
			top = makeBlock(false, "SnowmanTop", new Vector3(0f,1.3f,-1.2f), 2, 0.7f);
		}
	}
	
	public void spawnBlocks()
	{
		if(isServer && top == null)
		{
			bottom = makeBlock(true, "SnowmanBottom", new Vector3(0f,0.3f,-1f), 0, 1.1f);
			middle = makeBlock(true, "SnowmanMiddle", new Vector3(0f,0.85f,-1.1f), 1, 0.9f);
			top = makeBlock(true, "SnowmanTop", new Vector3(0f,1.3f,-1.2f), 2, 0.7f);
		}
	}
	
	/// <summary>
	/// A networked ball is spawned before Rpc_Setup is sent, so clients already have it when the
	/// RPC arrives; it blocks the other team. A local ball is only put under Blocks.
	/// </summary>
	SnowBlock makeBlock(bool networked, string name, Vector3 localPosition, int index, float scale)
	{
		GameObject blk = Instantiate(SnowblockPrefab);
		SnowBlock block = blk.GetComponent<SnowBlock>();
		if(networked)
		{
			NetworkServer.Spawn(blk);
			block.Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, name, localPosition, index, scale);
			block.blockingFaction = ((faction == 0) ? 1 : 0);
		}
		else
		{
			block.transform.parent = transform.FindChild("Blocks");
			block.transform.localPosition = localPosition;
			block.transform.localScale = new Vector3(scale, scale, 1f);
		}
		block.active = true;
		block.faction = faction;
		block.currentLane = Mathf.RoundToInt(currentLane);
		
		//No collisions until the builders raise it
		block.health = 0;
		return block;
	}
	
	/// <summary>
	/// As the fort's setPosition: snaps the snowman 0.1 above the first Ground under the pointer.
	/// Ground on the layer Ground_Level2 selects lane 1; any other ground selects lane 0.
	/// </summary>
	void setPosition(Vector3 pos)
	{
		Vector2 worldpos = Camera.main.ScreenToWorldPoint(pos);
		RaycastHit2D[] ray = Physics2D.RaycastAll(new Vector2(worldpos.x, worldpos.y), -Vector2.up, 50f);
		foreach(RaycastHit2D hit in ray)
		{
			if(hit.transform.tag == "NoConstructionZone")
			{
				this.transform.position = new Vector3(hit.point.x, hit.point.y+0.1f,-10f);
			}
			if(hit.transform.tag == "Ground")
			{
				if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2"))
					currentLane = 1;
				else
					currentLane = 0;
				
				this.transform.position = new Vector3(hit.point.x, hit.point.y+0.1f,-10f);
				break;
			}
		}
	}
	
	public void OnMouseOver() {
		int mouseCurrentFaction = 0;
		
		Spawner[] objects = (Spawner[])FindObjectsOfType(typeof(Spawner));
		foreach(Spawner nfo in objects)
		{
			if(nfo.isLocalPlayer)
			{
				mouseCurrentFaction = nfo.faction;
				btn_Detonate.GetComponent<Button>().interactable = (nfo.credits >= 300) ? true : false;
			}
		}
		
		//Check to see if your mouse is hovering, then show the detonate button above the snowman
		if(mouseCurrentFaction == faction && built)
		{
			btn_Detonate.GetComponent<DetonateButton>().currentNetID = netId;
			btn_Detonate.transform.position = new Vector3(transform.position.x,transform.position.y+3f,-10f);
		}
	}
	public void OnMouseExit() {
		hideInterface();
	}
	/// <summary>
	/// The button is hidden by moving it to z = -1000, as the fort does.
	/// </summary>
	public void hideInterface()
	{
		if(btn_Detonate != null)
			btn_Detonate.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
	}
	/// <summary>
	/// Only the server may destroy networked objects. On a client this call does nothing.
	/// </summary>
	public void destroy()
	{
		if(isServer)
			NetworkServer.Destroy(gameObject);
	}
	/// <summary>
	/// A spot is rejected if it lies more than 5 units past the camera limits, within 6 units on x
	/// of a placed fort or 3 of a placed snowman on the same lane, or above a NoConstructionZone.
	/// </summary>
	public bool checkIfValidBuildPosition()
	{
		CameraControl camera = Camera.main.GetComponent<CameraControl>();
		//If outside of the map bounds
		if(gameObject.transform.position.x <= camera.minX - 5 || gameObject.transform.position.x >= camera.maxX + 5)
			return false;
		
		//If a snowfort is close
		SnowFort[] objects = (SnowFort[])FindObjectsOfType(typeof(SnowFort));
		foreach(SnowFort nfo in objects)
		{
			//Has to be placed or it will get all the other placers nearby
			if(nfo.placed)
			{
				if(Mathf.Abs(nfo.gameObject.transform.position.x - gameObject.transform.position.x) < 6f && nfo.currentLane == currentLane){
					return false;
				}
			}
		}
		//If a snowman is close
		Snowman[] objectsman = (Snowman[])FindObjectsOfType(typeof(Snowman));
		foreach(Snowman nfo in objectsman)
		{
			if(nfo.placed)
			{
				if(Mathf.Abs(nfo.gameObject.transform.position.x - gameObject.transform.position.x) < 3f && nfo.currentLane == currentLane){
					return false;
				}
			}
		}
		
		//If raycast y point on a forbidden construction zone bar
		RaycastHit2D[] ray = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), -Vector2.up, 50f);
		foreach(RaycastHit2D hit in ray)
		{
			if(hit.transform.tag == "NoConstructionZone")
			{
				return false;
			}
		}
		return true;
	}
}
