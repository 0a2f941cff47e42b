/*
 * Lane-switch button for one faction. It starts hidden 1000 units up; once both players' Spawners
 * exist, it disables itself for the other faction or drops back into view for its own. Each press
 * cycles the path index for its boundary marker, sends the choice through the local Spawner and
 * tilts the button to show it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathControlButton : MonoBehaviour {
	public int faction;
	public PathControlBoundaryMarker currentBoundary;
	public int currentPath = 0; 
	
	bool setupComplete = false;
	
	// Use this for initialization
	void Start () {

		// Kept off screen until Update knows which faction this client plays.
		this.transform.position  =  new Vector3(this.transform.position.x, this.transform.position.y + 1000, this.transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		if(!setupComplete) {
			Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			// Waits for exactly two Spawners and a local one that has finished its own setup;
			// until then this block retries every frame.
			if(spawnerArray.Length == 2) {
				foreach(Spawner currentPlayerSpawner in spawnerArray) {
					if(currentPlayerSpawner.isLocalPlayer && currentPlayerSpawner.setupComplete) {
						if(currentPlayerSpawner.faction != this.faction) {
							this.gameObject.SetActive(false);
						}
						else {
							this.transform.position  =  new Vector3(this.transform.position.x, this.transform.position.y - 1000, this.transform.position.z);
						}
						setupComplete = true;
					}
				}
			}
			
			
			PathControlBoundaryMarker[] spawnArray = FindObjectsOfType(typeof(PathControlBoundaryMarker)) as PathControlBoundaryMarker[];
			// With no boundary markers in the scene the button has nothing to control and turns
			// itself off.
			if(spawnArray.Length == 0) {
				this.gameObject.SetActive(false);
			}
		}
	}

	
	public void showToolTip(string tt) {
	}
	
	public void hideToolTip() {
	}
	
	public void cycleCurrentBoundary() {
		// Wraps at the boundary's numberOfDirections, so with 2 the index goes 0, 1, 0.
		this.currentPath++;
		if(this.currentPath >= this.currentBoundary.numberOfDirections) {
			this.currentPath = 0;
		}
		
		Spawner[] spawnerArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
		foreach(Spawner currentPlayerSpawner in spawnerArray) {
			if(currentPlayerSpawner.isLocalPlayer) {
				currentPlayerSpawner.Cmd_SetDirectionBoundaryPath(this.currentBoundary.gameObject.name, currentPath);
			}
		}
		
		// Path 0 tilts the button 35 degrees one way and any other path 35 degrees the other way,
		// mirrored between factions, so with two paths each press swings it back and forth.
		if(this.currentPath == 0) {
			if(this.faction == 0) {
				this.transform.Rotate(Vector3.forward * -35.0f);
			}
			else {
				this.transform.Rotate(Vector3.forward * 35.0f);
			}
		}
		else {
			if(this.faction == 0) {
				this.transform.Rotate(Vector3.forward * 35.0f);
			}
			else {
				this.transform.Rotate(Vector3.forward * -35.0f);
			}
		}
	}
}
