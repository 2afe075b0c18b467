/*
 * Hides or shows a road piece by toggling all child mesh renderers and colliders and by activating
 * or deactivating child particle-system objects. Init also clears the linked RoadSpawner's
 * collided flag so its trigger can spawn the next road again.
 */
using UnityEngine;

public class RoadController : MonoBehaviour {
	
	[SerializeField] private RoadSpawner spawner = null;
	
	private MeshRenderer[] _meshRenderers;
	private Collider[] _colliders;
	private ParticleSystem[] _particleSystems;

	public MeshRenderer[] meshRenderers {
		get {
			if (_meshRenderers == null) {
				_meshRenderers = GetComponentsInChildren<MeshRenderer>();
			}
			return _meshRenderers;
		}
	}

	public Collider[] colliders {
		get {
			if (_colliders == null) {
				_colliders = GetComponentsInChildren<Collider>();
			}
			return _colliders;
		}
	}

	public ParticleSystem[] particleSystems {
		get {
			// Filled on first read, before Reset deactivates these objects.
			// GetComponentsInChildren skips inactive objects by default, so this cached array is
			// what lets Init reach them again.
			if (_particleSystems == null) {
				_particleSystems = GetComponentsInChildren<ParticleSystem>();
			}
			return _particleSystems;
		}
	}

	private void Reset() {
		foreach (MeshRenderer meshRenderer in meshRenderers) {
			meshRenderer.enabled = false;
		}
		foreach (Collider collider in colliders) {
			collider.enabled = false;
		}
		foreach (ParticleSystem particleSystem in particleSystems) {
			particleSystem.gameObject.SetActive(false);
		}
	}

	private void Init() {
		spawner.collided = false;
		foreach (MeshRenderer meshRenderer in meshRenderers) {
			meshRenderer.enabled = true;
		}
		foreach (Collider collider in colliders) {
			collider.enabled = true;
		}
		foreach (ParticleSystem particleSystem in particleSystems) {
			particleSystem.gameObject.SetActive(true);
		}
	}
}
