using UnityEngine;

/// <summary>
/// Controla la rotacion y la emision de particulas en las turbinas del carro
/// </summary>
public class TurbineController : MonoBehaviour {
	
	// Control la emision de particulas en las turbinas
	[SerializeField] private CarController _playerCar = null;
	
	// Emisores de particulas de las turbinas
	[SerializeField] private ParticleSystem _leftTurbine = null;
	[SerializeField] private ParticleSystem _rightTurbine = null;
    [SerializeField] private ParticleSystem[] _sparkSystems;
	
	// Min, max velocidad del emisor de particulas
	private float minSpeed = 0f;
	private float maxSpeed = 4f;
	
	// Velocidad de emission
	private float minEmission = 5f;
	private float maxEmission = 15f;
	
	// Velocidad del carro?
	private float carMaxSpeed = 25f;
	
	void Update() {
		// Emitir mayor cantidad de particulas a velocidad alta
		
		if (_playerCar.getInputer().horizontal == 0) {
			
			// Se muestran las dos turbinas en la misma medida
			_rightTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
			_rightTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);
			
			_leftTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
			_leftTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);
		}
		else if(_playerCar.getInputer().horizontal < 0) {
			//Se muestra la derecha en mayor medida y se inhibe la izquierda
			_rightTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
			_rightTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);
			
			_leftTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission * 0.5f, _playerCar.currentSpeed / carMaxSpeed);
			_leftTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed * 0.5f, _playerCar.currentSpeed / carMaxSpeed);
		}
		else {
			//Se muestra la izquierda en mayor medida y se inhibe la derecha
			_rightTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission * 0.5f, _playerCar.currentSpeed / carMaxSpeed);
			_rightTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed * 0.5f, _playerCar.currentSpeed / carMaxSpeed);
			
			_leftTurbine.emissionRate = Mathf.Lerp(minEmission, maxEmission, _playerCar.currentSpeed / carMaxSpeed);
			_leftTurbine.startSpeed = Mathf.Lerp(minSpeed, maxSpeed, _playerCar.currentSpeed / carMaxSpeed);
		}
		
        foreach (ParticleSystem sparkSystem in _sparkSystems)
        {
            sparkSystem.emissionRate = Mathf.Lerp(0, 5, _playerCar.currentSpeed / carMaxSpeed);
        }
     }
	
}
