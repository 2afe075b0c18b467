/*
 * Holds a two-dimensional obstacle size set from the inspector.
 */
using UnityEngine;

public class DebugObstacleController : MonoBehaviour {

	public Vector2 obstacleSize;
}
