/*
 * On start, marks the tutorial as shown and sets every car's health and maximum health to -1.
 */
using UnityEngine;

public class TutorialSpawner : MonoBehaviour {
	void Start () {
		Configuration.Instance.SetTutorialShown(true);
		CarController[] thePlayerCars = GameObject.FindObjectsOfType<CarController>();
		foreach(var cc in thePlayerCars)
		{
			cc.maxHealth = -1;
			cc.health = -1;
		}
	}
}
