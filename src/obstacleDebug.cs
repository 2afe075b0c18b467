/*
 * Holds two debug toggles; no code here reads them.
 */
using UnityEngine;

public class obstacleDebug : MonoBehaviour { public bool showColliders = true;
	public bool showBoundingBox = true;
}
