using System;
using UnityEngine;

public class BloodDripDecal : MonoBehaviour
{
	[SerializeField]
	private GameObject[] splatterDecals;
	private float _elapsedTime = 0.0f;
	private Vector3 _lastPosition;
	[SerializeField]
	private LayerMask decalLayers;

	public float scale = 1.0f;
	public float lifeTime = 5.0f;
	public int maxDecalsPerSec = 3;
	public float DistanceBetweenDecals = 0.1f;
	public float heightOffset = 0.02f;
	public float maxHeight = 5.0f;

	public void Init() {
		_lastPosition = transform.position;
		_lastPosition.y = 0.0f;
	}

	void Awake() {
		_lastPosition = transform.position;
		_lastPosition.y = 0.0f;
	}

	private void PositionSize(ref Transform theTransform, Vector3 v3Start, Vector3 v3End)
	{
		// First, position the current transform exactly between the two vectors.
		Vector3 vMidpoint = ((v3End - v3Start) / 2.0f) + v3Start;
		vMidpoint += (Vector3.up) * heightOffset;
		theTransform.position = vMidpoint;
		// Now, orient the X axis of the current transform such that it runs from v3Start to v3End.
		Vector3 vDir = v3End - v3Start;
		theTransform.rotation = Quaternion.FromToRotation(Vector3.right, vDir);
		float sizeX = UnityEngine.Random.Range(0.6f, 1f);
		// Finally, set the length/size/whatever of the object to just the distance between v3Start and v3End
		theTransform.localScale = new Vector3(vDir.magnitude, theTransform.localScale.y, theTransform.localScale.z*sizeX);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(splatterDecals.Length < 1) return;
		_elapsedTime += Time.deltaTime;

		if(_elapsedTime >= 1.0f/maxDecalsPerSec)
		{
			Vector3 pos = transform.position;
			pos.y = 0.0f;
			float distance = Vector3.Distance(_lastPosition, pos);
			if(distance > DistanceBetweenDecals) {
				if(transform.position.y <= maxHeight) {
					_elapsedTime = 0.0f;
					RaycastHit hit;
					if(Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, decalLayers))
					{
						int randomDecal = UnityEngine.Random.Range(0, splatterDecals.Length);
						GameObject myDecal = (GameObject)Instantiate(splatterDecals[randomDecal], 
							hit.point + hit.normal*heightOffset, Quaternion.identity);
						myDecal.transform.parent = GameObject.Find("Active Decals").transform;
						myDecal.transform.up = hit.normal;

						float randomRotationAngle = UnityEngine.Random.Range(0,359);
						myDecal.transform.GetChild(0).RotateAround(hit.point, hit.normal, randomRotationAngle);
						myDecal.transform.localScale = new Vector3(scale,scale,scale);
						// Position the transform of our selection quad.
						Vector3 vMidpoint = ((pos - _lastPosition) / 2.0f) + _lastPosition;
						vMidpoint += (Vector3.up) * heightOffset;
						myDecal.transform.position = vMidpoint;
						Vector3 vDir = pos - _lastPosition;
						myDecal.transform.rotation = Quaternion.FromToRotation(Vector3.right, vDir);
						float sizeX = 1- ((transform.position.y)/maxHeight); // at maxHeight, you dont see a blood splatter under the player.
						float randSize = UnityEngine.Random.Range(0.8f, 1f);
						myDecal.transform.localScale = new Vector3(vDir.magnitude, myDecal.transform.localScale.y, myDecal.transform.localScale.z*sizeX*randSize);
						_lastPosition = transform.position;
						_lastPosition.y = 0.0f;
					}
				}
			}
		}
	}
}
