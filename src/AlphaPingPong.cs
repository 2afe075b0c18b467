/*
 * Fades the sprite's alpha back and forth between maxValue and minValue, one leg every half
 * second. It uses unscaled time, so the fade keeps running while the game is paused.
 */
using UnityEngine;

public class AlphaPingPong : MonoBehaviour {

	[SerializeField]
	private float minValue;
	[SerializeField]
	private float maxValue = 0.2f;
	private float time = 0.5f;

	private bool goingUp;

	private float elapsed;

	SpriteRenderer sprite;
	Color spriteColor;

	void Awake(){
		goingUp = true;
		sprite = GetComponent<SpriteRenderer>();
		spriteColor = sprite.color;
		elapsed = 0;
	}

	void LateUpdate(){

		elapsed += Time.unscaledDeltaTime;
		if(goingUp){
			// With goingUp true the alpha moves from maxValue toward minValue. For example, with
			// the defaults and elapsed at 0.25, Lerp(0.2, 0, 0.5) gives 0.1.
			spriteColor.a = Mathf.Lerp(maxValue, minValue, (elapsed / time));
			sprite.color = spriteColor;
			if( elapsed > time){
				goingUp = false;
				elapsed = 0;
			}
		}
		else{
			spriteColor.a = Mathf.Lerp(minValue, maxValue, (elapsed / time));
			sprite.color = spriteColor;
			if( elapsed > time){
				goingUp = true;
				elapsed = 0;
			}
		}
	}
}
