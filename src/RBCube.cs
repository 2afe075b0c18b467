using UnityEngine;

public class RBCube : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(!rigidbody.isKinematic)
		{
			rigidbody.velocity = transform.forward;
		}
	}
	
	// Update is called once per frame
	void Update () {
		rigidbody.MovePosition(rigidbody.position + transform.forward * Time.deltaTime);
	}
}
