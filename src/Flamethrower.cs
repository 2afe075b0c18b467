/*
 * Turns each shot into one flame particle whose start velocity mixes the car's motion with the
 * muzzle direction. It passes damage and fire rate to a FlamethrowerController found under the
 * particle transform, which is then responsible for hits. Two audio sources chain a start clip
 * into a looping clip while firing. The light, both clips and the loop stop when firing stops, and
 * both clips also stop once ammo runs out. Both constructors build the same state.
 */
using UnityEngine;

public class Flamethrower : Weapon {
	private Rigidbody carRigidBody;
	private Light flameLight;
	private AudioSource startAudio;
	private AudioSource loopAudio;
	private FlamethrowerController flamething;
	
	public Flamethrower(WeaponProperties properties, Transform transform) : base(properties, transform)
	{
		// A FlamethrowerController must exist under the particle transform, since it is used right
		// away.
		flamething = _particleTransform.GetComponentInChildren<FlamethrowerController>();
		flamething.timeOnFire = 3.0f;
		
		flameLight = flamething.flameLight;
		// The first CarController in the scene lends its rigidbody velocity to each particle;
		// without one, particles start from zero.
		CarController carController = GameObject.FindObjectOfType<CarController>();
		if(carController)
			carRigidBody = carController.rigidbody;
		if(flameLight)
			flameLight.enabled = false;
		
		startAudio = transform.audio;
		startAudio.clip = _audioClips[0];
		startAudio.loop = false;
		
		// A second source is added so the start clip and the loop clip each keep their own clip
		// and can hand over without swapping.
		loopAudio = (AudioSource)transform.gameObject.AddComponent(typeof(AudioSource));
		loopAudio.clip = _audioClips[1];
		loopAudio.loop = true;
		loopAudio.Stop();
		
		startAudio.Stop();
	}

	public Flamethrower(Transform Transform, int MaxAmmo, float Damage, float Range, float FireRadius, 
		float MissRatio,
		Transform Muzzle, Transform PivotX, Transform PivotY,
		Transform ParticleTransform, ParticleSystem ParticleSystem, LayerMask HitLayers, 
		float RateOfFire, float ReloadTime) :
		
		base(Transform, MaxAmmo, Damage, Range, FireRadius, MissRatio, Muzzle, PivotX, PivotY, 
			ParticleTransform, ParticleSystem, HitLayers, RateOfFire, ReloadTime, null)
	{
		flamething = _particleTransform.GetComponentInChildren<FlamethrowerController>();
		flamething.timeOnFire = 3.0f;
		
		flameLight = flamething.flameLight;
		CarController carController = GameObject.FindObjectOfType<CarController>();
		if(carController)
			carRigidBody = carController.rigidbody;
		if(flameLight)
			flameLight.enabled = false;
		
		startAudio = Transform.audio;
		startAudio.loop = false;
		
		loopAudio = (AudioSource)Transform.gameObject.AddComponent(typeof(AudioSource));
		loopAudio.loop = true;
		loopAudio.Stop();
		
		startAudio.Stop();
	}
	
	protected override void OnFire (float deltaTime)
	{
		// Checking both sources stops the start clip restarting on every call while held; the loop
		// is queued to begin when the start clip ends.
		if(!startAudio.isPlaying && !loopAudio.isPlaying) {
			startAudio.Play();
			loopAudio.PlayDelayed(startAudio.clip.length);
		}
		
		base.OnFire (deltaTime);
	}
	
	protected override void OnNotFiring (float deltaTime)
	{
		base.OnNotFiring (deltaTime);
		
		if(flameLight)
			flameLight.enabled = false;
		
		startAudio.Stop();
		loopAudio.Stop();
	}
	
	protected override void AfterFireActions ()
	{
		base.AfterFireActions ();
		
		if(_currentAmmo <= 0) {
			startAudio.Stop();
			loopAudio.Stop();
		}
	}

	protected override void Shoot()
	{		
		// Rate of fire becomes seconds per damage tick, e.g. 4 shots per second gives 0.25.
		flamething.fireDamageRate = 1/_rateOfFire;
		flamething.damage = _damage;
		Vector3 velocity;
		
		if(carRigidBody) {
			velocity = carRigidBody.velocity;
		}
		else {
			velocity = Vector3.zero;
		}

		// Example: car velocity (10, 0, 20) becomes (4, 0, 12.5); with range 20 and forward (0, 0,
		// 1) and no miss, the next step adds (0, 0, 10).
		velocity.z -= 7.5f;

		velocity.x *= .4f;
		
		// Calculate the miss
		Vector3 missRange = new Vector3(Random.Range(-_missRatio, _missRatio),
		                                Random.Range(-_missRatio, _missRatio),
		                                Random.Range(-_missRatio, _missRatio));
		
		velocity += (_muzzle.forward + missRange) * _range / 2;
		
		// Each particle gets a random size from 2.25 to 3.25 and a lifetime of 1.
		_particleSystems[0].Emit(_muzzle.position, velocity,
		             Random.Range(2.25f, 3.25f), 1.0f, Color.white);
		
		if(flameLight)
			flameLight.enabled = true;
	}
}
