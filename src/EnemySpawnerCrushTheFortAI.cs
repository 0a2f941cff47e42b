using UnityEngine;

/// <summary>
/// Computer opponent of the crush-the-fort mode, EnemySpawnerAI's variant that only defends its
/// forts. Every 2 seconds it sends a builder while a block of its forts is damaged and no builder
/// is still on its way to them, or else a defender or hurler while the forts have more free open
/// slots than soldiers still on their way to them. The Spawner checks credits, cooldowns and the
/// soldier cap.
/// </summary>
public class EnemySpawnerCrushTheFortAI : MonoBehaviour {
	private Spawner spawner;
	private float lastActionTime;
	private int soldierIndex = 0;

	// defender, hurler
	private int[] soldierOrder = {2, 0};
	private float actionInterval = 2f;

	void Start() {
		spawner = GetComponent<Spawner>();
		lastActionTime = Time.time;
	}

	void Update() {
		if(!spawner.setupComplete || spawner.spawnedSnowForts.Count == 0) return;
		if(Time.time - lastActionTime < actionInterval) return;
		lastActionTime = Time.time;

		// faction 1 has its home on the right, faction 0 on the left
		float homeSide = (spawner.faction == 0) ? -1f : 1f;
		float front = frontFortX(homeSide);

		if(hasDamagedBlock() && soldiersOnTheirWay(front, homeSide, true) == 0) {
			spawner.spawnSoldier(1);
		} else if(freeSlots() > soldiersOnTheirWay(front, homeSide, false)) {
			int count = spawner.spawnedSoldiers.Count;
			spawner.spawnSoldier(soldierOrder[soldierIndex % soldierOrder.Length]);
			if(spawner.spawnedSoldiers.Count > count) soldierIndex++;
		}
	}

	// x of the fort furthest from home
	private float frontFortX(float homeSide) {
		float front = spawner.transform.position.x;
		foreach(SnowFort fort in spawner.spawnedSnowForts) {
			if(fort.transform.position.x * homeSide < front * homeSide) front = fort.transform.position.x;
		}
		return front;
	}

	// soldiers out of a slot that have not passed the front fort yet
	private int soldiersOnTheirWay(float front, float homeSide, bool buildersOnly) {
		int ret = 0;
		foreach(Soldier s in spawner.spawnedSoldiers) {
			if(!s.inSlot && (s.transform.position.x - front) * homeSide > -1f) {
				if(!buildersOnly || s.GetComponent<Builder>() != null) ret++;
			}
		}
		return ret;
	}

	private int freeSlots() {
		int ret = 0;
		foreach(SnowFort fort in spawner.spawnedSnowForts) {
			if(fort.built) {
				foreach(SnowFortSlot slot in fort.slots) {
					if(slot != null && slot.active && !slot.closed && slot.occupant == null) ret++;
				}
			}
		}
		return ret;
	}

	private bool hasDamagedBlock() {
		foreach(SnowFort fort in spawner.spawnedSnowForts) {
			foreach(SnowBlock block in fort.blocks) {
				if(block != null && block.active && block.health < block.maxHealth) return true;
			}
		}
		return false;
	}
}
