using UnityEngine;

/// <summary>
/// HUD button that asks the local player's Spawner for a medic. The scene wires
/// buttonOver/buttonOut to the button's pointer enter/exit, which show its energy cost on the
/// energy bar.
/// </summary>
public class ButtonRequestMedic : ButtonSpawn {
	protected override void click() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.Cmd_RequestMedic();
		}
	}

	public override void buttonOver() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = spawner.medicEnergyCost;
		}
	}

	public override void buttonOut() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = -1;
		}
	}
}
