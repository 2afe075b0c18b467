/*
 * Scene-held registry of player car, effect and spawner prefabs plus fonts, reached through a
 * static instance that is found on first use. In edit mode, ticking loadMissions rebuilds the
 * spawner array with every Missions resource.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabsList : MonoBehaviour {
	[SerializeField]private GameObject[] PlayerCars;
	[SerializeField]private GameObject[] Effects;
	[SerializeField]private GameObject[] Spawners;
	[SerializeField]private string MissionFolder;
	[SerializeField]private bool loadMissions;
	[SerializeField] private Font[] fonts;
	
	static PrefabsList _instance;

	private GameObject prevRoad;
	private GameObject prevPrevRoad;
	
	void Update() {
		if(loadMissions) {
			loadMissions = false;
			LoadMIssions();
		}
	}
	
	void LoadMIssions() {
		
		// Keeps the first two spawners and the last one and puts the missions between them; five
		// missions give length 8 with missions at 2 to 6. Spawners needs at least two entries
		// beforehand.
		Object[] missions = Resources.LoadAll("Missions");
		GameObject first = Spawners[0];
		GameObject second = Spawners[1];
		GameObject tut = Spawners[Spawners.Length - 1]; 
		Spawners = new GameObject[missions.Length + 3];
		Spawners[0] = first;
		Spawners[1] = second;
		Spawners[Spawners.Length - 1] = tut;
		int Apointer = 2;
		foreach(var mis in missions) {
			Spawners[Apointer] = mis as GameObject;
			Apointer++;
		}
	}
	
	public GameObject[] GetSpawners()
	{
		return Spawners;
	}

	public int GetSpawnerCount()
	{
		return Spawners.Length;
	}

	public Font GetFont(int index)
	{
		// Out-of-range indices return null instead of throwing.
		if(index >= 0 && index < fonts.Length)
		{
			return fonts[index];
		}

		return null;
	}

	public static PrefabsList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<PrefabsList>();
            }
            return _instance;
        }
    }
	
	public GameObject GetEffect(eEffectType type) {
		// Effects is indexed by the enum's numeric value.
		return Effects[(int)type];
	}
	
	public GameObject[] GetEffectsList() {
		return Effects;
	}
	
	public GameObject getPlayerCar(ePlayerCarType pType) {
		GameObject tmp = null;
		// The last car whose type matches wins; with no match, the enum value is used as an index.
		foreach (GameObject go in PlayerCars)	{
			if(go.GetComponent<CarController>().getCarType() == pType){
				tmp = go;
			}
		}
		if (tmp == null)
			tmp = PlayerCars[(int)pType];
		return tmp;
	}
}

public enum eSpawnLocation {
	desert,
	snow,
    none
}

public enum eSpawnDifficult {
	easy1,
	easy2,
	easy3,
	normal1,
	normal2,
	normal3,
	hard1,
	hard2,
	hard3,
	boss
}

public enum eSpawnSpecial {
	notSpecial,
	special1,
	special2,
	special3,
	special4,
	special5,
	special6
}
