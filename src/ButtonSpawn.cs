using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD button that has the local player's Spawner recruit a soldier or start placing a snowfort
/// or snowman. The scene wires buttonOver/buttonOut to the button's pointer enter/exit. The
/// ability buttons are HUD buttons of the same kind with their own click and hover.
/// </summary>
public class ButtonSpawn : MonoBehaviour {
	// 0 hurler, 1 builder, 2 defender, 3 catapult, 4 snowfort, 5 snowman
	public int spawnType;

	// on screen height of the HUD buttons
	private float onScreenY = 10f;
	private bool animatingToPosition = false;
	private float animatingToPositionStartTime;

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(click);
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

	public void disableButton() {
		GetComponent<Button>().interactable = false;
	}

	protected virtual void click() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			if(spawnType <= 3) {
				spawner.Cmd_SpawnSoldier(spawnType);
			} else if(spawnType == 4) {
				spawner.spawnFort();
			} else {
				spawner.spawnSnowman();
			}
		}
	}

	public virtual void buttonOver() {
		Spawner spawner = localSpawner();
		if(PlayerPrefs.GetInt("showToolTips") == 1 && spawner != null) {
			Text txt_tt = GameObject.Find("txt_TT").GetComponent<Text>();
			if(spawnType == 0) txt_tt.text = "(" + spawner.hurlerCost + " credits) Hurler: a long range offensive unit, throwing the most snow over the longest range.";
			if(spawnType == 1) txt_tt.text = "(" + spawner.builderCost + " credits) Builder: builds and upgrades snowforts and snowmen. Deadly at close range.";
			if(spawnType == 2) txt_tt.text = "(" + spawner.defenderCost + " credits) Defender: a mid range defensive unit whose shield soaks up incoming damage.";
			if(spawnType == 3) txt_tt.text = "(" + spawner.catapultCost + " credits) Catapult: long range and high damage, it can easily reach higher ground.";
			if(spawnType == 4) txt_tt.text = "(250 credits) Snowfort: generates income and raises the number of soldiers you can field.";
			if(spawnType == 5) txt_tt.text = "(250 credits) Snowman: generates income and energy for special abilities.";
		}
	}

	public virtual void buttonOut() {
		Text txt_tt = GameObject.Find("txt_TT").GetComponent<Text>();
		txt_tt.text = string.Empty;
	}

	protected Spawner localSpawner() {
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner s in spawners) {
			if(s.isLocalPlayer) {
				return s;
			}
		}
		return null;
	}
}
