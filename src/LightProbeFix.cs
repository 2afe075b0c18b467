/*
 * Gives a car's renderers one light probe anchor that lives under a scene-wide AnchorParents
 * object. Probes stay off until the car first enters a RoadLPFix trigger. After that, Update keeps
 * the anchor at the car's collider center plus shadowOffset, which each such trigger resets.
 */
using UnityEngine;

public class LightProbeFix : MonoBehaviour 
{
	private GameObject lightProbeAnchor;

	private GameObject anchorParents;
	
	[SerializeField]
	private Transform[] _meshParents;

	private Vector3 initialCarPos;
	public Vector3 shadowOffset;

	private bool _initialized;

	/// <summary>
	/// The anchor sits outside this object's hierarchy, so it is removed explicitly.
	/// </summary>
	void OnDestroy()
	{
		Destroy(lightProbeAnchor);
	}

	void OldAwake () 
	{
		_initialized = false;
		// Finding the parents for the lightProbe.
		anchorParents = GameObject.Find ("AnchorParents");
		
		//  if not, we create one
		if (!anchorParents) 
		{
			anchorParents = new GameObject();
			anchorParents.name = "AnchorParents";
			anchorParents.transform.position = Vector3.zero;
		}
		
		// Without configured mesh parents, this object's own renderers are used.
		if (_meshParents == null || _meshParents.Length < 1) 
		{
			_meshParents = new Transform[1];
			_meshParents [0] = transform;
		}
	}

	void Update() 
	{
		if( _initialized )
		{
			lightProbeAnchor.transform.position = collider.bounds.center + shadowOffset;
		}
	}

	void Awake () 
	{
		OldAwake();
		if (lightProbeAnchor) 
		{
			Destroy (lightProbeAnchor);
		}
		
		lightProbeAnchor = new GameObject ();
		lightProbeAnchor.name = _meshParents[0].name + " LightProbeAnchor";
		lightProbeAnchor.transform.position = collider.bounds.center;
		lightProbeAnchor.transform.parent =	anchorParents.transform;
		
		
		foreach(Transform parent in _meshParents)
		{
			foreach (Renderer r in parent.GetComponentsInChildren<Renderer>(true)) 
			{
				r.useLightProbes = false;
				r.lightProbeAnchor = lightProbeAnchor.transform;
			}
		}
	}
	
	
	
	void OnTriggerEnter ( Collider other ) {
		if ( other.tag == "RoadLPFix" ) 
		{
			if(!_initialized)
			{
				_initialized = true;
				foreach(Transform parent in _meshParents)
				{
					foreach (Renderer r in parent.GetComponentsInChildren<Renderer>(true)) 
					{
						r.useLightProbes = true;
						r.lightProbeAnchor = lightProbeAnchor.transform;
					}
				}
			}
			// The center terms cancel, so at entry the anchor's z equals the car's distance past
			// the trigger's near edge plus the road's offset: center 500, edge 480 and offset 5
			// give anchor z 25, after which the anchor moves with the car.
			shadowOffset = Vector3.forward * (-collider.bounds.center.z + other.GetComponent<RoadLPFix>().shadowOffset.z + (collider.bounds.center.z - other.bounds.min.z));
		}
		
	}
	
}
