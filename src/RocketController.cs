/*
 * Moves a rocket forward with a growing downward drop and, on its first collision, deals
 * radius-based falloff damage to enemies, plays explosion effects and removes itself. SetValues
 * supplies speed, damage, radius and layers, and Start arms the rocket. Explode disarms it so
 * FixedUpdate stops moving it. The ice variant scales damage by a random curve sample and uses a
 * different kill effect, visual effect and achievement counter.
 */
using UnityEngine;

public class RocketController : MonoBehaviour {
	
	private float _life;
	private float _speed;
	private float _damage;
	private float _lifeTime;
	private float _radius;
	private LayerMask _hitLayers;
	
	private bool _alive = false;
	
	[SerializeField]
	private bool _iceExplosion;
	
	[SerializeField]
	private MeshRenderer rocketMesh;
	[SerializeField]
	private ParticleSystem fireParticles;
	[SerializeField]
	private ParticleSystem smokeParticles;
	
	[SerializeField]
	private AnimationCurve damageCurve;
	
	public float Damage{
		get{
			return _damage;
		}
		set{
			_damage = value;
		}
	}
	
	public void SetValues(float damage, float life, float speed, float radius, LayerMask hitLayers){
		_speed = speed;
		_life = life;
		_damage = damage;
		_radius = radius;
		_hitLayers = hitLayers;
	}

	// Use this for initialization
	void Start () {
		_lifeTime = 0;
		
		// This replaces any life given to SetValues before Start runs.
		_life = 1;
		_alive = true;
	}
	
	void FixedUpdate () {
		if(_alive == false) { return; }
		
		_lifeTime += Time.deltaTime;
		
		Vector3 increment = this.transform.position + this.transform.forward * _speed * Time.deltaTime;
		
		// The drop per step grows with flight time: at 0.5 s with a 0.02 s step it is 9.8 * 0.5 *
		// 0.02 = 0.098 units.
		increment += Vector3.down * 9.8f * _lifeTime * Time.deltaTime;
		this.rigidbody.MovePosition(increment);
	}
	
	void OnCollisionEnter(Collision col) {
		Explode(col.contacts [0].point);
	}
	
	private void Explode(Vector3 point) {
		Collider[] hits = Physics.OverlapSphere(point, _radius, (int)_hitLayers);
		
		foreach(Collider hit in hits) {
			
			GameObject colGameObject = hit.collider.gameObject;
			
			if (colGameObject.gameObject.tag == "Enemy") {
				
				ZombieController controller = colGameObject.GetComponentInParent<ZombieController>();
				if( controller ){
					Vector3 colPoint = hit.ClosestPointOnBounds(point);
					float distance = Vector3.Distance(point, colPoint);
							
					// Linear falloff from the blast point: damage 100, radius 10 and a collider 4
					// units away give 100 * (1 - 0.4) = 60.
					float damage = _damage * (1 - distance/_radius);
					if (_iceExplosion){
						damage *= damageCurve.Evaluate(Random.value);
					}
					
					controller.DoDamage(damage, true);
					if(controller.isDead()){
						if(!_iceExplosion){
							controller.ExplodeForceFire(this.transform.position, 50000f, _radius);
							Game.instance.achievements[(int)AchievementType.killRocketLauncher].quantity ++;
						}else{
							controller.ExplodeForce(this.transform.position, 50000f, _radius, 0);
							Game.instance.achievements[(int)AchievementType.killSnowCannon].quantity ++;
						}
					}
				}
			}
		}
		if (!_iceExplosion){
			VFXController.instance.Explosion(this.transform.position);
		}else{
			VFXController.instance.IceExplosion(this.transform.position);
		}
		// Disabling the collider and clearing _alive stop further hits and movement while the
		// audio plays and the object waits two seconds before being destroyed.
		collider.enabled = false;
		rocketMesh.enabled = false;
		if(fireParticles){
			fireParticles.Stop();
		}
		if(smokeParticles){
			smokeParticles.enableEmission = false;
		}
		_alive = false;
		this.audio.Play();
		Destroy(this.gameObject, 2f);
	}
	
	void OnDrawGizmos () {
		Gizmos.DrawWireSphere(this.transform.position, _radius);
	}
}
