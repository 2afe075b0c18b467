using UnityEngine;

public class Explodable : MonoBehaviour {
	/// <summary>
	/// Explosion force applied to the car in its x axis when it impacts with this object.
	/// </summary>
	[SerializeField]
	private Vector3 explosionForce = new Vector3(100000.0f, 100000.0f, 0.0f);
	/// <summary>
	/// Makes the object invisible when the collision occurs
	/// </summary>
	[SerializeField]
	private bool _destroyObject = false;
	/// <summary>
	/// Adds fire to the explosion
	/// </summary>
	[SerializeField]
	private bool _setOnFire= true;

	private GameObject flameEffect;

	public void Disable() {
		if (flameEffect) {
			flameEffect.GetComponent<FlameController>().Disable();
			flameEffect.transform.parent = null;
			flameEffect = null;
		}
	}

	public void MakeInvisible() {
		renderer.enabled = false;
	}

	void OnCollisionEnter(Collision col){

		GameObject collider = col.gameObject;

		if (collider) {
			if (collider.tag == "PlayerCar") {
				Vector3 actualExplosionForce = explosionForce;
				actualExplosionForce.x = (col.contacts [0].point.x < this.transform.position.x) ? 
					explosionForce.x : -explosionForce.x;

				if (_setOnFire) {
					VFXController.instance.CarExplosion (gameObject, Vector3.zero, actualExplosionForce, out flameEffect);
				}
				else {
					VFXController.instance.CarExplosion (gameObject, Vector3.zero, actualExplosionForce);
				}

				rigidbody.AddTorque(actualExplosionForce);
				if(_destroyObject) {
					MakeInvisible();
				}
			}
		}
	}
}
