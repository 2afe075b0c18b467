/*
 * Keeps a flat shadow under its parent car: it follows the car's x, z and yaw at the last found
 * floor height and shrinks as the car rises. Floor height is refreshed once per second by a
 * downward ray.
 */
using UnityEngine;

public class CarShadowController : MonoBehaviour {

    float floorLevel = 0.02f;
    float elapsed = 0;
    float rate = 1;
    float maxDistance = 5;
    float minScale = .5f;
    Vector3 initialScale = new Vector3();
    Transform parentTransform;
	// Use this for initialization
	void Awake () {
        initialScale = this.transform.localScale;
        parentTransform = this.transform.parent;
        CheckFloor();
	}
	

	void LateUpdate () {
        elapsed += Time.deltaTime;
        if (elapsed >= rate) {
            elapsed = 0;
            CheckFloor();
        }
        this.transform.position = new Vector3(parentTransform.position.x, floorLevel, parentTransform.position.z);
        this.transform.rotation = Quaternion.Euler(0,parentTransform.rotation.eulerAngles.y,0);
        // Scale lerps toward minScale at 0.3 per unit of height, e.g. 1 unit up gives 0.85 of full
        // size, bottoming out about 3.3 units up.
        this.transform.localScale = initialScale * Mathf.Lerp(1, minScale, (parentTransform.position.y - floorLevel) * 0.3f);
    }

    private void CheckFloor() {
        RaycastHit hit;
        Vector3 carPosition = parentTransform.position;
        carPosition.y = 10;
        // Casts from height 10 straight down, hitting only layer 10; on a miss the previous floor
        // level stays.
        if (Physics.Raycast(carPosition, -Vector3.up, out hit, 10f, (1 << 10))) {
            floorLevel = hit.point.y + 0.02f; //0.02 so it doesnt clip with the floor
        }
    }
}
