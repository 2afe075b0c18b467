/*
 * Pulses a sprite by lowering and raising its material alpha at one unit per second, reversing
 * once it passes 0 or 1.
 */
using UnityEngine;

public class RemoveAdsBlink : MonoBehaviour {

	[SerializeField]
	SpriteRenderer _sprite;
	
	private bool _fadingOut;
	// Use this for initialization
	void Start () {
		
		_fadingOut = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		Color color = _sprite.material.color;
		
		if(_fadingOut)
		{
			// Alpha can overshoot just past 0 or 1 for one frame before the direction flips.
			color.a -= Time.deltaTime;
			_sprite.material.color = color;
			
			if(color.a < 0)
			{
				_fadingOut = false;
			}
		}else
		{
			color.a += Time.deltaTime;
			_sprite.material.color = color;
			
			if(color.a > 1.0f)
			{
				_fadingOut = true;
			}
		}
	}
}
