/*
 * Charge-up weapon: holding fire spins a barrel part faster and raises particle emission and audio
 * pitch. Releasing fire shoots one capsule-cast beam whose damage and laser width scale with how
 * long it was charged. OnFirePressed builds up _elapsedRotationTime and marks the weapon ready
 * after a tenth of full charge. OnNotFiring then calls Shoot and AfterFireActions, which resets
 * the charge. Charge timing and ready state come from the Weapon base class, and the
 * LazahControllah on the second extra object draws the shot.
 */
using UnityEngine;

public class PlasmaCannon : Weapon{

	private float _initialRotationTime;
	private float _elapsedRotationTime;
	private float _fullyChargedTime;
	private bool _barrelReady;

	private LazahControllah _lazah;

	public PlasmaCannon(WeaponProperties properties, Transform transform) : base(properties, transform) {
		// Full charge lasts the base reload time, and firing is allowed after 10% of it; with a
		// reload time of 2, that is 0.2 s.
		_fullyChargedTime = _reloadTime;
		_initialRotationTime = _fullyChargedTime * 0.1f;
		_lazah = properties.extraGameObjects[1].GetComponent<LazahControllah>();

		
		// Turn off particles yep
		foreach (ParticleSystem p in _particleSystems){
			p.emissionRate = 4f;
		}
	}

	public PlasmaCannon(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY, Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime, GameObject[] Barrel) : base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, Barrel) {
		_fullyChargedTime = _reloadTime;
		_initialRotationTime = _fullyChargedTime * 0.1f;
		_lazah = Barrel[1].GetComponent<LazahControllah>();

		// Turn off particles
		foreach (ParticleSystem p in _particleSystems){
			p.emissionRate = 4f;
		}
	}
	
	protected override void OnNotReady(float deltaTime){
	}
	
	protected override void OnFire(float deltaTime){
	}
	protected override void OnFirePressed(float deltaTime){
		// Clamped so spinUp never exceeds 1.
		_elapsedRotationTime = Mathf.Min(_elapsedRotationTime + deltaTime,_fullyChargedTime);		
		
		// Enable!
		if (_elapsedRotationTime >= _initialRotationTime ) _isReady = true;
	
		// Holding for 1 s of a 2 s charge gives 0.5: the barrel turns at 540 degrees per second,
		// emission is 30 and pitch is 1.
		float spinUp = _elapsedRotationTime/ _fullyChargedTime;
		_extraGameObjects[0].transform.Rotate(Vector3.forward * 1080f * spinUp * deltaTime);

		foreach (ParticleSystem p in _particleSystems){
			p.emissionRate = spinUp * 60f;
		}

		if (!transform.audio.isPlaying){
			transform.audio.loop = true;
			transform.audio.clip = _audioClips[0];
			transform.audio.Play();
		}
		transform.audio.pitch = spinUp * 2f;
		
	}
	protected override void OnNotFiring(float deltaTime){
		
		if( _isReady )
		{
			Shoot();
			AfterFireActions();
		}

		// Turn off particles
		foreach (ParticleSystem p in _particleSystems){
			p.emissionRate = 4f;
		}
	}
	
	protected override void Shoot(){
		
		RaycastHit hit;
		
		Vector3 spread = new Vector3(Random.Range(-_missRatio,_missRatio), 0, Random.Range(-_missRatio,_missRatio));
		
		Vector3 direction = _muzzle.transform.forward + spread;
		Vector3 endPoint = _muzzle.position + direction * _range;
		Vector3 flatMuzzle = _muzzle.position;
		flatMuzzle.y = 0;
		
		float spinUp = _elapsedRotationTime / _fullyChargedTime;


		// The capsule runs from the muzzle down to the point beneath it at height zero and is
		// swept along the spread direction.
		if(Physics.CapsuleCast(_muzzle.position, flatMuzzle, _fireRadius, direction, out hit, _range, (int)_hitLayers)){
			GameObject hitObject = hit.collider.gameObject;
			if(hitObject.tag == "Enemy"){
				ZombieController zombie = hitObject.gameObject.GetComponentInParent<ZombieController>();
				if( zombie ){
					// Damage is scaled by charge, so a shot at 10% charge deals a tenth of
					// _damage.
					zombie.GotShot(_damage * spinUp, hit.point, direction.normalized);
					if (zombie.isDead()){
						Game.instance.achievements[(int)_killAchievement].quantity ++;
					}
				}
					
			}
			endPoint = hit.point;
			
		}
		
		transform.audio.loop = false;
		transform.audio.clip = null;
        transform.audio.Stop();
		// Fire
		transform.audio.pitch = 1f;
		transform.audio.PlayOneShot(_audioClips[1]);
		_lazah.ShootLazer(endPoint, _fireRadius*spinUp, _fireRadius*spinUp, Color.red, 0.3f);
		
	}
	
	protected override void AfterFireActions(){
		_isReady = false; // Power up again
		_elapsedRotationTime = 0f;
	}
	
	protected override void Reload(){
	}
	
}
