/*
 * Lowers the attached particle system's emission rate by a fixed dampAmmount per second, a
 * straight linear fall.
 */
using UnityEngine;

public class GoreController : MonoBehaviour {
	[SerializeField]
	private float dampAmmount = 0.15f;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		particleSystem.emissionRate -= dampAmmount * Time.deltaTime;
	}
}
