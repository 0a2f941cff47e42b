using UnityEngine;

/// <summary>
/// HUD button that has the local player's Spawner promote the selected soldier in the field. The
/// scene wires buttonOver/buttonOut to the button's pointer enter/exit, which show its energy cost
/// on the energy bar.
/// </summary>
public class ButtonEmergencyFieldPromotion : ButtonSpawn {
	protected override void click() {
		Spawner spawner = localSpawner();
		if(spawner != null && spawner.currentSelection != null && spawner.currentSelection.GetComponent<Soldier>() != null) {
			spawner.Cmd_EmergencyFieldPromotion(spawner.currentSelection.GetComponent<Soldier>().netId);
		}
	}

	public override void buttonOver() {
		Spawner spawner = localSpawner();
		if(spawner != null && spawner.currentSelection != null && spawner.currentSelection.GetComponent<Soldier>() != null) {
			spawner.currentEnergyCost = spawner.emergencyPromotionEnergyCost * spawner.currentSelection.GetComponent<Soldier>().level;
		}
	}

	public override void buttonOut() {
		Spawner spawner = localSpawner();
		if(spawner != null) {
			spawner.currentEnergyCost = -1;
		}
	}
}
