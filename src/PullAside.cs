using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controller que empuja a al nave hacia el lado que esta contrario donde se ejecuto 
/// </summary>
/// 
public class PullAside : MonoBehaviour {

	// MOVEMIENTO AUTOMATICO HACIA EL LADO
		[SerializeField] private CarController _carController = null;
		
		[SerializeField] private float moveSpeed = 0.5f;
		
		public float pushForce = 75;

	// MOVEMIENTO AUTOMATICO HACIA EL LADO


		private Vector3 _currentVelocity = Vector3.zero;
		private CapsuleCollider capsuleCollider;
		
		
		/*Boleanos para que se pueda checar a veces el Collider*/
		private List<Collider> _stayCheckColliders;
		private bool _raspaditaCheckEnabled = false;
		private float _raspaditaElapsed = 0;
		private float _raspaditaCheckTime = 0.1f;
	
		
		
		// Use this for initialization
		void Start () {
			capsuleCollider = (CapsuleCollider)collider;
		}
	
		// Update is called once per frame
		void Update () {
		
			/*
			 * Este codigo es para que aunque el Collider del coso no este chocando, se manejara como si si, con el fin de que el RaspaditaSpark se produzca desde lejos 
			 */
				
			if (!_raspaditaCheckEnabled) {
				_raspaditaElapsed += Time.deltaTime;
				if (_raspaditaElapsed >= _raspaditaCheckTime) {
					_raspaditaElapsed = 0;
					_raspaditaCheckEnabled = true;
				}
			}
		}
	
	
	
	/*
	 * FUNCIONES DE CHOQUE Y LUEGO FUERZAS + MOVE
	 */
	public List<Collider> stayCheckColliders {
		get {
			if (_stayCheckColliders == null) {
				_stayCheckColliders = new List<Collider>();
			}
			return _stayCheckColliders;
		}
	}
	
	void OnDisable() {
		stayCheckColliders.Clear();
	}
	
	void OnTriggerExit(Collider other) {
		stayCheckColliders.Remove(other);
	}

	private void OnTriggerEnter(Collider other){
		// Este if es para que esto del borron no afecte a los triggers que no hacen nada :V
		if(other.gameObject.tag == "Obstacle" && other.gameObject.GetComponent<ObstacleController>().doesDamage){
			stayCheckColliders.Add(other);
		}
	}
	/*
	 * Agregar a la lista de colliders con los que choca en este momento
	 * 
	 * Funciones de OnTrigger deben de estar en la misma clase de este script
	 */
	
	
	
	private void FixedUpdate() {
		if (_carController.isCrashed) {
			return;
		}
		
		// ACA SE AGREGAN LAS FUERZAS CON CADA COLISION
		for(int i = stayCheckColliders.Count - 1; i >= 0; i--) {
			
			Collider collider = stayCheckColliders[i];
			if (collider != null) {
				
				float verticalRatio = _carController.rigidbody.velocity.z / _carController.maxSpeed;

				if (collider.transform.position.x < transform.position.x) { // Izquierda
														
					/// Aceleracion lateral contraria a la velocidad horizontal
					float movementDamping = -_carController.rigidbody.velocity.x * 2f; 
					_carController.rigidbody.AddForce(Vector3.right * movementDamping * 3, ForceMode.Acceleration);
					_carController.rigidbody.AddForce(Vector3.right * _carController.baseHandlingAcceleration * verticalRatio, ForceMode.Acceleration);
				} else {	
					/// Aceleracion lateral contraria a la velocidad horizontal
					float movementDamping = -_carController.rigidbody.velocity.x * 2f; 
					_carController.rigidbody.AddForce(Vector3.right * movementDamping * 3, ForceMode.Acceleration);														// Derecha
					_carController.rigidbody.AddForce(Vector3.left * _carController.baseHandlingAcceleration * verticalRatio, ForceMode.Acceleration);
				}

				if (_raspaditaCheckEnabled) { // Esto es para el chispazo, y solo se hace la verificacion cada que pase cierto tiempo, para que no se ejecute tantas veces coso y no se ponga pesado el videjuego y eso
					Vector3 center = transform.TransformPoint(capsuleCollider.center);
					_raspaditaCheckEnabled = false;
					
					if (Physics.CheckCapsule(center + (-transform.forward * (capsuleCollider.height * 0.4f - capsuleCollider.radius)),
							center + (transform.forward * (capsuleCollider.height * 0.4f - capsuleCollider.radius)),
							capsuleCollider.radius * 0.6f,
							32768)) { // Collider pues... choca una capsula con los collider que tengan el 32768 (layer normalizado a 32768) y si es el caso, pues se manda el chispazo :v <3
						VFXController.instance.Sparks(collider.ClosestPointOnBounds(center), 15);
						AudioController.instance.PlaySmallCrash(this.collider.ClosestPointOnBounds(_carController.transform.position), 0.2f);
						Camera.main.GetComponent<CameraController>().ShakeCamera(0.3f, 0.6f, 10);
					}				
				}
			} else {
	       		stayCheckColliders.Remove(collider);
			}
		}
	}
}
