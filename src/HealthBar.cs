/*
 * Shows a health bar made of child sprites: the bar's x scale follows health as a share of the
 * maximum, and the sprites show only while health is between 0 and the maximum, not inclusive.
 * FixedUpdate turns the object each physics step using the main camera's position.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
	[SerializeField]
	GameObject _healthBar;
	[SerializeField]
	float _maxHealth;
	[SerializeField]
	float _health;

	Camera _mainCamera;

	public float MaxHealth {
		get {
			return _maxHealth;
		}
		set {
			_maxHealth = value;
		}
	}

	public float Health {
		get {
			return _health;
		}
		set {
			_health = value;
			if(MaxHealth > 0) {
				// The x scale runs from 0 to 100, for example 50 of 200 health gives 25; a maximum
				// of 0 leaves the scale unchanged.
				_healthBar.transform.localScale = new Vector3(_health / MaxHealth * 100, 1, 1);
			}
			// A full or dead unit hides its bar, so it shows only once damage is taken.
			if(_health < MaxHealth && _health > 0) {
				SetVisible(true);
			} else {
				SetVisible(false);
			}
		}
	}

	private Camera mainCamera {
		get {
			// Camera.main is looked up again only while the cached value is null.
			if(_mainCamera == null) {
				_mainCamera = Camera.main;
			}
			return _mainCamera;
		}
	}

	public void SetVisible(bool value) {
		SpriteRenderer[] allSpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sr in allSpriteRenderers) {
			if(sr.enabled != value) {
				sr.enabled = value;
			}
		}
	}

	public void Init(float maxHealth) {
		MaxHealth = maxHealth;
		Health = MaxHealth;
		SetVisible(false);
	}

	// Use this for initialization
	void Start () {
		SetVisible(false);
	}
	
	void FixedUpdate () {
		if(!mainCamera) {
			return;
		}
		// LookRotation treats the camera's position as a direction from the world origin, not from
		// the bar; the yaw is then set to zero, so only pitch and roll are kept.
		Quaternion rotation = Quaternion.LookRotation(mainCamera.transform.position, Vector3.up);
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.y = 0;
		rotation.eulerAngles = eulerAngles;
		transform.rotation = rotation;
	}
}
