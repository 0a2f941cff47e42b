using UnityEngine;

/// <summary>
/// Computer opponent of the endless-waves mode, EnemySpawnerAI's variant with soldiers only.
/// While active it sends waves: each wave recruits one soldier more than the last, one try every
/// second, and the next wave starts once the wave is out and 30 seconds have passed since it
/// began. The Spawner checks credits, cooldowns and the soldier cap, so a short purse slows a wave.
/// </summary>
public class EnemySpawnerEndlessWavesAI : MonoBehaviour {
	public bool activeAI = true;

	private Spawner spawner;
	private float lastActionTime;
	private float waveStartTime = -1f;
	private int waveSize = 3;
	private int waveSpawned = 0;
	private int soldierIndex = 0;

	// hurler, defender, hurler, builder
	private int[] soldierOrder = {0, 2, 0, 1};
	private float actionInterval = 1f;
	private float waveInterval = 30f;

	void Start() {
		spawner = GetComponent<Spawner>();
		lastActionTime = Time.time;
	}

	void Update() {
		if(!activeAI || !spawner.setupComplete || spawner.spawnedSnowForts.Count == 0) return;
		if(Time.time - lastActionTime < actionInterval) return;
		lastActionTime = Time.time;

		// a new wave, one soldier bigger
		if(waveStartTime < 0 || (waveSpawned >= waveSize && Time.time - waveStartTime > waveInterval)) {
			if(waveStartTime >= 0) waveSize++;
			waveStartTime = Time.time;
			waveSpawned = 0;
		}

		if(waveSpawned < waveSize) {
			int count = spawner.spawnedSoldiers.Count;
			spawner.spawnSoldier(soldierOrder[soldierIndex % soldierOrder.Length]);
			if(spawner.spawnedSoldiers.Count > count) {
				soldierIndex++;
				waveSpawned++;
			}
		}
	}
}
