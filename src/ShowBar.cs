/*
 * Slides an object in and out of view. init treats the current position as the shown spot and
 * moves the object 2 scaled units left or right to hide it. show slides it back, and after it has
 * stayed at the shown x for more than 2.5 seconds it slides out again.
 */
using UnityEngine;

public class ShowBar : MonoBehaviour {
	
	private const float cMaxShowTime = 2.5f;

	private float _time; 
	private Vector3 _showPos;
	private Vector3 _hidePos;
	private bool _show;
	
	private const float cSlideTime = 1.0f;
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Call this while the object sits at its shown position, since that position is recorded as
	/// the shown spot.
	/// </summary>
	public void init(bool pLeft) {	
		_show = false;
		
		_hidePos = this.transform.position;
		_showPos = this.transform.position;

		if (pLeft)
			_hidePos.x -= 2.0f*Configuration.Instance.getScaleXFactor();
		else
			_hidePos.x += 2.0f*Configuration.Instance.getScaleXFactor();
				
		this.transform.position = _hidePos;
	}
	
	public void show() {
		_show = true;
	}
	
	// Update is called once per frame
	void Update () {

		//compruebo si esta mostrado el tiempo suficiente
		if (this.gameObject.transform.position.x == _showPos.x) _time += Time.deltaTime;
		
		// Time builds only while x exactly equals the shown x, which MoveTowards reaches exactly;
		// the timer resets when the bar starts hiding.
		if (_time > cMaxShowTime) {
			_time = 0;
			_show = false;
		}
		
		if(_show) {
			// The bar moves 3 units per second, so a 2-unit offset at scale 1 takes about 0.67 s.
			this.transform.position = Vector3.MoveTowards(this.gameObject.transform.position,_showPos, Time.deltaTime*3.0f);
		} else {
			this.transform.position = Vector3.MoveTowards(this.gameObject.transform.position,_hidePos, Time.deltaTime*3.0f);
		}
	}
}
