/*
 * Trigger zone that reroutes friendly units crossing it by asking the local player's Spawner to
 * change their lane over the network. Soldier is checked before Sled and Medic, so an object
 * carrying more than one of these is handled only as the first match. A start marker moves a unit
 * whose lane differs from currentDirection to the midpoint lane toward it, while any other marker
 * sends it straight to toLane. numberOfDirections bounds the paths PathControlButton cycles
 * through.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathControlBoundaryMarker : MonoBehaviour {
	public int faction;
	/// <summary>
	/// Lane a start marker steers toward; a unit already on this lane is left alone.
	/// </summary>
	public int currentDirection;
	public bool startMarker = true;
	public int numberOfDirections = 2;
	public int fromLane;
	public int toLane = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnTriggerEnter2D (Collider2D other) {
		if(other.gameObject.GetComponent<Soldier>() != null) {
			Soldier currentSoldier = other.gameObject.GetComponent<Soldier>();
			// Only units of the marker's own faction are rerouted; others pass through unchanged.
			if(currentSoldier.faction == this.faction) {
				if(this.startMarker) {
					float tempLane = currentSoldier.currentLane;
				
					Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];

					if(tempLane != currentDirection) {
												
						// A whole-number lane becomes the midpoint between it and the direction.
						// Lane 0 with direction 1 gives 0.5, and lane 2 with direction 1 gives
						// 1.5. A fractional lane is resent unchanged.
						if(tempLane % 1 == 0) {
							tempLane = (currentDirection + tempLane) / 2;
						}
						
						// The command goes only through the Spawner this client owns as local
						// player; with no local Spawner nothing is sent.
						foreach(Spawner currentPlayerSpawner in spawnerArray) {
							if(currentPlayerSpawner.isLocalPlayer) {
								currentPlayerSpawner.Cmd_ChangeSoldierLane(currentSoldier.netId, tempLane);
							}
						}
					}
				}
				else {
						Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
						foreach(Spawner currentPlayerSpawner in spawnerArray) {
							if(currentPlayerSpawner.isLocalPlayer) {
								// Non-start markers ignore the current lane and always send
								// toLane, even when the unit is already on it.
								currentPlayerSpawner.Cmd_ChangeSoldierLane(currentSoldier.netId, this.toLane);
							}
						}
				}
			}
		}
		else if(other.gameObject.GetComponent<Sled>() != null) {
			Sled currentSled = other.gameObject.GetComponent<Sled>();
			if(currentSled.faction == this.faction) {
				if(this.startMarker) {
					float tempLane = currentSled.currentLane;
				
					Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];

					if(tempLane != currentDirection) {
												
						// Same midpoint rule as for soldiers: a sled on lane 2 with direction 0 is
						// sent to lane 1.
						if(tempLane % 1 == 0) {
							tempLane = (currentDirection + tempLane) / 2;
						}
						
						foreach(Spawner currentPlayerSpawner in spawnerArray) {
							if(currentPlayerSpawner.isLocalPlayer) {
								currentPlayerSpawner.Cmd_ChangeSledLane(currentSled.netId, tempLane);
							}
						}
					}
				}
				else {
						Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
						foreach(Spawner currentPlayerSpawner in spawnerArray) {
							if(currentPlayerSpawner.isLocalPlayer) {
								currentPlayerSpawner.Cmd_ChangeSledLane(currentSled.netId, this.toLane);
							}
						}
				}
			}
		}
		else if(other.gameObject.GetComponent<Medic>() != null) {
			Medic currentMedic = other.gameObject.GetComponent<Medic>();
			if(currentMedic.faction == this.faction) {
				if(this.startMarker) {
					float tempLane = currentMedic.currentLane;
				
					Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];

					if(tempLane != currentDirection) {
												
						// Medics follow the same rule: lane 1 with direction 0 is sent to 0.5.
						if(tempLane % 1 == 0) {
							tempLane = (currentDirection + tempLane) / 2;
						}
						
						foreach(Spawner currentPlayerSpawner in spawnerArray) {
							if(currentPlayerSpawner.isLocalPlayer) {
								currentPlayerSpawner.Cmd_ChangeMedicLane(currentMedic.netId, tempLane);
							}
						}
					}
				}
				else {
						Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
						foreach(Spawner currentPlayerSpawner in spawnerArray) {
							if(currentPlayerSpawner.isLocalPlayer) {
								currentPlayerSpawner.Cmd_ChangeMedicLane(currentMedic.netId, this.toLane);
							}
						}
				}
			}
		}
	}
}
