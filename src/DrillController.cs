using UnityEngine;

public class DrillController : MonoBehaviour {
    public float rotationSpeed = 45;
    private float _currentSpeed;
    public Transform pivot;

    // Use this for initialization
    void Start () {
        _currentSpeed = 0;
    }
	
	// Update is called once per frame
	void Update () {
        _currentSpeed = Mathf.Clamp(_currentSpeed + rotationSpeed/5f*Time.deltaTime, 0, rotationSpeed);
        transform.Rotate(Vector3.forward, _currentSpeed * Time.deltaTime);
    }
}
