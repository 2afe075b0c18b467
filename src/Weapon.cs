/*
 * Base weapon logic with no MonoBehaviour of its own: an owner calls Update(deltaTime) once per
 * frame, and each call first turns the aim pivots, then counts down any cooldown or reload, then
 * either fires or handles a pending reload. The shared state is _isReady together with _idleTime
 * and _elapsedIdleTime. AfterFireActions and Reload clear _isReady and choose how long to wait,
 * and UpdateReadyTimer sets it again once that wait has passed. Subclasses override the empty
 * hooks (Shoot, OnFirePressed, OnNotFiring) to do the actual shooting. _isReady starts false and
 * _idleTime starts at 0, so a new weapon becomes ready on its first Update.
 */
using UnityEngine;

public class Weapon {
	protected Transform _transform;
	protected bool _isReady;
	protected bool _reloading;
	protected bool _reloadPressed;
	protected bool _firePressed;
	protected float _elapsedTime;
	protected float _timeToReady;
	protected int _currentAmmo;
	protected int _maxAmmo;
	protected float _damage;
	protected float _range;
	protected float _fireRadius;
	protected float _missRatio;

	protected Transform _muzzle;
	protected Transform _pivotX;
	protected Transform _pivotY;
	protected Transform _particleTransform;
	protected ParticleSystem[] _particleSystems;
	protected ParticleSystem _particleSystem;
	protected LayerMask _hitLayers;

	protected float _rateOfFire;
	/// <summary>
	/// How long the weapon must wait before it is ready again: 1/_rateOfFire after a normal shot,
	/// or _reloadTime during a reload.
	/// </summary>
	protected float _idleTime;
	/// <summary>
	/// Time counted toward _idleTime by UpdateReadyTimer; it is reset to 0 each time the weapon
	/// becomes ready.
	/// </summary>
	protected float _elapsedIdleTime;
	protected float _reloadTime;

	/// <summary>
	/// Aim mode as used below: 0 leaves the pivots alone, 1 tracks a target on both pivots, and 2
	/// turns yaw toward SetAim's angle while AutoAim adjusts pitch only.
	/// </summary>
	protected int _autoAimLevel;
	protected float _autoAimRadius;
	protected float _autoAimSpeed;
	protected Transform _currentTarget;
	protected GameObject[] _extraGameObjects;

	protected AudioClip[] _audioClips;

	/// <summary>
	/// Set when fire is pressed and cleared by UpdateAxis once the yaw is within 0.2 degrees of
	/// _aimAngle; in mode 2, while it is set, both AutoAim and firing are held back.
	/// </summary>
	bool _adjustingAim = false;
	protected AchievementType _killAchievement;

	/// <summary>
	/// Target yaw in degrees for mode 2, written only by SetAim.
	/// </summary>
	protected float _aimAngle;

	/// <summary>
	/// Copies the designer's properties and starts with a full clip and auto-aim off.
	/// </summary>
	public Weapon(WeaponProperties properties, Transform transform) {
		_transform = transform;
		_maxAmmo = properties.MaxAmmo;
		_damage = properties.Damage;
		_range = properties.Range;
		_fireRadius = properties.FireRadius;
		_missRatio = properties.MissRatio;
		_muzzle = properties.Muzzle;
		_pivotX = properties.PivotX;
		_pivotY = properties.PivotY;
		_particleTransform = properties.ParticleTransform;
		_particleSystem = properties.ParticleSystem;
		if(properties.ParticleTransform != null) {
			_particleSystems = properties.ParticleTransform.GetComponentsInChildren<ParticleSystem>();
		}
		_hitLayers = properties.HitLayers;
		_rateOfFire = properties.RateOfFire;
		_reloadTime = properties.ReloadTime;
		_extraGameObjects = properties.extraGameObjects;
		_autoAimLevel = 0;
		_currentTarget = null;
		_audioClips = properties.audioClips;
		_currentAmmo = _maxAmmo;
		_killAchievement = properties.killAchievement;
	}

	/// <summary>
	/// Alternative to the properties constructor that takes each value separately; it also starts
	/// with a full clip and auto-aim off.
	/// </summary>
	public Weapon(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] ExtraGameObjects) {
		_transform = Transform;
		_maxAmmo = MaxAmmo;
		_damage = Damage;
		_range = Range;
		_fireRadius = FireRadius;
		_missRatio = MissRatio;
		_muzzle = Muzzle;
		_pivotX = PivotX;
		_pivotY = PivotY;
		_particleTransform = ParticleTransform;
		_particleSystem = ParticleSystem;
		if(ParticleTransform != null) {
			_particleSystems = ParticleTransform.GetComponentsInChildren<ParticleSystem>();
		}
		_hitLayers = HitLayers;
		_rateOfFire = RateOfFire;
		_reloadTime = ReloadTime;
		_extraGameObjects = ExtraGameObjects;
		_autoAimLevel = 0;
		_currentTarget = null;
		_currentAmmo = _maxAmmo;
	}

	public Transform transform {
		get {
			return _transform;
		}
		set {
			_transform = value;
		}
	}

	public bool ReloadPressed {
		get {
			return _reloadPressed;
		}
		set {
			_reloadPressed = value;
		}
	}

	public bool FirePressed {
		get {
			return _firePressed;
		}

		// Only a change from false to true re-arms _adjustingAim, so holding fire down does not
		// restart the aim adjustment each frame.
		set {
			if(_firePressed != value) {
				_firePressed = value;
				if(value) {
					_adjustingAim = true;
				}
			}
		}
	}

	public bool IsReady {
		get {
			return _isReady;
		}

		set {
			_isReady = value;
		}
	}

	public int CurrentAmmo {
		get {
			return _currentAmmo;
		}
		set {
			_currentAmmo = value;
		}
	}

	public int maxAmmo {
		get {
			return _maxAmmo;
		}
		set {
			_maxAmmo = value;
		}
	}

	public float damage {
		get {
			return _damage;
		}
		set {
			_damage = value;
		}
	}

	public float rateOfFire {
		get {
			return _rateOfFire;
		}
		set {
			_rateOfFire = value;
		}
	}

	public float reloadTime {
		get {
			return _reloadTime;
		}
		set {
			_reloadTime = value;
		}
	}

	public int autoAimLevel {
		get {
			return _autoAimLevel;
		}
		set {
			_autoAimLevel = value;
		}
	}

	/// <summary>
	/// Aiming runs before firing so that a shot made this frame uses the updated pivots, and the
	/// ready timer runs before the fire check so that a weapon becoming ready this frame can shoot
	/// in the same frame.
	/// </summary>
	public virtual void Update(float deltaTime) {
		UpdateAxis(deltaTime);
		if(_autoAimLevel != 2 || !_adjustingAim) {
			AutoAim(deltaTime);
		}
		if(!_isReady) {
			OnNotReady(deltaTime);
		}
		// In mode 2, while the yaw is still turning, a held fire button falls through to the else
		// branch, so OnNotFiring and any pending reload run instead of a shot.
		if(_firePressed && (_autoAimLevel != 2 || !_adjustingAim)) {
			OnFirePressed(deltaTime);
			if(_isReady) {
				OnFire(deltaTime);
			}
		} else {
			OnNotFiring(deltaTime);
			// A reload request is handled only when not firing, and the flag is cleared even when
			// Reload returns early because the clip is full.
			if(_reloadPressed) {
				Reload();
				_reloadPressed = false;
			}
		}
	}

	protected virtual void OnNotReady(float deltaTime) {
		UpdateReadyTimer(deltaTime);
	}

	protected virtual void OnFirePressed(float deltaTime) {
	}

	protected virtual void OnFire(float deltaTime) {
		Shoot();
		AfterFireActions();
	}

	protected virtual void OnFiringNotReady(float deltaTime) {
		/* NOT DOING ANYTHING */
	}

	protected virtual void OnNotFiring(float deltaTime) {

	}

	/// <summary>
	/// Any time past the threshold is thrown away, so shots line up with frame boundaries: at 10
	/// rounds per second (_idleTime 0.1) and 60 fps, it takes about six frames before the next
	/// shot.
	/// </summary>
	protected virtual void UpdateReadyTimer(float deltaTime) {
		_elapsedIdleTime += deltaTime;
		if(_elapsedIdleTime >= _idleTime) {
			_elapsedIdleTime = 0;
			_isReady = true;
			// The clip is refilled only when the reload wait ends, not when the reload starts, so
			// CurrentAmmo stays at its old value during a reload.
			if(_reloading) {
				_currentAmmo = _maxAmmo;
				LabelsHud hud = Object.FindObjectOfType<LabelsHud>();
				if(hud) {
					hud.reloadingIndicator.animation.Stop();
					hud.reloadingIndicator.transform.GetChild(0).gameObject.SetActive(false);
				}
				_reloading = false;
			}
		}
	}

	protected virtual void Shoot() {
		
	}


	/// <summary>
	/// Uses up one round and starts a wait. With _maxAmmo 30 and _rateOfFire 10, shots 1 to 29 each
	/// wait 0.1 s, and shot 30 leaves 0 rounds and waits _reloadTime instead. _rateOfFire must be
	/// above zero, or the wait becomes infinite.
	/// </summary>
	protected virtual void AfterFireActions() {
		_currentAmmo--;
		_isReady = false;
		if(_currentAmmo > 0) {
			_idleTime = 1/_rateOfFire;
		} else {
			_reloading = true;
			_idleTime = _reloadTime;
			LabelsHud hud = Object.FindObjectOfType<LabelsHud>();
			if(hud) {
				hud.reloadingIndicator.animation.Play();
				// The last entry in _audioClips serves as the reload sound, and it plays only when
				// a LabelsHud was found and the weapon has clips (the per-value constructor gives none).
				if(_audioClips != null)
					transform.audio.PlayOneShot(_audioClips[_audioClips.Length - 1]);
			} 
		}
	}

	/// <summary>
	/// Does nothing when the clip is full or a reload is already running. _elapsedIdleTime is not
	/// reset here, so time already counted toward a shot cooldown also counts toward the reload.
	/// </summary>
	protected virtual void Reload() {
		if(_currentAmmo == _maxAmmo || _reloading) {
			return;
		}
		_reloading = true;
		_isReady = false;
		_idleTime = _reloadTime;
		LabelsHud hud = Object.FindObjectOfType<LabelsHud>();
		if(hud) {
			hud.reloadingIndicator.animation.Play();
			if(_audioClips != null)
				transform.audio.PlayOneShot(_audioClips[_audioClips.Length - 1]);
		}
	}

	public virtual void OnDrawGizmos() {
		Vector3 pointA = _muzzle.position;
		Vector3 pointB = _muzzle.position + _muzzle.transform.forward * _range;

		Vector3 pointC;
		Vector3 pointD;
		pointC = pointA;
		pointD = pointB;

		float angle = 0;
		// 2π/16 is a 22.5 degree step; 17 iterations bring the angle back to 2π, which closes each
		// ring of 16 segments.
		float addAngle = 2*Mathf.PI/(16);
		Gizmos.DrawLine(pointA, pointB);
		for(int i=0;i<17;i++) {
			Vector3 oldPointC = pointC;
			Vector3 oldPointD = pointD;
			// The rings are laid out in world X and Y around both ends of the range line, whatever
			// way the muzzle faces; on the first pass, oldPointC is still the muzzle position, so
			// a line runs from the centre to the rim.
			pointC.x = pointA.x + _fireRadius*Mathf.Sin(angle);
			pointC.y = pointA.y + _fireRadius*Mathf.Cos(angle);

			pointD.x = pointB.x + _fireRadius*Mathf.Sin(angle);
			pointD.y = pointB.y + _fireRadius*Mathf.Cos(angle);

			Color color = Color.cyan;
			color.a = 0.15f;
			Gizmos.color = color;

			Gizmos.DrawLine(oldPointC, pointC);
			Gizmos.DrawLine(oldPointD, pointD);
			Gizmos.DrawLine(pointC, pointD);
			angle += addAngle;
		}

		angle = 0;
		for(int i=0;i<17;i++) {
			Vector3 oldPointC = pointC;
			Vector3 oldPointD = pointD;
			pointC.x = pointA.x + _autoAimRadius*Mathf.Sin(angle);
			pointC.y = pointA.y + _autoAimRadius*Mathf.Cos(angle);

			pointD.x = pointB.x + _autoAimRadius*Mathf.Sin(angle);
			pointD.y = pointB.y + _autoAimRadius*Mathf.Cos(angle);

			Color color = Color.white;
			color.a = 0.15f;
			Gizmos.color = color;

			Gizmos.DrawLine(oldPointC, pointC);
			Gizmos.DrawLine(oldPointD, pointD);
			Gizmos.DrawLine(pointC, pointD);
			angle += addAngle;
		}

		Gizmos.color = Color.magenta;
		if(_currentTarget) {
			Gizmos.DrawWireSphere(_currentTarget.collider.bounds.center, 1);
		}
	}

	protected virtual void UpdateAxis(float deltaTime) {
		if(_autoAimLevel == 2) {
			// Turns the yaw toward _aimAngle at _autoAimSpeed*5 degrees per second; with speed 10
			// and deltaTime 0.02, that is 1 degree per frame.
			float finalAngle = Mathf.MoveTowardsAngle(_pivotY.localRotation.eulerAngles.y, _aimAngle, _autoAimSpeed*5*deltaTime);
			// Reaching the target angle, within 0.2 degrees, is what lets a held fire button shoot
			// again in mode 2.
			if(Mathf.Abs(Mathf.DeltaAngle(finalAngle, _aimAngle)) <= 0.2f) {
				_adjustingAim = false;
			}
			_pivotY.localRotation = Quaternion.Euler(_pivotY.localRotation.eulerAngles.x, finalAngle, _pivotY.localRotation.eulerAngles.z);
		}
	}

	public virtual void SetAim(float aimAngle) {
		// Aim input is ignored in every mode other than 2.
		if(_autoAimLevel == 2) {
			_aimAngle = aimAngle;
		}
	}

	public virtual void SetAutoAim(int autoAimLevel, float radius, float speed) {
		_autoAimLevel = autoAimLevel;
		_autoAimRadius = radius;
		_autoAimSpeed = speed;
	}

	protected virtual void AutoAim(float deltaTime) {
		// Only colliders on layer 23 are hit by the aim casts.
		LayerMask AimLayers = 1 << 23;
		RaycastHit hit;

		if(_autoAimLevel == 2) {
			Vector3 flatForward = _muzzle.forward;
			// Setting y to zero keeps the search horizontal, so the current pitch does not move
			// the search cone up or down.
			flatForward.y = 0;
			if(Physics.SphereCast(_muzzle.position, _autoAimRadius, flatForward, out hit, _range, AimLayers)) {
				if(hit.collider.tag == "Enemy") {
					Vector3 previousRotation = _pivotX.localRotation.eulerAngles;
					// Raises the look point by the pivot's height above the muzzle, so that the
					// muzzle, not the pivot, lines up with the hit point.
					Vector3 point = hit.point + Vector3.up * (_pivotX.position.y - _muzzle.position.y);
					_pivotX.LookAt(point);
					// Mathf.LerpAngle clamps t to 1; with speed 5 and deltaTime 0.02, the pitch
					// closes 10% of the remaining gap each frame. Only x changes, so yaw stays
					// under SetAim's control.
					float pitch = Mathf.LerpAngle(previousRotation.x, _pivotX.localRotation.eulerAngles.x, deltaTime * _autoAimSpeed);
					_pivotX.localRotation = Quaternion.Euler(pitch, previousRotation.y, previousRotation.z);
				}
			}

		} else if(_autoAimLevel == 1) {
			// Looks for a target along world +Z with a 10 unit radius, not along the muzzle; a
			// miss keeps any earlier target.
			if(Physics.SphereCast(_muzzle.position, 10, Vector3.forward, out hit, _range, AimLayers)) {
				if(hit.collider.tag == "Enemy") {
					_currentTarget = hit.transform;
				}
			}

			if(_currentTarget) {
				// The target is kept only while it is at least 8 units ahead of the muzzle in Z
				// and a 1 unit cast toward a point 1.5 units above it hits something on the aim
				// layer. Both pivots then aim at the hit point, which need not belong to the
				// target.
				if(_currentTarget.position.z >= _muzzle.position.z + 8 && Physics.SphereCast(_muzzle.position, 1, _currentTarget.position + Vector3.up * 1.5f - _muzzle.position, out hit, _range, AimLayers)) {
					Vector3 previousRotation = _pivotY.localRotation.eulerAngles;
					Vector3 point = hit.point;
					_pivotY.LookAt(point);
					float yaw = Mathf.LerpAngle(previousRotation.y, _pivotY.localRotation.eulerAngles.y, deltaTime * _autoAimSpeed);
					_pivotY.localRotation = Quaternion.Euler(previousRotation.x, yaw, previousRotation.z);

					previousRotation = _pivotX.localRotation.eulerAngles;
					point = hit.point + Vector3.up * (_pivotX.position.y - _muzzle.position.y);
					_pivotX.LookAt(point);
					float pitch = Mathf.LerpAngle(previousRotation.x, _pivotX.localRotation.eulerAngles.x, deltaTime * _autoAimSpeed);
					_pivotX.localRotation = Quaternion.Euler(pitch, previousRotation.y, previousRotation.z);
				} else {
					_currentTarget = null;
				}
			} else {
				// With no target, yaw and pitch ease back toward zero at twice the tracking speed.
				Vector3 eulerAngles = _pivotY.localRotation.eulerAngles;
				eulerAngles.y = Mathf.LerpAngle(eulerAngles.y, 0, deltaTime * _autoAimSpeed*2);
				_pivotY.localRotation = Quaternion.Euler(eulerAngles);

				eulerAngles = _pivotX.localRotation.eulerAngles;
				eulerAngles.x = Mathf.LerpAngle(eulerAngles.x, 0, deltaTime * _autoAimSpeed * 2);
				_pivotX.localRotation = Quaternion.Euler(eulerAngles);
			}
		}
	}
}
