/*
 * Fires a hit-scan sphere cast from the muzzle with a random miss in x and z and aims the particle
 * transform at the hit or at full range. It damages the ZombieController above any collider tagged
 * Enemy and counts a kill achievement when that zombie reports dead after the hit. After each shot
 * the base handling runs and recoil restarts. OnNotReady then moves the pivot along local z: it
 * kicks back, holds, then returns across the idle time.
 */
using UnityEngine;

public class Machinegun : Weapon {
	
	private float _recoilOffset;
	private Vector3 _originalRecoilPivotPosition;
	private float recoilCompletedPercentage;
	private float recoilelapsedTime;
	
	public Machinegun (WeaponProperties properties, Transform transform) : base (properties, transform)
	{
		// Recoil offsets are measured from this captured resting position.
		_originalRecoilPivotPosition = _pivotX.localPosition;
		_recoilOffset = -.05f;
		
		// Starting at 1 keeps OnNotReady from animating recoil before the first shot.
		recoilCompletedPercentage = 1;
		recoilelapsedTime = 0;
	}
	
	
	public Machinegun(Transform Transform, int MaxAmmo, float Damage, float Range, 
		float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, 
		Transform PivotY, 
		Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime) : 

		base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY,
		ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, null)
	{
		_originalRecoilPivotPosition = _pivotX.localPosition;
		_recoilOffset = -.05f;
		
		recoilCompletedPercentage = 1;
		recoilelapsedTime = 0;
	}
	
	public override void OnDrawGizmos ()
	{
		base.OnDrawGizmos ();
	}
	
	protected override void Shoot()
	{	
		RaycastHit hit;
		
		Vector3 missRange = new Vector3(Random.Range(-_missRatio, _missRatio),
		                                0,
		                                Random.Range(-_missRatio, _missRatio));
				
		Vector3 realFire = (_muzzle.forward + missRange);
		
		Vector3 point = _muzzle.position;
		point.y = 0;
		
		// If the sphere cast from the muzzle hits something
		if(Physics.SphereCast(_muzzle.transform.position, _fireRadius, realFire, out hit, _range, _hitLayers)) {
				// Make the particle look at where the cast hit
				_particleTransform.LookAt(hit.point);

				// Only colliders tagged Enemy are checked for a ZombieController, which is looked
				// up in the collider's parents.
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
				// On a miss, the particles aim at the point one range length along the shot
				// direction.
				_particleTransform.LookAt(_particleTransform.position + (realFire) * _range);
			}
		
		foreach(ParticleSystem ps in _particleSystems)
			ps.Emit(1);
		
		transform.audio.PlayOneShot(_audioClips[0]);
	}
	
	protected override void AfterFireActions()
	{
		base.AfterFireActions();
		_pivotX.transform.localPosition = _originalRecoilPivotPosition;
		recoilCompletedPercentage  = 0;
		recoilelapsedTime = 0;
	}
	
	protected override void OnNotReady(float deltaTime)
	{
		base.OnNotReady(deltaTime);
		
		// The first quarter of the idle time pushes the pivot to the full offset. From 0.25 to 0.5
		// the second branch's Lerp factor is negative and clamps to 0, so the pivot holds. From
		// 0.5 to 1 it returns. Example: with an idle time of 0.2, full kick is reached at 0.05 s,
		// held until 0.1 s, and back at rest by 0.2 s.
		if(recoilCompletedPercentage < 0.25f) {
			recoilelapsedTime += deltaTime;
			recoilCompletedPercentage = recoilelapsedTime / _idleTime;
			float newZ = Mathf.Lerp(0.0f, _recoilOffset, recoilCompletedPercentage * 4);
			_pivotX.transform.localPosition = _originalRecoilPivotPosition + Vector3.forward* (newZ);
		} else if (recoilCompletedPercentage < 1) {
			recoilelapsedTime += deltaTime;
			recoilCompletedPercentage = recoilelapsedTime / _idleTime;		
			float newZ = Mathf.Lerp(_recoilOffset, 0.0f, (recoilCompletedPercentage - 0.5f) * 2);
			_pivotX.transform.localPosition = _originalRecoilPivotPosition + Vector3.forward * (newZ);	
		}
	}
}
