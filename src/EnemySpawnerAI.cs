using UnityEngine;

/// <summary>
/// Computer opponent of the levels and skirmish maps, added to the enemy Spawner. While active it
/// acts every 2 seconds through the Spawner's own calls: it opens the empty slots of its built
/// forts, now and then places a snowman or a fort behind its lines, and recruits soldiers in a
/// fixed order (a builder first while a structure is unbuilt). The Spawner checks credits,
/// cooldowns and the soldier cap.
/// </summary>
public class EnemySpawnerAI : MonoBehaviour {
	public bool activeAI = true;
	public bool allowCatapults = true;

	private Spawner spawner;
	private float lastActionTime;
	private float lastBuildTime;
	private int structuresPlaced = 0;
	private int soldierIndex = 0;

	// hurler, defender, hurler, builder; every 6th soldier is a catapult when allowed
	private int[] soldierOrder = {0, 2, 0, 1};
	private float actionInterval = 2f;
	private float buildInterval = 30f;
	private int maxStructures = 3;

	void Start() {
		spawner = GetComponent<Spawner>();
		lastActionTime = Time.time;
		lastBuildTime = Time.time;
	}

	void Update() {
		if(!activeAI || !spawner.setupComplete || spawner.spawnedSnowForts.Count == 0) return;
		if(Time.time - lastActionTime < actionInterval) return;
		lastActionTime = Time.time;

		openSlots();

		if(structuresPlaced < maxStructures && Time.time - lastBuildTime > buildInterval && spawner.credits >= 250 + spawner.builderCost) {
			bool placed;
			if(structuresPlaced % 2 == 0) placed = placeSnowman();
			else placed = placeFort();
			if(placed) {
				structuresPlaced++;
				lastBuildTime = Time.time;
				return;
			}
		}

		if(hasUnbuiltStructure() && !hasBuilder()) {
			spawner.spawnSoldier(1);
		} else {
			int type = soldierOrder[soldierIndex % soldierOrder.Length];
			if(allowCatapults && soldierIndex % 6 == 5) type = 3;
			int count = spawner.spawnedSoldiers.Count;
			spawner.spawnSoldier(type);
			if(spawner.spawnedSoldiers.Count > count) soldierIndex++;
		}
	}

	// opens the closed, empty slots of the built forts so soldiers entrench there
	private void openSlots() {
		foreach(SnowFort fort in spawner.spawnedSnowForts) {
			if(fort.built) {
				foreach(SnowFortSlot slot in fort.slots) {
					if(slot != null && slot.active && slot.closed && slot.occupant == null) spawner.cycleSlot(slot.gameObject);
				}
			}
		}
	}

	// x behind the own lines, between the spawner and the front
	private float buildX() {
		float direction = (spawner.faction == 0) ? 1f : -1f;
		return spawner.transform.position.x + direction * Random.Range(15f, 30f);
	}

	private bool placeFort() {
		Vector3 pos = new Vector3(buildX(), 10, -10);
		GameObject fortGO = (GameObject)Instantiate(spawner.fortPrefab, pos, new Quaternion(0, 0, 0, 0));
		SnowFort fort = fortGO.GetComponent<SnowFort>();
		fort.faction = spawner.faction;
		spawner.currentSelection = fortGO;
		spawner.placing = true;
		fort.setPositionAI(pos, 0);
		if(fort.checkIfValidBuildPosition()) {
			spawner.placeFort();
			return true;
		}
		spawner.cancelSpawn();
		return false;
	}

	private bool placeSnowman() {
		float x = buildX();
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(x, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
		GameObject snowmanGO = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(x, hit.point.y, -10), new Quaternion(0, 0, 0, 0));
		Snowman snowman = snowmanGO.GetComponent<Snowman>();
		snowman.faction = spawner.faction;
		snowman.currentLane = 0;
		snowman.currentPosition = snowmanGO.transform.position;
		spawner.currentSelection = snowmanGO;
		spawner.placing = true;
		if(snowman.checkIfValidBuildPosition()) {
			spawner.placeSnowman();
			return true;
		}
		spawner.cancelSpawn();
		return false;
	}

	private bool hasUnbuiltStructure() {
		foreach(SnowFort fort in spawner.spawnedSnowForts) {
			if(!fort.built) return true;
		}
		foreach(Snowman snowman in spawner.spawnedSnowmen) {
			if(!snowman.built) return true;
		}
		return false;
	}

	private bool hasBuilder() {
		foreach(Soldier s in spawner.spawnedSoldiers) {
			if(s.GetComponent<Builder>() != null) return true;
		}
		return false;
	}
}
