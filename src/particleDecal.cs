/*
 * Leaves blood decals on the floor under a moving object. Each frame adds elapsed time; once
 * 1/decalsPerSec seconds have passed and the object has moved more than minimumDistance since the
 * last decal, it casts a ray straight down. A hit spawns a randomly shrunk and rotated copy of
 * splatterDecal just above the surface, which is destroyed after lifeTime seconds.
 */
using System;
using UnityEngine;

public class particleDecal : MonoBehaviour
{
	public GameObject splatterDecal;
	public float lifeTime = 5.0f;
	public int decalsPerSec = 3;
	public float minimumDistance = 0.1f;
	
	private float _elapsedTime = 0.0f;
	private Vector3 _lastPosition;
	private LayerMask layerFloor;
	ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];
	// Use this for initialization
	void Start ()
	{
		_elapsedTime = 0.0f;
		_lastPosition = Vector3.zero;
		// Mask value 1 selects only layer 0.
		layerFloor = 1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(splatterDecal == false) return;
		_elapsedTime += Time.deltaTime;
		// With decalsPerSec 3 the interval is about 0.33 s; with 0 the float division gives
		// infinity, so no decal is ever placed.
		if(_elapsedTime >= 1.0f/decalsPerSec)
		{
			if(Vector3.Distance(_lastPosition, transform.position) > minimumDistance)
			{
				// The timer resets only once the object has moved, so after standing still the
				// next move spawns at once.
				_elapsedTime = 0.0f;
		
				RaycastHit hit;
				if(Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, layerFloor))
				{
					GameObject myDecal = (GameObject)GameObject.Instantiate(splatterDecal, hit.point + hit.normal*0.02f, Quaternion.identity);
					myDecal.transform.forward = -hit.normal;
					float scale = UnityEngine.Random.value;
					myDecal.transform.localScale = new Vector3(myDecal.transform.localScale.x*scale, myDecal.transform.localScale.y*scale, myDecal.transform.localScale.z);
					float randomRotationAngle = UnityEngine.Random.Range(0,359);
					myDecal.transform.RotateAround(hit.point, hit.normal, randomRotationAngle);
					Destroy(myDecal, lifeTime);
					
					// Updated only on a hit, so a miss keeps measuring from the older decal.
					_lastPosition = transform.position;
				}
			}
		}
	}
}
