/*
 * Registers a scene-placed PoolObject with the global pool under its prefab when both are set.
 */
using UnityEngine;

public class PoolObjectAddFromScene : MonoBehaviour {
	
	[SerializeField] private UnityEngine.GameObject prefab;
	
	void Start () {
		PoolObject obj = GetComponent<PoolObject>();
		if(prefab != null && obj != null) {
			GlobalPool.instance.AddElementToPoolList(prefab, obj);
		}
	}
}
