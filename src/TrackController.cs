using UnityEngine;

public class TrackController : MonoBehaviour {
	public MeshRenderer leftTrackRenderer;
	public MeshRenderer rightTrackRenderer;
	
	public Transform leftTrack;
	public Transform rightTrack;
	
	public Transform rightTrackTarget;
	public Transform leftTrackTarget;
	
	public GameObject[] wheels;
	
	// Pivote de animacion y suspension
	public Transform pivot;
	public Transform rotationTarget;
	
	// Posicion inicial del carro para animaciones de la suspension
	private Vector3 initialPosition;
	
	public CarController carController;

	// Use this for initialization
	void Start () {
		// Guardar posicion iniicial
		initialPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		rightTrack.LookAt(rightTrackTarget, rightTrackTarget.up);
		leftTrack.LookAt(leftTrackTarget, leftTrackTarget.up);
		
		float currentVelocity = carController.rigidbody.velocity.z;
		// Tracks
		Vector2 offset = leftTrackRenderer.material.mainTextureOffset;
		offset.x -= currentVelocity * Time.deltaTime;
		leftTrackRenderer.material.mainTextureOffset = offset;
		
		offset = rightTrackRenderer.material.mainTextureOffset;
		offset.x += currentVelocity * Time.deltaTime;
		rightTrackRenderer.material.mainTextureOffset = offset;
		
		// Rotacion de las llantas para simular movimiento
		foreach(GameObject wheel in wheels)
		{
			wheel.transform.Rotate(currentVelocity, 0f, 0f);
		}
	}
	
	
}
