/*
 * Counts frames and, about once a second, writes the count to an optional text mesh. setState
 * moves through ids 1, 2, 3 and 4 only in that order and ignores ids out of order. Id 1 always
 * restarts the sequence, and finishing it sets the text to 000.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	float _timer;
	int _fps;
	bool state1;
	bool state2;
	bool state3;
	bool state4;
	bool state5;

	[SerializeField]TextMesh text;
	// Use this for initialization
	void Start () {
		_timer = 0;
		_fps = 0;
		state1 = false;
		state2 = false;
		state3 = false;
		state4 = false;
		}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		_fps++;
		// The timer resets to zero rather than subtracting one second, so leftover time is dropped
		// and the next window starts from zero.
		if (_timer > 1) {
			_timer = 0;
			if(text != null){
				text.text = (_fps).ToString(Configuration.Instance.currentCulture);
				
			}
			_fps = 0;
		}
	}

	public void setState(int pId){
		if (pId == 1) {
			state1 = true;
			state2 = false;
			state3 = false;
		}
		if (pId == 2) {
			if(state1){
				state1 = false;
				state2 = true;
				state3 = false;
			}
		}
		if (pId == 3) {
			if(state2){
				state1 = false;
				state2 = false;
				state3 = true;
			}
		}
		if (pId == 4) {
			if(state3){
				state3 = false;
				state4 = true;
				text.text = "000";
			}
		}
	}
}
