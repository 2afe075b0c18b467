/*
 * Each shot emits one particle per particle system, 68 from the main system, and plays the shot
 * clip. It then sweeps a fan of sphere casts around the world up axis from the muzzle's forward.
 * Every cast that reaches a zombie under an Enemy-tagged collider damages it.
 */
using UnityEngine;

public class Shotgun : Weapon {
	
	public Shotgun (WeaponProperties properties, Transform transform) : base (properties, transform)
	{
	}
	public Shotgun(Transform Transform, int MaxAmmo, float Damage, float Range, 
		float FireRadius, float MissRatio, Transform Muzzle, Transform PivotX, Transform PivotY,
		Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, float RateOfFire, float ReloadTime) : 

		base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY,
		ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, null)
	{
	}
	
	protected override void Shoot()
	{
		foreach(ParticleSystem ps in _particleSystems)
			ps.Emit(1);
			
		// Fire some special particles
		_particleSystem.Emit(68);
		
		transform.audio.PlayOneShot(_audioClips[0]);
	
		float degreeOfFire = 15;
		
		// Angles step by 1.25 from -7.5 up to but not including 7.5, giving 12 casts, the last at
		// 6.25.
		for(float i = -degreeOfFire/2; i < degreeOfFire/2; i+= (degreeOfFire/12))
		{
			Vector3 realFire = _muzzle.transform.forward;
			
			// Rotation is about world up, so the fan spreads across the horizontal plane.
			Quaternion inc = Quaternion.AngleAxis(i, Vector3.up);
			realFire = inc * realFire;
			
			RaycastHit hit;
			
			Vector3 point = _muzzle.position;
			point.y = 0;
			
			// If the sphere cast from the muzzle hits something
			if(Physics.SphereCast(_muzzle.position, _fireRadius, realFire, out hit, _range, _hitLayers)) {

				// Collision check
				GameObject go = hit.collider.gameObject;
				if(go.tag == "Enemy") {
					ZombieController zombie = go.GetComponentInParent<ZombieController>();
					if(zombie) 
					{
						// Only a pellet that changes a zombie from alive to dead counts the kill,
						// so several pellets on one zombie add one at most.
						bool wasDead = zombie.isDead();
						zombie.GotShot(_damage, hit.point, realFire.normalized);
						if(!wasDead && zombie.isDead()) {
							Game.instance.achievements[(int)_killAchievement].quantity++;
						}
					}
				}
			}
		}
	}
}
