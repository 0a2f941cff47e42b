using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD button that has the local player's Spawner call up piercing cold. The scene wires
/// buttonOver/buttonOut to the button's pointer enter/exit, which show its energy cost.
/// </summary>
public class ButtonPiercingCold : MonoBehaviour {
	// on screen height of the HUD buttons
	private float onScreenY = 10f;
	private bool animatingToPosition = false;
	private float animatingToPositionStartTime;

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(piercingCold);
	}
	
	// Update is called once per frame
	void Update () {
		if(animatingToPosition) {
			// Reaches the on screen height 2 seconds after the start time.
			float t = (Time.time - animatingToPositionStartTime) / 2.0f;
			transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, onScreenY, transform.position.z), t);
			if(t >= 1) {
				animatingToPosition = false;
			}
		}
	}

	public void moveToPosition(float startTime) {
		animatingToPositionStartTime = startTime;
		animatingToPosition = true;
	}

	private void piercingCold() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.Cmd_PiercingCold();
		}
	}

	public void buttonOver() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = spawner.piercingColdEnergyCost;
		}
	}

	public void buttonOut() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = -1;
		}
	}

	private Spawner localSpawner() {
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner s in spawners) {
			if(s.isLocalPlayer) {
				return s;
			}
		}
		return null;
	}
}
