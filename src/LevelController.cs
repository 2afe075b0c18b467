/*
 * Places gameplay content ahead of the player car in chunks and keeps two pooled road pieces under
 * it. Start creates the scoring checkpoint and the first road. Each time the car enters this
 * object's trigger, or SpawnTheThings is called, two coroutines lay out obstacle and enemy slots
 * over the next chunk of lenght plus offset. The object then jumps forward by that amount so the
 * next trigger lies ahead. Counts and difficulty come from the DifficultySettings curves, read at
 * the z position divided by 1000, and SpawnRoad is called from outside to recycle the rear road.
 */
using System.Collections;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Every spawn call reads lenght, offset and the curves from here, so it must be assigned
    /// before play.
    /// </summary>
    public DifficultySettings _difficultySettings;

    /// <summary>
    /// Start sets this false, so the trigger spawns unless it is changed afterwards.
    /// </summary>
    private bool _modoDebug;
    private Game _game;

    private GameObject currentCheckpoint;
    [SerializeField] private GameObject _checkPoint;

    [SerializeField] private GameObject[] enviromentList;
    /// <summary>
    /// Slot 0 holds the rear road and slot 1 the front one; SpawnRoad shifts them.
    /// </summary>
    private GameObject[] currentRoads;

    [SerializeField] private Achievement[] _achievements;
    [SerializeField] private int _stars;
    /// <summary>
    /// Chance from 0 to 1 that an obstacle slot also drops a gift, compared against Random.value.
    /// </summary>
    public float _dropChance;

    /// <summary>
    /// The curves take distance in thousands of units as input.
    /// </summary>
    [System.Serializable]
    public class DifficultySettings
    {
        [SerializeField] private float dropChance;
        [SerializeField] private AnimationCurve _obstacleQuantity;
        [SerializeField] private AnimationCurve _zombieQuantity;
        [SerializeField] private AnimationCurve _zombieLifeMultiplier;
        [SerializeField] private bool _zombieIAActive;
        /// <summary>
        /// Chunk length; with offset it is how far the trigger moves after each spawn.
        /// </summary>
        [SerializeField] private float _lenght;
        [SerializeField] private float _offset;
        [SerializeField] private AnimationCurve _minRandomDifficulty;
        [SerializeField] private AnimationCurve _maxRandomDifficulty;
        [SerializeField] private float _checkPointDistance;
        [SerializeField] private float _checkPointScore;

        public AnimationCurve zombieLifeMultiplier
        {
            get { return _zombieLifeMultiplier; }
            set { _zombieLifeMultiplier = value; }
        }

        public float checkPointScore
        {
            get { return _checkPointScore; }
            set { _checkPointScore = value; }
        }

        public float checkPointDistance
        {
            get { return _checkPointDistance; }
            set { _checkPointDistance = value; }
        }

        public AnimationCurve obstacleQuantity
        {
            get { return _obstacleQuantity; }
        }

        public AnimationCurve zombieQuantity
        {
            get { return _zombieQuantity; }
        }

        public bool zombieIAActive
        {
            get { return _zombieIAActive; }
        }

        public float lenght
        {
            get { return _lenght; }
        }

        public float offset
        {
            get { return _offset; }
        }

        public AnimationCurve maxRandomDifficulty
        {
            get { return _maxRandomDifficulty; }
        }

        public AnimationCurve minRandomDifficulty
        {
            get { return _minRandomDifficulty; }
        }
    }

    public DifficultySettings difficultySettings
    {
        get { return _difficultySettings; }
        set { _difficultySettings = value; }
    }

    public GameObject checkPoint
    {
        get { return _checkPoint; }
        set { _checkPoint = value; }
    }

    public Achievement[] achievements
    {
        get { return _achievements; }
        set { _achievements = value; }
    }
    public int stars
    {
        get { return _stars; }
        set { _stars = value; }
    }

    // Use this for initialization
    private void Start()
    {
        _game = Game.instance;
        _modoDebug = false;

        if (checkPoint)
        {
            // The checkpoint sits 55 units past the configured distance along z, at x and y zero.
            currentCheckpoint = Instantiate(checkPoint, new Vector3(0, 0, (_difficultySettings.checkPointDistance + 55)),
                Quaternion.identity) as GameObject;
            var controller = currentCheckpoint.GetComponent<GoalController>();
            if (controller)
            {
                // The score is only set when the prefab carries a GoalController.
                controller.goalScore = _difficultySettings.checkPointScore;
            }
        }

        currentRoads = new GameObject[2];

        InitializeRoads();
    }

    private void OnDestroy()
    {
        if (currentCheckpoint)
        {
            Destroy(currentCheckpoint);
        }

        foreach (var road in currentRoads)
        {
            Destroy(road);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Both routines get the trigger's z before it moves.
        if (_modoDebug == false && other.gameObject.tag == "PlayerCar")
        {
            SpawnObstacles(transform.position.z);
            SpawnEnemies(transform.position.z);
            // Example: at z 1000 with lenght 200 and offset 50 the trigger moves to 1250, where
            // the car meets it again.
            transform.position += new Vector3(0, 0, _difficultySettings.lenght + _difficultySettings.offset);
        }
    }

    /// <summary>
    /// Same as the trigger path but skips the debug flag and tag checks.
    /// </summary>
    public void SpawnTheThings()
    {
        SpawnObstacles(transform.position.z);
        SpawnEnemies(transform.position.z);
        transform.position += new Vector3(0, 0, _difficultySettings.lenght + _difficultySettings.offset);
    }

    public GameObject GetRandomRoad()
    {
        return enviromentList[Random.Range(0, enviromentList.Length)];
    }

    public void SpawnRoad()
    {
        // Slot 0 is empty on the first call, so nothing is released then.
        if (currentRoads[0])
        {
            GameObject oldRoad = currentRoads[0];
            // Marks the rear road inactive so the pool can hand it out again.
            oldRoad.GetComponent<PoolObject>().IsActive = false;
        }

        currentRoads[0] = currentRoads[1];
        // Needs slot 1 filled by InitializeRoads; consecutive roads are placed 400 units apart.
        currentRoads[1] = GlobalPool.instance.GetElement(enviromentList[Random.Range(0, enviromentList.Length)], currentRoads[0].transform.position + Vector3.forward * 400f, Quaternion.identity, false);
    }

    private void InitializeRoads()
    {
        foreach (var road in enviromentList)
        {
            // Each prefab is pooled once up front, parked 1000 units behind the origin and marked
            // inactive.
            var newRoad = GlobalPool.instance.GetElement(road, Vector3.back * 1000, Quaternion.identity, false);
            newRoad.GetComponent<PoolObject>().IsActive = false;
        }

        // The first road goes at the origin in slot 1; the first SpawnRoad moves it to slot 0.
        currentRoads[1] = GlobalPool.instance.GetElement(enviromentList[Random.Range(0, enviromentList.Length)], Vector3.zero, Quaternion.identity, false);
    }

    private void SpawnObstacles(float zPosition)
    {
        StartCoroutine(SpawnObstaclesRoutine(zPosition));
    }

    private IEnumerator SpawnObstaclesRoutine(float zPosition)
    {
        // Example: zPosition 1000 evaluates the curve at 1; a value of 4.6 rounds to 5 slots.
        int obstacleQuantity =
            Mathf.RoundToInt(_difficultySettings.obstacleQuantity.Evaluate(zPosition / 1000f));

        // With lenght 200, offset 50 and 5 slots the spacing is 50; a count of zero makes the loop
        // run no times.
        float obstacleDistance = (_difficultySettings.lenght + _difficultySettings.offset) / obstacleQuantity;

        float x = transform.position.x;
        // Slots start after offset plus half a spacing: 1000 + 50 + 25 = 1075, then 1125 up to
        // 1275.
        zPosition += _difficultySettings.offset + obstacleDistance / 2;


        for (int i = 0; i <= obstacleQuantity - 1; i++)
        {
            if (Random.value <= _dropChance)
            {
                // A gift lies half a spacing past its slot at a random x between -7 and 7, e.g. z
                // 1100 for the slot at 1075.
                Vector3 dropPosition =
                    new Vector3(Random.Range(-7f, 7f), 0,
                        zPosition + obstacleDistance * i + obstacleDistance * 0.5f);
                Instantiate(PrefabsList.instance.GetEffect(eEffectType.Gift), dropPosition, Quaternion.identity);
            }
            float z = zPosition + (obstacleDistance * i);
            float y = 0f;

            Vector3 obstaclePosition = new Vector3(x, y, z);

            // Read at the slot's own z, so the range also rises within a chunk.
            float minDiff = _difficultySettings.minRandomDifficulty.Evaluate(z / 1000);
            float maxDiff = _difficultySettings.maxRandomDifficulty.Evaluate(z / 1000);
            float difficultyDice = Random.Range(minDiff, maxDiff);

            // One slot per 0.1 seconds; five slots take about half a second.
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void SpawnEnemies(float zPosition)
    {
        StartCoroutine(SpawnEnemiesRoutine(zPosition));
    }

    private IEnumerator SpawnEnemiesRoutine(float zPosition)
    {
        int zombieQuantity =
            Mathf.RoundToInt(_difficultySettings.zombieQuantity.Evaluate(zPosition / 1000f));

        // Same spacing rule as obstacles, using the zombie curve.
        float enemyDistance = (_difficultySettings.lenght + _difficultySettings.offset) / zombieQuantity;

        zPosition += _difficultySettings.offset + enemyDistance / 2;

        // Margin kept from each road edge in the movement area.
        float xOffset = 1f;

        float x = transform.position.x;


        for (int i = 0; i <= zombieQuantity - 1; i++)
        {
            float z = zPosition + (enemyDistance * i);
            float y = 0f;

            Vector3 enemyPosition = new Vector3(x, y, z);
            GameObject newEnemyGameObject = null;

            float minDiff = _difficultySettings.minRandomDifficulty.Evaluate(z / 1000);
            float maxDiff = _difficultySettings.maxRandomDifficulty.Evaluate(z / 1000);
            float difficultyDice = Random.Range(minDiff, maxDiff);


            if (newEnemyGameObject)
            {
                ZombieController newEnemyController = newEnemyGameObject.GetComponent<ZombieController>();
                Vector3 minBound = new Vector3(-_game.roadWidth + xOffset, y, z);
                Vector3 maxBound = new Vector3(_game.roadWidth * 2 - xOffset, y, enemyDistance);

                // The area is centred on the slot, spans the road width minus both margins on x
                // and one spacing on z.
                Vector3 center = new Vector3(x, y, z);
                Vector3 size = new Vector3(_game.roadWidth * 2 - 2 * xOffset, 0, enemyDistance);

                // The AI switch and area are set before the zombie is sent to a random point in
                // that area.
                newEnemyController.IAactive = _difficultySettings.zombieIAActive;
                newEnemyController.MoveBoundaries = new Bounds(center, size);
                newEnemyController.MoveToRandom2DPointOnBounds();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnDrawGizmos()
    {
        // Outlines the chunk the next trigger will fill once Start has set _game.
        if (_game == null)
            return;
        Vector3 center = transform.position + (Vector3.forward * (_difficultySettings.lenght + _difficultySettings.offset) * .5f);
        Vector3 size = new Vector3(_game.roadWidth * 2f - 2, 0, _difficultySettings.lenght + _difficultySettings.offset);
        Vector2 flatSize = new Vector2(_game.roadWidth * 2f - 2, _difficultySettings.lenght + _difficultySettings.offset);
        Gizmos.DrawWireCube(center, size);
    }
}
