using UnityEngine;

using PathologicalGames;

public class zombieAnimationTest : MonoBehaviour {

}
