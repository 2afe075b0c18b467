using UnityEngine;
using System.Collections;

//This script centers the car when we are in first scene mission, acting as a trigger when the player car reach the middle (x=0).

public class CenterCar : MonoBehaviour
{
	
	public bool KillZombies = false;
	
	void OnTriggerEnter(Collider other)
	{
		
		if (other.CompareTag("PlayerCar"))
		{
			collider.enabled = false;	//We must disable the collider of our centercar gameObject, to prevent OnTrigger invocations in following frames.
			if(KillZombies)
				FindObjectOfType<CarController>().KillAttachedEnemies();
			StartCoroutine("CenterCarRoutine");
		}
	}
	
	IEnumerator CenterCarRoutine()
	{
		bool adjusting = true;
		
		CarController _playerCar = FindObjectOfType<CarController>();
		
		while(adjusting == true)
		{
			//I directly modify the velocity to proceed a direct movement on x-axis. This will allow for a breakable reaction with proceeded forces.
			Vector3 newVelocity = _playerCar.rigidbody.velocity;
			if(Mathf.Abs(_playerCar.transform.position.x) > 0.01f)
			{//Move until the player car is centered.
				newVelocity.x = -_playerCar.rigidbody.position.x * 2.0f;
				_playerCar.rigidbody.velocity = newVelocity;
				yield return null;
			}
			else
			{//When near the center, set to 0 the velocty and exit adjusting
				newVelocity.x = 0;
				_playerCar.rigidbody.velocity = newVelocity;
				adjusting = false;
			}
			
		}
	}
}
