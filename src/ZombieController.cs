/*
 * Drives one enemy character through a life cycle: it wanders inside a bounds box, turns
 * aggressive when the player car comes close, chases and jumps at the car, clings to it with four
 * IK limbs, and finally dies or is switched off. The current phase lives in _state. Update runs
 * UpdateIA once per frame while IAactive is true, and OnCollisionEnter moves the unit between
 * phases on contact. LateUpdate then bends the limbs toward grip points stored relative to the
 * car. Init must run before the unit is used. Die, Disable and Reset end its run and remove it
 * from the car's AttachedEnemies list, while every kill path adds points and counters to the
 * shared Game.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RootMotion.FinalIK;
public class ZombieController : MonoBehaviour {
	[SerializeField]
	private eZombieType zombieType;
	/// <summary>
	/// Awake and the attach code index entries 0 to 3, so the array needs at least four limbs.
	/// Entries 0 and 1 act as hands and 2 and 3 as feet: foot 2 is measured against hand 0, and
	/// foot 3 against hand 1. IKLimb is a struct, so the code always writes through _limbs[i].
	/// Writing to a local copy would leave the array unchanged.
	/// </summary>
	[SerializeField]
	private IKLimb[] _limbs;
	/// <summary>
	/// When the attach succeeds, the body is shifted so this bone lands midway between the hand and
	/// foot grips, and again onto the car surface.
	/// </summary>
	[SerializeField]
	private Transform _hip;

	[SerializeField]
	private float _baseHealth = 100;
	[SerializeField]
	private float _maxHealth = 100;
	[SerializeField]
	private float _basePushForce = 5000;
	/// <summary>
	/// Init resets this to 1. It rises by _pushMultiplierIncrement for every 7 seconds spent
	/// attached and drops by the same step on each obstacle hit, with a floor of 1. Example: 1 →
	/// 1.02 after 7 s attached, then back to 1.0 after one obstacle.
	/// </summary>
	[SerializeField]
	private float _pushMultiplier = 1;
	[SerializeField]
	private float _pushMultiplierIncrement = 0.02f;

	/// <summary>
	/// Speed used by WanderAround when it starts walking toward a new random point.
	/// </summary>
	public float WalkSpeed = 3.0f;

	/// <summary>
	/// Replaced with the car's forward (z) velocity when the unit aggroes, so the inspector value
	/// is overwritten at that point.
	/// </summary>
	public float RunSpeed = 25.0f;

	public float Acceleration = 5;

	#region Public Fields (Runtime)
	/// <summary>
	/// Added to game.killScore on every rewarded kill. Multiplied by Game.instance.moneyPerPoint
	/// and floored, it also forms the floating money text.
	/// </summary>
	[SerializeField]
	public float _killPoints;

	[SerializeField]
	private AnimationCurve _difficultyScale;

	/// <summary>
	/// Recomputed every Update as the car's speed plus 15. Example: a car at 20 gives 35. It caps
	/// chase acceleration and jump launch speed.
	/// </summary>
	public float maxSpeed = 100;

	#endregion

	#region Private Fields
	/// <summary>
	/// Time the enemy waits before starts walking
	/// </summary>
	public float IdleTime = 1;


	/// <summary>
	/// Current movement speed. It is zero while idle, WalkSpeed while wandering, and starts from
	/// the car's z speed when chasing, then grows each frame.
	/// </summary>
	private float _currentSpeed = 0;

	/// <summary>
	/// Is this enemy still running on the scene?
	/// </summary>
	public bool IAactive = false;

	/// <summary>
	/// The acceleration actually read by ChaseCar, TryJump and Jump.
	/// </summary>
	public float acceleration = 50;

	public float MaxJumpHeight = 1.5f;

	[SerializeField]
	private CapsuleCollider _weaponCollider;

	/// <summary>
	/// Ground move boundaries
	/// </summary>
	public Bounds MoveBoundaries;

	/// <summary>
	/// Chasing target point
	/// </summary>
	public Vector3 _currentMovePoint = Vector3.zero;

	/// <summary>
	/// Init sets this to IdleTime + 1 and puts _currentMovePoint at the unit's position. The first
	/// WanderAround call therefore counts as arrived, the timer is already past IdleTime, and the
	/// unit picks a destination at once.
	/// </summary>
	private float _idleTimer = 0;
	private HealthBar _healthBar;

	public eEnemy _state = eEnemy.Passive;

	/// <summary>
	/// Starts at _maxHealth on Init and is lowered by DoDamage, DoFireDamage and obstacle hits
	/// while attached.
	/// </summary>
	[SerializeField]
	private float _currentHealth;

	public eZombieType Type { get; set; }
	#endregion
	private CarController _playerCar;
	/// <summary>
	/// Fetched from game once and cached. Several damage paths read _playerCar directly and rely on
	/// this getter having filled it, which Update does on its first run.
	/// </summary>
	public CarController playerCar {
		get {
			if(_playerCar == null) {
				_playerCar = game.playerCar;
			}
			return _playerCar;
		}
	}
	private Game _game;
	/// <summary>
	/// Lazily caches the Game singleton on first access.
	/// </summary>
	public Game game {
		get {
			if(_game == null) {
				_game = Game.instance;
			}
			return _game;
		}
	}
	/// <summary>
	/// OnFire and onFireTimer work as a pair: SetOnFire loads the timer, and Update counts it down,
	/// clearing OnFire and stopping the repeating DoFireDamage call at zero.
	/// </summary>
	public bool OnFire = false;
	private float onFireTimer = 0;
	private float fireOriginalEmissionRatio;
	/// <summary>
	/// Created the first time SetOnFire ignites the unit. A run-over kill hands it to the ragdoll,
	/// and a fire death keeps it under this transform.
	/// </summary>
	private FlameController onFireEffect;
	private float _fireDamage;
	private Renderer[] allRenderers;

	private float _pushTimer = 0;
	/// <summary>
	/// Pose held relative to the car while Attached. Each frame it eases toward targetTransform and
	/// is then turned back into a world pose.
	/// </summary>
	private Vector3 _carAttachPosition = Vector3.zero;
	private Quaternion _carAttachRotation = Quaternion.identity;

	Vector3 targetPosition = Vector3.zero;

	GameObject mockGO;
	/// <summary>
	/// Its localPosition and localRotation receive the pose worked out while the unit is parented
	/// to the car, so both are relative to the car. The Attached state eases toward them.
	/// </summary>
	fakeTransform targetTransform;

	Quaternion targetRotation = Quaternion.identity;

	/// <summary>
	/// Counts time spent Attached. Every 7 seconds it wraps to zero and raises _pushMultiplier.
	/// </summary>
	private float _attachedTimer = 0f;

	#region Unity Callbacks
	/// <summary>
	/// Caches child components and builds a LimbIK solver for the first four limbs. Each chain runs
	/// bone1 → bone2 → bone3 with this transform as root, and the bend direction follows the
	/// animated pose. The IK weights stay at zero until grips are set, so nothing bends before the
	/// unit attaches.
	/// </summary>
	void Awake() {
		_healthBar = GetComponentInChildren<HealthBar>();
		allRenderers = GetComponentsInChildren<Renderer>();
		_audioSource = GetComponent<AudioSource>();

		for(int i = 0; i < 4; i++) {
			_limbs[i].LimbIK = new RootMotion.FinalIK.LimbIK();
			_limbs[i].LimbIK.solver.SetChain(_limbs[i].bone1, _limbs[i].bone2, _limbs[i].bone3, transform);
			_limbs[i].LimbIK.solver.bendModifier = RootMotion.FinalIK.IKSolverLimb.BendModifier.Animation;
			_limbs[i].LimbIK.solver.bendModifierWeight = 1;
		}
		_animation["run"].speed = 3f;
		_animation["jumping"].speed = 3f;
		_animation["walk"].speed = 1.5f;
		_animation["fallDead"].speed = 0.6f;

	}
	/// <summary>
	/// Runs Init once so a unit placed in the scene starts in the Passive state with full health.
	/// </summary>
	void Start() {
		Init();
	}
	/// <summary>
	/// Interval in seconds between the checks for units left behind. Update calls CheckDisable
	/// every 3 seconds instead of every frame.
	/// </summary>
	private float _disableTimer = 3f;
	private float _elapsedTime = 0f;
	/// <summary>
	/// With no player car nothing happens, not even the fire countdown. Otherwise it ticks the
	/// periodic cleanup check, updates the speed cap, runs the AI when IAactive is set, and times
	/// out burning.
	/// </summary>
	void Update() {
		if(!playerCar) {
			return;
		}
		_elapsedTime += Time.deltaTime;
		if(_elapsedTime >= _disableTimer) {
			CheckDisable();
			_elapsedTime = 0;
		}
		maxSpeed = playerCar.rigidbody.velocity.magnitude + 15;

		if(IAactive) {
			UpdateIA();
		}

		if(OnFire) {
			onFireTimer -= Time.deltaTime;
			if(onFireTimer <= 0) {
				OnFire = false;
				CancelInvoke("DoFireDamage");
			}
		}
	}

	/// <summary>
	/// Switches the unit off once it falls more than 25 units behind the car along z. Example: car
	/// at z=100, unit at z=74 → disabled; a unit at z=76 stays.
	/// </summary>
	private void CheckDisable() {
		if(playerCar) {
			if(transform.position.z < playerCar.transform.position.z - 25) {
				Disable();
			}
		}
	}

	/// <summary>
	/// Renderers come from the array cached in Awake, while colliders are looked up afresh on each
	/// call. Setting this behaviour's enabled flag also stops Update and LateUpdate from running.
	/// </summary>
	public void SetMainComponentsEnabled(bool value) {
		foreach(var renderer in allRenderers) {
			renderer.enabled = value;
		}
		foreach(var collider in GetComponentsInChildren<Collider>()) {
			collider.enabled = value;
		}
		_animation.enabled = value;
		enabled = value;
	}
	#endregion

	#region Public Methods (Runtime)
	/// <summary>
	/// Deactivate unit functionality
	/// Includes other game references
	/// </summary>
	public void Reset() {
		// Ends the unit's run without rewards. It halts coroutines and invokes, hides it, drops it
		// from the car's list, marks it Dead and makes the rigidbody kinematic. It also clears
		// every limb's attach, reach and weights so LateUpdate stops driving the IK.
		StopAllCoroutines();
		CancelInvoke();
		SetMainComponentsEnabled(false);
		playerCar.AttachedEnemies.Remove(this);
		_state = eEnemy.Dead;
		OnFire = false;
		var fireEffect = GetComponentInChildren<FlameController>();
		if(fireEffect) {
			fireEffect.Disable();
		}

		if(rigidbody && !rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.isKinematic = true;
		}
		for(int limbIndex = 0; limbIndex < _limbs.Length; limbIndex++) {
			_limbs[limbIndex].isAttached = false;
			_limbs[limbIndex].tryReach = false;
			_limbs[limbIndex].gripPositionWeight = 0;
			_limbs[limbIndex].gripRotationWeight = 0;
		}
		_animation.Stop();
	}

	/// <summary>
	/// Configure enemy unit to be ready to use
	/// </summary>
	public void Init() {
		// Rebuilds a fresh Passive unit. Components are switched on before the rigidbody is made
		// non-kinematic and its velocities are zeroed. Health and the health bar are both set from
		// _maxHealth. The animation restarts and snaps to idle with a zero-length crossfade.
		StopAllCoroutines();
		_weaponCollider.enabled = true;
		gameObject.layer = 12;
		_weaponCollider.gameObject.layer = 23;
		_stopMovement = false;
		_idleTimer = IdleTime + 1;
		_currentSpeed = 0;
		_currentMovePoint = transform.position;
		_state = eEnemy.Passive;
		OnFire = false;
		CancelInvoke();
		var fireEffect = GetComponentInChildren<FlameController>();
		if(fireEffect) {
			fireEffect.Disable();
		}
		SetMainComponentsEnabled(true);
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		_pushMultiplier = 1;

		_currentHealth = _maxHealth;
		_healthBar.Init(_maxHealth);
		_animation.Stop();
		_animation.Play();
		_currentAnimation = "idle";
		_animation.CrossFade(_currentAnimation, 0);
	}

	/// <summary>
	/// Gets a random 2D point on the move bounds
	/// </summary>
	public Vector3 Pick2DPointOnBounds() {
		// Picks random x and z inside MoveBoundaries at height 0.2, then linecasts from the unit
		// at that same height. If something on the masked layer blocks the line, the point is
		// pulled back from the hit by the collider radius so the unit stops short of it. Example:
		// walking from x=0 toward x=10, a hit at x=6 with radius 0.5 gives x=5.5. The result has
		// y=0.
		var point = new Vector3();
		point.x = Random.Range(MoveBoundaries.min.x, MoveBoundaries.max.x);
		point.z = Random.Range(MoveBoundaries.min.z, MoveBoundaries.max.z);
		point.y = 0.2f;
		float radius = GetComponent<CapsuleCollider>().radius;
		// Only layer 15 blocks the path.
		LayerMask mask = 1 << 15;
		var p = transform.position;
		p.y = 0.2f;
		RaycastHit hit;
		if(Physics.Linecast(p, point, out hit, mask)) {
			point = hit.point - (p - point).normalized * radius;
		}
		point.y = 0;
		return point;
	}
	/// <summary>
	/// Moves enemy unit to a random point on the move bounds
	/// </summary>
	public void MoveToRandom2DPointOnBounds() {
		// Teleports the unit and sets the move point to the same spot, so WanderAround treats it
		// as arrived and idles before wandering again.
		transform.position = Pick2DPointOnBounds();
		_currentMovePoint = transform.position;
	}

	/// <summary>
	/// Picks a random point around the enemy and runs away from it
	/// </summary>
	/// <returns>Direction to run away</returns>
	public Vector3 PickDirection(Vector2 rangeBottomLeft, Vector2 rangeTopRight) {
		// Offsets the unit's position by a random amount, where the range's x maps to world x and
		// its y to world z. It returns the unit vector from that offset point back to the unit,
		// which points away from it. A zero offset gives a zero vector.
		var randomPoint = rigidbody.position;

		randomPoint.x += Random.Range(rangeBottomLeft.x, rangeTopRight.x);
		randomPoint.z += Random.Range(rangeBottomLeft.y, rangeTopRight.y);
		return (rigidbody.position - randomPoint).normalized;
	}

	/// <summary>
	/// Spawns an exploding ragdoll with two blood particles and sets it on fire. The flames use the
	/// capsule's radius and height as scale and its center as position. This object itself is left
	/// as it is.
	/// </summary>
	public void ExplodeForceFire(Vector3 explosionPoint, float force, float radius) {
		GameObject ragDoll = VFXController.instance.EnemyRagdollExplosion(transform, explosionPoint, force, radius, _ragdoll, 2);
		var collider = this.collider as CapsuleCollider;
		Vector3 flameScale = new Vector3(collider.radius, collider.height, collider.radius);
		Vector3 flamePosition = collider.center;
		var fp = VFXController.instance.SetOnFire(ragDoll.transform, flamePosition, flameScale, 10f, 25f);
		fp.GetComponent<FlameController>().StartSize = 0.5f;
	}

	/// <summary>
	/// Spawns an exploding ragdoll with the given blood particle count and leaves this object
	/// untouched.
	/// </summary>
	public void ExplodeForce(Vector3 explosionPoint, float force, float radius, int bloodParticles) {
		GameObject ragDoll = VFXController.instance.EnemyRagdollExplosion(transform, explosionPoint, force, radius, _ragdoll, bloodParticles);
	}

	#endregion

	public GameObject ragdollPrefab {
		get {
			return _ragdoll;
		}
		set {
			_ragdoll = value;
		}
	}

	/// <summary>
	/// Finds a hand grip with two sphere casts against layerCar. The first runs along the unit's
	/// forward axis from 5 units behind a point offset from the body, to find the car's side. The
	/// second drops from 10 units above that hit along the car's down axis, to find the top
	/// surface. On success the grip is stored relative to the car at full weight and the unit moves
	/// to layer 24. If either cast misses, the limb stays detached.
	/// </summary>
	private void SetHandPosition(int limbIndex, Vector3 startCheckPosition, float horizontalCheckRadius, float verticalCheckRadius) {
		Vector3 sphereChekPoint = transform.TransformPoint(startCheckPosition) - transform.forward * 5;

		RaycastHit hit;
		if(Physics.SphereCast(sphereChekPoint, horizontalCheckRadius, transform.forward, out hit, Mathf.Infinity, layerCar)) {
			sphereChekPoint = hit.point + playerCar.transform.up * 10;
			if(Physics.SphereCast(sphereChekPoint, verticalCheckRadius, -playerCar.transform.up, out hit, Mathf.Infinity, layerCar)) {
				_limbs[limbIndex].gripPosition = playerCar.transform.InverseTransformPoint(hit.point);
				_limbs[limbIndex].gripPositionWeight = 1;
				_limbs[limbIndex].isAttached = true;
				gameObject.layer = 24;
			}
		}
	}
	/// <summary>
	/// Uses the same two casts as SetHandPosition. It keeps the top-surface point only when the
	/// paired hand grips at least minHandDistance higher; otherwise it keeps the side hit. Example:
	/// hand grip y=1.6, top hit y=1.2 → a gap of 0.4 &lt; 0.6, so the side point is used. The grip
	/// starts at initialWeight.
	/// </summary>
	private void SetFootPosition(int limbIndex, Vector3 startCheckPosition, float horizontalCheckRadius, float verticalCheckRadius, int handIndex, float minHandDistance, float initialWeight) {
		RaycastHit hit;
		RaycastHit hit2;

		Vector3 sphereChekPoint = transform.TransformPoint(startCheckPosition) - transform.forward * 5;

		if(Physics.SphereCast(sphereChekPoint, horizontalCheckRadius, transform.forward, out hit, Mathf.Infinity, layerCar)) {
			sphereChekPoint = hit.point + playerCar.transform.up * 10;
			if(Physics.SphereCast(sphereChekPoint, verticalCheckRadius, -playerCar.transform.up, out hit2, Mathf.Infinity, layerCar)) {
				if(_limbs[handIndex].worldGripPosition(playerCar.transform).y - hit2.point.y >= minHandDistance) {
					_limbs[limbIndex].gripPosition = playerCar.transform.InverseTransformPoint(hit2.point);
				} else {
					_limbs[limbIndex].gripPosition = playerCar.transform.InverseTransformPoint(hit.point);
				}
				_limbs[limbIndex].isAttached = true;
				_limbs[limbIndex].gripPositionWeight = initialWeight;
			}
		}
	}

	/// <summary>
	/// Terminate enemy unit on crash or attach
	/// </summary>
	/// <param name="collision">Which object the enemy unit have hit</param>
	void OnCollisionEnter(Collision collision) {
		// Only the first contact is examined. The other collider is found by checking which side
		// of the contact is this object's main collider. Contacts that involve neither, such as
		// the child weapon collider, are ignored.
		if(collision.contacts.Length == 0) {
			return;
		}
		ContactPoint col = collision.contacts[0];
		var collider = col.otherCollider;

		if(col.thisCollider == this.collider) {
			collider = col.otherCollider;
		} else if(col.otherCollider == this.collider) {
			collider = col.thisCollider;
		} else {
			return;
		}

		// A Passive unit hit by the car counts as run over. It scores the kill and achievements,
		// spawns a crash ragdoll at the capsule point nearest the car's front, hands any flames to
		// the ragdoll and disables itself. Sound and floating text appear only while the game is
		// in Play.
		if(collider.gameObject.CompareTag("PlayerCar")) {
			if(_state == eEnemy.Passive) {
				var playerCar = collider.GetComponent<CarController>();
				var capsuleCollider = (CapsuleCollider)this.collider;
				var playerCollider = collider;
				Vector3 position = playerCollider.bounds.center;
				// Moves the reference point to the front edge of the car's bounds along z.
				position.z += playerCollider.bounds.extents.z;

				game.kills++;
				game.OnZombieKill();
				game.achievements[(int)runOverAchievementType].quantity++;
				game.achievements[(int)AchievementType.runOverZTotal].quantity++;
				game.killScore += _killPoints;
				if(game.gameState == eGameState.Play) {
					_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
					// Mathf.Lerp clamps its factor to 0..1, so a z gap of 0 gives 1, a gap of 25
					// gives 0.625, and any gap of 50 or more gives 0.25. The result scales the
					// value passed to the text effects.
					float timeScale = Mathf.Lerp(1, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z) / 50);

					VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor(_killPoints * Game.instance.moneyPerPoint).ToString(Configuration.Instance.currentCulture), timeScale * 0.7f, transform.position + Vector3.up * 3, Common.greenColor);
					if(game.comboValue > 1) {
						VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture), timeScale * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), transform.position + Vector3.up * 3.65f, Common.redColor);
					}
				}
				var ragDoll = VFXController.instance.CrashEnemyRagdoll(transform, capsuleCollider.ClosestPointOnBounds(position), _ragdoll);
				if(onFireEffect) {
					onFireEffect.gameObject.transform.parent = ragDoll.transform;
				}
				Disable();
			} else if(_state == eEnemy.OnAir) {
				var leftSide = this.transform.position.x < playerCar.transform.position.x;
				var originalPosition = transform.position;
				var originalRotation = transform.rotation;
				var originalParent = transform.parent;

				var originalHipPosition = _hip.localPosition;
				var hipPos = _hip.InverseTransformPoint(transform.position);
				transform.parent = playerCar.transform;
				var newPosition = new Vector3();
				newPosition.x = leftSide ? -1.5f : 1.5f;

				if(leftSide) {
					transform.LookAt(transform.position + Vector3.right);
				} else {
					transform.LookAt(transform.position + Vector3.left);
				}
				newPosition.x = leftSide ? -1.8f : 1.8f;
				newPosition.y = -0.2f;
				var pp = playerCar.transform.InverseTransformPoint(col.point);
				newPosition.z = Mathf.RoundToInt(playerCar.transform.InverseTransformPoint(col.point).z);
				transform.localPosition = newPosition;
				transform.localRotation = leftSide ? Quaternion.Euler(0, 90, 0) : Quaternion.Euler(0, -90, 0);

				// Clears every grip so attachment below starts from a clean slate.
				for(int limbIndex = 0; limbIndex < 4; limbIndex++) {
					_limbs[limbIndex].isAttached = false;
					_limbs[limbIndex].tryReach = false;
					_limbs[limbIndex].gripPosition = Vector3.zero;
					_limbs[limbIndex].gripPositionWeight = 0;
				}

				// Probes only see layers 22 and 24; layer 24 is the one SetHandPosition moves
				// attached units onto.
				int mask = 1 << 22 | 1 << 24;
				Vector3 checkPosition = this.collider.bounds.center;
				// The unit's own collider is disabled so the probes cannot hit itself.
				this.collider.enabled = false;
				int index = 0;
				// Tries z offsets in the order 0, 0, +1, -2, +2, -4, +3, -6. The first offset
				// whose forward sphere cast hits a PlayerCar-tagged collider first is added to the
				// placement z.
				for(int i = 0; i < 4; i++) {
					Vector3 p = checkPosition;
					index = i;
					p.z += index;
					RaycastHit h;
					if(Physics.SphereCast(p - transform.forward * 5, 0.3f, transform.forward, out h, Mathf.Infinity, mask)) {
						if(h.collider.tag == "PlayerCar") {
							newPosition.z += index;
							break;
						}
					}
					p = checkPosition;
					index = -i * 2;
					p.z += index;
					if(Physics.SphereCast(p - transform.forward * 5, 0.3f, transform.forward, out h, Mathf.Infinity, mask)) {
						if(h.collider.tag == "PlayerCar") {
							newPosition.z += index;
							break;
						}
					}
				}
				// After re-placing the unit, one last probe runs from the collider center. If the
				// first thing in front is on the masked layers but isn't the car, the spot is
				// taken, so the unit unparents and dies.
				transform.localPosition = newPosition;
				this.collider.enabled = true;
				checkPosition = this.collider.bounds.center;
				RaycastHit hit;
				if(Physics.SphereCast(checkPosition - transform.forward * 5, 0.3f, transform.forward, out hit, Mathf.Infinity, mask) && hit.collider.tag != "PlayerCar") {
					transform.parent = originalParent;
					Die();
					return;
				}
				// Hands come first because each foot compares its height against the matching
				// hand's grip.
				SetHandPosition(0, new Vector3(-0.4f, 1.5f, 0), 0.5f, 0.15f);
				SetFootPosition(2, new Vector3(-0.5f, 0.5f, 0), 1f, 0.15f, 0, 0.6f, 0.5f);

				SetHandPosition(1, new Vector3(0.4f, 1.5f, 0), 0.5f, 0.15f);
				SetFootPosition(3, new Vector3(0.5f, 0.5f, 0), 1f, 0.15f, 1, 0.6f, 0.5f);


				// The attach only goes ahead if all four limbs found a grip. The body center is
				// the midpoint between the averaged hand grips and the averaged foot grips.
				if(_limbs[0].isAttached && _limbs[1].isAttached && _limbs[2].isAttached && _limbs[3].isAttached) {
					var pHand = (_limbs[0].worldGripPosition(playerCar.transform) + _limbs[1].worldGripPosition(playerCar.transform)) / 2;
					var pFoot = (_limbs[2].worldGripPosition(playerCar.transform) + _limbs[3].worldGripPosition(playerCar.transform)) / 2;

					var bodyCetnter = (pHand + pFoot) / 2;
					var bodyAxis = (pHand - pFoot).normalized;
					var gripAxis = bodyAxis;
					gripAxis.z = 0;
					transform.position += bodyCetnter - _hip.position;

					// Casts at the hip from 10 units behind. The hit must be on the unit's own
					// side of the car's center x, otherwise the attach fails.
					var checkHipPosition = _hip.position - transform.forward * 10;
					if(Physics.SphereCast(checkHipPosition, 0.15f, transform.forward, out hit, Mathf.Infinity, layerCar)) {
						if((hit.point.x < playerCar.transform.position.x && leftSide) || (hit.point.x > playerCar.transform.position.x && !leftSide)) {
							transform.position += hit.point - _hip.position;

							// The pickup path registers the unit on the car and updates the pickup
							// achievements. The meters-without-pickup record keeps only the larger
							// value, and the car's distance counter restarts. Random.Range(1, 3)
							// on ints yields attached1 or attached2.
							playerCar.AttachedEnemies.Add(this);

							game.achievements[(int)pickUpAchievementType].quantity++;
							game.achievements[(int)AchievementType.pickUpZTotal].quantity++;

							if(game.achievements[(int)AchievementType.metersWithOutPickup].quantity < playerCar.distanceWithoutPickUp) {
								game.achievements[(int)AchievementType.metersWithOutPickup].quantity = (int)playerCar.distanceWithoutPickUp;
							}
							playerCar.distanceWithoutPickUp = 0;
							_state = eEnemy.Attached;
							_currentAnimation = "attached" + Random.Range(1, 3);
							_animation.CrossFade(_currentAnimation, 0.3f);

							// The final car-relative pose, nudged 0.5 back, goes into
							// targetTransform. The unit is then returned to its world pose and
							// parent from before the attempt, and _carAttachPosition starts from
							// there, so the Attached state visibly slides the unit onto the car.
							transform.position -= transform.forward * 0.5f;
							targetTransform.localPosition = transform.localPosition;
							targetTransform.localRotation = transform.localRotation;
							transform.position = originalPosition;
							transform.rotation = originalRotation;
							transform.parent = originalParent;
							_carAttachPosition = playerCar.transform.InverseTransformPoint(transform.position);
							_carAttachRotation = Quaternion.FromToRotation(playerCar.transform.forward, transform.forward);
							_attachedTimer = 0;
							rigidbody.isKinematic = false;
							rigidbody.velocity = Vector3.zero;
							rigidbody.angularVelocity = Vector3.zero;
							return;
						}
					}
				}
				// Any failed attach check ends here: the unit unparents and dies.
				transform.parent = originalParent;
				Die();
			} else {
				// Car contact in any other state (Aggroed, Chasing, Jumping, Attached or Dead)
				// kills the unit.
				Die();
			}
		} else if(collider.gameObject.CompareTag("Obstacle")) {
			// An attached unit hitting an obstacle shakes the camera, lowers the push multiplier
			// and takes the obstacle's damage, and the obstacle loses 25 damage. A left or right
			// hit animation plays, then the previous clip is queued. Dying this way scores the
			// kill but adds no achievement.
			if(_state == eEnemy.Attached) {
				var obstacle = collider.gameObject.GetComponent<ObstacleController>();
				if(obstacle) {
					Camera.main.GetComponent<CameraController>().ShakeCamera(0.3f, 0.6f, 10);

					_pushMultiplier -= _pushMultiplierIncrement;
					if(_pushMultiplier < 1) {
						_pushMultiplier = 1;
					}

					_currentHealth -= obstacle.damage;
					_healthBar.Health = _currentHealth;
					obstacle.DecreaseDamage(25);

					string direction;
					if(transform.position.x < playerCar.transform.position.x) {
						direction = "attachedDamageLeft";
					} else {
						direction = "attachedDamageRight";
					}

					_animation.CrossFade(direction, 0.2f);
					_animation.CrossFadeQueued(_currentAnimation, 0.3f);

					if(_currentHealth <= 0) {
						game.kills++;
						game.OnZombieKill();
						game.killScore += _killPoints;
						if(game.gameState == eGameState.Play) {
							_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
							float timeScale = Mathf.Lerp(1, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z) / 50);

							VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor(_killPoints * Game.instance.moneyPerPoint).ToString(Configuration.Instance.currentCulture), timeScale * 0.7f, transform.position + Vector3.up * 3, Common.greenColor);
							if(game.comboValue > 1) {
								VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture), timeScale * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), transform.position + Vector3.up * 3.65f, Common.redColor);
							}
						}
						Die();
					}
				}
			} else if(_state == eEnemy.Passive) {
				// A Passive unit that bumps an obstacle stops moving until the next Init. It is
				// put back on the ground, upright with only its yaw kept, and its velocities are
				// zeroed.
				_stopMovement = true;
				transform.position = new Vector3(transform.position.x, 0, transform.position.z);
				transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			} else {
				Die();
			}
		} else {
			// Contact with anything tagged neither PlayerCar nor Obstacle kills the unit in every
			// state.
			Die();
		}
	}

	/// <summary>
	/// Steps from the attached hand's grip along the car's forward axis by rate until maxDistance
	/// is reached. Example: with 1 and 0.1 that is about ten steps. At each step it casts straight
	/// down from 1000 units above onto layerCar. The last hit wins and is returned relative to the
	/// car. With no hit, the car-relative form of the world origin is returned.
	/// </summary>
	private Vector3 SwipeForSecondHandPosition(IKLimb attachedHand, float maxDistance = 1f, float rate = 0.1f, bool swipeForward = true) {

		bool leftSide = attachedHand.gripPosition.x < 0;
		Vector3 startPosition = attachedHand.worldGripPosition(playerCar.transform);
		Vector3 swipeDirection;
		if((attachedHand.ikGoal == AvatarIKGoal.RightHand && leftSide) || (attachedHand.ikGoal == AvatarIKGoal.LeftHand && !leftSide)) {
			swipeDirection = playerCar.transform.forward;
		} else {
			swipeDirection = playerCar.transform.forward;
		}
		Vector3 chekPoint = startPosition;

		float minDist = Mathf.Infinity;
		Vector3 position = Vector3.zero;

		while(Vector3.Distance(chekPoint, startPosition) < maxDistance) {
			RaycastHit hit;
			if(Physics.SphereCast(chekPoint + playerCar.transform.up * 1000, 0.01f, -playerCar.transform.up, out hit, Mathf.Infinity, layerCar)) {
				position = hit.point;
				minDist = Vector3.Distance(startPosition, hit.point);
			}
			chekPoint += rate * swipeDirection;
		}

		return playerCar.transform.InverseTransformPoint(position);
	}

	[SerializeField]
	private AchievementType killAchievementType;
	[SerializeField]
	private AchievementType runOverAchievementType;
	[SerializeField]
	private AchievementType pickUpAchievementType;

	[SerializeField]
	private AudioClip[] _attackClips;
	[SerializeField]
	private AudioClip[] _deathClips;
	private AudioSource _audioSource;

	public void SetState(eEnemy value) {
		_state = value;
	}

	#region Enemy Logic
	/// <summary>
	/// Runs one step of the per-state behaviour. Aggroed lasts a single frame before Chasing.
	/// Jumping lasts a single frame before OnAir. Dead does nothing.
	/// </summary>
	public void UpdateIA() {
		switch(_state) {
			case eEnemy.Passive:
				WanderAround();
				// Aggro needs a car that isn't crashed, has reached or passed the unit's z, and is
				// within 10 units. The chase then starts at the car's own z speed.
				if(!playerCar.isCrashed) {
					if(playerCar.transform.position.z >= transform.position.z) {
						if(Vector3.Distance(playerCar.transform.position, transform.position) < 10) {
							_audioSource.PlayOneShot(_attackClips[Random.Range(0, _attackClips.Length)]);
							RunSpeed = playerCar.rigidbody.velocity.z;
							_state = eEnemy.Aggroed;
							gameObject.layer = 27;
							_currentSpeed = RunSpeed;
						}
					}
				}
				break;
			case eEnemy.Aggroed:
				RunSpeed = playerCar.rigidbody.velocity.z;
				_currentSpeed = RunSpeed;
				_currentAnimation = "run";
				_animation.CrossFade(_currentAnimation, 0.3f);
				_state = eEnemy.Chasing;
				break;
			case eEnemy.Chasing:
				ChaseCar();
				// The distance is measured to the point beside the car set by ChaseCar. Within 3
				// units, with z within 2.5, the unit jumps; beyond 15 it gives up and wanders.
				var distance = Vector3.Distance(_currentMovePoint, transform.position);
				if(distance < 3.0f) {
					if(Mathf.Abs(transform.position.z - _currentMovePoint.z) < 2.5f) {
						_state = eEnemy.Jumping;
					}
				}
				if(distance > 15) {
					_state = eEnemy.Passive;
				}
				break;
			case eEnemy.Jumping:
				StartJump();
				break;
			case eEnemy.OnAir:
				Jump();
				break;
			case eEnemy.Attached:
				// The lerp factors scale with frame time: at 60 fps rotation closes about 8% and
				// position about 17% of the remaining gap each frame. Rebuilding the world pose
				// from the car's transform keeps the unit riding along.
				_attachedTimer += Time.deltaTime;
				if(_attachedTimer >= 7) {
					_attachedTimer = 0;
					_pushMultiplier += _pushMultiplierIncrement;
				}
				_carAttachRotation = Quaternion.Lerp(_carAttachRotation, targetTransform.localRotation, 5 * Time.deltaTime);
				_carAttachPosition = Vector3.Lerp(_carAttachPosition, targetTransform.localPosition, 10 * Time.deltaTime);

				transform.position = playerCar.transform.TransformPoint(_carAttachPosition);
				transform.rotation = playerCar.transform.rotation * _carAttachRotation;
				break;
			case eEnemy.Dead:
				break;
			default:
				break;

		}
	}

	/// <summary>
	/// Only acts on foot goals. It casts sideways from 1000 units out on the foot's side toward the
	/// car, stores the hit relative to the car, and sets a weight of 0.1 whenever the cast hits.
	/// IKLimb is a struct, so the caller must use the returned copy.
	/// </summary>
	IKLimb UpdateGripPositionFoot(IKLimb foot, float radius, LayerMask checkLayer) {
		if((foot.ikGoal != AvatarIKGoal.LeftFoot) && (foot.ikGoal != AvatarIKGoal.RightFoot))
			return foot;

		RaycastHit hit;
		bool collisionDetected = false;
		if(foot.extremityTransform.position.x < playerCar.transform.position.x) {
			collisionDetected = Physics.SphereCast(foot.extremityTransform.position + Vector3.left * 1000, radius, Vector3.right, out hit, Mathf.Infinity, checkLayer);
		} else {
			collisionDetected = Physics.SphereCast(foot.extremityTransform.position + Vector3.right * 1000, radius, Vector3.left, out hit, Mathf.Infinity, checkLayer);
		}
		if(collisionDetected) {
			foot.gripPosition = playerCar.transform.InverseTransformPoint(hit.point);
			float weight = Vector3.Distance(foot.extremityTransform.position, hit.point);
			weight = 1 - weight / radius;
			if(weight < 0) weight = 0;
			weight = 0.1f;
			foot.gripPositionWeight = weight;
		}
		return foot;
	}

	/// <summary>
	/// Tests for any layerCar collider overlapping a sphere at the point.
	/// </summary>
	private bool CheckCarCollision(Vector3 point, float radius) {
		LayerMask mask = 1 << 23;
		return Physics.CheckSphere(point, radius, layerCar);
	}

	/// <summary>
	/// Layer mask for every probe that must find the car's surface.
	/// </summary>
	public LayerMask layerCar;
	/// <summary>
	/// Draws editor gizmos. In Passive state a wire sphere of radius 10 shows the aggro distance.
	/// Each reaching or attached limb is drawn from its end bone to its grip, with an upward ray as
	/// long as its weight.
	/// </summary>
	private void OnDrawGizmos() {
		if(state == eEnemy.Jumping) {
			Gizmos.color = Color.red;
		}
		if(state == eEnemy.Passive) {
			Gizmos.DrawWireSphere(transform.position, 10);
		}
		if(state == eEnemy.Dead) {
			return;
		}
		if(_limbs[0].tryReach || _limbs[0].isAttached) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_limbs[0].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[0].worldGripPosition(playerCar.transform), Vector3.up * _limbs[0].gripPositionWeight);
			Gizmos.DrawLine(_limbs[0].bone3.position, _limbs[0].worldGripPosition(playerCar.transform));
		}
		if(_limbs[1].tryReach || _limbs[1].isAttached) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(_limbs[1].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[1].worldGripPosition(playerCar.transform), Vector3.up * _limbs[1].gripPositionWeight);
			Gizmos.DrawLine(_limbs[1].bone3.position, _limbs[1].worldGripPosition(playerCar.transform));
		}
		if(_limbs[2].tryReach || _limbs[2].isAttached) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_limbs[2].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[2].worldGripPosition(playerCar.transform), Vector3.up * _limbs[2].gripPositionWeight);
			Gizmos.DrawLine(_limbs[2].bone3.position, _limbs[2].worldGripPosition(playerCar.transform));
		}
		if(_limbs[3].tryReach || _limbs[3].isAttached) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(_limbs[3].bone3.position, 0.1f);
			Gizmos.DrawRay(_limbs[3].worldGripPosition(playerCar.transform), Vector3.up * _limbs[3].gripPositionWeight);
			Gizmos.DrawLine(_limbs[3].bone3.position, _limbs[3].worldGripPosition(playerCar.transform));
		}
	}

	/// <summary>
	/// Takes the limb by ref so the struct stored by the caller is changed. It casts down from 1000
	/// units above the hand onto checkLayer and sets the grip relative to the car with weight 1.
	/// </summary>
	void UpdateGripPositionHand(ref IKLimb hand, float radius, LayerMask checkLayer) {
		if((hand.ikGoal != AvatarIKGoal.RightHand) && (hand.ikGoal != AvatarIKGoal.LeftHand))
			return;
		RaycastHit hit;
		if(Physics.SphereCast(hand.extremityTransform.position + Vector3.up * 1000, radius, Vector3.down, out hit, Mathf.Infinity, checkLayer)) {
			hand.gripPosition = playerCar.transform.InverseTransformPoint(hit.point);
			float weight = Vector3.Distance(hand.extremityTransform.position, hit.point);
			weight = 1 - weight / radius;
			if(weight < 0) weight = 0;
			weight = 1;
			hand.gripPositionWeight = weight;
		}
	}

	#region Movement Methods

	/// <summary>
	/// Moves toward the point with MovePosition until within 0.02 units. On arrival it sets speed
	/// to zero once, restarts the idle timer and plays idle. After IdleTime it picks, faces and
	/// walks to a new point. While _stopMovement is set, the move branch is never taken.
	/// </summary>
	public void WanderAround() {
		if(!_stopMovement && Vector3.Distance(transform.position, _currentMovePoint) > 0.02f) {
			rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, _currentMovePoint, _currentSpeed * Time.deltaTime));
		} else {
			if(_currentSpeed != 0) {
				_currentSpeed = 0;
				_idleTimer = 0;
				_currentAnimation = "idle";
				_animation.CrossFade(_currentAnimation, 0.3f);
			}
			_idleTimer += Time.deltaTime;
			if(_idleTimer > IdleTime) {
				_currentSpeed = WalkSpeed;
				_currentMovePoint = Pick2DPointOnBounds();
				transform.LookAt(_currentMovePoint);
				_currentAnimation = "walk";
				_animation.CrossFade(_currentAnimation, 0.3f);
			}
		}
	}
	/// <summary>
	/// Move in a vanish line trying to catch the car
	/// </summary>
	private void ChaseCar() {
		// Speed grows by acceleration each frame until it reaches maxSpeed, and the last step may
		// overshoot. Example: 50 × 0.02 s adds 1 per frame. The target is the car's position moved
		// 2 units outward on the unit's side, so it runs alongside instead of into the car.
		if(_currentSpeed < maxSpeed) {
			_currentSpeed += acceleration * Time.deltaTime;
		}
		_currentMovePoint = playerCar.transform.position;
		if(transform.position.x < playerCar.transform.position.x) {
			_currentMovePoint.x -= 2;
		} else {
			_currentMovePoint.x += 2;
		}
		transform.LookAt(_currentMovePoint);
		rigidbody.velocity = transform.forward * _currentSpeed;
	}

	/// <summary>
	/// A jump trigger only matters while Chasing. In other states the call does nothing.
	/// </summary>
	public void OnJumpCollider() {
		if(_state == eEnemy.Chasing) {
			_state = eEnemy.Jumping;
		}
	}

	private void TryJump() {
		_currentSpeed += acceleration * Time.deltaTime;
		_currentMovePoint.z = playerCar.transform.position.z;

		transform.LookAt(_currentMovePoint);
		rigidbody.velocity = transform.forward * _currentSpeed;

		var distance = _currentSpeed * 0.8f;
		var futurePoint = playerCar.transform.position + playerCar.rigidbody.velocity * 0.5f;
	}

	private Vector3 SwipeForJumpPoint() {
		// Layers 22 and 23 are probed.
		int mask = 1 << 22 | 1 << 23;
		Vector3 startPoint = playerCar.collider.bounds.center;
		Vector3 swipeDirection = playerCar.transform.right;
		if(transform.position.x > playerCar.transform.position.x) {
			swipeDirection *= -1;
			startPoint += playerCar.transform.right * 3;
		} else {
			startPoint -= playerCar.transform.right * 3;
		}

		float collisionRadius = 1.5f;
		Vector3 front = playerCar.transform.forward;

		Vector3 chkPoint = startPoint;
		RaycastHit hit;
		float maxDistance = 0.4f;
		float distance = 0;
		float rate = 0.2f;
		// Starts 3 units out on the unit's side of the car and sphere-casts across it, stepping
		// 0.2 along the car's forward axis. A hit is only examined while the covered distance is
		// under 0.4, so two positions are checked before the search flips to the backward
		// direction. A hit on the car gives a ground point 1.5 units beside the car's center x;
		// otherwise the unit's own position is returned.
		while(Physics.SphereCast(chkPoint, collisionRadius, swipeDirection, out hit, Mathf.Infinity, mask) && distance < maxDistance) {
			if(hit.collider.gameObject.tag == "PlayerCar") {
				var hitPoint = hit.point;
				hitPoint.x = playerCar.transform.position.x - swipeDirection.x * 1.5f;
				hitPoint.y = 0;
				return hitPoint;
			}
			chkPoint += rate * front;
			distance += rate;
		}
		//if didnt found on the first raycast, try to check in the opposite direction
		chkPoint = startPoint;
		front *= -1;
		distance = 0;
		while(Physics.SphereCast(chkPoint, collisionRadius, swipeDirection, out hit, Mathf.Infinity, mask) && distance < maxDistance) {
			if(hit.collider.gameObject.tag == "PlayerCar") {
				var hitPoint = hit.point;
				hitPoint.x = playerCar.transform.position.x - swipeDirection.x * 1.5f;
				hitPoint.y = 0;
				return hitPoint;
			}
			chkPoint += rate * front;
			distance += rate;
		}
		return transform.position;
	}


	/// <summary>
	/// Moves the enemy unit to a point most faster
	/// with enough height to collide on the roof of the car
	/// </summary>
	private void StartJump() {
		// Aims at a point ahead of the car. Random.Range on ints gives an offset of -3 to 5 units,
		// plus the car's z speed × 0.3 s of lead. The launch velocity is the displacement divided
		// by 0.3 s; if that exceeds maxSpeed it becomes 0.7 × maxSpeed. The upward term is (0.2 +
		// 5 × 0.15²) / 0.15 ≈ 2.08. The spin is 0.75π / 0.3 ≈ 7.85 rad/s about the right axis. The
		// weapon collider is switched off, then the state becomes OnAir.
		float time = 0.3f;
		_currentMovePoint = playerCar.transform.position + playerCar.transform.forward * UnityEngine.Random.Range(-3, 6) + playerCar.transform.forward * playerCar.rigidbody.velocity.z * time;
		transform.LookAt(_currentMovePoint);
		rigidbody.position = rigidbody.position + Vector3.up * 0.1f;

		var velocity = (_currentMovePoint - transform.position) * (1 / time);

		var newAnimationSpeed = UnityEngine.Random.Range(0.8f, 1);

		if(velocity.magnitude > maxSpeed) {
			velocity = velocity.normalized * maxSpeed * 0.7f;
		}

		rigidbody.velocity = velocity;
		float maxHeight = 0.2f;
		float h = time / 2;
		float accY = -5;
		float base_accY = (maxHeight - accY * (h * h)) / h;
		rigidbody.velocity += Vector3.up * base_accY;
		float angularSpeed = (Mathf.PI * 0.75f);
		rigidbody.angularVelocity = transform.right * angularSpeed * (1 / time);


		_currentAnimation = "jumping";
		_animation.CrossFade(_currentAnimation, 0.3f);
		_state = eEnemy.OnAir;
		_weaponCollider.enabled = false;
	}

	/// <summary>
	/// Moves the enemy unit to the car roof with jump movement
	/// </summary>
	private void Jump() {
		// Adds 10 units/s² of extra downward pull each frame. Spin stops once pitch passes 45
		// degrees forward. Reaching ground height without touching the car means the jump missed,
		// and the unit dies.
		_currentSpeed += acceleration * 2.5f * Time.deltaTime;
		rigidbody.velocity += Vector3.down * 10 * Time.deltaTime;
		if(transform.eulerAngles.x > 45 && transform.eulerAngles.x < 180) {
			rigidbody.angularVelocity = Vector3.zero;
		}
		if(rigidbody.position.y <= 0) {
			Die();
		}
	}
	#endregion
	#endregion

	#region Public Methods (Runtime)
	/// <summary>
	/// With disableOnKill the unit vanishes at once; otherwise Die plays a fall animation. Health
	/// is clamped at zero. Sound, counters, achievements, score and floating text only apply while
	/// the game is in Play. The health bar is updated last in every case.
	/// </summary>
	public void DoDamage(float damage, bool disableOnKill) {
		_currentHealth -= damage;
		if(_currentHealth <= 0) {
			_currentHealth = 0;
			if(disableOnKill) {
				Disable();
			} else {
				Die();
			}
			if(game && game.gameState == eGameState.Play) {
				_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);

				game.kills++;
				game.OnZombieKill();
				game.achievements[(int)killAchievementType].quantity++;
				game.achievements[(int)AchievementType.killZTotal].quantity++;
				game.killScore += _killPoints;
				float timeScale = Mathf.Lerp(1, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z) / 50);

				VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor(_killPoints * Game.instance.moneyPerPoint).ToString(Configuration.Instance.currentCulture), timeScale * 0.7f, transform.position + Vector3.up * 3, Common.greenColor);
				if(game.comboValue > 1) {
					VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture), timeScale * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), transform.position + Vector3.up * 3.65f, Common.redColor);
				}
			}
		}
		_healthBar.Health = _currentHealth;
	}

	public bool isDead() {
		return _state == eEnemy.Dead;
	}

	/// <summary>
	/// Plays the death animation without any score, sound or achievement.
	/// </summary>
	public void Kill() {
		Die();
	}
	#endregion

	public void Ragdoll() {
		// Only hides the unit. Any ragdoll is spawned by the caller.
		Disable();
	}

	void Disable() {
		// Hides the unit at once and notifies other components on this object through a
		// SetInactive message; a missing receiver raises no error. It then leaves the car's list,
		// becomes Dead and turns off any flames. Coroutines and limb grips are left as they are.
		if(rigidbody && !rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.isKinematic = true;
		}
		CancelInvoke();
		SetMainComponentsEnabled(false);
		SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
		playerCar.AttachedEnemies.Remove(this);
		_state = eEnemy.Dead;
		var fireEffect = GetComponentInChildren<FlameController>();
		if(fireEffect) {
			fireEffect.Disable();
		}
	}

	private string _currentAnimation;
	[SerializeField]
	private GameObject _ragdoll;

	[SerializeField]
	private Animation _animation;

	void Die() {
		// The fall clip is chosen from the state before it is overwritten with Dead: fallCar after
		// any car-engaged phase, fallDead otherwise. Renderers stay on so the animation is
		// visible, but all colliders go off so no further contacts arrive, and the health bar is
		// hidden.
		if(rigidbody && !rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.isKinematic = true;
		}
		transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
		if(_state == eEnemy.Aggroed || _state == eEnemy.Attached || _state == eEnemy.Chasing || _state == eEnemy.Jumping || _state == eEnemy.OnAir) {
			_currentAnimation = "fallCar";
		} else {
			_currentAnimation = "fallDead";
		}
		_state = eEnemy.Dead;
		CancelInvoke();
		OnFire = false;
		_animation.CrossFade(_currentAnimation, 0.3f);
		playerCar.AttachedEnemies.Remove(this);
		foreach(var collider in GetComponentsInChildren<Collider>()) {
			collider.enabled = false;
		}
		_healthBar.SetVisible(false);
	}

	void LateUpdate() {
		// Runs after animation, so the IK overrides the animated pose. Grips are turned into world
		// positions every frame, so attached hands and feet follow the car.
		for(int limbIndex = 0; limbIndex < _limbs.Length; limbIndex++) {
			if(_limbs[limbIndex].isAttached || _limbs[limbIndex].tryReach) {
				_limbs[limbIndex].LimbIK.solver.SetIKPositionWeight(_limbs[limbIndex].gripPositionWeight);
				_limbs[limbIndex].LimbIK.solver.SetIKRotationWeight(_limbs[limbIndex].gripRotationWeight);
				_limbs[limbIndex].LimbIK.solver.SetIKPosition(_limbs[limbIndex].worldGripPosition(playerCar.transform));
				_limbs[limbIndex].LimbIK.solver.SetIKRotation(_limbs[limbIndex].gripRotation);
				_limbs[limbIndex].LimbIK.solver.Update();
			}
		}
	}

	public void SetOnFire(float fireDamage, float fireDamageRate, float timeOnFire) {
		// Only the first call ignites the unit. It creates the flame effect and schedules
		// DoFireDamage every fireDamageRate seconds, with the first tick after the same delay.
		// Later calls while burning keep the original damage and rate but revive the effect and
		// restart the timer. Example: rate 0.5 and time 3 give about six ticks unless refreshed.
		if(!OnFire) {
			OnFire = true;
			var collider = this.collider as CapsuleCollider;
			Vector3 flameScale = new Vector3(collider.radius, collider.height, collider.radius);
			Vector3 flamePosition = collider.center;
			onFireEffect = VFXController.instance.SetOnFire(transform, flamePosition, flameScale, timeOnFire, 35f).GetComponent<FlameController>();
			onFireEffect.StartSize = 0.5f;
			_fireDamage = fireDamage;
			InvokeRepeating("DoFireDamage", fireDamageRate, fireDamageRate);
		}
		onFireEffect.Revive();
		onFireTimer = timeOnFire;
	}

	public void DoFireDamage() {
		// Ticks on a unit that is already Dead are skipped. A fire death keeps the flames on this
		// object, uses Die rather than Disable, and adds the flamethrower kill counter on top of
		// the usual rewards.
		if(state == eEnemy.Dead) {
			return;
		}
		_currentHealth -= _fireDamage;
		if(_currentHealth <= 0) {
			_currentHealth = 0;
			if(onFireEffect) {
				onFireEffect.gameObject.transform.parent = transform;
			}
			Die();
			if(game.gameState == eGameState.Play) {
				_audioSource.PlayOneShot(_deathClips[Random.Range(0, _deathClips.Length)]);
				game.kills++;
				game.OnZombieKill();
				game.achievements[(int)killAchievementType].quantity++;
				game.achievements[(int)AchievementType.killZTotal].quantity++;
				game.killScore += _killPoints;
				game.achievements[(int)AchievementType.killFlamethrower].quantity++;
				float timeScale = Mathf.Lerp(1, 0.25f, Mathf.Abs(transform.position.z - _playerCar.transform.position.z) / 50);

				VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 />" + Mathf.Floor(_killPoints * Game.instance.moneyPerPoint).ToString(Configuration.Instance.currentCulture), timeScale * 0.7f, transform.position + Vector3.up * 3, Common.greenColor);
				if(game.comboValue > 1) {
					VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=1.09 y=.7 width=.55 height=.55 />x" + game.comboValue.ToString(Configuration.Instance.currentCulture), timeScale * Mathf.Lerp(0.8f, 1.2f, game.comboValue / 10f), transform.position + Vector3.up * 3.65f, Common.redColor);
				}
			}
		}
		_healthBar.Health = _currentHealth;
	}

	public void GotShot(float damage, Vector3 point, Vector3 direction) {
		// Plays damaged1 or damaged2 and then queues the previous clip. At 30 or more units from
		// the car in z, a lethal shot plays the fall animation. Closer, the unit is disabled and
		// replaced by a ragdoll pushed with damage × 750, capped at 65000. Example: 40 damage
		// gives 30000; 100 damage is capped.
		string randomAnimationString = "damaged" + Random.Range(1, 3).ToString(Configuration.Instance.currentCulture);
		_animation.CrossFade(randomAnimationString, 0.2f);
		_animation.CrossFadeQueued(_currentAnimation, 0.3f);

		VFXController.instance.BloodSquirt(point, -direction);
		if(Mathf.Abs(transform.position.z - _playerCar.transform.position.z) >= 30) {
			DoDamage(damage, false);
		} else {
			DoDamage(damage, true);
			if(isDead()) {
				var ragDoll = VFXController.instance.CreateRagdoll(transform, _ragdoll);
				ragDoll.rigidbody.AddForceAtPosition(direction * Mathf.Clamp(damage * 750f, 0, 65000), point);
			}
		}

	}

	#region Private Fields (Parameters)
	public float baseHealth { get { return _baseHealth; } }

	/// <summary>
	/// Health points this unit has according to game state
	/// </summary>
	public float MaxHealth { get { return _maxHealth; } set { _maxHealth = value; } }

	public float basePushForce {
		get {
			return _basePushForce;
		}
		set {
			_basePushForce = value;
		}
	}

	public float pushMultiplier {
		get {
			return _pushMultiplier;
		}
		set {
			_pushMultiplier = value;
		}
	}

	public float pushMultiplierIncrement {
		get {
			return _pushMultiplierIncrement;
		}
		set {
			_pushMultiplierIncrement = value;
		}
	}

	#endregion

	#region Private Fields (State)

	public eEnemy state {
		get {
			return _state;
		}
		set {
			_state = value;
		}
	}
	#endregion
	/// <summary>
	/// Set by an obstacle bump while Passive and cleared by Init. While true it keeps WanderAround
	/// from moving the unit.
	/// </summary>
	private bool _stopMovement = false;
	private bool _isFalling = false;

	/// <summary>
	/// Per-limb IK data. The grip position is stored relative to the car and turned into world
	/// space on demand. The weights feed the solver each LateUpdate while the limb is attached or
	/// reaching.
	/// </summary>
	[System.Serializable]
	struct IKLimb {
		/// <summary>
		/// Not serialized, so Awake must build the solver before LateUpdate reads it.
		/// </summary>
		private LimbIK limbIK;
		[SerializeField]
		private AvatarIKGoal _ikGoal;
		[SerializeField]
		private bool _tryReach;
		[SerializeField]
		private Transform _bone1;
		[SerializeField]
		private Transform _bone2;
		[SerializeField]
		private Transform _bone3;
		[SerializeField]
		private Vector3 _gripPosition;
		[SerializeField]
		private Quaternion _gripRotation;
		[SerializeField]
		private float _gripPositionWeight;
		[SerializeField]
		private float _gripRotationWeight;
		[SerializeField]
		private bool _isAttached;
		public Transform bone1 { get { return _bone1; } set { _bone1 = value; } }
		public Transform bone2 { get { return _bone2; } set { _bone2 = value; } }
		public Transform bone3 { get { return _bone3; } set { _bone3 = value; } }

		public LimbIK LimbIK { get { return limbIK; } set { limbIK = value; } }

		public bool isAttached { get { return _isAttached; } set { _isAttached = value; } }

		public float gripRotationWeight { get { return _gripRotationWeight; } set { _gripRotationWeight = value; } }

		public float gripPositionWeight { get { return _gripPositionWeight; } set { _gripPositionWeight = value; } }

		//Inverse Kinematics Parameters
		public AvatarIKGoal ikGoal { get { return _ikGoal; } set { _ikGoal = value; } }

		public bool tryReach { get { return _tryReach; } set { _tryReach = value; } }

		/// <summary>
		/// Another name for bone3, the end of the chain.
		/// </summary>
		public Transform extremityTransform { get { return _bone3; } set { _bone3 = value; } }

		public Vector3 gripPosition { get { return _gripPosition; } set { _gripPosition = value; } }

		/// <summary>
		/// Turns the stored car-relative grip into world space through the given transform.
		/// </summary>
		public Vector3 worldGripPosition(Transform t) {
			return t.TransformPoint(_gripPosition);
		}

		public Quaternion gripRotation { get { return _gripRotation; } set { _gripRotation = value; } }
	}
}
