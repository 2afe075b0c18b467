/*
 * Makes a minigun spin up before it fires. Holding fire builds up spin time toward a quarter of
 * the reload time. Only after that does each OnFire call shoot, and the barrel in the first extra
 * game object turns in proportion to the built-up spin. Releasing clears readiness and lets the
 * spin decay. AfterFireActions takes over ammo, timing and reload entirely from the base.
 * OnNotReady moves the pivot along its world forward, out over half the idle time and back over
 * the other half.
 */
using UnityEngine;

public class Minigun : Weapon {

	private float _initialRotationTime;
	private float _elapsedRotationTime;
	private bool _barrelReady;

	private float _recoilOffset;
	private Vector3 _originalRecoilPivotPosition;
	private float recoilCompletedPercentage;
	private float recoilelapsedTime;
	
	// Default Constructor
	public Minigun (WeaponProperties properties, Transform transform) : base (properties, transform) 
	{
		recoilCompletedPercentage = 1;
		recoilelapsedTime = 0;
		
		_barrelReady = false;
		// Spin-up time, e.g. a reload time of 2 gives 0.5 s.
		_initialRotationTime = _reloadTime * .25f;
		_elapsedRotationTime = 0;
		_originalRecoilPivotPosition = _pivotX.localPosition;
		_recoilOffset = -.15f;
	}
	
	// Init Constructor
	public Minigun(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY,
		Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] Barrel) : 

		base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, 
			RateOfFire, ReloadTime, Barrel)
	{
		_barrelReady = false;
		_initialRotationTime = _reloadTime * .25f;
		_elapsedRotationTime = 0;
		_originalRecoilPivotPosition = _pivotX.localPosition;
		_recoilOffset = -.15f;
	}
	
	/// <summary>
	/// Used when the weapon is firing
	/// </summary>
	/// <param name="deltaTime">Difference between last frame and current</param>
	protected override void OnFire (float deltaTime)
	{
		if(_barrelReady) {
			Shoot();
			AfterFireActions();
		}
		else {
			// Clamping keeps the spin fraction used for rotation at no more than 1.
			_elapsedRotationTime = Mathf.Min(_elapsedRotationTime + deltaTime, _initialRotationTime);
			if(_elapsedRotationTime >= _initialRotationTime)
				_barrelReady = true;
			
			// The wind-up clip loops only while spinning up; Shoot clears it and plays one-shot
			// clips instead.
			if(!transform.audio.isPlaying) {
				transform.audio.loop = true;
				transform.audio.clip = _audioClips[0];
				transform.audio.Play();	
			}
			transform.audio.pitch = 1.0f;
		}
		
		// Degrees per call are 1080 times deltaTime times the spin fraction, e.g. half spun at
		// 0.02 s gives 10.8.
		_extraGameObjects[0].transform.Rotate(Vector3.forward, (360.0f * 3) * deltaTime * (_elapsedRotationTime / _initialRotationTime));
	}
	
	/// <summary>
	/// Used whenthe weapon is not firing
	/// </summary>
	/// <param name="deltaTime">Difference between last frame and current</param>
	protected override void OnNotFiring(float deltaTime)
	{
		transform.audio.Stop();
		
		_barrelReady = false;
		// Spin time decays at the rate it grew. Example: after 0.5 s of spin, a 0.2 s release
		// leaves 0.3 s, so with a 0.5 s spin-up it takes 0.2 s to be ready again.
		_elapsedRotationTime = Mathf.Max(_elapsedRotationTime - deltaTime, 0);
		
		_extraGameObjects[0].transform.Rotate(Vector3.forward, (360.0f * 3) * deltaTime * (_elapsedRotationTime / _initialRotationTime));
	}

	protected override void Shoot()
	{
		RaycastHit hit;
		
		Vector3 missRange = new Vector3(Random.Range(-_missRatio, _missRatio),
		                                0,
		                                Random.Range(-_missRatio, _missRatio));
				
		Vector3 realFire = (_muzzle.transform.forward + missRange);
		
		Vector3 point = _muzzle.position;
		point.y = 0;
		
		if(Physics.SphereCast(_muzzle.transform.position, _fireRadius, realFire, out hit, _range, _hitLayers)) {
				_particleTransform.LookAt(hit.point);

				if(hit.collider.tag == "Enemy") {
					ZombieController zombie = hit.collider.gameObject.GetComponentInParent<ZombieController>();
					if(zombie) 
					{
						zombie.GotShot(_damage, hit.point, realFire.normalized);
						if(zombie.isDead()) {
							Game.instance.achievements[(int)_killAchievement].quantity++;
						}
					}
				}
			}
			else {
				_particleTransform.LookAt(_particleTransform.position + (realFire) * _range);
			}
		
		foreach(ParticleSystem ps in _particleSystems)
			ps.Emit(1);
		
		// The wind-up loop is cleared so that it does not play under the shot clip.
		transform.audio.loop = false;
		transform.audio.clip = null;
		transform.audio.Stop();
		transform.audio.pitch = 1.0f;
		transform.audio.PlayOneShot(_audioClips[1]);
	}
	
	/// <summary>
	/// Used after the weapon has been shot
	/// </summary>
	protected override void AfterFireActions()
	{		
		// The base version is not called; ammo, readiness and idle time are all set here.
		_currentAmmo--;
		_isReady = false;
		
		if(_currentAmmo > 0) {
			// With a rate of 10, shots are 0.1 s apart.
			_idleTime = 1/_rateOfFire;
			_pivotX.transform.localPosition = _originalRecoilPivotPosition;
			recoilCompletedPercentage  = 0;
			recoilelapsedTime = 0;
		}
		else {
			_reloading = true;
			_idleTime = _reloadTime;
			// The reload animation and the last audio clip play only if a LabelsHud is found. Spin
			// is reset either way, so a full spin-up follows a reload.
			LabelsHud label = GameObject.FindObjectOfType<LabelsHud>();
			if(label) {
				label.reloadingIndicator.animation.Play();
				transform.audio.PlayOneShot(_audioClips[_audioClips.Length - 1]);
				
			}

			_barrelReady = false;
			_elapsedRotationTime = 0;

		}
	}
	
	/// <summary>
	/// Used when the weapon is not ready
	/// </summary>
	/// <param name="deltaTime"></param>
	protected override void OnNotReady(float deltaTime)
	{
		base.OnNotReady(deltaTime);
				
		// Example: with an idle time of 0.1, the pivot is at -0.15 by 0.05 s and back at rest by
		// 0.1 s. The offset uses the pivot's world forward but is added to its local position.
		if(recoilCompletedPercentage < 0.5f) {
					
			recoilelapsedTime += deltaTime;
			recoilCompletedPercentage = recoilelapsedTime / _idleTime;
			float newZ = Mathf.Lerp(0.0f, _recoilOffset, recoilCompletedPercentage * 2);
			_pivotX.transform.localPosition = _originalRecoilPivotPosition + _pivotX.forward * (newZ);
			
		} else if(recoilCompletedPercentage < 1) {
			recoilelapsedTime += deltaTime;
			recoilCompletedPercentage = recoilelapsedTime / _idleTime;		
			float newZ = Mathf.Lerp(_recoilOffset, 0.0f, (recoilCompletedPercentage - 0.5f) * 2);
			_pivotX.transform.localPosition = _originalRecoilPivotPosition + _pivotX.forward * (newZ);
		}
	}
}
