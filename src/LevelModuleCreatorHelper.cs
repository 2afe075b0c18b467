/*
 * Edit-mode authoring tool for a road module. GenerateRandom scatters obstacle and zombie
 * placeholder objects as children along the module's length, nudging them inside the road and off
 * obstacles. ReadZombies and ReadObstacles then turn the direct-child placeholders into the
 * controller's serialized lists, sorted by z for its distance-gated spawning. OnDrawGizmos draws
 * the road outline and its block grid in the scene view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(LevelModuleController))]
public class LevelModuleCreatorHelper : MonoBehaviour {
	

	
	/// <summary>
	/// Spacing along z between generated obstacles; zombieDistance plays the same role for zombies.
	/// </summary>
	[HideInInspector]
	public float obstacleDistance = 75;
	[HideInInspector]
	public float zombieDistance = 75;
	
	public GameObject[] zombiePlaceHolders;
	public GameObject[] obstaclePlaceHolders;
	
	[HideInInspector]
	public LevelModuleController _levelModuleController;

	/// <summary>
	/// Random ranges, in blocks, for the spawn and move areas given to generated zombie
	/// placeholders.
	/// </summary>
	[HideInInspector]
	public Vector2 minRandomSpawnBoundSize;
	[HideInInspector]
	public Vector2 maxRandomSpawnBoundSize;
	[HideInInspector]
	public Vector2 minRandomMoveBoundSize;
	[HideInInspector]
	public Vector2 maxRandomMoveBoundSize;
	/// <summary>
	/// Added to the first obstacle z, so it shifts every obstacle row.
	/// </summary>
	[HideInInspector]
	public float obstaclePosOffset;

	
	[HideInInspector]
	public LevelModuleController levelModuleController {
		get {
			// Looked up once and cached; RequireComponent ensures the component is present.
			if(_levelModuleController == null) {
				_levelModuleController = GetComponent<LevelModuleController>();
			}
			return _levelModuleController;
		}
	}
	
	
	public void GenerateRandom() {
		List<GameObject> occupiedSpace = new List<GameObject>();
		// Seeding from the tick count gives a different layout on each run.
		UnityEngine.Random.seed = Environment.TickCount;
		Vector3 pos = Vector3.zero;
		// Rows run from obstacleDistance + obstaclePosOffset in steps of obstacleDistance while
		// below goalDistance; 75, 0 and 1000 give rows at 75, 150 and so on up to 975, thirteen in
		// all.
		float currentZPos = obstacleDistance + obstaclePosOffset;
		while(currentZPos < levelModuleController.goalDistance && obstaclePlaceHolders.Length > 0) {
			// x falls within half the road width of center; a roadWidth of 18 gives -9 to 9.
			pos = new Vector3(UnityEngine.Random.Range(levelModuleController.roadWidth, -levelModuleController.roadWidth) * 0.5f, 0, currentZPos);

			GameObject go = Instantiate(obstaclePlaceHolders[UnityEngine.Random.Range(0, obstaclePlaceHolders.Length)]) as GameObject;
			go.transform.parent = this.transform;
			go.transform.localPosition = pos;
			go.transform.localRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
			// Compares world-space collider bounds with plus or minus half the road width and
			// shifts the object inward by the overhang; with width 18, a min x of -11 moves it
			// right by 2.
			if(go.collider.bounds.min.x < -levelModuleController.roadWidth * 0.5f) {
				go.transform.position += Vector3.right * (Mathf.Abs(go.collider.bounds.min.x) - levelModuleController.roadWidth*0.5f);
			}
			else if(go.collider.bounds.max.x > levelModuleController.roadWidth*0.5f) {
				go.transform.position += Vector3.left * (Mathf.Abs(go.collider.bounds.max.x) - levelModuleController.roadWidth*0.5f);
			}
			// Only obstacles are recorded, so zombies are checked against obstacles but not
			// against each other.
			occupiedSpace.Add(go);
			currentZPos += obstacleDistance;
		}

		pos = Vector3.zero;
		// Zombie rows start at zombieDistance with no offset.
		currentZPos = zombieDistance;
		while(currentZPos < levelModuleController.goalDistance && zombiePlaceHolders.Length > 0) {
			GameObject go = Instantiate(zombiePlaceHolders[UnityEngine.Random.Range(0, zombiePlaceHolders.Length)]) as GameObject;
			ZombiePlaceHolder zp = go.GetComponent<ZombiePlaceHolder>();
			Vector2 spawnAreaSize = Vector2.zero;
			if(zp != null) {
				// Move bounds are randomized only when both range ends are non-zero; the spawn
				// area is always randomized.
				if(minRandomMoveBoundSize != Vector2.zero && maxRandomMoveBoundSize != Vector2.zero)
					zp.moveBoundsSize = new Vector2(UnityEngine.Random.Range(minRandomMoveBoundSize.x, maxRandomMoveBoundSize.x), UnityEngine.Random.Range(minRandomMoveBoundSize.y, maxRandomMoveBoundSize.y));
				zp.spawnArea = new Vector2(UnityEngine.Random.Range(minRandomSpawnBoundSize.x, maxRandomSpawnBoundSize.x), UnityEngine.Random.Range(minRandomSpawnBoundSize.y, maxRandomSpawnBoundSize.y));
				// Only the y component is used below: half the larger of move width and spawn
				// width, so move 4 and spawn 2 give 2.
				spawnAreaSize = new Vector2(Mathf.Min(zp.moveBoundsSize.x, zp.spawnArea.x), Mathf.Max(zp.moveBoundsSize.x * 0.5f, zp.spawnArea.x * 0.5f));
				// The collider is built here because the overlap test below reads its bounds.
				zp.CreateCollider();
			}
			
			// Margin of three times that value from each road edge: 2 gives 6, so with width 18 x
			// ranges from -3 to 3. A missing placeholder component leaves the full road width.
			float offSetRoad =  spawnAreaSize.y * 3;
			float min = -(levelModuleController.roadWidth*0.5f) + offSetRoad;
			float max =  (levelModuleController.roadWidth*0.5f) - offSetRoad;
			pos = new Vector3(UnityEngine.Random.Range(min, max), 0, currentZPos);

			go.transform.parent = this.transform;
			go.transform.localPosition = pos;
			go.transform.localRotation = Quaternion.identity;
			foreach(GameObject insOb in occupiedSpace) {
				// An overlapping zombie moves along z to touch the obstacle's near face: back if
				// the obstacle is ahead, forward otherwise.
				if(go.collider.bounds.Intersects(insOb.collider.bounds)) {
					if(insOb.transform.position.z > go.transform.position.z) {
						go.transform.position += Vector3.back * (go.collider.bounds.max.z - insOb.collider.bounds.min.z);
					}
					else {
						go.transform.position += Vector3.forward * (insOb.collider.bounds.max.z - go.collider.bounds.min.z);
					}
				}
			}
			currentZPos += zombieDistance;
		}
	}
	
	public void ReadZombies() {
		// Replaces any previous list; only direct children are read.
		levelModuleController.zombieList = new List<ZombiePositionDef>();
		
		ZombiePlaceHolder zp = null;
        Debug.Log("Reading Zombies");

		foreach(Transform tf in transform) {
			if((zp = tf.GetComponent<ZombiePlaceHolder>()) != null) {
				ZombiePositionDef def = new ZombiePositionDef();
				def.zombies = new List<GameObject>();
				// Copies the placeholder's prefabs into a new list for the slot.
				def.zombies.AddRange(zp.zombies);
				def.position = tf.localPosition;
				def.moveBoundsSize = zp.moveBoundsSize;
				def.spawnArea = zp.spawnArea;
				def.ia_active = zp.IA_active;
				// A placeholder multiplier of zero or less is replaced with the controller's
				// zombieLifeMultiplier.
				def.lifeMultiplier = zp.lifeMultiplier > 0 ?zp.lifeMultiplier: levelModuleController.zombieLifeMultiplier;

				levelModuleController.zombieList.Add(def);
			}
		}
		
        // Ascending z order lets the controller's coroutine spawn slots nearest-first.
        levelModuleController.zombieList.Sort((ZombiePositionDef x, ZombiePositionDef y) => { return x.position.z.CompareTo(y.position.z); });
	}
	
	public void ReadObstacles() {
		Debug.Log("Reading Obstacles");
		levelModuleController.obstacleList = new List<ObstaclePositionDef>();
			
		ObstaclePlaceHolder op = null;

		foreach(Transform tf in transform) {
			if((op = tf.GetComponent<ObstaclePlaceHolder>()) != null) {
				ObstaclePositionDef def = new ObstaclePositionDef();
				def.obstacles = new List<GameObject>();
				def.obstacles.AddRange(op.obstacles);
				def.position = tf.localPosition;
				// Stores local rotation as Euler degrees, which the controller turns back into a
				// rotation with Quaternion.Euler.
				def.rotation = tf.localRotation.eulerAngles;
				def.randRotation = op.randRotation;
				def.canFlip = op.canFlip;
				levelModuleController.obstacleList.Add(def);
			}
		}
		
        levelModuleController.obstacleList.Sort((ObstaclePositionDef x, ObstaclePositionDef y) => { return x.position.z.CompareTo(y.position.z); });
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.white;
		// The box spans goalDistance forward from the module origin and roadWidth across.
		Vector3 center = transform.position+Vector3.forward * levelModuleController.goalDistance * 0.5f;
		Vector3 size = new Vector3(levelModuleController.roadWidth, 0, levelModuleController.goalDistance);
		Gizmos.DrawWireCube(center, size);
        // The grid is skipped for very long modules; at width 18, length 1000 and 3 by 3 blocks it
        // draws 6 columns of 334 cubes.
        if (levelModuleController.goalDistance < 9999)
        {
            Vector3 squareSize = new Vector3(levelModuleController.moduleBlockSize.x, 0, levelModuleController.moduleBlockSize.y);
            Vector3 pos = center - size / 2f;
            Vector3 iPos = center - size / 2f;
            for (int i = 0; i < levelModuleController.roadWidth / levelModuleController.moduleBlockSize.x; i++)
            {
                for (int j = 0; j < levelModuleController.goalDistance / levelModuleController.moduleBlockSize.y; j++)
                {
                    Gizmos.color = ((j + i) % 2 == 0) ? new Color(1f, 1f, 1f, 0.15f) : new Color(0f, 0f, 0f, 0.15f);
                    // Cubes are raised 0.02 above the road plane and alternate light and dark by
                    // the parity of column plus row.
                    Gizmos.DrawCube(iPos + squareSize / 2 + Vector3.up * 0.02f, squareSize);
                    iPos += new Vector3(0, 0, squareSize.z);
                }
                // Resets z to the near edge before stepping one block over to the next column.
                iPos.z = pos.z;
                iPos += new Vector3(squareSize.x, 0, 0);
            }
        }
	}
}
