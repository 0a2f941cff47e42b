using UnityEngine;

/// <summary>
/// HUD button that has the local player's Spawner flash freeze the selected soldier. The scene
/// wires buttonOver/buttonOut to the button's pointer enter/exit, which show its energy cost on the
/// energy bar.
/// </summary>
public class ButtonFlashFreeze : ButtonSpawn {
	protected override void click() {
		Spawner spawner = localSpawner();
		if(spawner != null && spawner.currentSelection != null && spawner.currentSelection.GetComponent<Soldier>() != null) {
			spawner.Cmd_FlashFreeze(spawner.currentSelection.GetComponent<Soldier>().netId);
		}
	}

	public override void buttonOver() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = spawner.flashFreezeEnergyCost;
		}
	}

	public override void buttonOut() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = -1;
		}
	}
}
