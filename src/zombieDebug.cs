using UnityEngine;

using PathologicalGames;

[RequireComponent(typeof(ZombieController))]
[ExecuteInEditMode]
public class zombieDebug : MonoBehaviour {
	
}
