using UnityEngine;

public class changeCenterOfMass : MonoBehaviour {

	[SerializeField]
	private Vector3 centerOfMass;

	// Use this for initialization
	void Start () {
		if(rigidbody){
			centerOfMass = rigidbody.centerOfMass;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(rigidbody && (rigidbody.centerOfMass != centerOfMass)){
			rigidbody.centerOfMass = centerOfMass;
		}
	}
}
