using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a placeholder used to positioning obstacles.
/// </summary>
[ExecuteInEditMode]
public class ObstaclePlaceHolder : MonoBehaviour {

	public bool create = false;
	public bool random = false;
	private LevelModuleController _moduleController;

	/// <summary>
	/// The obstacle prefabs, one of which will be placed at the specified position.
	/// </summary>
	public List<GameObject> obstacles;
	/// <summary>
	/// Can the obstacle be flipped with a 50% chance?
	/// </summary>
	public bool canFlip = false;
	/// <summary>
	/// The theoretical size of the whole obstacle.
	/// </summary>
	public Vector2 obstacleSize = new Vector2(2, 1);
	/// <summary>
	/// Shows the run-time random rotation range of this obstacle.
	/// </summary>
	public float randRotation = 0.0f;

	public LevelModuleController moduleController {
		get {
			if(_moduleController == null && transform.parent != null) {
				_moduleController = transform.parent.GetComponent<LevelModuleController>();
			}
			return _moduleController;
		}
	}

	void Update () {
		if(create) {
			create = false;
			CreateObstacles();
		}
	}

	private void CreateObstacles() {
		for(int i = transform.childCount - 1; i >= 0; i--) {
			DestroyImmediate(transform.GetChild(i).gameObject);
		}

		GameObject obs = Instantiate(obstacles[Random.Range(0, obstacles.Count)], transform.position, transform.rotation) as GameObject;
		obs.transform.parent = transform;
		obs.transform.localPosition = Vector3.zero;
		obs.transform.localRotation = Quaternion.Euler(
			new Vector3(
				0.0f, 
				Random.Range(-randRotation, randRotation) + ((canFlip) ? Random.Range(0, 2) * 180: 0.0f), 
				0.0f));
	}

	void OnDrawGizmos() {
		if(moduleController != null) {
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = new Color(0, 1, 0, 0.3f);
			obstacleSize = Vector2.one;
			ObstaclePoolManager manager;

			foreach(GameObject obs in obstacles) {
				if(obs != null) {
					if((manager = obs.GetComponent<ObstaclePoolManager>()) != null) {
						// over here we need the maximum size, since all the obstacles are randomly generated
						// we need the maximum size of all the obstacles, so if a car makes a module too big
						// other obstacle might collider.
						obstacleSize.x = Mathf.Max(obstacleSize.x, manager.obstacleModuleSize.x);
						obstacleSize.y = Mathf.Max(obstacleSize.y, manager.obstacleModuleSize.y);
					}
				}
			}

			Vector3 cubeSize = new Vector3(obstacleSize.x * moduleController.moduleBlockSize.x, 2.0f, obstacleSize.y * moduleController.moduleBlockSize.y);
			
			if(transform.childCount == 0) {
				Gizmos.DrawCube(Vector3.up, cubeSize);
			}
		}
	}
}
