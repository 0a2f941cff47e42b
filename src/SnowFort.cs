/*
 * Manages a networked snow fort through placement, construction, upgrades and its hover menu.
 * While unplaced, Update makes the fort follow the mouse through setPosition and tints the block
 * placeholders according to checkIfValidBuildPosition. Once placed, it waits until every active
 * SnowBlock reports built, then setBuilt shows the flag and enables slots by level. The server
 * creates the eighteen networked blocks and four SnowFortSlot objects in spawnBlocks, and
 * updateFortToLevel switches block groups by their FortLevel tags whenever the level is reapplied.
 * SyncVars carry placed, level, faction, lane and position to clients, and the hooks onBuilt and
 * setFaction react to built and faction; hovering a fort of the local player's faction arranges
 * the shared scene buttons found in Start, and leaving parks them again.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class SnowFort : NetworkBehaviour 
{
	/// <summary>
	/// Becomes true once every active block is built, from Update's completion check or quickBuild;
	/// on clients the hook onBuilt receives the new value.
	/// </summary>
	[SyncVar(hook = "onBuilt")]
	public bool built = false;

	/// <summary>
	/// Index 0 being null is what Update, spawnBlocks and spawnLocalBlocksOnly test to decide
	/// whether blocks still need creating. spawnBlocks writes indices 0 to 17, so the array must
	/// already hold at least 18 entries when it runs.
	/// </summary>
	public SnowBlock[] blocks = new SnowBlock[0];
	/// <summary>
	/// Four fort slots; spawnBlocks recreates the array and fills all four, and most other methods
	/// act only when the slots they touch are non-null.
	/// </summary>
	public SnowFortSlot[] slots = new SnowFortSlot[4];

	/// <summary>
	/// Each fort instance looks up the shared menu buttons by the same scene names, then applies
	/// the synced level once so slot positions and block states match it from the start.
	/// </summary>
	void Start()
	{
		btn_Detonate = GameObject.Find("btn_Detonate");
		btn_Upgrade = GameObject.Find("btn_Upgrade");
		
		btn_Slot1 = GameObject.Find("btn_Slot1");
		btn_Slot2 = GameObject.Find("btn_Slot2");
		btn_Slot3 = GameObject.Find("btn_Slot3");
		btn_Slot4 = GameObject.Find("btn_Slot4");

		updateFortToLevel();
	}

	/// <summary>
	/// When a SyncVar has a hook, UNET does not store the incoming value itself, so it is assigned
	/// here before setBuilt runs; a false value only clears the field and leaves the flag visuals
	/// as they are.
	/// </summary>
	public void onBuilt(bool value)
	{
		built = value;
		
		if(built)
			setBuilt();
	}
	
	/// <summary>
	/// Creates the ten base blocks as plain local objects with no network spawn, and only while
	/// blocks[0] is null, so repeated calls do nothing. The blocks are parented under the first
	/// descendant named Blocks that getChildren returns; if there is none, the parent is null and
	/// they stay at the scene root.
	/// </summary>
	public void spawnLocalBlocksOnly()
	{
		if(blocks[0] == null)
		{
			Debug.Log("spawnBlocks");
			Transform Blocks = null;
			
			Transform[] children = getChildren(gameObject.transform);
			foreach(Transform child in children)
			{
				if(child.name == "Blocks")
				{
					Blocks = child;
					break;
				}
			}
			// The array is replaced here, so after this method it holds only these ten entries and
			// no upgrade blocks.
			blocks = new SnowBlock[10];
			//1
			GameObject blk1 = Instantiate(SnowblockPrefab);		
			blocks[0] = blk1.GetComponent<SnowBlock>();
			blocks[0].transform.parent = Blocks;
			blocks[0].transform.localPosition = (new Vector3(0f,0.25f,-1.17f));
			blocks[0].active = true;
			blocks[0].faction = faction;
			blocks[0].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk2 = Instantiate(SnowblockPrefab);
			blocks[1] = blk2.GetComponent<SnowBlock>();
			blocks[1].transform.parent = Blocks;
			blocks[1].transform.localPosition = (new Vector3(0f,0.77f,-1f));
			blocks[1].active = true;
			blocks[1].faction= faction;
			blocks[1].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk3 = Instantiate(SnowblockPrefab);
			blocks[2] = blk3.GetComponent<SnowBlock>();
			blocks[2].transform.parent = Blocks;
			blocks[2].transform.localPosition = (new Vector3(-0.9f,0.25f,-1.07f));
			blocks[2].active = true;
			blocks[2].faction= faction;
			blocks[2].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk4= Instantiate(SnowblockPrefab);
			blocks[3] = blk4.GetComponent<SnowBlock>();
			blocks[3].transform.parent = Blocks;
			blocks[3].transform.localPosition = (new Vector3(-0.776f,0.77f,-0.9f));
			blocks[3].active = true;
			blocks[3].faction= faction;			
			blocks[3].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk5 = Instantiate(SnowblockPrefab);
			blocks[4] = blk5.GetComponent<SnowBlock>();
			blocks[4].transform.parent = Blocks;
			blocks[4].transform.localPosition = (new Vector3(0.9f,0.25f,-1.07f));
			blocks[4].active = true;
			blocks[4].faction= faction;
			blocks[4].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk6 = Instantiate(SnowblockPrefab);	
			blocks[5] = blk6.GetComponent<SnowBlock>();
			blocks[5].transform.parent = Blocks;
			blocks[5].transform.localPosition = (new Vector3(0.776f,0.77f,-0.9f));				
			blocks[5].active = true;
			blocks[5].faction= faction;			
			blocks[5].currentLane = Mathf.RoundToInt(currentLane);
			
			
			//2
			GameObject blk7 = Instantiate(SnowblockPrefab);
			blocks[6] = blk7.GetComponent<SnowBlock>();
			blocks[6].transform.parent = Blocks;
			blocks[6].transform.localPosition = (new Vector3(-1.75f,0.25f,-0.97f));
			blocks[6].active = true;
			blocks[6].faction= faction;
			blocks[6].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk8 = Instantiate(SnowblockPrefab);
			blocks[7] = blk8.GetComponent<SnowBlock>();
			blocks[7].transform.parent = Blocks;
			blocks[7].transform.localPosition = (new Vector3(-1.56f,0.77f,-0.8f));
			blocks[7].active = true;
			blocks[7].faction= faction;
			blocks[7].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk9 = Instantiate(SnowblockPrefab);	
			blocks[8] = blk9.GetComponent<SnowBlock>();
			blocks[8].transform.parent = Blocks;
			blocks[8].transform.localPosition = (new Vector3(1.75f,0.25f,-0.97f));
			blocks[8].active = true;
			blocks[8].faction= faction;
			blocks[8].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk10 = Instantiate(SnowblockPrefab);	
			blocks[9] = blk10.GetComponent<SnowBlock>();
			blocks[9].transform.parent = Blocks;
			blocks[9].transform.localPosition = (new Vector3(1.56f,0.77f,-0.8f));
			blocks[9].active = true;
			blocks[9].faction= faction;
			blocks[9].currentLane = Mathf.RoundToInt(currentLane);
			
			
			//Disable collisions if we want it to be similar to the old level snowforts
			foreach(SnowBlock block in blocks)
				block.health = 0;
			
		}
	}

	
	/// <summary>
	/// Server-only builder for the full fort: ten base blocks at indices 0 to 9, four level-two
	/// blocks at 10 to 13, four level-three blocks at 14 to 17, and then four slots. It does
	/// nothing on clients or once blocks[0] is set, and Update calls it every frame on the server
	/// until that happens.
	/// </summary>
	public void spawnBlocks()
	{
		if(isServer && blocks[0] == null)
		{
			//1
			GameObject blk1 = Instantiate(SnowblockPrefab);		
			// The object is spawned before Rpc_Setup is sent, since a ClientRpc can only be routed
			// to clients through a spawned network object. Rpc_Setup receives this fort's netId, a
			// block name, the local offset and the index.
			NetworkServer.Spawn(blk1);		
			blocks[0] = blk1.GetComponent<SnowBlock>();		
			blocks[0].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockCBB", (new Vector3(0f,0.25f,-1.17f)),0,1.1f);
			blocks[0].active = true;
			blocks[0].faction = faction;
			blocks[0].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk2 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk2);
			blocks[1] = blk2.GetComponent<SnowBlock>();
			blocks[1].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockCBT", (new Vector3(0f,0.77f,-1f)),1, 1.1f);
			blocks[1].active = true;
			blocks[1].faction= faction;
			blocks[1].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk3 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk3);
			blocks[2] = blk3.GetComponent<SnowBlock>();
			blocks[2].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLB1", (new Vector3(-0.9f,0.25f,-1.07f)),2,1.1f);
			blocks[2].active = true;
			blocks[2].faction= faction;
			blocks[2].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk4= Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk4);
			blocks[3] = blk4.GetComponent<SnowBlock>();
			blocks[3].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLT1", (new Vector3(-0.776f,0.77f,-0.9f)),3,1.1f);
			blocks[3].active = true;
			blocks[3].faction= faction;			
			blocks[3].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk5 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk5);
			blocks[4] = blk5.GetComponent<SnowBlock>();
			blocks[4].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRB1", (new Vector3(0.9f,0.25f,-1.07f)),4,1.1f);
			blocks[4].active = true;
			blocks[4].faction= faction;
			blocks[4].currentLane = Mathf.RoundToInt(currentLane);
			
			GameObject blk6 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk6);	
			blocks[5] = blk6.GetComponent<SnowBlock>();
			blocks[5].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRT1", (new Vector3(0.776f,0.77f,-0.9f)),5,1.1f);				
			blocks[5].active = true;
			blocks[5].faction= faction;			
			blocks[5].currentLane = Mathf.RoundToInt(currentLane);
			
			
			//2
			GameObject blk7 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk7);
			blocks[6] = blk7.GetComponent<SnowBlock>();
			blocks[6].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLB2", (new Vector3(-1.75f,0.25f,-0.97f)),6,1.1f);
			blocks[6].active = true;
			blocks[6].faction= faction;
			// From block 6 onward, blockingFaction is the other team: faction 0 gives 1, and any
			// other faction, including -1, gives 0. Blocks 0 to 5 keep the prefab's value.
			blocks[6].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[6].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk8 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk8);
			blocks[7] = blk8.GetComponent<SnowBlock>();
			blocks[7].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLT2", (new Vector3(-1.56f,0.77f,-0.8f)),7,1.1f);
			blocks[7].active = true;
			blocks[7].faction= faction;
			blocks[7].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[7].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk9 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk9);
			blocks[8] = blk9.GetComponent<SnowBlock>();
			blocks[8].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRB2", (new Vector3(1.75f,0.25f,-0.97f)),8,1.1f);
			blocks[8].active = true;
			blocks[8].faction= faction;
			blocks[8].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[8].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk10 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk10);
			blocks[9] = blk10.GetComponent<SnowBlock>();
			blocks[9].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRT2", (new Vector3(1.56f,0.77f,-0.8f)),9,1.1f);
			blocks[9].active = true;
			blocks[9].faction= faction;
			blocks[9].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[9].currentLane = Mathf.RoundToInt(currentLane);
			
			
			//Upgrades
			//2
			GameObject blk01 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk01);
			blocks[10] = blk01.GetComponent<SnowBlock>();
			blocks[10].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLB3", (new Vector3(-2.6f,0.25f,-0.9f)),10,1.1f);
			// Upgrade blocks start inactive and carry a FortLevel tag, so Update's all-built check
			// ignores them until updateFortToLevel activates them by that tag.
			blocks[10].active = false;
			blocks[10].faction= faction;
			blocks[10].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[10].gameObject.tag = "FortLevel2";
			blocks[10].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk11 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk11);
			blocks[11] = blk11.GetComponent<SnowBlock>();
			blocks[11].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLT3", (new Vector3(-2.34f,0.77f,-0.6f)),11,1.1f);
			blocks[11].active = false;
			blocks[11].faction= faction;
			blocks[11].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[11].gameObject.tag = "FortLevel2";
			blocks[11].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk12 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk12);
			blocks[12] = blk12.GetComponent<SnowBlock>();
			blocks[12].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRB3", (new Vector3(2.6f,0.25f,-0.77f)),12,1.1f);
			blocks[12].active = false;
			blocks[12].faction= faction;
			blocks[12].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[12].gameObject.tag = "FortLevel2";
			blocks[12].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk13 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk13);
			blocks[13] = blk13.GetComponent<SnowBlock>();
			blocks[13].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRT3", (new Vector3(2.34f,0.77f,-0.6f)),13,1.1f);
			blocks[13].active = false;
			blocks[13].faction= faction;
			blocks[13].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[13].gameObject.tag = "FortLevel2";
			blocks[13].currentLane = Mathf.RoundToInt(currentLane);
			
			//3
			GameObject blk14 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk14);
			blocks[14] = blk14.GetComponent<SnowBlock>();
			// Level-three blocks sit farthest from the centre, at x -3.38 and -3.13 on the left
			// and 3.38 and 3.13 on the right.
			blocks[14].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLB4", (new Vector3(-3.38f,0.25f,-0.57f)),14,1.1f);
			blocks[14].active = false;
			blocks[14].faction= faction;
			blocks[14].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[14].gameObject.tag = "FortLevel3";
			blocks[14].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk15 = Instantiate(SnowblockPrefab);
			NetworkServer.Spawn(blk15);
			blocks[15] = blk15.GetComponent<SnowBlock>();
			blocks[15].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockLT4", (new Vector3(-3.13f,0.77f,-0.4f)),15,1.1f);
			blocks[15].active = false;
			blocks[15].faction= faction;
			blocks[15].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[15].gameObject.tag = "FortLevel3";
			blocks[15].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk16 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk16);
			blocks[16] = blk16.GetComponent<SnowBlock>();
			blocks[16].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRB4", (new Vector3(3.38f,0.25f,-0.57f)),16,1.1f);
			blocks[16].active = false;
			blocks[16].faction= faction;
			blocks[16].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[16].gameObject.tag = "FortLevel3";
			blocks[16].currentLane = Mathf.RoundToInt(currentLane);
			GameObject blk17 = Instantiate(SnowblockPrefab);	
			NetworkServer.Spawn(blk17);
			blocks[17] = blk17.GetComponent<SnowBlock>();
			blocks[17].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "BlockRT4", (new Vector3(3.13f,0.77f,-0.4f)),17,1.1f);
			blocks[17].active = false;
			blocks[17].faction= faction;
			blocks[17].blockingFaction = ((faction == 0) ? 1 : 0);
			blocks[17].gameObject.tag = "FortLevel3";
			blocks[17].currentLane = Mathf.RoundToInt(currentLane);
			
			
			//Disable collisions if we want it to be similar to the old level snowforts
			foreach(SnowBlock block in blocks)
				block.health = 0;
			
			//Initialize the two default slots			
			slots = new SnowFortSlot[4];
			// All four slots are spawned in the same way and created with false. setBuilt and
			// updateFortToLevel later decide from level which of them become active; the last
			// argument is the slot's index, 0 to 3.
			GameObject fortslot1 = Instantiate(SnowFortSlotPrefab);
			NetworkServer.Spawn(fortslot1);
			slots[0] = fortslot1.GetComponent<SnowFortSlot>();
			slots[0].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "Slot1", (new Vector3(-0.8f,-0.87f,-10f)), false, faction, 0);	
			GameObject fortslot2 = Instantiate(SnowFortSlotPrefab);
			NetworkServer.Spawn(fortslot2);
			slots[1] = fortslot2.GetComponent<SnowFortSlot>();
			slots[1].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "Slot2", (new Vector3(0.8f,-0.87f,-10f)),false, faction, 1);	
			
			//Hidden slots
			GameObject fortslot3 = Instantiate(SnowFortSlotPrefab);
			NetworkServer.Spawn(fortslot3);
			slots[2] = fortslot3.GetComponent<SnowFortSlot>();
			slots[2].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "Slot3", (new Vector3(-2.5f,-0.87f,-10f)),false, faction, 2);	
			
			GameObject fortslot4 = Instantiate(SnowFortSlotPrefab);
			NetworkServer.Spawn(fortslot4);
			slots[3] = fortslot4.GetComponent<SnowFortSlot>();
			slots[3].Rpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "Slot4", (new Vector3(2.5f,-0.87f,-10f)),false, faction, 3);
			
		}
	}
	
	
	
	/// <summary>
	/// While false, Update treats the fort as a placement preview that follows the mouse and skips
	/// the construction check.
	/// </summary>
	[SyncVar]
	public bool placed = false;
	public GameObject SnowblockPrefab;
	public GameObject SnowFortSlotPrefab;
	
	/// <summary>
	/// Upgrade level read by setBuilt, OnMouseOver, showFortInterface and updateFortToLevel. Levels
	/// 1 to 3 have their own branches, and level 0 matches none of them in updateFortToLevel.
	/// </summary>
	[SyncVar]
	public int level = 0; //For Upgrade system

	/// <summary>
	/// Starts at -1. Through the hook, setFaction updates child blocks, flag sprites and slots
	/// whenever a new value arrives on a client.
	/// </summary>
	[SyncVar(hook = "setFaction")]
	public int faction = -1;
	/// <summary>
	/// Update copies this into transform.position at the start of every frame, so once the fort is
	/// placed it sits wherever this synced value says. During placement, setPosition overrides it
	/// later in the same frame.
	/// </summary>
	[SyncVar]
	public Vector3 currentPosition;
	public bool currentFocus = false;
	
	[SyncVar]
	public bool tmpQuickBuild = false;
	
	[SyncVar]
	public bool tmpUpdateToLevel = false;
	
	public GameObject btn_Detonate;
	public GameObject btn_Upgrade;
	
	public GameObject btn_Slot1;
	public GameObject btn_Slot2;
	public GameObject btn_Slot3;
	public GameObject btn_Slot4;
	
	/// <summary>
	/// Set to 1 when the ground below is on the Ground_Level2 layer and 0 otherwise, by setPosition
	/// and setPositionAI. It chooses the flag's sorting layer, and only forts and snowmen in the
	/// same lane block a placement.
	/// </summary>
	[SyncVar]
	public float currentLane = 0f;
	
	public GameObject flag;
	/// <summary>
	/// Looked up lazily in Update; until it is found, setBuilt skips setting its faction.
	/// </summary>
	private Animator flagAnimator;
	
	/// <summary>
	/// Runs every frame on every instance. It syncs the position, keeps the flag animator on the
	/// current faction and lets the server create blocks, then either drives the placement preview
	/// or checks whether construction is complete.
	/// </summary>
	void Update()
	{
		transform.position = currentPosition;
		
		// The first frame that reaches this line only fetches the animator; from the next frame
		// on, its faction integer is set every frame.
		if(flagAnimator == null)
			flagAnimator = flag.GetComponentInChildren<Animator>();
		else
			flagAnimator.SetInteger("faction", faction);
		
		if(isServer && blocks[0] == null)
		{
			spawnBlocks();
		}

		if(!placed)
		{
			flag.SetActive(false);
			
		    // The raw mouse position is in screen pixels; setPosition converts it to world space
		    // and snaps the fort onto the ground below.
		    Vector2 mousePosition = Input.mousePosition;			
			// Reapplies the faction to all children on every preview frame, so blocks that
			// appeared since the last call also get their faction and colours.
			setFaction(faction);
			setPosition(mousePosition);
				
			// Invalid spots show the block placeholders in half-transparent grey, and valid ones
			// in a yellow with alpha 220 of 255.
			if(!checkIfValidBuildPosition())
			{
				foreach(SnowBlock block in blocks)
					if(block != null)
						block.blockPlaceholder.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,0.5f);
			}
			else
			{
				foreach(SnowBlock block in blocks)
					if(block != null)
						block.blockPlaceholder.GetComponent<SpriteRenderer>().color = new Color32(255, 210, 26, 220);
			}
		}
		else if(!built)
		{
			//Check if the builddings already built
			bool allBlocksBuilt = true;
			// All slots are switched off while construction is in progress, and setBuilt turns the
			// right ones back on.
			if(slots[0] != null)
				slots[0].GetComponent<SnowFortSlot>().active = false;
			if(slots[1] != null)
				slots[1].GetComponent<SnowFortSlot>().active = false;
			if(slots[2] != null)
				slots[2].GetComponent<SnowFortSlot>().active = false;
			if(slots[3] != null)
				slots[3].GetComponent<SnowFortSlot>().active = false;
			
			// Only active blocks count, so inactive upgrade blocks do not hold construction back.
			// With no blocks at all, the fort counts as built at once.
			foreach(SnowBlock block in blocks)
			{
				if(block != null)
				{
					if(block.active)
					if(block.built == false)
					{
						allBlocksBuilt = false;
					}
				}
			}

			// setBuilt runs on the frame this branch finds every block built, and the next line
			// sets built, which keeps this branch from running again.
			if(allBlocksBuilt)
			{
				setBuilt();
			}
			built = allBlocksBuilt;
		}
		
		// Time.time minus timeSinceLevelLoad is the time at which the current scene was loaded.
		// When that was within 10 seconds of startup, every block and slot is pinned back to its
		// fixed local offset every frame.
		if(Time.time - Time.timeSinceLevelLoad < 10f)
		{
			// Indices 0 to 9 are read without null checks, so at least ten blocks must exist by
			// this point.
			blocks[0].transform.localPosition = (new Vector3(0f,0.25f,-1.17f));
			blocks[1].transform.localPosition = (new Vector3(0f,0.77f,-1f));
			blocks[2].transform.localPosition = (new Vector3(-0.9f,0.25f,-1.07f));
			blocks[3].transform.localPosition = (new Vector3(-0.776f,0.77f,-0.9f));
			blocks[4].transform.localPosition = (new Vector3(0.9f,0.25f,-1.07f));
			blocks[5].transform.localPosition = (new Vector3(0.776f,0.77f,-0.9f));
			
			blocks[6].transform.localPosition = (new Vector3(-1.75f,0.25f,-0.97f));
			blocks[7].transform.localPosition = (new Vector3(-1.56f,0.77f,-0.8f));
			blocks[8].transform.localPosition = (new Vector3(1.75f,0.25f,-0.97f));
			blocks[9].transform.localPosition = (new Vector3(1.56f,0.77f,-0.8f));
			
			// A ten-entry array from spawnLocalBlocksOnly stops here, while the eighteen-entry
			// server array goes on to reset the upgrade blocks.
			if(blocks.Length > 10)
			{
				blocks[10].transform.localPosition = (new Vector3(-2.6f,0.25f,-0.9f));
				blocks[11].transform.localPosition = (new Vector3(-2.34f,0.77f,-0.6f));
				
				if(blocks.Length > 12)
				{
					blocks[12].transform.localPosition = (new Vector3(2.6f,0.25f,-0.77f));
					blocks[13].transform.localPosition = (new Vector3(2.34f,0.77f,-0.6f));
					blocks[14].transform.localPosition = (new Vector3(-3.38f,0.25f,-0.57f));
					blocks[15].transform.localPosition = (new Vector3(-3.13f,0.77f,-0.4f));
					blocks[16].transform.localPosition = (new Vector3(3.38f,0.25f,-0.57f));
					blocks[17].transform.localPosition = (new Vector3(3.13f,0.77f,-0.4f));		
				}
			}
			
			//Update the components of snowfort
			if(slots[0] != null)
			{
				// Only slots[0] is checked, yet all four slots are written, so this relies on the
				// slots being created together, as spawnBlocks does.
				slots[0].transform.localPosition = (new Vector3(-0.8f,-0.87f,-10f));
				slots[1].transform.localPosition = (new Vector3(0.8f,-0.87f,-10f));		
				slots[2].transform.localPosition = (new Vector3(-2.5f,-0.87f,-10f));
				slots[3].transform.localPosition = (new Vector3(2.5f,-0.87f,-10f));				
			}
		}
		
	}
	
	/// <summary>
	/// Makes the finished fort visible. It shows the flag, puts the flag and all of its child
	/// sprites on the Midforeground layer in lane 0 or the Midbackground layer in any other lane,
	/// and then enables slots by level: level 1 enables slots 0 and 1, level 2 adds slot 2, level 3
	/// adds slot 3, and level 0 enables none.
	/// </summary>
	void setBuilt()
	{
		flag.SetActive(true);
		
		if(flagAnimator != null)
			flagAnimator.SetInteger("faction", faction);
		
		if(currentLane==0)
			flag.GetComponent<SpriteRenderer>().sortingLayerName = "Midforeground";
		else
			flag.GetComponent<SpriteRenderer>().sortingLayerName = "Midbackground";
		
		SpriteRenderer[] sprites = flag.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sprite in sprites)
		{
			if(currentLane==0)
				sprite.sortingLayerName = "Midforeground";
			else
				sprite.sortingLayerName = "Midbackground";
		}
		

		
		if(level >= 1)	
		{
			//Unhide all the fortslot objects based on our level
			if(slots[0] != null && slots[1] != null)
			{
				slots[0].GetComponent<SnowFortSlot>().active = true;
				slots[1].GetComponent<SnowFortSlot>().active = true;			
			}
		}
		if(level >= 2)	
		{
			if(slots[2] != null)
				slots[2].GetComponent<SnowFortSlot>().active = true;						
		}
		if(level >= 3)	
		{
			if(slots[3] != null)
				slots[3].GetComponent<SnowFortSlot>().active = true;						
		}	
	}
	/// <summary>
	/// pos goes straight to setPosition, which treats it as a screen coordinate and converts it
	/// through the receiving client's main camera.
	/// </summary>
	[ClientRpc]
	public void Rpc_SetPosition(Vector3 pos)
	{		
		setPosition(pos);
	}	
	/// <summary>
	/// Stores the level on each client before updateFortToLevel runs, so slot positions follow it;
	/// block activation inside that method only happens where isServer is true.
	/// </summary>
	[ClientRpc]
	public void Rpc_UpdateFortToLevel(int level)
	{
		this.level = level;
		updateFortToLevel();
	}
	/// <summary>
	/// Projects the screen point into the world and casts a 50-unit ray straight down, collecting
	/// every collider it hits. A NoConstructionZone hit moves the fort but the search continues,
	/// while the first Ground hit sets the lane and position and ends the search. The fort sits 0.1
	/// above the hit point at z -10, and if nothing is hit, position and lane stay unchanged.
	/// </summary>
	public void setPosition(Vector3 pos)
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
	/// <summary>
	/// pos is already a world point, so no camera conversion happens here. For lane 1 the cast
	/// starts at y 50 and reaches 100 units down, whatever pos.y is; for any other lane it starts
	/// at pos.y. Hit handling matches setPosition.
	/// </summary>
	public void setPositionAI(Vector3 pos, int lane)
	{
		Vector2 worldpos = new Vector2(pos.x, pos.y);
		
		if(lane == 1)
			worldpos.y = 50;
		
		RaycastHit2D[] ray = Physics2D.RaycastAll(new Vector2(worldpos.x, worldpos.y), -Vector2.up, 100f);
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
	
	/// <summary>
	/// Runs every frame the pointer is over the fort's collider and reads the local player's
	/// Spawner for faction and credits. Upgrade is enabled when credits are at least level times
	/// 100, so level 2 needs 200, and detonate is enabled at 500 credits or more. If there is no
	/// local Spawner, the faction stays 0, so faction-0 forts still open their menu.
	/// </summary>
	public void OnMouseOver() {
	int mouseCurrentFaction = 0;
	
	Spawner[] objects = (Spawner[])FindObjectsOfType(typeof(Spawner));
	
			foreach(Spawner nfo in objects)
			{
						if(nfo.isLocalPlayer)
						{
							mouseCurrentFaction = nfo.faction;
							btn_Upgrade.GetComponent<Button>().interactable = (nfo.credits >= level*100) ? true : false;
							btn_Detonate.GetComponent<Button>().interactable = (nfo.credits >= 500) ? true : false;
						}
			}
		
		//Check to see if your mouse is hovering, then load the fort interface
		if(mouseCurrentFaction == faction)
		{
			// Each slot button is bound to the matching slot of this fort before the menu is
			// positioned.
			if(slots[0] != null)
			btn_Slot1.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[0].gameObject.GetComponent<SnowFortSlot>();
			if(slots[1] != null)
			btn_Slot2.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[1].gameObject.GetComponent<SnowFortSlot>();
			if(slots[2] != null)
			btn_Slot3.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[2].gameObject.GetComponent<SnowFortSlot>();
			if(slots[3] != null)
			btn_Slot4.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[3].gameObject.GetComponent<SnowFortSlot>();
			
			// showFortInterface returns without doing anything unless the fort is built and all
			// four slots exist.
			showFortInterface();	
		if(Input.GetMouseButton (0)) {
			Debug.Log("Snowfort Mousedown");
		}
		}
	}
	/// <summary>
	/// Any exit hides the menu, including for forts of the other faction, which never showed it.
	/// </summary>
	public void OnMouseExit() {
		//Hide the fort interface
		hideInterface();
	}
	/// <summary>
	/// Places the shared buttons around this fort: upgrade to the right and detonate to the left,
	/// each distOffset away and 2 units up, then each slot button under its slot. distOffset is 3
	/// at levels 0 and 1 and 4 at levels 2 and 3; at level 3 the upgrade button is moved 7000 units
	/// to the right instead.
	/// </summary>
	public void showFortInterface()
	{
		if(built)
		{
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				//Position the buttons relative to the fort
				float distOffset = 3f;
				
				if(level == 2)
					distOffset = 4f;
				if(level == 3)
					distOffset = 4f;
					
				// The buttons only receive this fort's netId; what upgrading or detonating does is
				// handled by UpgradeButton and DetonateButton.
				btn_Upgrade.GetComponent<UpgradeButton>().currentFortNetID = netId;
				if(level == 3)
				{
					btn_Upgrade.transform.position = new Vector3(transform.position.x+7000f,transform.position.y+2f,-10f);
				}
				else
				{
					btn_Upgrade.transform.position = new Vector3(transform.position.x+distOffset,transform.position.y+2f,-10f);
				}
				
				//Case to turn off detonate if the snowfort is the master node
				//Snowfort base is always spawnedSnowForts[0]
				bool validDetonateBool = true;
				// If any Spawner lists this fort first, the detonate button is neither given this
				// netId nor moved, so it stays wherever hideInterface last left it.
				Spawner[] objects = (Spawner[])FindObjectsOfType(typeof(Spawner));
				foreach(Spawner nfo in objects)
				{
					if(nfo.spawnedSnowForts.Count > 0){
					if(nfo.spawnedSnowForts[0] == this)
					{
						validDetonateBool = false;
					}}
				}
				if(validDetonateBool)
				{
					btn_Detonate.GetComponent<DetonateButton>().currentNetID = netId;
					btn_Detonate.transform.position = new Vector3(transform.position.x-distOffset,transform.position.y+2f,-10f);
				}
				
				// Every slot button takes its height from slots[0] and only its x from its own
				// slot. The buttons for slots 3 and 4 are moved only at levels 2 and 3
				// respectively, and otherwise stay where they were parked.
				btn_Slot1.transform.position = new Vector3(slots[0].gameObject.transform.position.x,slots[0].gameObject.transform.position.y,-10);
				btn_Slot2.transform.position = new Vector3(slots[1].gameObject.transform.position.x,slots[0].gameObject.transform.position.y,-10);
				
				if(level >= 2){
					btn_Slot3.transform.position = new Vector3(slots[2].gameObject.transform.position.x,slots[0].gameObject.transform.position.y,-10);}
				
				
				if(level >= 3){
					btn_Slot4.transform.position = new Vector3(slots[3].gameObject.transform.position.x,slots[0].gameObject.transform.position.y,-10);}
			}
		}
	}
	/// <summary>
	/// Lets the server hide the menu on every client.
	/// </summary>
	[ClientRpc]
	public void Rpc_HideInterface()
	{
			hideInterface();
	}
	/// <summary>
	/// Parks every button 2 units above the fort at z -1000 instead of disabling it, so
	/// showFortInterface can move the same objects back later.
	/// </summary>
	public void hideInterface()
	{
		if(btn_Upgrade != null && btn_Slot1 != null && btn_Slot2 != null && btn_Slot3 != null && btn_Slot4 != null)
			{
		btn_Upgrade.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
		btn_Detonate.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
		btn_Slot1.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
		btn_Slot2.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
		btn_Slot3.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
		btn_Slot4.transform.position = new Vector3(transform.position.x,transform.position.y+2f,-1000f);
		
		}
	}
	/// <summary>
	/// Marks every active SnowBlock among all descendants as built and refreshes its colours, then
	/// sets built; setBuilt is not called here.
	/// </summary>
	public void quickBuild()
	{
		Transform[] children = getChildren(transform);
		for(int i = 0; i < children.Length;i++)
		{
			if(children[i].GetComponent<SnowBlock>() != null){
			SnowBlock block = children[i].GetComponent<SnowBlock>();
			if(block.active)
			{
				block.built = true;
				block.updateFactionColors();
			}}
		}
	built = true;
	}
	/// <summary>
	/// Reapplies the current level. On the server it chooses which blocks are active by tag and
	/// which slots are enabled, and on every instance it moves the slots and then hides the menu.
	/// Clearing built first makes Update's completion check run again, so the fort has to finish
	/// its newly active blocks.
	/// </summary>
	public void updateFortToLevel()
	{
		//Visually update the level of this fort
			built = false;
			
			
		// Level 1 activates FortLevel1 blocks and deactivates the other two tags. Level 2
		// activates FortLevel2, deactivates FortLevel3 and leaves other tags alone. Level 3 only
		// activates FortLevel3. Every block touched by a tag is marked unbuilt, and every block
		// gets the fort's faction and the opposite blockingFaction.
		if(isServer)
		{
			if(level == 1)
			{
				if(isServer)
				{
					SnowBlock[] blockchildren = gameObject.GetComponentsInChildren<SnowBlock>();
					foreach(SnowBlock block in blockchildren)
					{
						if(block.gameObject.tag == "FortLevel1")
						{
							block.active = true;
							block.built = false;
						
						}
						if(block.gameObject.tag== "FortLevel2")
						{
							block.active = false;
							block.built = false;
						
						}
						else if(block.gameObject.tag == "FortLevel3")
						{
							block.active = false;
							block.built = false;
						
						}
						
					block.blockingFaction = ((faction == 0) ? 1 : 0);
					block.faction = faction;
					
					}
				}
			
			// Slot enabling is skipped unless all four slots exist; level 1 enables two slots,
			// level 2 three and level 3 all four.
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				slots[0].GetComponent<SnowFortSlot>().active = true;
				slots[1].GetComponent<SnowFortSlot>().active = true;
				slots[2].GetComponent<SnowFortSlot>().active = false;
				slots[3].GetComponent<SnowFortSlot>().active = false;				
			}
			}
			if(level == 2 && isServer)
			{
				{
					SnowBlock[] blockchildren = gameObject.GetComponentsInChildren<SnowBlock>();
				foreach(SnowBlock block in blockchildren)
					{
						
						if(block.gameObject.tag == "FortLevel2")
						{
							block.active = true;
							block.built = false;
						
						}
						else if(block.gameObject.tag == "FortLevel3")
						{
							block.active = false;
							block.built = false;
						
						}
						block.blockingFaction = ((faction == 0) ? 1 : 0);
						block.faction = faction;
					}
				}
				
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				slots[0].GetComponent<SnowFortSlot>().active = true;
				slots[1].GetComponent<SnowFortSlot>().active = true;
				slots[2].GetComponent<SnowFortSlot>().active = true;
				slots[3].GetComponent<SnowFortSlot>().active = false;
			}
			}
			//3
			if(level == 3 && isServer)
			{
				{
					SnowBlock[] blockchildren = gameObject.GetComponentsInChildren<SnowBlock>();
				foreach(SnowBlock block in blockchildren)
					{

						if(block.gameObject.tag == "FortLevel3")
						{
							block.active = true;
							block.built = false;
						
						}
						block.blockingFaction = ((faction == 0) ? 1 : 0);
						block.faction = faction;
					}
				}
				
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				slots[0].GetComponent<SnowFortSlot>().active = true;
				slots[1].GetComponent<SnowFortSlot>().active = true;
				slots[2].GetComponent<SnowFortSlot>().active = true;
				slots[3].GetComponent<SnowFortSlot>().active = true;
			}
			}
		}
		//Move the slots
		if(level == 1)
		{
			// Slots are placed relative to the fort, all 0.9 below it: level 1 puts slots 0 and 1
			// at x -0.8 and +0.8, level 2 puts slots 0 to 2 at -1.75, 0 and +1.75, and level 3
			// uses -2.5, -0.8, +0.8 and +2.5. Slots not listed for a level keep their previous
			// place.
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				slots[0].transform.position = new Vector3(transform.position.x-0.8f, transform.position.y-0.9f,-10);
				slots[1].transform.position = new Vector3(transform.position.x+0.8f, transform.position.y-0.9f,-10);
			}
		}
		else if(level == 2)
		{
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				slots[0].transform.position = new Vector3(transform.position.x-1.75f, transform.position.y-0.9f,-10);
				slots[1].transform.position = new Vector3(transform.position.x, transform.position.y-0.9f,-10);
				slots[2].transform.position = new Vector3(transform.position.x+1.75f, transform.position.y-0.9f,-10);				
			}
		}
		else if(level == 3)
		{
			if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
			{
				slots[0].transform.position = new Vector3(transform.position.x-2.5f, transform.position.y-0.9f,-10);
				slots[1].transform.position = new Vector3(transform.position.x-0.8f, transform.position.y-0.9f,-10);				
				slots[2].transform.position = new Vector3(transform.position.x+0.8f, transform.position.y-0.9f,-10);
				slots[3].transform.position = new Vector3(transform.position.x+2.5f, transform.position.y-0.9f,-10);				
			}
		}	
		
		// Hides the menu so buttons placed for the old layout do not stay in view.
		hideInterface();
	}
	/// <summary>
	/// Hook for faction, also called directly by Update. It walks all descendants: on the server,
	/// blocks get the faction, a flipped blockingFaction unless theirs is -1, and refreshed
	/// colours. UI-layer FactionColour sprites and any child named Flag turn red for faction 0 and
	/// pale blue otherwise.
	/// </summary>
	public void setFaction(int faction)
	{
		// Assigning the field first is what stores the value when this runs as the hook, since
		// UNET leaves that to the hook.
		this.faction = faction;
		Transform[] children = getChildren(transform);
		for(int i = 0; i < children.Length;i++)
		{
			if(isServer){
			if(children[i].GetComponent<SnowBlock>() != null){
			SnowBlock block = children[i].GetComponent<SnowBlock>();
			block.faction = faction;
			if(block.blockingFaction != -1)
				block.blockingFaction = ((faction == 0) ? 1 : 0);
			block.updateFactionColors();
			}}
			// && binds tighter than ||, so a child named Flag qualifies whatever its tag or layer.
			if(children[i].gameObject.tag == "FactionColour" && children[i].gameObject.layer == LayerMask.NameToLayer("UI") || children[i].name == "Flag")
			{
				SpriteRenderer flagSprite = children[i].gameObject.GetComponent<SpriteRenderer>();
				
				if(flagSprite != null)
				{
					//UI Color
					if(this.faction == 0)
					{
						flagSprite.color = new Color(1f, 0.1f, 0.1f, 1f);
					}
					else
					{
						flagSprite.color = new Color(0.6f, 0.6f, 1f, 1f);
					}
					
					//Full Opacity
					if(children[i].name == "Flag")
					{
						Color flagColor = flagSprite.color;
						flagColor.a = 1f;
						flagSprite.color = flagColor;
					}
				}
			}
		}
		//UI Slots always face the forward facing cylinder
		foreach(SnowFortSlot slot in slots)
		{
			// Faction 0 gets a positive x scale and any other faction a negative one, which
			// mirrors the slot. Abs keeps repeated calls from flipping it back and forth.
			if(slot != null)
			{
				slot.faction = this.faction;
				
				if(this.faction == 0) //Player Side
				{
					slot.gameObject.transform.localScale = new Vector3(Mathf.Abs(slot.gameObject.transform.localScale.x),slot.gameObject.transform.localScale.y,slot.gameObject.transform.localScale.z);
				}
				else
				{
					slot.gameObject.transform.localScale = new Vector3(-Mathf.Abs(slot.gameObject.transform.localScale.x),slot.gameObject.transform.localScale.y,slot.gameObject.transform.localScale.z);
				}
			}
		}
	}
	/// <summary>
	/// Only the server removes the networked fort; on clients this call does nothing.
	/// </summary>
	public void destroy()
	{
		if(isServer)
			NetworkServer.Destroy(gameObject);
	}
	/// <summary>
	/// Returns a depth-first list of every descendant, with each child followed by its own subtree
	/// and t itself left out. For A with child B and grandchild C, getChildren(A) returns B and
	/// then C.
	/// </summary>
	public Transform[] getChildren(Transform t){ 
	    System.Collections.ArrayList ChildList =  new System.Collections.ArrayList();             
	    foreach (Transform child in t)
	    {
	        ChildList.Add(child); 
	        ChildList.AddRange(getChildren(child)); //add childrens children
	    }
	    
	    Transform[] children = new Transform[ChildList.Count];
	    ChildList.CopyTo(children);
	    return children;
	}
	/// <summary>
	/// Occupants are cleared only when all four slots exist; if any slot is missing, none are
	/// cleared.
	/// </summary>
	public void clearSlots()
	{
		//Clears fort slot so the next snowman can spawn - called when snowmen die
		if(slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
		{
			slots[0].GetComponent<SnowFortSlot>().occupant = null;
			slots[1].GetComponent<SnowFortSlot>().occupant = null;
			slots[2].GetComponent<SnowFortSlot>().occupant = null;
			slots[3].GetComponent<SnowFortSlot>().occupant = null;
		}
	}
	/// <summary>
	/// Returns false when the fort is at least 5 units beyond the camera's minX or maxX, within 10
	/// units in x of a placed fort in the same lane, within 6 units of a placed snowman in the same
	/// lane, or above a NoConstructionZone within 50 units below. For example, at x 4 with a placed
	/// fort at x 12 in the same lane, the gap of 8 is under 10, so the spot is rejected.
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
			if(nfo != null)
			if(nfo.placed)
			{
				if(Mathf.Abs(nfo.gameObject.transform.position.x - gameObject.transform.position.x) < 10f && nfo.currentLane == currentLane){
					return false;
				}
			}
		}
		//If a snowman is close
		Snowman[] objectsman = (Snowman[])FindObjectsOfType(typeof(Snowman));
		foreach(Snowman nfo in objectsman)
		{
			//Has to be placed or it will get all the other placers nearby
			if(nfo != null)
			if(nfo.placed)
			{
				if(Mathf.Abs((nfo.gameObject.transform.position.x - gameObject.transform.position.x)) < 6f  && nfo.currentLane == currentLane){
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
