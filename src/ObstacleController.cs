using System.Collections.Generic;
using UnityEngine;

public class ObstacleController : MonoBehaviour {
	/// <summary>
	/// The initial position, stored to recover the obstacle after its disabled by the pool manager.
	/// </summary>
	private Vector3 _initialPosition;
	/// <summary>
	/// The initial rotation, stored to recover the obstacle after its disabled by the pool manager.
	/// </summary>
	private Quaternion _initialRotation;
	/// <summary>
	/// The actual world damage given to the player by this objecy upon impact.
	/// </summary>
	private float _actualDamage = 0.0f;
	/// <summary>
	/// The has the obstacle been initialized?
	/// </summary>
	private bool _isActive = false;
	/// <summary>
	/// Has the initial position and rotation been initialized
	/// </summary>
	private bool _initialized = false;
	/// <summary>
	/// List of collider on the object.
	/// </summary>
	private Collider[] _colliders = null;

	/// <summary>
	/// Player's transform
	/// </summary>
	private Transform _playerTransform = null;
	/// <summary>
	/// Set the amount of damage of the whole level.
	/// </summary>
	[SerializeField] 
	private float _collisionDamage = 100.0f;

	/// <summary>
	/// Does this obstacle damage the player?
	/// </summary>
	[SerializeField] 
	private bool _doesDamage = true;
	/// <summary>
	/// Does this obstacle pass through the player when it hits it?
	/// </summary>
	[SerializeField] 
	private bool _makePassThrough = true;

	private Transform playerTransform {
		get {
			// overriding the local player transform every time we access it
			// as a safeguard for a null player transform
			if(_playerTransform == null) {
				CarController car = Game.instance.playerCar;
				if(car) {
					_playerTransform = car.transform;
				}
			}
			return _playerTransform;
		}
	}

	public bool doesDamage {
		get { return _doesDamage; }
		set { _doesDamage = value; }
	}

	public bool isActive {
		get { return _isActive; }
		set { _isActive = value; }
	}

	/// <summary>
	/// The damage done against the player when this object is hit.
	/// </summary>
	/// <returns>damage</returns>
	public float damage {
		get { return _actualDamage; }
	}

	/// <summary>
	/// The list of colliders in this game object
	/// </summary>
	private Collider[] colliders {
		get {
			if(_colliders == null) {
				_colliders = GetComponents<Collider>();
			}
			return _colliders;
		}
	}

	// Use this for initialization.
	void Awake () {
		_isActive = true;
		// storing the initial preperties.
		_initialPosition = transform.localPosition;
		_initialRotation = transform.localRotation;
		_initialized = true;
	}

	private void Init() {
		// whenever this gameObject is reset we activate it.
		_isActive = true;
		// resetting the damage to default one
		_actualDamage = _collisionDamage;

		// resetting to the initial position
		if(_initialized) {
			transform.localPosition = _initialPosition;
			transform.localRotation = _initialRotation;
		}
		// settings all the physics properties to default,
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		foreach(Collider collider in colliders) {
			collider.enabled = true;
		}

		// making this object visible again
		renderer.enabled = true;

		//Enabling some obstacles to be smashable and some for them not to be.
		if(_makePassThrough) {
			gameObject.layer = 15;
		}
	}

	public void Disable() {
		_isActive = false;
		rigidbody.isKinematic = true;

		foreach(Collider collider in colliders) {
			collider.enabled = false;
		}

		renderer.enabled = false;

		// does the object have an explodable component? If yes we call the disable on it.
		Explodable explodable = GetComponent<Explodable>();
		if(explodable) {
			explodable.Disable();
		}

		transform.parent.gameObject.SendMessage("OnChildDisable");
	}

	private void CheckDisable() {
		// calling disable whenever the obstacle is 7 metres behind the player
		if(!playerTransform) {
			return;
		}
		if(transform.position.z < playerTransform.position.z - 7.0f) {
			Disable();
		}
	}

	public void DecreaseDamage(float value) {
		_actualDamage -= value;
		// no matter how many times the guy hits you there must be the minimum of 5 damage delt.
		if(_actualDamage < 5.0f) {
			_actualDamage = 5.0f;
		}
	}

	void Start () {
		InvokeRepeating("CheckDisable", 3.0f, 3.0f);
		_isActive = true;
		// setting the initial damage to the original damage
		_actualDamage = _collisionDamage;
	}

	public void OnCollisionEnter(Collision col) {
		if(col.gameObject.tag == "PlayerCar") {
			if(col.gameObject.GetComponent<CarController>().isCrashed == false) {
				if(_makePassThrough) {
					gameObject.layer = 16;
				}
			}
		}
	}
}
