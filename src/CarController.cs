/*
 * Drives a player car forward along a road on a rigidbody, steering it sideways from an Inputer's
 * axis and turning its yaw to match its sideways drift. Start reads upgrade quantities from the
 * store to set armor health, mass and suspension, then loads a weapon prefab. Each physics step
 * FixedUpdate moves the car, lets attached zombies shove it and clamps it to the road, while
 * Update feeds a Speedometer for distance and sets the engine pitch. A crash comes either from
 * obstacle hits draining health or from rolling past 80 degrees; both paths record achievement
 * distances, and a real crash ends the game one second later. Setting Stopped freezes the body and
 * skips both update loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Market;

public class CarController : MonoBehaviour {
	/// <summary>
	/// Holds steering and button state written by input code and read by MoveCar and
	/// LimitMovements; the enabled flags block steering toward a road edge the car is pinned
	/// against.
	/// </summary>
	public class Inputer {
        public float horizontal=0;
		public bool reload;
		public bool fire;
		public bool leftEnabled=true;
		public bool rightEnabled=true;
		public float aimHorizontal;

        /// <summary>
        /// Stores the axis but zeroes it when it points toward a disabled side, e.g. 0.7 with
        /// rightEnabled false becomes 0.
        /// </summary>
        public void SetAxis(float pHorizontal)
        {
            horizontal = pHorizontal;
            if (pHorizontal > 0 && !rightEnabled)
                horizontal = 0;
            if (pHorizontal < 0 && !leftEnabled)
                horizontal = 0;
        }

        public void SetReload(bool isPressed)
        {
            reload = isPressed;

        }

        public void SetFire(bool isPressed)
        {
            fire = isPressed;
        }

        public void SetAimAxis(float pHorizontal)
        {
            aimHorizontal = pHorizontal;
        }
	}

	/// <summary>
	/// Tracks per-frame travel along z only and derives display speeds from forward velocity.
	/// </summary>
	public class Speedometer
	{
		public Vector3 lastPos;
		public float KPH = 0;
		public float MPH = 0;
		public float Distance = 0;
		public float TotalDistance = 0;

		public Speedometer()
		{
			Distance = 0;
			TotalDistance = 0;
		}

		/// <summary>
		/// Zeroing x and y makes Distance the change in z alone, so sideways steering and bumps add
		/// nothing to the odometer. KPH is twice the passed velocity, and MPH divides that by the
		/// kilometres in a mile.
		/// </summary>
		public void CalcSpeed(Vector3 currentPosition, float pVelocity)
		{
			currentPosition.x = 0;
			currentPosition.y = 0;

			Distance = Vector3.Distance(lastPos, currentPosition);
			lastPos = currentPosition;
			TotalDistance += Distance;
			KPH = pVelocity * 2f;
			MPH = KPH / 1.609344f;
		}

	}

	public float maxSpeed = 120f;
	public float acceleration = 5.0f;
	/// <summary>
	/// Lateral acceleration is this base plus the per-level value times handlingLevel; MoveCar also
	/// uses that sum as the sideways speed under which steering still applies.
	/// </summary>
	public float baseHandlingAcceleration = 25f;
	public float handlingAccelerationPerLevel = 10;
    public float handlingMaxSpeed = 50f;
	public float maxAngle = 25f;
	/// <summary>
	/// Each weight upgrade level scales mass and suspension spring by this fraction, e.g. 0.1 × 3
	/// levels gives ×1.3.
	/// </summary>
	public float weightPerLevel = 0.1f;

	public float carLenght = 6f;
	public float _basePushForce = 5000f;

	[SerializeField] private ePlayerCarType _carType;
	[SerializeField]
	private GameObject[] _wheels;
	[SerializeField]
	private WheelCollider[] _wheelColliders;
    public MeshRenderer[] ignoreMaterials;

    /// <summary>
    /// One entry per armor upgrade; LoadArmor shows only the chosen entry's objects and takes its
    /// Health as max health.
    /// </summary>
    [System.Serializable]
    public struct ArmorLevel {
        public GameObject[] objectsToEnable;
        public GameObject[] detachables;
        public int Health;
    }

    [SerializeField]
    private GameObject _weaponHolder;
    /// <summary>
    /// Weapon prefabs that currentWeaponIndex selects from, wrapping around in ChangeWeapon.
    /// </summary>
    [System.Serializable]
    struct WeaponList {
        public ePlayerCarType carType;
        public GameObject[] weapons;
    }
    [SerializeField]
    WeaponList _weaponList;
    
    public int currentSkin;
    public ArmorLevel[] armorLevels;
    public int currentArmorLevel;
    public int maxHealth;

    public int health;
    
	public int currentWeaponIndex;
    public Light frontLight;
    
    public WeaponController weapon {
        get
        {
            return _weapon;
        }
    }

    private Inputer inputer;

    private bool _inGame;
    private Game _game;
    private CameraController _camara;
    private WeaponController _weapon;
    /// <summary>
    /// Zombies clinging to the car; a non-empty list switches on ApplyPush, and KillAttachedEnemies
    /// empties it.
    /// </summary>
    public List<ZombieController> AttachedEnemies;
    private Animator _animator;

    private bool _playSkidSound;
    private float _skidSoundTime;
    private GameObject _sparkPrefab;
    private GameObject _FlamesPrefab;
    private bool _isCrashed = false;

    public bool isCrashed
    {
        get { return _isCrashed; }
        set { _isCrashed = value;}
    }

    [SerializeField]
    private bool _stopped;

    /// <summary>
    /// Setting true makes the body kinematic so physics stops moving it; Update and FixedUpdate
    /// also return early while it is set.
    /// </summary>
    public bool Stopped  
    {
        get { return _stopped; }
        set { 
            _stopped = value;
            if (value)
                rigidbody.isKinematic = true; 
            else
                rigidbody.isKinematic = false; 
        }
    }

	private bool _IACarRaceLeft;
    public bool _turbo;

    public int handlingLevel=0;
    public float handlingCurrentSpeed;

    public float currentSpeed = 0f;
	private GameObject[] _particles;

    [SerializeField]
    private PhysicMaterial crashMaterial;

	/// <summary>
	/// Timers for the ApplyPush cycle: a waiting and a pushing phase for the upward pull and for
	/// the shorter sideways pulses, with _pullRight choosing the side.
	/// </summary>
	private float _nextPushUpTimer = 0;
	private float _nextPushSideTimer = 0;
	private float _pushingUpTimer = 0;
	private float _pushingSideTimer = 0;
	private bool _pullRight = false;
	public float _pushForceMultiplier;
	private bool _isBeingPulledUp = false;
	private bool _isBeingPulledSide = false;

	/// <summary>
	/// Running distances since the last crash and since the last pickup; crash paths fold them into
	/// best-distance achievements and then zero them.
	/// </summary>
	public float distanceWithoutCrash=0;
	public float distanceWithoutPickUp=0;

	private float elapsedRotation;
	private sbyte lastRotState;

	Coroutine turboCoroutine;

	public float distance;
    private AudioSource _audioSource;

    /// <summary>
    /// The audio source
    /// </summary>
    /// <value>The audio source.</value>
    public AudioSource audioSource
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    /// <summary>
    /// The getter caches the AudioSource; the setter writes only once it is cached, so a set before
    /// any read of audioSource or audioVolume changes nothing.
    /// </summary>
    public float audioVolume
    {
        get
        {
            if (_audioSource==null)
                _audioSource = GetComponent<AudioSource>();
            return _audioSource.volume;
        }
        set
        {            
            if (_audioSource!=null)
            _audioSource.volume = value;
        }
    }


	private void Awake() {
        _animator = GetComponent<Animator>();
		// The list is created here in Awake, before any Start runs.
		AttachedEnemies = new List<ZombieController>();
		distance = 0;
        _isCrashed = false;
    }

    public void SetSoundEnabled(bool value) {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
            source.enabled = value;
    }

    public bool _testMode=false;
	// Use this for initialization
	void Start () {
		// Being in game depends on a Game instance existing; without one the car neither moves nor
		// gets clamped, unless test mode below builds one.
		_game = Game.instance;

		if(_game != null)
			_inGame = true;
		else
			_inGame = false;

		if (frontLight != null) 
		{
			frontLight.enabled = _inGame;
			StartCoroutine(FailLights(5f,10f));
		}

		speedometer = new Speedometer ();
		speedometer.lastPos = transform.position;

		inputer = new Inputer();

		_IACarRaceLeft = false;
		_playSkidSound = false;
		_skidSoundTime = 0;

		
		// Upgrades load before the weapon, and a weapon is only created here if none exists yet,
		// using the saved index.
		LoadUpgrades ();
		if(weapon == null)
		{
            currentWeaponIndex = Configuration.Instance.GetWeaponIndex();
			LoadWeapon ();
		}

		_camara = GameObject.Find("Main Camera").GetComponent<CameraController>();

		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
		}

		// Lowering the centre of mass half a unit below the origin steadies the car against
		// tipping.
		rigidbody.centerOfMass = new Vector3 (0, -0.5f, 0);
		// Test mode forces in-game play with a temporary Game whose roadWidth is 9, so
		// LimitMovements pins x within ±8.
		if (_testMode) {
			_inGame=true;
			_game = new GameObject().AddComponent<Game>();
			_game.roadWidth = 9f;
			_game._debugMode=true;
		}
	}

    /// <summary>
    /// Flickers the headlight while the car runs: after a random wait it toggles 15 minus a random
    /// 6–14 times, i.e. 1 to 9 toggles spaced 0.05–0.15 s apart, then forces the light back on. The
    /// loop ends once the car crashes, stops or leaves the game.
    /// </summary>
    IEnumerator FailLights(float maxTime, float minTime) {
        while (!_isCrashed && _inGame && !_stopped) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minTime, maxTime));
            int times = UnityEngine.Random.Range(6, 15);
            for (int i = times; i < 15 && !_isCrashed && _inGame && !_stopped; i++) {
                
                frontLight.enabled = !frontLight.enabled;
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.15f));
            }
            frontLight.enabled = true;
        }
    }

	public Inputer getInputer() {
        return inputer;
	}

    /// <summary>
    /// Reads handling and weight levels from store products keyed by car type plus a suffix. Mass
    /// and each wheel's spring are multiplied rather than set, so calling this again compounds the
    /// scaling.
    /// </summary>
    public void LoadUpgrades() {
        LoadArmor();
        handlingLevel = Mathf.RoundToInt(Store.Current.FindProduct(_carType.ToString() + "Handling").Quantity);
        int weightLevel = Mathf.RoundToInt(Store.Current.FindProduct(_carType.ToString() + "Weight").Quantity);
        rigidbody.mass *= 1 + (weightPerLevel * weightLevel);
        foreach (WheelCollider wc in _wheelColliders) {
            JointSpring jSpring = wc.suspensionSpring;
            jSpring.spring *= 1 + (weightPerLevel * weightLevel);
            wc.suspensionSpring = jSpring;
        }
    }

    /// <summary>
    /// Clamps the purchased armor quantity to a valid index (e.g. 7 with three levels gives 2),
    /// hides every level's objects before showing the chosen level's, and refills health to that
    /// level's value.
    /// </summary>
    public void LoadArmor() {
        Product armorLevelProduct = Store.Current.FindProduct(_carType.ToString() + "Armor");
        int armorLevelInteger = Mathf.RoundToInt(armorLevelProduct.Quantity);

        if (armorLevelInteger >= armorLevels.Length)
            armorLevelInteger = armorLevels.Length - 1;
        else if (armorLevelInteger < 0)
            armorLevelInteger = 0;

        currentArmorLevel = armorLevelInteger;

        for (int i = 0; i < armorLevels.Length; i++)
            foreach (GameObject obj in armorLevels[i].objectsToEnable)
                obj.SetActive(false);
        foreach (GameObject obj in armorLevels[armorLevelInteger].objectsToEnable)
            obj.SetActive(true);

        maxHealth = armorLevels[armorLevelInteger].Health;
        health = maxHealth;
    }

    /// <summary>
    /// Returns the first active object named WeaponHolder among this object and its children;
    /// activeSelf ignores whether its parents are active.
    /// </summary>
    private GameObject FindWeaponHolder() {
        foreach (Transform t in GetComponentsInChildren<Transform>())
            if (t.gameObject.name == "WeaponHolder" && t.gameObject.activeSelf)
                return t.gameObject;

        return null;
    }

    /// <summary>
    /// Sets the level of the autoaim of the weapon.
    /// Level 1--> Player Selected
    /// Level 2--> Cheats
    /// </summary>
    /// <param name="level">Level.</param>
    public void SetAutoAimLevel(int level) {
        // Levels other than 1 and 2 leave auto-aim unchanged, and without a weapon nothing
        // happens.
        if (!_weapon)
            return;
        if (level == 1) {
            _weapon.SetAutoAim(1, 20f, 10f);
        } else if (level == 2) {
            _weapon.SetAutoAim(2, 4f, 15f);
        }
    }

    /// <summary>
    /// Replaces the mounted weapon with the prefab at currentWeaponIndex. With no current weapon it
    /// first re-reads the saved index from Configuration, overriding the field, and an out-of-range
    /// index at either check returns with nothing changed.
    /// </summary>
    public void LoadWeapon()
	{
        if (_weaponHolder == null)
            return;

        if (currentWeaponIndex >= _weaponList.weapons.Length || currentWeaponIndex<0)
            return;

        if (_weapon!=null)
        {
            Destroy(_weapon.gameObject);
        } else
        {
            currentWeaponIndex = Configuration.Instance.GetWeaponIndex();
            if (currentWeaponIndex >= _weaponList.weapons.Length || currentWeaponIndex<0)
                return;
        }

        // The holder is looked up again on every load, so the weapon mounts on whichever
        // WeaponHolder child is active at that moment.
        _weaponHolder = FindWeaponHolder();

		GameObject weaponPrefab = _weaponList.weapons[currentWeaponIndex];

		GameObject newWeapon = Instantiate(weaponPrefab) as GameObject;
		newWeapon.transform.parent = _weaponHolder.transform;
		newWeapon.transform.localRotation = Quaternion.identity;
		newWeapon.transform.localPosition = Vector3.zero;

		_weapon = newWeapon.GetComponent<WeaponController>();

        // Auto-aim comes from Configuration with fixed values, overriding anything SetAutoAimLevel
        // set before; Crash later turns updateEnabled off again.
        int autoAim = Configuration.Instance.GetAutoAim();
        _weapon.SetAutoAim(autoAim, 4f, 25f);
		_weapon.updateEnabled = true;
	}

    //Cambia al siguente arma en la secuencia, con rotación
	public void ChangeWeapon(bool next)
	{		
        // Wraps around the list: with three weapons, next from index 2 gives 0 and previous from 0
        // gives 2.
        if (next) {
            currentWeaponIndex = (currentWeaponIndex == _weaponList.weapons.Length - 1) ? 0 : currentWeaponIndex + 1;
        } else {
            currentWeaponIndex = (currentWeaponIndex == 0) ? _weaponList.weapons.Length-1 : currentWeaponIndex-1;
        }
        LoadWeapon();
	}

    //Busca un arma por eWeaponType, cambia al arma apropiada
    public bool ChangeWeapon(eWeaponType weaponType) {
        // Every matching prefab triggers a LoadWeapon, so with duplicate types the last match ends
        // up mounted; false means no weapon changed.
        bool result = false;
        for (int i = 0; i < _weaponList.weapons.Length; i++)
        {
            if (_weaponList.weapons[i].GetComponent<WeaponController>().weaponType == weaponType) {
                currentWeaponIndex = i;
                LoadWeapon();
                result = true;
            }
        }
        return result;
    }

    private void MoveCar()
    {
        // Repeats the Inputer's side check because LimitMovements may disable a side after the
        // axis was set.
        if ((inputer.horizontal > 0 && !inputer.rightEnabled) || (inputer.horizontal < 0 && !inputer.leftEnabled))
            inputer.horizontal = 0;

        handlingCurrentSpeed = rigidbody.velocity.x;
        currentSpeed = rigidbody.velocity.z;

        // Below maxSpeed the car accelerates forward; above it, z velocity is eased down by at
        // most 5 per step. Turbo instead pulls z velocity toward 100 regardless of maxSpeed.
        if (!_turbo) {
            if (rigidbody.velocity.z < maxSpeed)
                rigidbody.AddForce(transform.forward * acceleration, ForceMode.Acceleration);
            else if (rigidbody.velocity.z > maxSpeed)
                rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, maxSpeed), 5f);
        } else {
            rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, 100f), 5f);
        }

        // Steering force grows with upgrades, e.g. 25 + 10 × 2 = 45, and applies only while
        // sideways speed is under that same value. speedFactor scales it by forward speed over
        // maxSpeed and triples it when the input opposes the current drift, so reversing direction
        // takes less time.
        float handlingAcceleration = baseHandlingAcceleration + handlingAccelerationPerLevel * handlingLevel;
        if (inputer.horizontal != 0 && Mathf.Abs(rigidbody.velocity.x) < handlingAcceleration) {
            float speedFactor = currentSpeed / maxSpeed;
            if ((inputer.horizontal > 0 && rigidbody.velocity.x < 0) || (inputer.horizontal < 0 && rigidbody.velocity.x > 0))
                speedFactor *= 3;
            rigidbody.AddForce(Vector3.right * inputer.horizontal * handlingAcceleration * speedFactor, ForceMode.Acceleration);
        } else {
            // Without steering input, a force proportional to sideways speed pushes it back toward
            // zero, e.g. vx 4 gives an acceleration of −12.
            float counterVelocity = -rigidbody.velocity.x;
            rigidbody.AddForce(Vector3.right * counterVelocity * 3f, ForceMode.Acceleration);
        }

        // Yaw follows the drift: 2 × maxAngle × clamp(speed ratio × vx/vz). With maxAngle 25, half
        // of maxSpeed and vx/vz 0.2 that is 50 × 0.1 = 5 degrees; moving backward or standing
        // still keeps the current yaw.
        Vector3 rotation = rigidbody.rotation.eulerAngles;
        Vector3 direction = rigidbody.velocity.normalized;
        if (direction.z > 0)
            rotation.y = maxAngle * 2f * Mathf.Clamp(currentSpeed / maxSpeed * (direction.x / direction.z), -1f, 1f);
        rigidbody.MoveRotation(Quaternion.Euler(rotation));
    }

	void FixedUpdate()
	{
		if(_stopped)
			return;

        // Wheel visuals update even while crashed or out of game; UpdateWheelRotation itself
        // returns once Crash has disabled the wheel colliders.
        UpdateWheelRotation();
        
        if (_inGame)
        {
            //Si no esta crasheado puede moverse sino el auto se queda clavado

            if (!_isCrashed)
            {
                MoveCar();

                if (AttachedEnemies.Count > 0)
                {
                    ApplyPush();
                }
            }
            

            //Limites de auto, siempre tienen que estar aplicados
            LimitMovements();
        }
		
	}

	/// <summary>
	/// Created in Start and fed each frame by Update.
	/// </summary>
	public Speedometer speedometer;

	void Update () {
		if (_stopped)
			return;

		if (_inGame && !_isCrashed) {
			// Each frame's z travel is added to the total and to both streak counters, only while
			// in game and not crashed.
			speedometer.CalcSpeed (this.transform.position, this.gameObject.rigidbody.velocity.z);
			distance+=speedometer.Distance;
			distanceWithoutCrash+=speedometer.Distance;
			distanceWithoutPickUp+=speedometer.Distance;
		}

        if (!_isCrashed) {
            // Engine pitch is forward speed over 35, rounded to two decimals and capped at 1.2,
            // e.g. 28 gives 0.8 and 50 gives 1.2.
            float finalSpeed = Mathf.Round(currentSpeed / 35f * 100) / 100;
            finalSpeed = Mathf.Clamp(finalSpeed, 0, 1.2f);
            audioSource.pitch = finalSpeed;
        }
    }

	/// <summary>
	/// Keeps the car within height, road and angle limits each physics step, and turns a roll into
	/// a crash.
	/// </summary>
	private void LimitMovements() {
		Vector3 newPos = (rigidbody.position);
		// Height cap is 10, doubled to 20 once crashed; crossing it also applies a downward
		// velocity change of 2.
		float maxY = 10;
		if (_isCrashed)
			maxY *= 2;
		if (newPos.y > maxY)
        {
			newPos.y = maxY;
			rigidbody.AddForce(Vector3.down*2, ForceMode.VelocityChange); // Agrega una fuerza extra para compensar
		}
        // The road clamp is at ±(roadWidth − 1) and blocks input toward that edge; both sides
        // re-enable only back inside ±(roadWidth − 1.2). With roadWidth 9 that is ±8 and ±7.8, so
        // the 0.2 band keeps the flags from toggling every step at the edge.
        if (!_isCrashed) {
            if (newPos.x < -(_game.roadWidth - 1)) {
                newPos.x = -(_game.roadWidth - 1);
                if (inputer.leftEnabled) {
                    inputer.horizontal = 0;
                    inputer.leftEnabled = false;
                }
            } else if (newPos.x > _game.roadWidth - 1) {
                newPos.x = _game.roadWidth - 1;
                if (inputer.rightEnabled) {
                    inputer.horizontal = 0;
                    inputer.rightEnabled = false;
                }
            } else if (newPos.x > -(_game.roadWidth - 1.2f) && newPos.x < (_game.roadWidth - 1.2f)) {
                inputer.rightEnabled = true;
                inputer.leftEnabled = true;
            }

            // Euler angles come in 0–360, so values above 180 are negative tilts: pitch is held
            // between −15 and 5 degrees and yaw within ±maxAngle.
            Vector3 rotation = (rigidbody.rotation.eulerAngles);
            if (rotation.x > 5 && rotation.x <= 180) {
                rotation.x = 5;
            } else if (rotation.x > 180 && rotation.x < (360f - 15f)) {
                rotation.x = (360 - 15);
            }

            if (rotation.y > maxAngle && rotation.y <= 180) {
                rotation.y = maxAngle;
            } else if (rotation.y > 180 && rotation.y < (360 - maxAngle)) {
                rotation.y = (360 - maxAngle);
            }

            // A roll past 80 degrees either way, i.e. z between 80 and 280, counts a rollover,
            // records the crash-free distance and crashes the car; the clamped rotation is still
            // applied afterward.
            if (rotation.z > 80 && rotation.z <= 180) {
                _game.achievements[(int)AchievementType.rollOver].quantity += 1;
                if (_game.achievements[(int)AchievementType.metersWithoutCrash].quantity <= distanceWithoutCrash)
                    _game.achievements[(int)AchievementType.metersWithoutCrash].quantity = (int)distanceWithoutCrash;
                distanceWithoutCrash = 0;
                Crash();
            }

            else if (rotation.z > 180 && rotation.z < 280) {
                _game.achievements[(int)AchievementType.rollOver].quantity += 1;
                if (_game.achievements[(int)AchievementType.metersWithoutCrash].quantity <= distanceWithoutCrash)
                    _game.achievements[(int)AchievementType.metersWithoutCrash].quantity = (int)distanceWithoutCrash;
                distanceWithoutCrash = 0;
                Crash();
            }
            rigidbody.MoveRotation(Quaternion.Euler(rotation));
        }
        // Position is written back even when crashed, so the height cap still holds for the wreck.
        rigidbody.MovePosition(newPos);
	}

    /// <summary>
    /// Places each wheel mesh under its collider and spins grounded ones; _wheels and
    /// _wheelColliders must share indexes.
    /// </summary>
    private void UpdateWheelRotation() {
        if (!_wheelColliders[0].enabled)
            return;
        
        for (int i = 0; i < _wheels.Length; i++) {
            //Maximos distsanceito inicial
            float distanceFixed = _wheelColliders[i].suspensionDistance;
            RaycastHit hit;
            //sin el colider no tiene que buscar impactos con el piso
            //Si existe un suspension distance calcula en funcion del punto de impacto
            if (distanceFixed > 0 && Physics.Raycast(_wheelColliders[i].transform.position, -Vector3.up, out hit, _wheelColliders[i].radius + _wheelColliders[i].suspensionDistance)) {
                float dF = Vector3.Distance(_wheelColliders[i].transform.position - Vector3.up * _wheelColliders[i].radius, hit.point);
                distanceFixed *= dF / _wheelColliders[i].suspensionDistance;
            }
            Vector3 wheelPosition = _wheelColliders[i].transform.position + distanceFixed * -Vector3.up;
            _wheels[i].transform.position = wheelPosition;
        }
        //Rotacíon de las ruedas en función de velocidad de rotación
        float rotationSpeed = rigidbody.velocity.z * 25 * Time.fixedDeltaTime;
        for (int i = 0; i < _wheelColliders.Length; i++) {
            if ((_wheels.Length > i) && _wheelColliders[i].isGrounded)
                _wheels[i].transform.Rotate(rotationSpeed, 0, 0);
        }
    }

	public void Crash()
    {
        Crash(false);
    }

    /// <summary>
    /// Turns the car into a loose physics wreck: heavier and damped, with wheel colliders off and
    /// mesh colliders given crashMaterial and moved to layer 8. A real crash puts the centre of
    /// mass 1.5 units up, while a fake one centres it.
    /// </summary>
    public void Crash(bool fakeCrash)
	{
		currentSpeed = 0;
        rigidbody.isKinematic = true;
        rigidbody.mass = 500;
		rigidbody.drag = 0.3f;
		rigidbody.angularDrag = 0.5f;
        if (fakeCrash)
            rigidbody.centerOfMass = Vector3.zero;
        else
            rigidbody.centerOfMass = Vector3.up* 1.5f;

        foreach(MeshCollider meshCollider in GetComponentsInChildren<MeshCollider>()){
            meshCollider.material = crashMaterial;
            meshCollider.gameObject.layer = 8; //ColliderCar
        }
        foreach(WheelCollider wc in _wheelColliders) {
            wc.enabled = false;
        }
        rigidbody.isKinematic = false;
        // Attached zombies die and the weapon stops firing and updating; _weapon is used here
        // without a check.
        KillAttachedEnemies();
		_weapon.SetFirePressed(false);
        _weapon.updateEnabled = false;
        audioVolume = 0;
        // Only the first crash can schedule SetGameEnd a second later and shake the camera, and
        // only if it is real; a fake crash still sets _isCrashed, so a later real crash does not
        // schedule the game end.
        if (!_isCrashed) {
            if (!fakeCrash) {
                Invoke("SetGameEnd", 1);
                //Shake Camera
                Camera.main.GetComponent<CameraController>().ShakeCamera(2f, 0.8f, 24f);
            }
            _isCrashed = true;
        }
		// Best streak distances are stored as integers, and the counters reset on every call,
		// including repeat crashes.
		if (_game.achievements[(int)AchievementType.metersWithoutCrash].quantity <= distanceWithoutCrash)
			_game.achievements[(int)AchievementType.metersWithoutCrash].quantity = (int)distanceWithoutCrash;
		distanceWithoutCrash=0;
		if (_game.achievements[(int)AchievementType.metersWithOutPickup].quantity < distanceWithoutPickUp)
			_game.achievements[(int)AchievementType.metersWithOutPickup].quantity=(int)distanceWithoutPickUp;
		distanceWithoutPickUp=0;

        AudioController.instance.PlayBigCrash(Vector3.zero);
        _game.ResetComboValue();
	}

    #region GameStates

	void SetGameEnd()
	{
		_game.SetGameState (eGameState.End);
    }
    #endregion

    /// <summary>
    /// Alternates two shoves while zombies cling on. After 2 s of waiting, a 1.5 s upward pull
    /// lifts one side; during the wait, every 0.5 s a 0.25 s sideways pulse runs. Both phases flip
    /// _pullRight when they start, so the side of the next up-pull depends on how many side pulses
    /// came before it.
    /// </summary>
    void ApplyPush()
	{
		if (_isBeingPulledUp) {
			_pushingUpTimer+= Time.fixedDeltaTime;
			if (_pushingUpTimer <= 1.5f) {
				// Force points sit at the bottom of wheel colliders 3 and 2 at the car's z, so at
				// least four wheel colliders are needed.
				Vector3 forcePos = new Vector3(_wheelColliders[3].transform.position.x, _wheelColliders[3].transform.position.y - _wheelColliders[3].radius, transform.position.z);
				Vector3 forcePos2 = new Vector3(_wheelColliders[2].transform.position.x, _wheelColliders[2].transform.position.y - _wheelColliders[2].radius, transform.position.z);
				int numZombies = 0;
				// With _pullRight, zombies left of the car (smaller x) push up at wheel 3's point;
				// otherwise those to the right push at wheel 2's.
				if (_pullRight) {
					float forceValue = 0;
					for (int i = AttachedEnemies.Count; i > 0; i--) {		
						var attachedEnemy = AttachedEnemies[i - 1];
						if (attachedEnemy.transform.position.x < transform.position.x) {
							numZombies ++;
							forceValue += attachedEnemy.basePushForce * attachedEnemy.pushMultiplier;
						}
					}

					// The scaling yields twice the average push times 1 + (n − 1)/4: two zombies
					// of push 10 sum to 20, ×50 is 1000, +25% is 1250, ×0.02 is 25.
					if (numZombies > 0) {
						forceValue *= (100f/numZombies);
						forceValue += forceValue*((numZombies-1)/4f); 
					}

					forceValue *= 0.02f;

					var forceDirection = transform.up;

					rigidbody.AddForceAtPosition(forceDirection * forceValue, forcePos);
				} else {
					float forceValue = 0;
					for (int i = AttachedEnemies.Count; i > 0; i--) {		
						var attachedEnemy = AttachedEnemies[i - 1];
						if (attachedEnemy.transform.position.x > transform.position.x) {
							numZombies++;
							forceValue += attachedEnemy.basePushForce * attachedEnemy.pushMultiplier;
						}
					}

					if (numZombies > 0) {
						forceValue *= (100f/numZombies);
						forceValue += forceValue*((numZombies-1)/4f);
					}

					forceValue *= 0.02f;

					var forceDirection = transform.up;
					
					rigidbody.AddForceAtPosition(forceDirection * forceValue, forcePos2);
				}
			} else {
				_nextPushUpTimer = 0;
				_isBeingPulledUp = false;
			}
		} else {
			_nextPushUpTimer += Time.fixedDeltaTime;
			if (_nextPushUpTimer >= 2f) {
				_pushingUpTimer = 0;
				_isBeingPulledUp = true;
				_pullRight = !_pullRight;
			} else {
				if (_isBeingPulledSide) {
					_pushingSideTimer += Time.fixedDeltaTime;
					if (_pushingSideTimer <= 0.25f) {
						// Each zombie pulls the car toward its own side with four times its push,
						// so zombies on both sides partly cancel.
						for (int i = AttachedEnemies.Count; i > 0; i--) {		
							var attachedEnemy = AttachedEnemies[i - 1];

							float forceValue = attachedEnemy.basePushForce * attachedEnemy.pushMultiplier;
							Vector3 forceDirection;

							if (attachedEnemy.transform.position.x < transform.position.x) {
								forceDirection = Vector3.left;
							} else {
								forceDirection = Vector3.right;
							}

							forceValue *= 4;
							rigidbody.AddForce(forceDirection * forceValue);
						}
					} else {
						_nextPushSideTimer = 0;
						_isBeingPulledSide = false;
					}
				} else {
					_nextPushSideTimer += Time.fixedDeltaTime;
					if (_nextPushSideTimer >= 0.5f) {
						_pushingSideTimer = 0;
						_isBeingPulledSide = true;
						_pullRight = !_pullRight;
					}
				}
			}
		}
	}

	/// <summary>
	/// True only if every wheel collider touches ground; an empty array gives true.
	/// </summary>
	public bool IsGrounded()
	{
		foreach(WheelCollider wc in _wheelColliders) {
			if( !wc.isGrounded)
				return false;
		}
		return true;
	}

	public void KillAttachedEnemies()
	{
        int count = AttachedEnemies.Count-1;
		// Walks backward so Remove never shifts an entry not yet visited; Clear then empties the
		// list regardless.
		for(int i = count; i>=0; i--)
		{
			var enemy = AttachedEnemies[i];
			enemy.Kill();
			AttachedEnemies.Remove(enemy);
		}
		AttachedEnemies.Clear ();
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("Collectable")) {
			// Disabling the collider keeps it from triggering again.
			other.enabled = false;
			Debug.Log("Collectable Get!");
		}
	}

	/// <summary>
	/// Waits the given seconds, then runs callback, skipping a null one.
	/// </summary>
	IEnumerator WaitAndCall(float time, Action callback){
		yield return new WaitForSeconds (time);
		if (callback != null) {
			callback();
		}
	}

    void OnCollisionEnter(Collision col) {
        if (col.gameObject.tag == "Obstacle") {
            ObstacleController obstacle = col.gameObject.GetComponent<ObstacleController>();
            // Only active, damaging obstacles hurt, and only before the car has crashed; the
            // obstacle's parent is told through SendMessage.
            if (obstacle && obstacle.doesDamage && obstacle.isActive && !_isCrashed) {
                obstacle.transform.parent.gameObject.SendMessage("OnChildCollision");
                _game.achievements[(int)AchievementType.crash].quantity++;
                if (_game.achievements[(int)AchievementType.metersWithoutCrash].quantity <= distanceWithoutCrash)
                    _game.achievements[(int)AchievementType.metersWithoutCrash].quantity = (int)distanceWithoutCrash;
                distanceWithoutCrash = 0;
                //Shake Camera
                Camera.main.GetComponent<CameraController>().ShakeCamera(0.6f, 0.8f, 6f);
                AudioController.instance.PlaySmallCrash(col.contacts[0].point);

                // Health drops by one per hit. Reaching exactly zero crashes the car; any other
                // hit cuts forward z speed to a third (e.g. 90 to 30) and shakes off attached
                // zombies.
                if (--health == 0) {
                    Crash();
                } else {
                    //Slows down
                    Vector3 velo = rigidbody.velocity;
                    velo.z /= 3; //Lowers vertical velocity
                    rigidbody.velocity = velo;
                    KillAttachedEnemies();
                }
            }
        }

        if (col.gameObject.tag == "Enemy") {
            ZombieController enemy = col.gameObject.GetComponent<ZombieController>();
            // Zombies hit while airborne or attached give no shake or sound.
            if(enemy.state != eEnemy.OnAir && enemy.state != eEnemy.Attached)
            {
                Camera.main.GetComponent<CameraController>().ShakeCamera(0.3f, 0.6f, 10f);
                AudioController.instance.PlaySmallCrash(col.contacts[0].point);
            }
        }
    }

/// <summary>
/// Returns the serialized car type that prefixes the store product keys.
/// </summary>
public ePlayerCarType getCarType()
	{
		return this._carType;
	}
}
