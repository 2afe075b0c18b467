/*
 * Darkens a button's sprites while a touch that began on its collider stays on it. It restores
 * them when the touch moves off or any touch ends. Update polls Input.touches each frame and
 * routes each phase to a press, stay or release handler. These handlers raycast from the camera
 * named "GUI Camera" against this object's own layer. pressed records whether the touch began
 * here, so sliding onto the button from elsewhere does not tint it.
 */
using UnityEngine;

public class ButtonEffect : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer[] _ButtonRenders;
	private Camera _camera;

	private bool pressed;

	[SerializeField]
	private Color _ColorPressed = Color.grey; //the renders states for down and release 
	[SerializeField]
	private Color _ColorRelease = Color.white;
	
	[SerializeField]
	private bool Animate = true;

	private bool state = true; // The state of the button, true = enabled, false = disabled

	// Use this for initialization
	void Start () {

		// The last camera with that name wins. If there is none, _camera stays null and Update
		// does nothing.
		foreach(Camera c in Camera.allCameras){
			if(c.name == "GUI Camera"){
				_camera = c;
			}
		}
		
		if(_ButtonRenders.Length < 1){
			_ButtonRenders = GetComponentsInChildren<SpriteRenderer>();
		}

		pressed = false;

	}
	
	/// <summary>
	/// On the first enable this runs before Start, so an empty serialized array has not been filled
	/// yet and nothing is recoloured.
	/// </summary>
	void OnEnable (){
		for (int i = 0; i < _ButtonRenders.Length; i++) {
			_ButtonRenders[i].color = _ColorRelease;
		}
		pressed = false;
	}
	
	void Update () {
		if(_camera == null)
			return;

		CheckTouch();
	}

	void CheckTouch(){
		CheckOnMobile();
	}

	//pressing
	void OnPointerPressed(Vector3 pointer){
		//raycast against this
		RaycastHit hit = new RaycastHit();

		// The mask keeps only this object's layer; for example, layer 5 gives mask 32. The ray
		// reaches 20 units.
		if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1<<gameObject.layer)) 
		{
			GameObject go = hit.transform.gameObject;
			if(go == this.gameObject)
			{
				pressed = true;
				SetButtonSpriteRenderersColor(_ColorPressed);
			}
		}
	}
	
	//releasing
	void OnPointerRelease(Vector3 pointer){
		// There is no raycast here, so a touch ending anywhere clears the press.
		pressed = false;
		SetButtonSpriteRenderersColor(_ColorRelease);
	}

	void OnPointerStay(Vector3 pointer){
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1<<gameObject.layer)) 
		{
			GameObject go = hit.transform.gameObject;
			if(go == this.gameObject && pressed == true)
			{
				SetButtonSpriteRenderersColor(_ColorPressed);
			}
			else{
				SetButtonSpriteRenderersColor(_ColorRelease);
			}
		}
		else{
			SetButtonSpriteRenderersColor(_ColorRelease);
		}
	}
	
	void SetButtonSpriteRenderersColor(Color to)
	{
		if (_ButtonRenders.Length > 0) {
			// Only the first renderer is checked, on the basis that all of them share one colour.
			if(_ButtonRenders[0].color != to){
				for(int i = 0; i < _ButtonRenders.Length; i++){
					_ButtonRenders[i].color = to;
				}
			}
		}
	}

	//check behaviour in editor
	void CheckOnEditor(){
		if(Input.GetMouseButtonDown(0)){
			OnPointerPressed(Input.mousePosition);
		}
		else if(Input.GetMouseButton(0)){
			OnPointerStay(Input.mousePosition);
		}
		else if(Input.GetMouseButtonUp(0)){
			OnPointerRelease(Input.mousePosition);
		}
	}

	void CheckOnMobile(){
		foreach(Touch touch in Input.touches)
		{
			//if touched important segment
			if(touch.phase == TouchPhase.Began){
				OnPointerPressed(new Vector3(touch.position.x, touch.position.y, 0));
			}

			//if released
			if(touch.phase == TouchPhase.Ended){
				OnPointerRelease(new Vector3(touch.position.x, touch.position.y, 0));
			}

			if(touch.phase == TouchPhase.Moved){
				OnPointerStay(new Vector3(touch.position.x, touch.position.y, 0));
			}
		}
	}
	
	public void State(bool pState){
		state = pState;
	}
}
