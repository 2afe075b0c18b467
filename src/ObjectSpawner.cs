using UnityEngine;

public class ObjectSpawner : MonoBehaviour {
	public GameObject _object;

	public bool _spawn;

	public float _repeatSpawnTime;

	// Use this for initialization
	void Start () {
		if(_repeatSpawnTime > 0.0f)
		{
			InvokeRepeating("SpawnObject", _repeatSpawnTime, _repeatSpawnTime);
		}
	}

	void SpawnObject()
	{
		Instantiate(_object, transform.position, transform.rotation);
	}
	
	// Update is called once per frame
	void Update () {
		if(_spawn)
		{
			SpawnObject ();
			_spawn = false;
		}
	}
}
