/*
 * Acts as a repeating checkpoint trigger. When the player car enters, it shows the localized
 * checkpoint text, increments the count and disables its collider. Once the car is 20 units past,
 * it moves _checkpointDistance ahead and re-arms.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;

public class CheckpointController : MonoBehaviour {

	[SerializeField] float _checkpointDistance = 1000f;

	Coroutine moveCoroutine;
	Collider _collider;

	void Start()
	{
		_collider = GetComponent<Collider>();
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "PlayerCar")
		{
			VFXController.instance.ComboTextFadeEffectScreenSpace(
				"<quad material=1 size=100  x=.55 y=.73 width=0.55 height=0.55 />"+BxAds.GetInstance().GetLanguageValue("lblCheckpoint"), 1.0f, new Vector2(Screen.width * 0.5f, Screen.height * 0.85f), Color.yellow, 2.0f);
			// Disabling the collider stops the same pass from counting twice.
			_collider.enabled = false;
			
			
			Game.instance.checkpointCount ++;
			if(moveCoroutine != null)
				StopCoroutine(moveCoroutine);
			moveCoroutine = StartCoroutine(WaitAndMove());

		}
	}
	
	IEnumerator WaitAndMove()
	{
		// Polled once per second: with the checkpoint at z 1000, a car at 1015 keeps waiting, and
		// one at 1025 moves the checkpoint to 2000.
		while(Game.instance.playerCar.transform.position.z - transform.position.z < 20)
			yield return new WaitForSeconds(1.0f);
		
		transform.position += new Vector3(0,0,_checkpointDistance);
		_collider.enabled = true;
	}
}
