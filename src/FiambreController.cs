/*
 * Removes this effect object once all of its children are gone, and meanwhile lowers the emission
 * rate of each particle system in childBlood.
 */
using UnityEngine;

public class FiambreController : MonoBehaviour {
	public float _emissionRateDamping = 1;
	private float _originalEmissionRate;

	ParticleSystem[] childBlood;

	// Use this for initialization
	void Start () {
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		childBlood = particleSystems;
		if(particleSystems.Length > 0) {
			_originalEmissionRate = particleSystems[0].emissionRate;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Destroying the object when it has no children assumes that the children remove
		// themselves.
		if(transform.childCount == 0) {
			Destroy(gameObject);
		} else {
			if(childBlood != null) {
				foreach(ParticleSystem particleSystem in childBlood) {
					// Takes away a share of the current rate, so the fall is exponential: with
					// damping 1 at 60 fps, about 1.7% goes each frame.
					float ammountToDrop = particleSystem.emissionRate * _emissionRateDamping * Time.deltaTime;
					particleSystem.emissionRate -= ammountToDrop;
				}
			}
		}
	}
}
