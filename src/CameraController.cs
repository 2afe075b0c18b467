/*
 * Moves the camera every physics step to follow a target, using the offset, angles and field of
 * view of the active CameraSetting, with optional smoothing. FixedUpdate does nothing until
 * SetTarget gives it a target. AdjustPosition then adds the setting's offset to the target, pins
 * height to the setting and clamps x, and adds the offset that ShakeCameraRoutine writes each
 * frame. ChangeCamera swaps the active setting. RotateAroundTarget edits that setting in place.
 * Particle hits on the camera's collider play HUD blood effects by quadrant.
 */
using UnityEngine;
using System.Collections;

// A helper class to more finely control the game camera
//
// By design, camera position and rotation are taken from the current CameraSetting selected

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
	[System.Serializable]
	public struct CameraLock
	{
		public bool X;
		public bool Y;
		public bool Z;

	}
	/// <summary>
	/// A class, not a struct, so _actualCamera is the array entry itself: changes made by
	/// RotateAroundTarget stay in _cameraSettings and survive a later ChangeCamera back to that
	/// index.
	/// </summary>
	[System.Serializable]
	public class CameraSetting
	{
		public Vector3 Position;
		public CameraLock PositionLocks;

		public Vector3 Rotation;
		public CameraLock RotationLocks;

		public bool smooth;
		/// <summary>
		/// Pushed to the camera only by ChangeCamera; Start selects a setting without applying its
		/// field of view.
		/// </summary>
		[Range(1, 179)]
		public int FieldOfView = 45;
		

	}
		
	const float cColisiontime = 0.1f;
	/// <summary>
	/// Maximum speed passed to Vector3.SmoothDamp for position.
	/// </summary>
	[SerializeField]
	float _speed = 5.0f;
	/// <summary>
	/// Smoothing time shared by position and rotation damping.
	/// </summary>
	[SerializeField]
	float _adjustTime = 0.3f;
	[SerializeField]
	CameraSetting[] _cameraSettings;
	
	[SerializeField]
	float _angularSpeed;
	
	
	/// <summary>
	/// Degrees per second for RotateAroundTarget, applied as one fixed-step slice per call.
	/// </summary>
	public float _rotationSpeed = 45.0f;

	Transform _target;

	CameraSetting _actualCamera;
	Camera _camera;

	/// <summary>
	/// Added on top of the clamped follow position each FixedUpdate, so a shake can push the camera
	/// slightly past the x clamp.
	/// </summary>
	Vector3 _shakeOffset;
	Vector3 _targetPosition;
    
    bool _isAdjusting;

	Vector3 finalPosition;
	Quaternion finalRotation;
	
	public bool _debugMode;
	bool _isShaking;
	/// <summary>
	/// Velocity state that SmoothDamp reads and updates by ref; it must persist between calls or
	/// smoothing restarts from rest every step.
	/// </summary>
	Vector3 _currentSpeed;


	public bool autoRotate;

	Vector3 _currentAngularSpeed;
	Coroutine shakeCameraCoroutine;
	void Awake()
	{
		_camera = GetComponent<Camera>();
	}
	/// <summary>
	/// With two or more settings, index 1 becomes active. With fewer, _actualCamera stays null
	/// until ChangeCamera is called. Debug mode then overrides this with index 0 and targets the
	/// car.
	/// </summary>
	void Start()
	{

		if (_cameraSettings.Length > 1)
		{
			_actualCamera = _cameraSettings[1];
		}

		_shakeOffset = Vector2.zero;
		if (_debugMode)
		{
			SetTarget(FindObjectOfType<CarController>().transform);
			_actualCamera = _cameraSettings[0];
		}
	}

	void FixedUpdate()
	{
		// Unity's null check also treats a destroyed target as missing, so following stops when
		// the target dies.
		if (!_target)
			return;

		AdjustPosition();
		AdjustRotation();
	}


	void AdjustPosition()
	{
		// Example: target (3,0,50) and offset (0,5,-8) give (3,5,42). With smoothing, only x keeps
		// the damped value, because y and z are overwritten below.
		Vector3 newPosition = _target.position + _actualCamera.Position;
		if (_actualCamera.smooth)
		{
			newPosition = Vector3.SmoothDamp(transform.position, newPosition, ref _currentSpeed, _adjustTime, _speed, Time.fixedDeltaTime);
		}

		// Height is the setting's absolute y, not relative to the target, and z locks rigidly to
		// the target with no lag.
		newPosition.y = _actualCamera.Position.y;
		newPosition.z = _target.position.z + _actualCamera.Position.z;
		// An x of 12 becomes 9.3; the same holds for the negative side.
		newPosition.x = Mathf.Clamp(newPosition.x, -9.3f, 9.3f);
		
		transform.position = newPosition + _shakeOffset;



	}

	void AdjustRotation()
	{
		Vector3 newRotation = _actualCamera.Rotation;
		if (_actualCamera.smooth)
		{
			// Each Euler axis is damped separately; SmoothDampAngle takes the short way across the
			// 0/360 wrap.
			newRotation.x = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.x, newRotation.x, ref _currentAngularSpeed.x, _adjustTime, _angularSpeed);

			newRotation.y = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, newRotation.y, ref _currentAngularSpeed.y, _adjustTime, _angularSpeed);

			newRotation.z = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.z, newRotation.z, ref _currentAngularSpeed.z, _adjustTime, _angularSpeed);
		}

		transform.rotation = Quaternion.Euler(newRotation);
	}

	public void RotateAroundTarget()
	{

		Vector3 newPosition = _actualCamera.Position;
		Vector3 newRotation = _actualCamera.Rotation;
		Vector3 tempPos = _actualCamera.Position;
		// With a 0.02 s fixed step and 45 degrees per second, each call turns 0.9 degrees about
		// world up.
		Quaternion quaternionAngle = Quaternion.AngleAxis(_rotationSpeed * Time.fixedDeltaTime, Vector3.up);
		
		Vector3 sourceNewPoint = _actualCamera.Position;
		sourceNewPoint = quaternionAngle * sourceNewPoint;
		// Rotating the offset swings the camera around the target.
		_actualCamera.Position = sourceNewPoint;

		
		Quaternion rotation = Quaternion.Euler(_actualCamera.Rotation);
		
		Quaternion q1 = Quaternion.Euler(_actualCamera.Rotation);
		Quaternion q2 = Quaternion.Euler(_actualCamera.Rotation);		
		// q1 * (q1⁻¹ * a * q1) reduces to a * q1, so the same yaw is applied in world space and
		// the camera turns with its orbit.
		q2 = q2 * (Quaternion.Inverse(q1) * quaternionAngle * q1);
		_actualCamera.Rotation = q2.eulerAngles;
	}

     public void ShakeCamera(float duration, float magnitude, float speed)
     {
		// Stopping the previous shake keeps a single routine writing _shakeOffset; the new one
		// zeroes it first.
		if (shakeCameraCoroutine != null)
			StopCoroutine(shakeCameraCoroutine);
		shakeCameraCoroutine = StartCoroutine(ShakeCameraRoutine(duration, magnitude, speed));
     }

	 public IEnumerator ShakeCameraRoutine(float duration, float magnitude, float speed)
	 {
		 _isShaking = true;

		float elapsed = 0.0f;
		
		// A random start point samples a different part of the noise for each shake.
		float randomStart = Random.Range(-1000.0f, 1000.0f);
		_shakeOffset = Vector3.zero;
		while (elapsed < duration)
		{
			
			elapsed += Time.deltaTime;          
			
			float percentComplete = elapsed / duration;         
			// Example: duration 0.5 s at 0.25 s elapsed gives a damper of 0.5, halving the
			// amplitude as the shake fades out.
			float damper = 1.0f - percentComplete;
			
			float alpha = randomStart + speed * percentComplete;
			
			// Maps the roughly 0..1 noise into about -1..1 so the shake moves both ways.
			float x = Mathf.PerlinNoise(alpha, 0) * 2.0f - 1.0f;
			float y = Mathf.PerlinNoise(0, alpha) * 2.0f - 1.0f;
			float z = Mathf.PerlinNoise(0, alpha) * 2.0f - 1.0f;
			
			x *= magnitude * damper;
			y *= magnitude * damper;
			z *= magnitude * damper;
			
			_shakeOffset.x = x;
			_shakeOffset.y = y;
			// Only x and y shake; depth stays fixed.
			_shakeOffset.z = 0;
			
			yield return null;
		}
		
		_shakeOffset = Vector3.zero;
		 _isShaking = false;
	 }

	 /// <summary>
	 /// Passing null clears the target and stops following. Otherwise the camera snaps at once to
	 /// the offset position, without x clamping, so damping starts from there.
	 /// </summary>
	 public void SetTarget(Transform target)
	 {
		 _target = target;
		
		 if (!_target)
			 return;

		 _shakeOffset = Vector3.zero;
		 if (_actualCamera == null)
			 return;
		 Vector3 tempPosition = _target.position + _actualCamera.Position;
         tempPosition.z = _target.position.z + _actualCamera.Position.z;
		 tempPosition.y = _actualCamera.Position.y;
         transform.position = tempPosition;
	 }

	//On the moveSplashCamera I don't want to adjust with the different camera settings because it's very related to the game start and menu so, I can live with a minor change afecting the view.
	public IEnumerator MoveToPosition(Vector3 position)
	{
		yield return new WaitForEndOfFrame();
	}

	public void ChangeCamera(int camera)
	{
		// Out-of-range indices are ignored and the current setting stays active.
		if (camera < 0 || camera >= _cameraSettings.Length)
			return;

		_actualCamera = _cameraSettings[camera];
		_camera.fieldOfView = _cameraSettings[camera].FieldOfView;
	}

	//deprecated
	public void ChangeCamera()
	{
		
	}

	public void OnParticleCollision(GameObject other)
	{
		ParticleSystem particle = other.GetComponent<ParticleSystem>();
    
		// A buffer of safeCollisionEventSize is large enough for every event GetCollisionEvents
		// returns.
		int numCollisionEvents = particle.safeCollisionEventSize;

		ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[numCollisionEvents];
		
		int events = particle.GetCollisionEvents(gameObject, collisionEvents);
		int i = 0;
		HUDController hudController = FindObjectOfType<HUDController>();
		if(hudController == null)
			return;
		while (i < events)
		{
			Vector3 hit = collisionEvents[i].intersection;
			
			// The quadrant comes from comparing the hit point with the centre of the collider's
			// world bounds: left or right on x, below or above on y.
			if (hit.x < collider.bounds.center.x)
			{
				
				if (hit.y < collider.bounds.center.y)
				{
					// Rewinding before playing restarts the effect even if it is already running.
					hudController.bloodDownLeft.Rewind();
					hudController.bloodDownLeft.enabled = true;
					hudController.bloodDownLeft.gameObject.SetActive(true);
					hudController.bloodDownLeft.Play();
				}
				else
				{
					hudController.bloodUpLeft.Rewind();
					hudController.bloodUpLeft.enabled = true;
					hudController.bloodUpLeft.gameObject.SetActive(true);
					hudController.bloodUpLeft.Play();
				}

			}
			else
			{
				if (hit.y < collider.bounds.center.y)
				{
					hudController.bloodDownRight.Rewind();
					hudController.bloodDownRight.enabled = true;
					hudController.bloodDownRight.gameObject.SetActive(true);
					hudController.bloodDownRight.Play();
				}
				else
				{
					hudController.bloodUpRight.Rewind();
					hudController.bloodUpRight.enabled = true;
					hudController.bloodUpRight.gameObject.SetActive(true);
					hudController.bloodUpRight.Play();
				}
			}
			i++;
		}
	}

}
