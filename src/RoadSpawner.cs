/*
 * Calls Game.instance.SpawnRoad once when a PlayerCar-tagged object enters the trigger; collided
 * blocks repeats until something resets it.
 */
using UnityEngine;

public class RoadSpawner : MonoBehaviour {

	private bool _collided = false;

	public bool collided {
		get {
			return _collided;
		}
		set {
			_collided = value;
		}
	}

	private void OnTriggerEnter(Collider other) {
		if (!collided) {
			if (other.gameObject.tag == "PlayerCar") {
				collided = true;
				Game.instance.SpawnRoad();
			}
		}
	}
}
