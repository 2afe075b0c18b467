using UnityEngine;

public class ObstaclePoolManager : MonoBehaviour {
	/// <summary>
	/// Amount of inactive children.
	/// </summary>
	private int _inactiveChilds = 0;

	private PoolObject _poolObject = null;
	public Vector2 obstacleModuleSize;

	public void Reset() {
		// this takes care of resetting this particular game object, so we call disable on each of its children
		// so they too reset back properly since they contain positions.
		foreach(Transform child in transform) {
			child.gameObject.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Init() {
		// making the child count back to 0
		_inactiveChilds = 0;
		foreach(Transform child in transform) {
			child.gameObject.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnChildCollision() {
		ObstacleController[] obstacles = GetComponentsInChildren<ObstacleController>();
		foreach(ObstacleController oCon in obstacles) {
			oCon.isActive = false;
		}
	}

	/// <summary>
	/// This takes care of recycling this game object when the child is disabled.
	/// keeps track of decativity in this object.
	/// </summary>
	private void OnChildDisable() {
		_inactiveChilds++;
		if(_inactiveChilds == transform.childCount) {
			SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDrawGizmos() {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.red;
		Vector3 cubeSize = new Vector3(obstacleModuleSize.x * 3.0f, 2.0f, obstacleModuleSize.y * 3.0f);
		Gizmos.DrawWireCube(Vector3.up, cubeSize);
	}
}
