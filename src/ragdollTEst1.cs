using UnityEngine;

public class ragdollTEst1 : MonoBehaviour {

	public bool copy;

	public Transform source;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(copy)
		{
			CopyTransformsRecurse(source, transform);
			copy = false;
		}
	}

	static void CopyTransformsRecurse (Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		CharacterJoint c = dst.GetComponent<CharacterJoint>();
		if (c)
			c.connectedAnchor = c.connectedBody.transform.InverseTransformPoint(dst.position);

		foreach(Transform child in dst)
		{
			// Match src child by name. Could match by index instead if you don't care about names
			Transform curSrc = src.Find(child.name);
			if(curSrc)
				CopyTransformsRecurse (curSrc, child);
		}
	}
}
