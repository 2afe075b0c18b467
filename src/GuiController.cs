/*
 * Turns touch input into named messages for GUI buttons. Each frame, ReadTouch raycasts touches
 * from the GUI camera against UIMask and, depending on the touch phase, runs OnPointerDown,
 * OnPointerHold or OnPointerUp. CheckPointerUp then releases anything that was pressed but not hit
 * this frame. The listener receives the hit collider's name followed by OnPointerDown,
 * OnPointerHold, OnClick or OnPointerUp, so a collider named btn_play reaches a btn_playOnClick
 * method; the hit object itself gets OnButtonDown and OnButtonUp. Two lists carry state between
 * frames: objects currently held, and objects hit this frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiController : MonoBehaviour {
	[SerializeField]
	private Camera _camera;
    
	[SerializeField]
    private GameObject listener;
    public GameObject Listener {
        get {
            return listener;
        }
        set {
            listener = value;
        }
    }
    
	/// <summary>
	/// When this is set and no listener was assigned, Start makes this GameObject the listener.
	/// </summary>
	[SerializeField]
    private bool autoSetListener = true;
    [SerializeField]
    private LayerMask UIMask;

	/// <summary>
	/// With pass-through, raycasts report every collider along the ray instead of only the nearest,
	/// so stacked colliders all get the event. _dragPassThrough applies to holds only.
	/// </summary>
	[SerializeField]
    private bool _clickPassThrough;
	[SerializeField]
    private bool _dragPassThrough;

	/// <summary>
	/// If set, sliding a held touch onto another collider presses it too. This sends OnPointerDown
	/// to the listener but not OnButtonDown to the object.
	/// </summary>
	public bool touchDownOnHover;
	public bool multitouch;
    
    /// <summary>
    /// Objects that have been pressed and not yet released. An entry gets OnClick if a touch ends
    /// on it, and OnPointerUp once it is no longer hit.
    /// </summary>
    [SerializeField]
	private List<GameObject> _lastClickedGOs;
	/// <summary>
	/// Objects hit by any touch in the current frame. CheckPointerUp compares against this list and
	/// then clears it.
	/// </summary>
	[SerializeField]
	private List<GameObject> _touchedThisFrame;
	private Vector2 _lastMousePosition;

    void Start() {
		_lastClickedGOs = new List<GameObject>();
		_touchedThisFrame = new List<GameObject>();
		
		// The camera is looked up as the "GUI Camera" object first, and otherwise as any camera in
		// the scene.
		if (_camera == false) {
			GameObject guiCamera = GameObject.Find("GUI Camera");
			if (guiCamera) {
				_camera = guiCamera.camera;
			} else {
				_camera = FindObjectOfType(typeof(Camera)) as Camera;
			}
		}
		
        if (listener == false && autoSetListener) {
            listener = this.gameObject;
        }
    }

    void Update() {
        // With no listener, nothing is read, and CheckPointerUp does not run either.
        if (listener != null) {
            ReadTouch(Time.deltaTime);
        }
    }

    void OnPointerDown(Vector2 position) {
        Ray ray = _camera.ScreenPointToRay(position);
		RaycastHit[] hitArr;
		if(_clickPassThrough) {
			hitArr = Physics.RaycastAll(ray, 15, UIMask);
		} else {
			// This path still yields a one-element array. When the ray hits nothing, that element
			// keeps a null collider and the loop skips it.
			hitArr = new RaycastHit[1];
			Physics.Raycast(ray, out hitArr[0], 15, UIMask);
		}
		
		foreach(RaycastHit hit in hitArr){
			if(hit.collider){
				if(!_lastClickedGOs.Contains(hit.collider.gameObject)){
					_lastClickedGOs.Add(hit.collider.gameObject);
					
				}

				if (!_touchedThisFrame.Contains(hit.collider.gameObject))
					_touchedThisFrame.Add(hit.collider.gameObject);

				PointerEventArgs pointer;
				pointer.position = position;
                pointer.gameObject = hit.collider.gameObject;
				listener.SendMessage(hit.collider.name + "OnPointerDown", pointer, SendMessageOptions.DontRequireReceiver);
                hit.collider.gameObject.SendMessage("OnButtonDown", pointer, SendMessageOptions.DontRequireReceiver);
			}
		}
    }

    void OnPointerHold(Vector2 position, Vector2 deltaPosition, float deltaTime) {
        Ray ray = _camera.ScreenPointToRay(position);
		RaycastHit[] hitArr;
		if(_clickPassThrough || _dragPassThrough) {
			hitArr = Physics.RaycastAll(ray, 15, UIMask);
		} else {
			hitArr = new RaycastHit[1];
			Physics.Raycast(ray, out hitArr[0], 15, UIMask);
		}
		foreach(RaycastHit hit in hitArr){
			if (hit.collider) {
				if (touchDownOnHover && !_lastClickedGOs.Contains(hit.collider.gameObject)) {
					_lastClickedGOs.Add(hit.collider.gameObject);

					PointerEventArgs pointer;
                    pointer.gameObject = hit.collider.gameObject;
					pointer.position = position;
					listener.SendMessage(hit.collider.name + "OnPointerDown", pointer , SendMessageOptions.DontRequireReceiver);
				}

				if(!_touchedThisFrame.Contains(hit.collider.gameObject))
					_touchedThisFrame.Add(hit.collider.gameObject);


				DragEventArgs drag;
				// Unlike the pointer events, the drag position is the world-space hit point rather
				// than the screen position.
				drag.position = hit.point;
				drag.deltaPosition = deltaPosition;
				drag.deltaTime = deltaTime;
                drag.gameObject = hit.collider.gameObject;
				listener.SendMessage(hit.collider.name + "OnPointerHold", drag, SendMessageOptions.DontRequireReceiver);
			}
		}
    }

    void OnPointerUp(Vector2 position) {
        Ray ray = _camera.ScreenPointToRay(position);
		RaycastHit[] hitArr;
		if(_clickPassThrough) {
			hitArr = Physics.RaycastAll(ray, 15, UIMask);
		} else {
			hitArr = new RaycastHit[1];
			Physics.Raycast(ray, out hitArr[0], 15, UIMask);
		}
		foreach(RaycastHit hit in hitArr){
			if(hit.collider){
				PointerEventArgs pointer;
				pointer.position = position;
                pointer.gameObject = hit.collider.gameObject;
				// OnClick fires only for objects that are still held. The ended touch is not added
				// to _touchedThisFrame, so CheckPointerUp later in the same frame sends
				// OnPointerUp and drops the object; OnClick therefore arrives before OnPointerUp.
				if(_lastClickedGOs.Contains(hit.collider.gameObject)) {
					listener.SendMessage(hit.collider.name + "OnClick", pointer, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
    }
	
	void CheckPointerUp() {
		if(_lastClickedGOs.Count > 0){
			// The loop walks backward so RemoveAt does not skip entries. Destroyed objects compare
			// equal to null and are dropped without any message.
			for(int i=_lastClickedGOs.Count-1; i>=0; i--) {
				if (_lastClickedGOs[i] == null) {
					_lastClickedGOs.RemoveAt(i);
				} else if(!_touchedThisFrame.Contains(_lastClickedGOs[i])) {
					PointerEventArgs pointer;
					// A release found this way has no touch position, so it is reported as zero.
					pointer.position = Vector2.zero;
                    pointer.gameObject = _lastClickedGOs[i];
					
					listener.SendMessage(_lastClickedGOs[i].name + "OnPointerUp", pointer, SendMessageOptions.DontRequireReceiver);
                    _lastClickedGOs[i].SendMessage("OnButtonUp", pointer, SendMessageOptions.DontRequireReceiver);
					_lastClickedGOs.RemoveAt(i);
				}
			}
		}
		_touchedThisFrame.Clear();
	}
	
	void ReadTouch(float deltaTime) {
		// Without multitouch, only the first touch is used. A Canceled touch matches no branch, so
		// its held objects are released by CheckPointerUp without an OnClick.
		if (multitouch) {
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Began) {
					OnPointerDown(touch.position);
				} else if (touch.phase == TouchPhase.Ended) {
					OnPointerUp(touch.position);
				} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
					OnPointerHold(touch.position, touch.deltaPosition, touch.deltaTime);
				}
			}
		} else if (Input.touches.Length > 0) {
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began) {
				OnPointerDown(touch.position);
			} else if (touch.phase == TouchPhase.Ended) {
				OnPointerUp(touch.position);
			} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
				OnPointerHold(touch.position, touch.deltaPosition, touch.deltaTime);
			}
		}
		// This runs every frame, even with no touches, which is how held objects get released once
		// no touch hits them.
		CheckPointerUp();
	}
}
