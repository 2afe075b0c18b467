/*
 * Turns two pivots to aim at an enemy. A sphere cast along world forward picks any collider tagged
 * Enemy as the target. Once that target is at least 6 units ahead in z, a second cast toward it
 * gives the aim point. Each enabled pivot then turns only its own axis, a fraction of the way each
 * frame.
 */
using UnityEngine;

public class weaponTest : MonoBehaviour {

	//movimiento en x
	public Transform _pivotX;
	//movimiento en y
	public Transform _pivotY;
	public Transform _muzzle;

	public float _weaponRange;

	public LayerMask _hitLayers;

	public float _autoAimRadius;
	public bool _autoAimX;
	public bool _autoAimY;
	public Transform _currentTarget;
	public float _autoAimSpeed = 5;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(_autoAimX || _autoAimY)
		{
			AutoAim();
		}
	}

	void AutoAim()
	{ 
		RaycastHit hit;

		if(Physics.SphereCast(_muzzle.position, _autoAimRadius, Vector3.forward, out hit, _weaponRange, _hitLayers))
		{
			if(hit.collider.tag == "Enemy")
				_currentTarget = hit.transform;
		}


		// The target is kept after it leaves the forward cast until another enemy replaces it.
		if(_currentTarget != null)
		{

			if(_currentTarget.position.z >= _muzzle.position.z + 6)
			{
				if(Physics.SphereCast(_muzzle.position, _autoAimRadius, _currentTarget.position - _muzzle.position, out hit, _weaponRange, _hitLayers))
				{
					if(_autoAimY)
					{
						// LookAt snaps the pivot to find the wanted angle, and the old angles then
						// restore every other axis.
						Vector3 _pivotYEuler = _pivotY.rotation.eulerAngles;
						_pivotY.LookAt(hit.point);
						
						// With speed 5 at 60 fps, t is about 0.083, so each frame covers about 8%
						// of the remaining turn. LerpAngle takes the short way across 0, for
						// example from 350 to 10.
						float angleY = Mathf.LerpAngle(_pivotYEuler.y, _pivotY.rotation.eulerAngles.y, Time.deltaTime * _autoAimSpeed);
						
						_pivotY.rotation = Quaternion.Euler(_pivotYEuler.x, angleY, _pivotYEuler.z);
					}

					if(_autoAimX)
					{
						Vector3 _pivotXEuler = _pivotX.rotation.eulerAngles;
						_pivotX.LookAt(hit.point);
						
						float angleX = Mathf.LerpAngle(_pivotXEuler.x, _pivotX.rotation.eulerAngles.x, Time.deltaTime * _autoAimSpeed);
						
						_pivotX.rotation = Quaternion.Euler(angleX, _pivotXEuler.y, _pivotXEuler.z);
					}
				}
			}
		}
	}
}
