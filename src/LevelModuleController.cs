/*
 * Builds one road module at run time from serialized placement lists. Start may place a goal
 * checkpoint, then runs two coroutines that take zombies and obstacles from a global pool as the
 * player car comes within 150 units of each slot. Each generator recreates a named child folder
 * and uses it as a local coordinate frame: a pooled object is parented to it just long enough to
 * set its local pose, then handed back to its previous parent. The Immediate variants place every
 * slot at once and leave the objects in the folder. Slots are handled in list order, so one far
 * slot delays all later ones; the helper's Read methods sort lists by z, which makes spawning
 * nearest-first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// One obstacle slot: position is local to the module and rotation is in Euler degrees. One prefab
/// from obstacles is picked at random, randRotation is a plus-or-minus yaw jitter in degrees, and
/// canFlip adds 180 degrees of yaw half the time.
/// </summary>
[Serializable]
public struct ObstaclePositionDef {
	public Vector3 position;
	public Vector3 rotation;
	public List<GameObject> obstacles;
	public float randRotation;
	public bool canFlip; 
}

/// <summary>
/// One zombie slot: moveBoundsSize and spawnArea are counted in module blocks and multiplied by
/// moduleBlockSize. A lifeMultiplier of 0 or 1 falls back to the module-wide zombieLifeMultiplier.
/// </summary>
[Serializable]
public struct ZombiePositionDef {
	public Vector3 position;
	public List<GameObject> zombies;
	public Vector2 moveBoundsSize;
	public Vector2 spawnArea;
	public bool ia_active;
	public float lifeMultiplier;
}

public class LevelModuleController : MonoBehaviour {
	public float roadWidth = 18;
	/// <summary>
	/// Size of one grid block in x and z; block-unit sizes in the slot definitions are multiplied
	/// by it.
	/// </summary>
	public Vector2 moduleBlockSize = new Vector2(3, 3);
	public float goalDistance = 1000;
	public List<ObstaclePositionDef> obstacleList;
	public List<ZombiePositionDef> zombieList;
	public float zombieLifeMultiplier =1;
	public float bountyScore = 10000;
	public float maxSpeed = 35f;
	public GameObject checkPoint;
	/// <summary>
	/// Checkpoint instance created by this module; OnDestroy removes it.
	/// </summary>
	protected GameObject currentCheckpoint;
    [SerializeField]
    public GameObject[] enviromentList;

    [SerializeField]
    Achievement[] _achievements;
    public Achievement[] achievements { get { return _achievements; } set { _achievements = value; } }

	public bool _debugMode;
	
	
	void Start () {
        
		// Placed at world z goalDistance + 55, not relative to this module, and left without a
		// parent.
		if (checkPoint && !_debugMode) {
			currentCheckpoint = Instantiate(checkPoint, new Vector3(0, 0, goalDistance + 55), Quaternion.identity) as GameObject;
			GoalController goalController = currentCheckpoint.GetComponent<GoalController>();
			if (goalController != null)
				goalController.goalScore = bountyScore;
		}

		
		// Both coroutines run side by side, each checking the player car's position every frame.
		StartCoroutine(GenerateObstacles());
		StartCoroutine(GenerateZombies());
	}
	
	public virtual IEnumerator GenerateZombies() {
		
		Transform zomFolder = transform.FindChild("Zombies");
		
		if(zomFolder != null) {
			// DestroyImmediate takes effect at once, so the folder created below is the only child
			// named Zombies.
			DestroyImmediate(zomFolder.gameObject);	
		}
		
		zomFolder = new GameObject().transform;
		zomFolder.name = "Zombies";
		zomFolder.parent = this.transform;
		zomFolder.localPosition = Vector3.zero;
		zomFolder.localRotation = Quaternion.identity;
		zomFolder.localScale = Vector3.one;
		
		if(this.zombieList != null) {
			foreach(ZombiePositionDef def in zombieList) {
				// Waits frame by frame until the slot's z (module z plus local z, with rotation
				// ignored) is at most 150 units ahead of the player car. For example, with the
				// module at 1000 and the slot at 40, a player at 880 gives 160 and keeps waiting,
				// while a player at 890 gives 150 and spawns.
				while( this.transform.position.z + def.position.z - Game.instance.playerCar.transform.position.z > 150f) {
					yield return null;
				}
				
				GameObject newChild = GlobalPool.instance.GetElement(def.zombies[UnityEngine.Random.Range(0, def.zombies.Count)], this.transform.position, this.transform.rotation);
				Transform lastParent = newChild.transform.parent;
				// Parenting to the folder lets localPosition be given in module space; the world
				// pose is kept when the old parent is restored below.
				newChild.transform.parent = zomFolder;
				// Random offset within half the spawn area on each axis; spawnArea.x of 2 with a
				// block width of 3 gives x within plus or minus 3 of def.position.
				newChild.transform.localPosition = def.position +  new Vector3(UnityEngine.Random.Range(-def.spawnArea.x * moduleBlockSize.x*0.5f, def.spawnArea.x * moduleBlockSize.x*0.5f), 0, UnityEngine.Random.Range(-def.spawnArea.y * moduleBlockSize.y*0.5f, def.spawnArea.y * moduleBlockSize.y*0.5f));
				newChild.transform.localRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0));
				
				ZombieController zc = newChild.GetComponent<ZombieController>();
				if(zc) {
					// World-space bounds centered on the slot with zero height; moveBoundsSize (4,
					// 2) with 3 by 3 blocks gives 12 by 6 units.
					zc.MoveBoundaries = new Bounds(transform.position + def.position, new Vector3(def.moveBoundsSize.x * moduleBlockSize.x, 0, def.moveBoundsSize.y * moduleBlockSize.y));
					zc.IAactive = def.ia_active;
					// A slot multiplier of 0 or 1 counts as unset: slot 1 with module 2 gives
					// baseHealth times 2, while slot 1.5 gives times 1.5.
					if(def.lifeMultiplier != 0 && def.lifeMultiplier != 1)
						zc.MaxHealth = zc.baseHealth * def.lifeMultiplier;
					else 
						zc.MaxHealth = zc.baseHealth * zombieLifeMultiplier;
					// Called after bounds, AI flag and health are set, so those values are in
					// place when Init runs.
					zc.Init();
				}

				// Returns the object to its pool parent, so the folder ends up empty in this
				// coroutine.
				newChild.transform.parent = lastParent;
			}
		}
	}
	
	public virtual IEnumerator GenerateObstacles(){
		Transform obsFolder = transform.FindChild("Obstacles");
		
		if(obsFolder != null) {
			DestroyImmediate(obsFolder.gameObject);
		}
		
		obsFolder = new GameObject().transform;
		obsFolder.name = "Obstacles";
		obsFolder.parent = this.transform;
		obsFolder.localPosition = Vector3.zero;
		obsFolder.localRotation = Quaternion.identity;
		obsFolder.localScale = Vector3.one;
		
		if(obstacleList != null) {
			foreach(ObstaclePositionDef def in obstacleList) {
				
				// Same 150-unit distance gate as for zombies.
				while( this.transform.position.z + def.position.z - Game.instance.playerCar.transform.position.z > 150f) {
					yield return null;
				}

                GameObject newChild = GlobalPool.instance.GetElement(def.obstacles[UnityEngine.Random.Range(0, def.obstacles.Count)]);
				Transform lastParent = newChild.transform.parent;
				newChild.transform.parent = obsFolder;
				
				newChild.transform.localScale = Vector3.one;
				newChild.transform.localPosition = def.position;
				// Yaw is the slot's y plus a jitter within plus or minus randRotation, and with
				// canFlip also 0 or 180, since the integer Range(0,2) yields 0 or 1. For example,
				// y 90 with a jitter of 10 and a flip gives 260 to 280.
				newChild.transform.localRotation = Quaternion.Euler(new Vector3(def.rotation.x, def.rotation.y + UnityEngine.Random.Range(-def.randRotation,def.randRotation) + (def.canFlip?UnityEngine.Random.Range(0,2)*180:0), def.rotation.z));
				newChild.transform.parent = lastParent;
			}	
		}
	} 
	
	public virtual void GenerateZombiesImmediate() {
		Transform zomFolder = transform.FindChild("Zombies");
		
		if(zomFolder != null) {
			DestroyImmediate(zomFolder.gameObject);	
		}
		
		zomFolder = new GameObject().transform;
		zomFolder.name = "Zombies";
		zomFolder.parent = this.transform;
		zomFolder.localPosition = Vector3.zero;
		zomFolder.localRotation = Quaternion.identity;
		zomFolder.localScale = Vector3.one;
		
		if(this.zombieList != null) {
			foreach(ZombiePositionDef def in zombieList) {
				GameObject newChild = GlobalPool.instance.GetElement(def.zombies[UnityEngine.Random.Range(0, def.zombies.Count)], this.transform.position, this.transform.rotation);
				newChild.transform.parent = zomFolder;
				newChild.transform.localPosition = def.position +  new Vector3(UnityEngine.Random.Range(-def.spawnArea.x * moduleBlockSize.x*0.5f, def.spawnArea.x * moduleBlockSize.x*0.5f), 0, UnityEngine.Random.Range(-def.spawnArea.y * moduleBlockSize.y*0.5f, def.spawnArea.y * moduleBlockSize.y*0.5f));
				newChild.transform.localRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0));
				
				ZombieController zc = newChild.GetComponent<ZombieController>();
				if(zc) {
					zc.MoveBoundaries = new Bounds(transform.position + def.position, new Vector3(def.moveBoundsSize.x * moduleBlockSize.x, 0, def.moveBoundsSize.y * moduleBlockSize.y));
					if(def.lifeMultiplier != 0 && def.lifeMultiplier != 1)
						zc.MaxHealth = zc.baseHealth * def.lifeMultiplier;
					else 
						zc.MaxHealth = zc.baseHealth * zombieLifeMultiplier;
					zc.Init();
				}
			}
		}
	}
	
	public virtual void GenerateObstaclesImmediate(){
		Transform obsFolder = transform.FindChild("Obstacles");
		
		if(obsFolder != null) {
			DestroyImmediate(obsFolder.gameObject);
		}
		
		obsFolder = new GameObject().transform;
		obsFolder.name = "Obstacles";
		obsFolder.parent = this.transform;
		obsFolder.localPosition = Vector3.zero;
		obsFolder.localRotation = Quaternion.identity;
		obsFolder.localScale = Vector3.one;

		if (checkPoint && !_debugMode) {
			// Here the checkpoint sits goalDistance ahead of this module's own position, without
			// the extra 55, and is parented to the folder.
			currentCheckpoint = Instantiate(checkPoint, this.transform.position + Vector3.forward * goalDistance, Quaternion.identity) as GameObject;
			currentCheckpoint.transform.parent = obsFolder;
		}

		if(obstacleList != null) {
			foreach(ObstaclePositionDef def in obstacleList) {
				GameObject newChild = GlobalPool.instance.GetElement(def.obstacles[UnityEngine.Random.Range(0, def.obstacles.Count)]);
				newChild.transform.parent = obsFolder;
				
				newChild.transform.localScale = Vector3.one;
				newChild.transform.localPosition = def.position;
				newChild.transform.localRotation = Quaternion.Euler(new Vector3(def.rotation.x, def.rotation.y + UnityEngine.Random.Range(-def.randRotation,def.randRotation) + (def.canFlip?UnityEngine.Random.Range(0,2)*180:0), def.rotation.z));
			}	
		}
	}
	
	void OnDestroy()
	{
		// The run-time checkpoint from Start has no parent, so it is destroyed explicitly together
		// with the module.
		if(currentCheckpoint)
			Destroy(currentCheckpoint);
	}

}
