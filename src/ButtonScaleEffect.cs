/*
 * Shrinks a button to half its starting scale while a touch is on its collider. It restores the
 * scale when the touch moves off or ends on it. Update polls Input.touches every frame, and each
 * phase goes to a handler. That handler raycasts from the camera named "GUI Camera" within 20
 * units, limited to this object's layer.
 */
using UnityEngine;

public class ButtonScaleEffect : MonoBehaviour {

	private Camera _camera;
	
	[SerializeField]
	private SpriteRenderer[] _ButtonRenders; //The renderer this button controls
	
	//pressing downscale
	private Vector3 initialScale;

	// Use this for initialization
	void Start () {
		
		foreach(Camera c in Camera.allCameras){
			if(c.name == "GUI Camera"){
				_camera = c;
			}
		}
		
		if(_ButtonRenders.Length < 1){
			_ButtonRenders = GetComponentsInChildren<SpriteRenderer>();
		}
		
		// Captured once at Start, this is the reference for both the shrink and the restore. Any
		// scale change made elsewhere afterward is overwritten.
		initialScale = transform.localScale;
		
	}
	
	
	void Update () {
		CheckTouch();
	}
	
	void CheckTouch(){
		CheckOnMobile();
	}
	
	//pressing
	void OnPointerPressed(Vector3 pointer){
		//raycast against this
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1<<gameObject.layer)) 
		{
			GameObject go = hit.transform.gameObject;
			if(go == this.gameObject)
			{
				// For example, a scale of (2,2,1) becomes (1,1,0.5).
				transform.localScale = initialScale * 0.5f;
			}
		}
	}
	
	//releasing
	void OnPointerRelease(Vector3 pointer){
		//raycast against this
		RaycastHit hit = new RaycastHit();
		// The scale is restored only when the touch ends over this object. A touch that slid off
		// was already restored by OnPointerStay.
		if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1<<gameObject.layer)) 
		{
			GameObject go = hit.transform.gameObject;
			if(go == this.gameObject)
			{
				transform.localScale = initialScale;
			}
		}
	}
	
	/// <summary>
	/// Nothing here checks where the touch began, and this path can only restore the scale, never
	/// shrink it.
	/// </summary>
	void OnPointerStay(Vector3 pointer){
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hit, 20f, 1<<gameObject.layer)) 
		{
			GameObject go = hit.transform.gameObject;
			if(go != this.gameObject)
			{
				transform.localScale = initialScale;
			}
		}
		else{
			transform.localScale = initialScale;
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
}
