/*
 * Empty component that EnemyController looks up in Awake; it holds no state.
 */
using UnityEngine;

public class HealthController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
