/*
 * Chains level module prefabs along z as the car drives, and must be run by a MonoBehaviour's
 * StartCoroutine. It creates the first module at startPosition, then each frame waits until the
 * car is within 100 units of the current module's goal end. It then spawns the next module there,
 * removing the previous one once the car is 100 units past it, and each new module sets the car's
 * top speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessLevelModuleController : ScriptableObject
{
    /// <summary>
    /// Played in order; once the last entry is reached it repeats.
    /// </summary>
    [SerializeField] GameObject[] levelsToSpawn;

    public void StartEndless()
    {

    }

    public IEnumerator SpawnLevelsCoroutine(Vector3 startPosition)
    {
        int currentLevelIndex = 0;
        GameObject currentLevelGO = Instantiate(levelsToSpawn[currentLevelIndex], startPosition, Quaternion.identity) as GameObject;
        LevelModuleController currentLevelController = currentLevelGO.GetComponent<LevelModuleController>();
        Game.instance.playerCar.maxSpeed = currentLevelController.maxSpeed;
        LevelModuleController lastLevelController = null;

        while(true)
        {
            while(currentLevelGO.transform.position.z + currentLevelController.goalDistance - Game.instance.playerCar.transform.position.z > 100f)
            {
                // Unity's null check treats a destroyed module as null, so it is destroyed once.
                if(lastLevelController != null)
                {
                    if (Game.instance.playerCar.transform.position.z - (lastLevelController.transform.position.z + lastLevelController.goalDistance) > 100f)
                    {
                        Destroy(lastLevelController.gameObject);
                    }
                }
                yield return null;
            }

            lastLevelController = currentLevelController;

            int nextLevelIndex;

            // With three modules the index runs 0, 1, 2, 2, 2.
            nextLevelIndex = Mathf.Clamp(currentLevelIndex + 1, 0, levelsToSpawn.Length - 1);

            // The next module starts at the previous one's z plus goal distance, keeping
            // startPosition's x and y.
            currentLevelGO = Instantiate(levelsToSpawn[nextLevelIndex], new Vector3(startPosition.x, startPosition.y, lastLevelController.transform.position.z + lastLevelController.goalDistance), Quaternion.identity) as GameObject;
            currentLevelController = currentLevelGO.GetComponent<LevelModuleController>();
            Game.instance.playerCar.maxSpeed = currentLevelController.maxSpeed;

            // Only repeats of the last module get their zombie life multiplier raised by one.
            if (nextLevelIndex == currentLevelIndex) currentLevelController.zombieLifeMultiplier += 1;

            currentLevelIndex = nextLevelIndex;

            yield return null;
        }
    }
}
