/*
 * Floats a button over the local player's selected catapult and turns clicks into a server command
 * that toggles the catapult's movement. Each frame it first tries to bind to this faction's
 * Spawner, which must be both local and set up. Binding is only attempted while exactly two
 * spawners exist. After that the button follows the spawner's current selection. If nothing is
 * bound, nothing is selected, or the selection has no Catapult, the button is parked at
 * (0,1000,1000), away from the play area. The tooltip handlers write into the shared text object
 * named txt_TT.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatapultMovementButton : MonoBehaviour {
	public int faction;
	public PathControlBoundaryMarker currentBoundary;
	private bool setupComplete = false;
	private Spawner currentSpawner;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(!setupComplete){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			// Binding waits until both players' spawners exist, then keeps retrying each frame
			// until the matching one reports setupComplete.
			if(spawners.Length == 2){
				foreach(Spawner s in spawners){
					if(s.isLocalPlayer && s.setupComplete){
						if(s.faction == faction){
							currentSpawner = s;
							setupComplete = true;
						}
					}
				}
			}
			// Faction 1's button is mirrored once, on the frame that binding succeeds.
			if(faction == 1 && setupComplete){
				transform.localScale = new Vector3(transform.localScale.x * -1,transform.localScale.y,transform.localScale.z);
			}
		}
		if(currentSpawner != null){
			if(currentSpawner.currentSelection != null){
				GameObject go = currentSpawner.currentSelection;
				Catapult selectedCatapult = go.GetComponent<Catapult>();
				if(selectedCatapult != null){
					// Places the button 3.5 units above the catapult and 12 units toward negative
					// z, so it tracks the catapult as it moves.
					transform.position = new Vector3(selectedCatapult.transform.position.x,selectedCatapult.transform.position.y + 3.5f,selectedCatapult.transform.position.z  - 12);
					// A moving catapult's arrow points along its faction's direction: 0 degrees
					// for faction 0 and 180 for faction 1. A holding one points at -90 for either
					// faction.
					if(selectedCatapult.holdingPosition){
						if(faction == 0){
							transform.rotation = Quaternion.AngleAxis(-90,Vector3.forward);
						}else{
							transform.rotation = Quaternion.AngleAxis(-90,Vector3.forward);
						}
					}else{
						if(faction == 0){
							transform.rotation = Quaternion.AngleAxis(0,Vector3.forward);
						}else{
							transform.rotation = Quaternion.AngleAxis(180,Vector3.forward);
						}
					}
				}else{
					transform.position = new Vector3(0,1000,1000);
				}
			}else{
				transform.position = new Vector3(0,1000,1000);
			}
		}else{
			transform.position = new Vector3(0,1000,1000);
		}
	}
	public void toggleCatapultMovement(){
		if(currentSpawner != null){
			if(currentSpawner.currentSelection != null){
				GameObject go = currentSpawner.currentSelection;
				Catapult selectedCatapult = go.GetComponent<Catapult>();
				if(selectedCatapult != null){
					// The toggle goes through the spawner as a Command, because in UNet only the
					// local player's object can send commands to the server.
					currentSpawner.Cmd_ToggleCatapultMovement(selectedCatapult.netId);
				}
			}
		}
	}
	/// <summary>
	/// The tt argument is used as is unless a catapult is selected. In that case it is replaced by
	/// a label taken from the catapult's holdingPosition flag.
	/// </summary>
	public void showTT(string tt){
		if(PlayerPrefs.GetInt("showToolTips") == 1){

			Text txt_tt = GameObject.Find("txt_TT").GetComponent<Text>();
			if(currentSpawner != null){
				if(currentSpawner.currentSelection != null){
					Catapult selectedCatapult = currentSpawner.currentSelection.GetComponent<Catapult>();
					if(selectedCatapult != null){
						if(selectedCatapult.holdingPosition){
							tt = "Advancing";
						}else{
							tt = "Holding Position";
						}
					}
				}
			}
			txt_tt.text = tt;
			// Turns literal backslash-n sequences from the passed text into real line breaks.
			txt_tt.text = txt_tt.text.Replace("\\n", "\n");
		}
	}
	public void hideTT(){
		Text txt_tt = GameObject.Find("txt_TT").GetComponent<Text>();
		txt_tt.text = string.Empty;
	}
}
