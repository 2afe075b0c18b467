/*
 * Steps its particle system by the fixed timestep. When particles hit an Enemy-tagged object, it
 * sets the ZombieController on that object or a parent on fire with the configured damage
 * settings.
 */
using UnityEngine;

public class FlamethrowerController : MonoBehaviour {

	public float damage;
	public float fireDamageRate;
	public float timeOnFire;
	
	void FixedUpdate () {
		particleSystem.Simulate(Time.fixedDeltaTime, true, false);
	}

	void OnParticleCollision(GameObject other){
		if(other.tag == "Enemy"){
				ZombieController zombie = other.GetComponentInParent<ZombieController>();
			if( zombie ){
				zombie.SetOnFire( damage, fireDamageRate, timeOnFire );
			}
		}
	}
	
	[SerializeField]
	public Light flameLight;
	
	private void EnableLight(bool value){
		flameLight.enabled = value;
	}
}
