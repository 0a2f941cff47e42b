using UnityEngine;

/// <summary>
/// HUD button that has the local player's Spawner chill its soldiers' snowballs with piercing cold.
/// The scene wires buttonOver/buttonOut to the button's pointer enter/exit, which show its energy
/// cost on the energy bar.
/// </summary>
public class ButtonPiercingCold : ButtonSpawn {
	protected override void click() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.Cmd_PiercingCold();
		}
	}

	public override void buttonOver() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = spawner.piercingColdEnergyCost;
		}
	}

	public override void buttonOut() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = -1;
		}
	}
}
