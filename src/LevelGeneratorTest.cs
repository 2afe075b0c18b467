/*
 * Instantiates each level prefab 400 units apart on x. When generateLevels is ticked, it destroys
 * every Road-tagged object and lays new roads for all levels. Inspector flags trigger the work
 * once in Update and are then cleared.
 */
using UnityEngine;

public class LevelGeneratorTest : MonoBehaviour {

	public GameObject[] LevelPrefabs;
	public LevelController[] _levels;
	int updateIndex = 0;

	bool update;
	
	public bool generateLevels;

	// Use this for initialization
	void Start () {
		_levels = new LevelController[LevelPrefabs.Length];
		int count = 0;
		Vector3 instIniPos = Vector3.zero;
		foreach(GameObject obj in LevelPrefabs)
		{
			GameObject objinst = Instantiate(obj, instIniPos, Quaternion.identity) as GameObject;

			// For example, three prefabs land at x 0, 400 and 800.
			instIniPos.x += 400;

			_levels[count++] = objinst.GetComponent<LevelController> ();
		}
	}

	// Update is called once per frame
	void Update () {
		if(update)
		{
			GenerateLevel(_levels[updateIndex]);
			update = false;
		}

		if(generateLevels)
		{
			generateLevels = false;
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("Road"))
			{
				Destroy(go);
			}

			foreach(LevelController lc in _levels)
			{
				GenerateLevel(lc);
			}


		}
	}

	void GenerateLevel(LevelController _level)
	{
		Vector3 lastPos = _level.transform.position;
		// The loop tests the level's own z, not lastPos, so it ends only once SpawnTheThings has
		// moved the level past checkPointDistance.
		while ((_level.transform.position.z  <= _level._difficultySettings.checkPointDistance)) {
			_level.SpawnTheThings ();
			if(lastPos.z <= _level._difficultySettings.checkPointDistance) 
			{
				Instantiate (_level.GetRandomRoad (), lastPos, Quaternion.identity);
				lastPos.z += 400f;
			}
		}
		// One road always goes past the end. For example, with distance 1000 from 0, the loop
		// places roads at 0, 400 and 800, and this call adds one at 1200.
		Instantiate (_level.GetRandomRoad (), lastPos, Quaternion.identity);
	}
}
