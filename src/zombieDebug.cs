/*
 * An empty component that makes Unity add a ZombieController alongside it and is flagged to run in
 * edit mode.
 */
using UnityEngine;

[RequireComponent(typeof(ZombieController))]
[ExecuteInEditMode]
public class zombieDebug : MonoBehaviour {
	
}
