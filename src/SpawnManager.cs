/*
 * Component whose Start and Update hooks are empty, so it adds no behavior.
 */
using UnityEngine;
using BxLib;

public class SpawnManager : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
