using UnityEngine;

public class FlameController : MonoBehaviour {
	/// <summary>
	/// The life time of the particle effect you see when something is first on fire.
	/// </summary>
	private float _lifeTime;
	/// <summary>
	/// The fire rate.
	/// </summary>
	private float _emissionRate;
	/// <summary>
	/// The size of the flame particles
	/// </summary>
	private float _startSize;
	/// <summary>
	/// The parent of the flame, the orignal one, used as a safeguard when the flame detaches due to the 
	/// decrease in scale
	/// </summary>
	private Transform _originalParent = null;
	private float _actualLifeTime;
	private bool _isEnabled = false;

	public Transform targetTransform;

	public float LifeTime {
		get { return _lifeTime; }
		set { _lifeTime = value; _actualLifeTime = value; }
	}

	public float EmissionRate {
		get { return _emissionRate; }
		set { _emissionRate = value; particleSystem.emissionRate = value; }
	}

	public float StartSize {
		get { return _startSize; }
		set { _startSize = value; particleSystem.startSize = value; }
	}

	public void Revive() {
		_actualLifeTime = LifeTime;
	}

	public void Revive(float value) {
		_actualLifeTime += value;
	}

	public void Kill() {
		_actualLifeTime = 0.0f;
	}
	// Use this for initialization
	void Awake () {
		_originalParent = null;
	}

	void Start () {
		_actualLifeTime = LifeTime;
		_isEnabled = true;
	}

	private void Init() {
		// this takes care of initializing the vfx when its take out of pool.

		// setting the actual life time to life time, cus its used internally.
		_actualLifeTime = LifeTime;
		renderer.enabled = true;
		particleSystem.renderer.enabled = true;
		particleSystem.Clear();
		particleSystem.Play();
		_isEnabled = true;
	}

	public void Disable() {
		particleSystem.Stop();
		renderer.enabled = false;
		particleSystem.renderer.enabled = false;
		transform.parent = null;
		// disables this object so when it reaches onCollisionEnter, the
		// rest of the game knows this object is disabled.
		SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
	}
	
	void FixedUpdate () {
		transform.up = Vector3.up;

		//scaling the game object around when the target object get scaled
		if(transform.parent != null && transform.parent.collider != null) {
			Vector3 theirScale = transform.parent.localScale;
			Vector3 bounds = transform.parent.collider.bounds.size;
			transform.localScale = new Vector3(bounds.x / theirScale.x, bounds.y / theirScale.y, bounds.z / theirScale.z);
		}
	}

	// Update is called once per frame
	void Update () {
		if(!_isEnabled) return;

		//decreaseing the emission rate of the particle system, so
		//it looks like the fire is fading.

		//decremeting the time every frame
		_actualLifeTime -= Time.deltaTime;

		// ...and if its reached point when the value is below and equal
		// to 0, we disable the flame.
		if(_actualLifeTime <= 0.0f)
		{
			// so the object is not rendered from now on.
			Disable();
		}
		else
		{
			//...we recalculate the fire rate then.
			particleSystem.emissionRate = EmissionRate*(_actualLifeTime/LifeTime);
		}
	}
}
