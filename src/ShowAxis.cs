/*
 * Draws each transform's up, right and forward axes as green, red and blue one-unit gizmo rays. It
 * does this for this object alone, or for this object plus its active descendants when ShowKids is
 * set.
 */
using UnityEngine;

public class ShowAxis : MonoBehaviour {

	public bool ShowKids;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrawGizmos()
	{
		if(ShowKids)
		{
			// The returned array includes this object itself.
			Transform[] trans = GetComponentsInChildren<Transform>();

			foreach(Transform t in trans)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawRay(t.position, t.up);
				
				Gizmos.color = Color.red;
				Gizmos.DrawRay(t.position, t.right);

				Gizmos.color = Color.blue;
				Gizmos.DrawRay(t.position, t.forward);

			}
		}
		else
		{
			Gizmos.color = Color.green;
			Gizmos.DrawRay(transform.position, transform.up);
			
			Gizmos.color = Color.red;
			Gizmos.DrawRay(transform.position, transform.right);

			Gizmos.color = Color.blue;
			Gizmos.DrawRay(transform.position, transform.forward);
		}
	}
}
