/*
 * Runs one play session of a driving game with zombies: it holds the eGameState machine, the run's
 * score, distance, kills and combo, and the links to the car, camera and level spawner.
 * SetGameState is the hub for changing state. It first lets UpdateGameState rebuild or stop the
 * world, then sets engine volume and music, saves on Win, stores the new state, and finally swaps
 * the GUI (whose callback applies the time scale) or applies the time scale directly. LateUpdate
 * adds each frame's distance and score during Play, turns Resume into Play, and starts Begin on
 * its own for some levels. Meters and kills for lifetime achievements are buffered and only
 * written to Configuration and BxAds when a tier is crossed or when SavePlayerGameInfo runs at the
 * end of a run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BxLib.BxAds;


/// <summary>
/// Scene-wide controller, reached through the lazily found static instance; with _debugMode set,
/// Awake, Start and LateUpdate do nothing.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// Backing field for playerCar; replaced on every spawn, revive or ChangeCar.
    /// </summary>
    CarController _playerCar;
    /// <summary>
    /// Spawner of the current non-endless level; Init destroys it before a new run.
    /// </summary>
    LevelModuleController _levelConfig;

    /// <summary>
    /// Used instead of a spawned prefab when the spawner index is 1, through its
    /// SpawnLevelsCoroutine.
    /// </summary>
    [SerializeField] EndlessLevelModuleController endlessLevelController;
    /// <summary>
    /// Kept so each new spawner can stop the previous endless coroutine.
    /// </summary>
    Coroutine endlessSpawnCoroutine;

    CameraController _cameraController;
    [SerializeField] public AnimationCurve speedCurve;

    /// <summary>
    /// Points per unit of distance, e.g. 3 units at 10 points gives 30 points in
    /// UpdateInGamePlayerCarData.
    /// </summary>
    [SerializeField] float _pointsPerDistance;
    [SerializeField] float _pointsPerCheckpoint;
    /// <summary>
    /// Cash paid per point of TotalScore in SavePlayerGameInfo.
    /// </summary>
    [SerializeField] float _moneyPerPoint;

    [SerializeField] float _anchoRoad;

    [SerializeField] eGameState _gameState;

    /// <summary>
    /// Meters driven this run that have not yet been added to Configuration's lifetime total;
    /// cleared after each flush.
    /// </summary>
    [SerializeField] float _checkMeters;
    /// <summary>
    /// Kills this run not yet added to Configuration's lifetime total.
    /// </summary>
    int _checkIncrementalKills;
    /// <summary>
    /// Kill count seen on the previous frame, so each frame only adds the change.
    /// </summary>
    int _lastKills;

    /// <summary>
    /// Last crash count that was reported; a change triggers one incremental report.
    /// </summary>
    int _startCrashes;

    /// <summary>
    /// Kept apart from _score; TotalScore adds the two.
    /// </summary>
    private float _killScore;
    [SerializeField] float _score;

    [SerializeField] float _distance;

    [SerializeField] int _kills;

    int _checkpointCount;

    [SerializeField] int _reviveTimes;

    [SerializeField]
    Achievement[] _achievements;

    /// <summary>
    /// Level 0 is the default endless mode; the spawner index used on Begin is this value plus 1.
    /// </summary>
    [SerializeField] int _currentLevel;

    /// <summary>
    /// Kills in the current combo; changed only by OnZombieKill and ResetComboValue.
    /// </summary>
    [SerializeField] int _comboValue;

    [SerializeField] float _lastKillTime;

    float elapsedTimeSinceCall;

    /// <summary>
    /// Finds the car in the scene on first use; Unity's == null also holds for a destroyed car, so
    /// a new search runs after one is destroyed.
    /// </summary>
    public CarController playerCar
    {
        get
        {
            if (_playerCar == null)
            {
                _playerCar = FindObjectOfType<CarController>();
            }
            return _playerCar;
        }
        set
        {
            _playerCar = value;
        }
    }

    public LevelModuleController levelController
    {
        get
        {
            if (_levelConfig == null)
            {
                _levelConfig = FindObjectOfType<LevelModuleController>();
            }
            return _levelConfig;
        }
    }

    public CameraController cameraController
    {
        get
        {
            if (_cameraController == null)
            {
                _cameraController = FindObjectOfType<CameraController>();
            }
            return _cameraController;
        }
    }

    public float pointsPerDistance
    {
        get
        {
            return _pointsPerDistance;
        }
        set
        {
            _pointsPerDistance = value;
        }
    }

    public float pointsPerCheckpoint
    {
        get
        {
            return _pointsPerCheckpoint;
        }
        set
        {
            _pointsPerCheckpoint = value;
        }
    }

    public float moneyPerPoint
    {
        get
        {
            return _moneyPerPoint;
        }
        set
        {
            _moneyPerPoint = value;
        }
    }

    public float roadWidth
    {
        get
        {
            return _anchoRoad;
        }
        set
        {
            _anchoRoad = value;
        }
    }

    public eGameState gameState
    {
        get
        {
            return _gameState;
        }
        set
        {
            _gameState = value;
        }
    }

    public float killScore
    {
        get
        {
            return _killScore;
        }
        set
        {
            _killScore = value;
        }
    }

    public float score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
        }
    }

    /// <summary>
    /// Score used for the high score, leaderboard, cash and score achievements, e.g. 1200 distance
    /// points plus 300 kill points gives 1500.
    /// </summary>
    public float TotalScore
    {
        get
        {
            return _score + _killScore;
        }
    }

    public float distance
    {
        get
        {
            return _distance;
        }
        set
        {
            _distance = value;
        }
    }

    public int kills
    {
        get
        {
            return _kills;
        }
        set
        {
            _kills = value;
        }
    }

    public int checkpointCount
    {
        get
        {
            return _checkpointCount;
        }
        set
        {
            _checkpointCount = value;
        }
    }

    public int reviveTimes
    {
        get
        {
            return _reviveTimes;
        }
        set
        {
            _reviveTimes = value;
        }
    }


    public Achievement[] achievements
    {
        get
        {
            return _achievements;
        }
        set
        {
            _achievements = value;
        }
    }

    /// <summary>
    /// Negative values are clamped, so setting -3 stores 0.
    /// </summary>
    public int currentLevel
    {
        get
        {
            return _currentLevel;
        }
        set
        {
            if (value >= 0)
            {
                _currentLevel = value;
            }
            else
            {
                _currentLevel = 0;
            }
        }
    }

    public int comboValue
    {
        get
        {
            return _comboValue;
        }
    }

    /// <summary>
    /// Found lazily with FindObjectOfType; the public static field can also be assigned directly.
    /// </summary>
    public static Game instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Game>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Builds one Achievement per AchievementType value below maxAchievements, placing each at its
    /// own type index so other code can index the array by (int)type.
    /// </summary>
    void Awake()
    {
        if (_debugMode)
            return;

        _achievements = new Achievement[(int)AchievementType.maxAchievements];

        for (int i = 0; i < _achievements.Length; i++)
        {
            _achievements[i].type = (AchievementType)i;
            _achievements[i].quantity = 0;
        }
    }

    /// <summary>
    /// Changes the player car.
    /// </summary>
    /// <param name="newCar">New car.</param>
    public void ChangeCar(CarController newCar)
    {
        playerCar = newCar;

        // The camera follows the new car from now on.
        cameraController.SetTarget(newCar.transform);
    }

    void OnDestroy()
    {


    }

    protected GameObject[] currentRoads;


    /// <summary>
    /// Start of the instance.
    /// </summary>
    void Start()
    {
        if (_debugMode)
            return;

        // Two road slots: index 0 is the road being left behind, index 1 the road ahead.
        currentRoads = new GameObject[2];

        _cameraController = FindObjectOfType<CameraController>();

        // Set to End first so the MainMenu transition below sees a previous state other than
        // MainMenu or Options and runs Init and the spawner setup.
        _gameState = eGameState.End;

        SetGameState(eGameState.MainMenu);

        SetMusic(true);

        GuiManager.instance.LimitHUD(true, true, true, true);

        cameraController.ChangeCamera(1);

        // Tells BxAds the game has finished loading.
        BxAds.GetInstance().OnLoaded();
    }

    /// <summary>
    /// Called every frame if the behaviour is enabled.
    /// </summary>
    void LateUpdate()
    {
        if (_debugMode)
            return;

        // Resume lasts only one frame: the next LateUpdate turns it into Play through
        // SetGameState, which also switches the GUI back to the HUD.
        if (_gameState == eGameState.Play)
        {
            UpdateInGamePlayerCarData();
        }
        else if (_gameState == eGameState.Resume)
        {
            SetGameState(eGameState.Play);
        }
        else if (_gameState == eGameState.Begin)
        {

            // Only level 0 and the level equal to spawner count minus 2 start straight away; e.g.
            // with 6 spawners, levels 0 and 4 do, while levels 1 to 3 wait on the MissionBrief
            // screen that ChangeInterface shows.
            if (_currentLevel == 0
            || _currentLevel == PrefabsList.instance.GetSpawnerCount() - 2)
            {
                SetGameState(eGameState.Play);
            }
        }
    }

    /// <summary>
    /// Revive.
    /// </summary>
    public void Revive()
    {
        // The z position is kept so the new car goes back to the same distance, centered on x = 0.
        Vector3 previousCarPosition = playerCar.transform.position;

        // Destroys the crashed car and spawns a fresh one at the default start point, which the
        // line below then moves.
        SpawnPlayerCar();
        // Camera coroutines are stopped before retargeting, so none of them keeps acting on the
        // old target.
        cameraController.StopAllCoroutines();

        cameraController.SetTarget(playerCar.transform);

        playerCar.transform.position = new Vector3(0, 0, previousCarPosition.z);

        // Clears a 50-unit radius around the revive point on the given layer mask: obstacles get
        // Disable and enemies get Reset, through SendMessage that needs no receiver.
        Collider[] cols = Physics.OverlapSphere(playerCar.transform.position, 50f, 104448);

        foreach (Collider col in cols)

            if (col.tag == "Obstacle")
            {
                col.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
            }
            else if (col.tag == "Enemy")
            {
                col.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
            }

        // Raises the next revive cost in ChangeInterface: (reviveTimes + 1) * 5000, clamped to
        // 5000..25000.
        reviveTimes += 1;

        playerCar.maxSpeed = levelController.maxSpeed;

        // changeUI false keeps the current GUI; only the time scale is set back to 1 for Play.
        SetGameState(eGameState.Play, false);
    }


    /// <summary>
    /// Initialize spawners, score and pickups
    /// </summary>
    public void Init()
    {
        // Reads the field, not the property, so nothing is searched for; the old spawner's
        // coroutines are stopped before its object is destroyed.
        if (_levelConfig != null)
        {
            _levelConfig.StopAllCoroutines();
            Destroy(_levelConfig.gameObject);
        }

        // Enemies, obstacles and ragdolls are returned to their pools by turning off
        // PoolObject.IsActive, not destroyed.
        DestroyObstacles();
        DestroyZombies();
        DestroyRagdolls();

        VFXController.instance.Clear();

        // Only the counters are reset; the type of each entry set in Awake stays.
        for (int i = 0; i < _achievements.Length; i++)
        {
            _achievements[i].quantity = 0;
        }

        _score = 0;
        _distance = 0;
        _kills = 0;
        _killScore = 0;
        _checkpointCount = 0;
        _lastKillTime = -1;
        _comboValue = 0;


        _checkMeters = 0;
        _checkIncrementalKills = 0;

        _lastKills = 0;

        _startCrashes = 0;

        _reviveTimes = 0;


        // Each run gets a new car, and the camera is retargeted to it.
        SpawnPlayerCar();
        cameraController.StopAllCoroutines();

        cameraController.SetTarget(playerCar.transform);

        // Drops any pending combo payout, so a combo from the previous run cannot add points to
        // this one.
        CancelInvoke("ResetComboValue");
    }

    public void OnZombieKill()
    {
        // Combos never build on the level equal to spawner count minus 2.
        if (_currentLevel != PrefabsList.instance.GetSpawnerCount() - 2)
        {
            // the player killed a zombie, restart the combo timeout
            CancelInvoke("ResetComboValue");

            _comboValue++;

            // Larger combos get less time before they end: combo 1 to 5 waits 2.75 s, 6 to 10
            // waits 2.0 s, 11 to 30 waits 1.25 s, and 31 or more waits 0.8 s.
            float comboTimeout = comboValue > 5 ? (comboValue > 10 ? (comboValue > 30 ? 0.8f : 1.25f) : 2.0f) : 2.75f;

            // Invoke runs on scaled time, so the timeout does not run out while the game is paused
            // at time scale 0.
            Invoke("ResetComboValue", comboTimeout);
        }
    }

    public void ResetComboValue()
    {
        // Also cancels the pending invoke when the method is called directly rather than through
        // the timeout.
        CancelInvoke("ResetComboValue");


        // Combos of 5 or more pay 50 points per kill, e.g. a combo of 8 adds 400 to _score; two
        // floating texts above the car show the multiplier and the bonus, each starting with
        // inline quad markup.
        if (_comboValue >= 5)
        {
            AudioController.instance.PlayComboFinishSound();

            VFXController.instance.ComboTextFadeEffect(
                 "<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + _comboValue.ToString("n0", Configuration.Instance.currentCulture) + "!", 1.5f, playerCar.transform.position + Vector3.up * 4.75f, Common.redColor, 2f);

            VFXController.instance.ComboTextFadeEffect(
                "<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 /> " + (_comboValue * 50).ToString("n0", Configuration.Instance.currentCulture), 1f, playerCar.transform.position + Vector3.up * 4, Common.greenColor, 2f);

            _score += _comboValue * 50;
        }

        // The combo is cleared whether or not it paid out.
        _comboValue = 0;
    }

    /// <summary>
    /// Destroy all objects with Zombie tag.
    /// </summary>
    void DestroyZombies()
    {
        // Only objects that carry a PoolObject are deactivated; tagged objects without one are
        // left alone.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            PoolObject po = go.GetComponent<PoolObject>();

            if (po != null) po.IsActive = false;
        }
    }

    /// <summary>
    /// Destroys the obstacles.
    /// </summary>
    void DestroyObstacles()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            PoolObject po = go.GetComponent<PoolObject>();

            if (po != null) po.IsActive = false;
        }
    }

    /// <summary>
    /// Destroys the pick ups.
    /// </summary>
    void DestroyCollectables()
    {
        // Unlike the other clean-up methods, pickups are destroyed outright, not pooled.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Collectable"))
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Destroy all objects with Ragdoll tag.
    /// </summary>
    void DestroyRagdolls()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Ragdoll"))
        {
            PoolObject po = go.GetComponent<PoolObject>();

            if (po != null) po.IsActive = false;
        }
    }

    /// <summary>
    /// Initializes the roads.
    /// </summary>
    protected virtual void InitializeRoads()
    {
        // Reuses the road ahead by moving it to the origin; a random environment is taken from the
        // pool only when that slot is empty.
        if (currentRoads[1] == null)
        {
            currentRoads[1] = GlobalPool.instance.GetElement(levelController.enviromentList[Random.Range(0, levelController.enviromentList.Length)], Vector3.zero, Quaternion.identity, false);
        }
        else {

            currentRoads[1].transform.position = Vector3.zero;
        }

        // The road behind is returned to the pool.
        if (currentRoads[0] != null)
        {
            currentRoads[0].GetComponent<PoolObject>().IsActive = false;
        }
    }

    /// <summary>
    /// Spawns the road.
    /// </summary>
    public void SpawnRoad()
    {
        // Shifts the two slots forward: the old road behind is released, the road ahead becomes
        // the road behind, and a new random road is placed 400 units past it, e.g. from z = 800 to
        // z = 1200.
        if (currentRoads[0] != null)
        {
            currentRoads[0].GetComponent<PoolObject>().IsActive = false;
        }

        currentRoads[0] = currentRoads[1];

        // Reads _levelConfig directly rather than the lazy property, so a level spawner must
        // already be assigned.
        currentRoads[1] = GlobalPool.instance.GetElement(_levelConfig.enviromentList[Random.Range(0, _levelConfig.enviromentList.Length)], currentRoads[0].transform.position + (Vector3.forward * 400), Quaternion.identity, false);
    }

    /// <summary>
    /// Spawns the spawner at the z index.
    /// </summary>
    /// <param name="z">The z index.</param>
    void SpawnObstacleSpawner(float z, int spawnerIndex)
    {
        // Every new spawner stops the endless coroutine, so at most one endless spawn loop runs.
        if (endlessSpawnCoroutine != null)
            StopCoroutine(endlessSpawnCoroutine);

        // MainMenu passes index 0 and Begin passes currentLevel + 1, so level 0 reaches the
        // endless branch.
        if (spawnerIndex != 1) //If Not Endless Level
        {
            // The spawned prefab's LevelModuleController becomes _levelConfig and sets the car's
            // top speed.
            GameObject go = Instantiate(PrefabsList.instance.GetSpawners()[spawnerIndex], new Vector3(0, 0, z), new Quaternion(0, 0, 0, 0)) as GameObject;

            _levelConfig = go.GetComponent<LevelModuleController>();

            playerCar.maxSpeed = levelController.maxSpeed;
        }
        else //Endless Level
        {
            // The endless coroutine starts at the given z; _levelConfig is not replaced here.
            endlessSpawnCoroutine = StartCoroutine(endlessLevelController.SpawnLevelsCoroutine(new Vector3(0, 0, z)));
        }

        // Roads are reset after the spawner has been set up.
        InitializeRoads();
    }

    /// <summary>
    /// Spawns the player car.
    /// </summary>
    void SpawnPlayerCar()
    {
        // Unity's bool conversion is false for a missing or destroyed car, so only a live car is
        // destroyed.
        if (playerCar)
        {
            Destroy(playerCar.gameObject);
        }

        // The prefab is chosen by the car type stored in Configuration, then placed at z = 50,
        // slightly above the ground.
        GameObject playerCarPrefab = PrefabsList.instance.getPlayerCar(Configuration.Instance.getPlayerCarType());
        GameObject newCar = Instantiate(playerCarPrefab, new Vector3(0, .05f, 50), new Quaternion(0, 0, 0, 0)) as GameObject;
        playerCar = newCar.GetComponent<CarController>();

        newCar.rigidbody.velocity += Vector3.down; //this fix the car spawn over obstacles
    }

    /// <summary>
    /// Sets the state of the game.
    /// </summary>
    /// <param name="pState">P state.</param>
    public void SetGameState(eGameState pState)
    {
        // Default overload that also changes the GUI.
        SetGameState(pState, true);
    }

    public void SetGameState(eGameState pState, bool changeUI)
    {
        // Every transition resets the camera to a full-screen viewport.
        cameraController.camera.rect = new Rect(0, 0, 1, 1);

        // Runs before _gameState is assigned, so UpdateGameState still sees the previous state;
        // the MainMenu check relies on this.
        UpdateGameState(pState);

        UpdateAudio(pState);

        // Win saves here; End saves in ChangeInterface only when no revive is offered.
        if (pState == eGameState.Win)
        {
            SavePlayerGameInfo();
        }

        // Must be assigned before ChangeInterface, because the parameterless UpdateTimeScale used
        // as a GUI callback reads _gameState.
        _gameState = pState;

        if (changeUI)
            ChangeInterface(pState);
        else
            UpdateTimeScale(pState);
    }

    /// <summary>
    /// Updates the audio between the game states.
    /// </summary>
    /// <param name="pState">The game state to change the audio to.</param>
    void UpdateAudio(eGameState pState)
    {
        // States not listed below (Play, Resume) get half engine volume; Begin gets full volume,
        // and the other listed states mute the engine.
        if (playerCar) playerCar.audioVolume = 0.5f;

        switch (pState)
        {
            // Music changes only for MainMenu and Begin; the other states keep the track that is
            // already playing.
            case eGameState.MainMenu:
                AudioController.instance.PlayMenuMusic();
                break;
            case eGameState.Begin:
                if (playerCar) playerCar.audioVolume = 1;  //engine start audio.

                AudioController.instance.PlayGameMusic();
                break;
            case eGameState.Pause:
                if (playerCar) playerCar.audioVolume = 0;
                break;
            case eGameState.Win:
                if (playerCar) playerCar.audioVolume = 0;
                break;
            case eGameState.End:
                if (playerCar) playerCar.audioVolume = 0;
                break;
            case eGameState.MissionBrief:
                if (playerCar) playerCar.audioVolume = 0;
                break;
            case eGameState.Options:
                if (playerCar) playerCar.audioVolume = 0;
                break;
        }
    }

    /// <summary>
    /// Updates the time scale between the game states.
    /// </summary>
    /// <param name="pState">The game state to change the time scale with.</param>
    void UpdateTimeScale(eGameState pState)
    {
        // Only Pause freezes time; every other state runs at normal speed.
        if (pState == eGameState.Pause)
        {
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// Parameterless version that reads _gameState, so it can be passed to ChangeGUI as a callback.
    /// </summary>
    void UpdateTimeScale()
    {
        if (_gameState == eGameState.Pause)
            Time.timeScale = 0.0f;

        else
            Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Calls a method delayed by one frame
    /// </summary>
    /// <returns>The method on next frame.</returns>
    /// <param name="methodName">Method name.</param>
    /// <param name="delay">Delay.</param>
    IEnumerator CallMethodNextFrame(string methodName, float delay)
    {
        // Waits for the end of the current frame, then invokes with the delay scaled by timeScale,
        // e.g. a delay of 2 at time scale 0.5 becomes 1.
        yield return new WaitForEndOfFrame();

        Invoke(methodName, delay * Time.timeScale);
    }

    /// <summary>
    /// Updates the game state.
    /// </summary>
    /// <param name="pState">P state.</param>
    void UpdateGameState(eGameState pState)
    {
        switch (pState)
        {
            case eGameState.MainMenu:

                // The world is rebuilt only when coming from a state other than MainMenu or
                // Options, so moving between the menu and options keeps the scene.
                if (_gameState != eGameState.MainMenu && _gameState != eGameState.Options)
                {
                    Init();
                    cameraController.ChangeCamera(1);

                    // Uses spawner 0, placed 10 units ahead of the car, and lets the car move.
                    SpawnObstacleSpawner(playerCar.transform.position.z + 10, 0);
                    playerCar.Stopped = false;
                }

                break;
            case eGameState.End:

                // End and Win both mark the car as crashed.
                playerCar.isCrashed = true;

                break;
            case eGameState.Win:

                playerCar.isCrashed = true;

                break;
            case eGameState.Begin:

                // Begin always rebuilds the run, switches to camera 0 and holds the car Stopped
                // until Play.
                Init();

                cameraController.ChangeCamera(0);

                SpawnObstacleSpawner(playerCar.transform.position.z + 10, _currentLevel + 1);
                playerCar.Stopped = true;

                break;
            case eGameState.Play: 
                playerCar.Stopped = false;
                break;
            case eGameState.Pause:
                break;
            case eGameState.Resume:
                break;
            case eGameState.Options:
                break;
        }
    }

    /// <summary>
    /// Changes GUI between the game states.
    /// </summary>
    /// <param name="pState">The game state to change to.</param>
    void ChangeInterface(eGameState pState)
    {
        switch (pState)
        {
            case eGameState.MainMenu:
                GuiManager.instance.ChangeGUI(GUIType.MainMenu, UpdateTimeScale);
                break;
            case eGameState.End:

                // A revive is offered if a rewarded ad is ready or the cash stock covers the cost,
                // e.g. 0 revives cost 5000, 2 cost 15000, and 6 would cost 35000 but are clamped
                // to 25000.
                bool isRewardedReady = BxAds.GetInstance().IsRewardedAdAvailableToShow();
                float reviveCost = Mathf.Clamp((reviveTimes + 1) * 5000, 5000, 25000);

                if (isRewardedReady || ZombieStore.instance.FindCurrency("Cash").Stock >= reviveCost)
                {
                    GuiManager.instance.ChangeGUI(GUIType.Revive, UpdateTimeScale);
                }
                else
                {
                    // With no revive possible, the stats are saved now, then the end screen is
                    // shown and its callback calls CallBxAdsDie(false, 0.5f).
                    SavePlayerGameInfo();
                    GuiManager.instance.ChangeGUI(GUIType.EndGame, () =>
                    {
                        GuiManager.instance.CallBxAdsDie(false, 0.5f);
                    });
                }

                break;
            case eGameState.Win:
                // The debrief callback restores the time scale and then calls CallBxAdsDie(true,
                // 0.5f).
                GuiManager.instance.ChangeGUI(GUIType.MissionDebrief, () =>
                {
                    UpdateTimeScale();
                    GuiManager.instance.CallBxAdsDie(true, 0.5f);
                });
                break;
            case eGameState.Play:
                GuiManager.instance.ChangeGUI(GUIType.HUD, UpdateTimeScale);
                break;
            case eGameState.Begin:
                // MissionBrief is shown only for levels 1 to spawner count minus 3; other levels
                // keep the current GUI and LateUpdate moves them to Play.
                if (_currentLevel > 0 && _currentLevel < PrefabsList.instance.GetSpawnerCount() - 2)
                    GuiManager.instance.ChangeGUI(GUIType.MissionBrief, UpdateTimeScale);
                break;
            case eGameState.Pause:
                // Time scale is set here because this ChangeGUI call has no callback.
                UpdateTimeScale();
                GuiManager.instance.ChangeGUI(GUIType.Options);
                break;
            // No GUI change; LateUpdate turns Resume into Play on the next frame.
            case eGameState.Resume:
                break;
            case eGameState.Options:
                GuiManager.instance.ChangeGUI(GUIType.Options, UpdateTimeScale);
                break;
        }
    }

    public void SetMusic(bool pInGame)
    {

    }

    /// <summary>
    /// Saves the high score, zombie kills and distance traveled in PlayerPrefs.
    /// </summary>
    public void SavePlayerGameInfo()
    {
        // The high score uses TotalScore; only the still-buffered kills and meters are added,
        // because earlier parts were already added when a tier was crossed.
        Configuration.Instance.SetHighScore(TotalScore);

        Configuration.Instance.AddTotalKills(_checkIncrementalKills);
        Configuration.Instance.AddTotalMeters((int)_checkMeters);

        // Per-run bests for kills and distance.
        Configuration.Instance.SetMaxKills(_kills);
        Configuration.Instance.SetMaxMeters((int)_distance);

        // Reports TotalScore, cut to a whole number, to the leaderboard ID given.
        BxAds.GetInstance().GPGReportScore((long)TotalScore, "CgkIj_-4_f8OEAIQBg");

        // Cash equals TotalScore times moneyPerPoint, e.g. 1500 * 0.1 = 150; the store is saved
        // only when Give returns true.
        if (ZombieStore.instance.Give("Cash", TotalScore * moneyPerPoint))
        {
            ZombieStore.instance.Save();
        }

        // Achievements are updated after the totals above are stored.
        UpdateAchievements();
        Configuration.Instance.UpdateAchievementLevels();
    }

    void UpdateAchievements()
    {
        // Each of the five distance tiers gets one step per 100 buffered meters, e.g. 250 meters
        // gives 2 steps.
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDA", (int)(_checkMeters / 100));
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDQ", (int)(_checkMeters / 100));
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDg", (int)(_checkMeters / 100));
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDw", (int)(_checkMeters / 100));
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQEA", (int)(_checkMeters / 100));

        // Each of the five kill tiers gets the buffered kill count.
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQFg", _checkIncrementalKills);
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQFw", _checkIncrementalKills);
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGA", _checkIncrementalKills);
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGQ", _checkIncrementalKills);
        BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGg", _checkIncrementalKills);

        // One-off unlocks for distance, kills and score are checked only at level 0.
        if (currentLevel == 0)
        { //only achievements not modifiers if in default that is endless mode

            if (_distance >= 1000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQAQ");

            if (_distance >= 2000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQAg");

            if (_distance >= 5000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQAw");

            if (_distance >= 7000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQBA");

            if (_distance >= 10000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQBQ");

            if (_kills >= 25)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQEQ");

            if (_kills >= 50)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQEg");

            if (_kills >= 100)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQEw");

            if (_kills >= 250)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQFA");

            if (_kills >= 500)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQFQ");

            if (TotalScore >= 10000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQHA");

            if (TotalScore >= 20000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQHQ");

            if (TotalScore >= 30000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQHg");

            if (TotalScore >= 40000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQHw");

            if (TotalScore >= 50000f)
                BxAds.GetInstance().GPUnlockAchievement("CgkIj_-4_f8OEAIQIA");
        }
    }


    void UpdateInGamePlayerCarData()
    {
        // The speedometer's Distance is treated as the distance covered this frame.
        float distanceThisFrame = playerCar.speedometer.Distance;

        _distance += distanceThisFrame;
        // Best streaks without a pickup and without a crash keep their maximum values.
        _achievements[(int)AchievementType.metersWithOutPickup].quantity = Mathf.Max(_achievements[(int)AchievementType.metersWithOutPickup].quantity, (int)playerCar.distanceWithoutPickUp);
        _achievements[(int)AchievementType.metersWithoutCrash].quantity = Mathf.Max(_achievements[(int)AchievementType.metersWithoutCrash].quantity, (int)playerCar.distanceWithoutCrash);

        _achievements[(int)AchievementType.metersTotal].quantity = (int)_distance;

        _score += distanceThisFrame * _pointsPerDistance;

        _checkMeters += distanceThisFrame;

        // A flush happens only when the stored total plus the buffer passes a tier not yet
        // reached, as told by AchievementTotalMetersCurrent; e.g. 49,900 stored plus 150 buffered
        // is 50,050, above 50,000 at tier 0.
        bool updated = Configuration.Instance.GetTotalMeters() + _checkMeters > 1000000 && Configuration.Instance.AchievementTotalMetersCurrent < 5;

        updated |= Configuration.Instance.GetTotalMeters() + _checkMeters > 500000 && Configuration.Instance.AchievementTotalMetersCurrent < 4;

        updated |= Configuration.Instance.GetTotalMeters() + _checkMeters > 250000 && Configuration.Instance.AchievementTotalMetersCurrent < 3;

        updated |= Configuration.Instance.GetTotalMeters() + _checkMeters > 100000 && Configuration.Instance.AchievementTotalMetersCurrent < 2;

        updated |= Configuration.Instance.GetTotalMeters() + _checkMeters > 50000 && Configuration.Instance.AchievementTotalMetersCurrent < 1;

        if (updated)
        {
            Configuration.Instance.AddTotalMeters((int)_checkMeters);

            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDA", (int)(_checkMeters / 100));
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDQ", (int)(_checkMeters / 100));
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDg", (int)(_checkMeters / 100));
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQDw", (int)(_checkMeters / 100));
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQEA", (int)(_checkMeters / 100));
            Configuration.Instance.UpdateAchievementLevels();

            // Cleared so the same meters are not added twice.
            _checkMeters = 0;
        }

        // _kills is raised elsewhere; only the change since the last frame goes into the buffer.
        _checkIncrementalKills += _kills - _lastKills;

        _lastKills = kills;

        // The same tier check for kills, with thresholds from 500 to 10000.
        updated = Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 10000 && Configuration.Instance.AchievementTotalKillsCurrent < 5;

        updated |= Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 5000 && Configuration.Instance.AchievementTotalKillsCurrent < 4;

        updated |= Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 2500 && Configuration.Instance.AchievementTotalKillsCurrent < 3;

        updated |= Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 1000 && Configuration.Instance.AchievementTotalKillsCurrent < 2;

        updated |= Configuration.Instance.GetTotalKills() + _checkIncrementalKills > 500 && Configuration.Instance.AchievementTotalKillsCurrent < 1;

        if (updated)
        {
            Configuration.Instance.AddTotalKills(_checkIncrementalKills);

            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQFg", _checkIncrementalKills);
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQFw", _checkIncrementalKills);
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGA", _checkIncrementalKills);
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGQ", _checkIncrementalKills);
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGg", _checkIncrementalKills);

            Configuration.Instance.UpdateAchievementLevels();

            _checkIncrementalKills = 0;
        }

        // Any change in the crash count reports one step, even if the count rose by more than one
        // in the same frame.
        if (_achievements[(int)AchievementType.crash].quantity != _startCrashes)
        {
            _startCrashes = _achievements[(int)AchievementType.crash].quantity;
            BxAds.GetInstance().GPUnlockIncrementalAchievement("CgkIj_-4_f8OEAIQGw", 1);
        }
    }

    public void OnCarCrash()
    {
        // A crash ends the run; ChangeInterface then shows either the revive screen or the end
        // screen.
        SetGameState(eGameState.End);
    }


    public static Game _instance;

    /// <summary>
    /// Set in the inspector to skip all setup and per-frame logic in this class.
    /// </summary>
    [SerializeField] public bool _debugMode;
}
