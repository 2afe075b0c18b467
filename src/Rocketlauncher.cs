/*
 * Each shot spawns a copy of the first extra game object at the muzzle's position and rotation.
 * The copy's RocketController receives damage, lifetime, speed, blast radius and hit layers, and a
 * launch clip plays.
 */
using UnityEngine;

public class Rocketlauncher : Weapon {
	private float _rocketSpeed;
	private float _rocketLifeTime;
	private float _rocketRadius;
	
	public Rocketlauncher(WeaponProperties properties, Transform transform) : base(properties, transform)
	{
		_rocketLifeTime = 1.0f;
		// With a one-second lifetime, speed equals range, e.g. range 30 gives 30 units per second.
		_rocketSpeed = properties.Range / _rocketLifeTime;
		// The miss-ratio value is reused as the radius given to each rocket.
		_rocketRadius = properties.MissRatio;
	}

	public Rocketlauncher(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, 
		float MissRatio, 
		Transform Muzzle, Transform PivotX, Transform PivotY,
		Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, 
		float RateOfFire, float ReloadTime, GameObject[] Rocket) :
		
		base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, 
			ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, Rocket)
	{
		_rocketLifeTime = 1.0f;
		_rocketSpeed = Range / _rocketLifeTime;
		_rocketRadius = MissRatio;
	}
	
	
	protected override void Shoot() {
		// Create the rocket
		GameObject rocketClone = (GameObject)Object.Instantiate(_extraGameObjects[0], _muzzle.transform.position, _muzzle.transform.rotation);
		// The spawned object must carry a RocketController, since SetValues is called on it
		// directly.
		RocketController rocket = rocketClone.GetComponent<RocketController>();
		// Init the rocket
		rocket.SetValues(_damage, _rocketLifeTime, _rocketSpeed, _rocketRadius, _hitLayers);
		
		transform.audio.PlayOneShot(_audioClips[0]);
	}
}
