/*
 * Moves a menu camera around a pivot object. A coroutine glides it to a spot height units above
 * and pivotDistance behind the pivot, while easing a background orthographic camera's size and its
 * child's height toward targets. Zoom and Rotate move it along or around the pivot, and each turn
 * toward the pivot then forces the pitch to angle. While the glide runs isAdjusting is true, and
 * Zoom, Rotate and Initialize return at once. Setting initialize makes the next Update restart the
 * glide, and ChangeCamera swaps the pivot and distance before starting one.
 */
using UnityEngine;
using System.Collections;

public class MenuCameraController : MonoBehaviour
{
		public Camera 		BGCamera;
		public float height;
		public float angle;
		public Vector3 initialPosition;
		public Vector3 initialRotation;
		public float pivotDistance;
		public float maxZoom;
		public float minZoom;
		public bool autoRotate;
		public float autoRotateSpeed;
		public Transform pivot;
		public bool _debug;
		private GameObject debugGO;
		public float rotateSpeed = 1.0f;
		public float zoomSpeed = 1.0f;
		
		public bool isAdjusting;
		public bool initialize;
		private Vector3 targetPosition;
		private Vector3 targetRotation;
		private float targetBGSize;
		private float targetBGHeight;
		public float adjustSpeed;
		public float adjustAngularSpeed;
		private Vector3 _currentAdjustAngularSpeed;
		public float targetDistance;
		
		// Use this for initialization
		void Start ()
		{
				initialRotation = transform.rotation.eulerAngles;
				if (_debug) {
						debugGO = GameObject.CreatePrimitive (PrimitiveType.Capsule);
						debugGO.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				}
                
				// The background targets start at their current values, so the first glide leaves
				// the background as it is unless ChangeCamera alters them.
				targetBGHeight = BGCamera.transform.GetChild(0).transform.localPosition.y;
                targetBGSize = BGCamera.orthographicSize;
				targetPosition = this.transform.position;
				targetRotation = this.transform.rotation.eulerAngles;
                Initialize();
		}
		
		// Update is called once per frame
		void Update ()
		{
				// While a glide runs, a pending initialize request waits until it ends.
				if (isAdjusting) {
						return;
				}
				if (initialize) {
						Initialize ();
						initialize = false;
				}
				if (_debug) {
						debugGO.transform.position = targetPosition;
						debugGO.transform.rotation = Quaternion.Euler (targetRotation);
				}
		}
		
		void FixedUpdate ()
		{
		}
		
		private IEnumerator AdjustPosition ()
		{
				isAdjusting = true;	
				// The loop ends once MoveTowards lands exactly on the target; the target is
				// recomputed each frame from the camera's current forward, so it shifts as the
				// camera turns.
				while (Vector3.Distance(transform.position,targetPosition) > 0) {
						targetPosition = pivot.position + Vector3.up * height + pivotDistance * -transform.forward;
						transform.position = Vector3.MoveTowards (transform.position, targetPosition, adjustSpeed * Time.deltaTime);

                    float elapsedDist = Vector3.Distance(transform.position,targetPosition);
						// The blend factor grows as the remaining gap shrinks against
						// targetDistance and is scaled by deltaTime; halfway at 60 fps it is
						// 0.5/60 ≈ 0.008. The size is clamped to 12..14 and the child's height to
						// 0..0.75.
						float cameraSize = Mathf.Lerp (BGCamera.orthographicSize, targetBGSize, (1.0f- elapsedDist/targetDistance) * Time.deltaTime);
						BGCamera.orthographicSize = Mathf.Clamp (cameraSize, 12, 14);
                        Vector3 bgPos = BGCamera.transform.GetChild(0).transform.localPosition;
						bgPos.y = Mathf.Lerp (bgPos.y, targetBGHeight, (1.0f- elapsedDist/targetDistance) * Time.deltaTime);
                        bgPos.y = Mathf.Clamp(bgPos.y, 0.0f, 0.75f);
                        BGCamera.transform.GetChild(0).transform.localPosition = bgPos;
                    
                        
						Quaternion lastRotation = transform.rotation;
						transform.LookAt (pivot);
						// The turn toward the pivot is smoothed by Slerp, then the pitch is
						// overwritten with angle.
						transform.rotation = Quaternion.Slerp (lastRotation, transform.rotation, adjustSpeed * Time.deltaTime);

						Vector3 newRotation = transform.rotation.eulerAngles;
						
						newRotation.x = this.angle;
						transform.rotation = Quaternion.Euler(newRotation);
						
                    yield return null;
                } 
                isAdjusting = false;
		}
		
		void LateUpdate ()
		{		
		
		}
		
		public void Zoom (float value)
		{
                if (isAdjusting) {
                    return;
                }

				// This moves value×zoomSpeed toward the pivot, or away for negative values, and is
				// applied only if the new distance stays strictly between minZoom and maxZoom.
				Vector3 targetPosition = Vector3.MoveTowards(transform.position,pivot.position,value*zoomSpeed);
                float distance = Vector3.Distance(targetPosition, pivot.position);
				
                if (distance > minZoom && distance < maxZoom) {
						transform.position = targetPosition;
						transform.LookAt (pivot);
						Vector3 newRotation = transform.rotation.eulerAngles;
						
						newRotation.x = this.angle;
						transform.rotation = Quaternion.Euler(newRotation);
				}
		}
		
		public void Rotate (float value)
		{
                if (isAdjusting) {
                    return;
                }

				Quaternion lastRotation = transform.rotation;
				transform.LookAt (pivot);
				transform.rotation = Quaternion.Slerp (lastRotation, transform.rotation, adjustSpeed * Time.deltaTime);
				
				Vector3 newRotation = transform.rotation.eulerAngles;
						
				newRotation.x = this.angle;
				transform.rotation = Quaternion.Euler(newRotation);
				
				// After re-aiming, the camera orbits the vertical axis through the pivot by
				// value×rotateSpeed degrees.
				transform.RotateAround (pivot.position, Vector3.up, value * rotateSpeed);
                
			}
			
		public void Initialize ()
		{
            if (isAdjusting) {
                return;
            }

            targetPosition = pivot.position + Vector3.up * height + pivotDistance * -transform.forward;
            // targetDistance is the starting gap and the denominator of the background blend; if
            // it is 0 the glide loop never runs.
            targetDistance = Vector3.Distance(targetPosition,transform.position);
				StartCoroutine (AdjustPosition ());
		}
		
		public void ChangeCamera(Transform thePivot, float theDistance, float theHeight)
		{
			pivot = thePivot;
			// Half the change in distance is added to both background targets; going from 10 to 14
			// raises each by 2 before the glide's clamps.
			float difDistance = (theDistance - pivotDistance)/2.0f;
			pivotDistance = theDistance;
			height = theHeight;
            targetBGHeight = BGCamera.transform.GetChild(0).transform.localPosition.y + difDistance;
            targetBGSize = BGCamera.orthographicSize + difDistance;
			// If a glide is already running this returns early, but that loop reads pivot, height
			// and pivotDistance each frame, so it follows the new values.
			Initialize();
		}
}
