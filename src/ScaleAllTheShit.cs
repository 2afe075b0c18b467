/*
 * When scale is ticked, sets every root object's local scale to exactly 0.8 once, replacing the
 * current scale rather than multiplying it.
 */
using UnityEngine;

public class ScaleAllTheShit : MonoBehaviour {
	public bool scale;

	// Update is called once per frame
	void Update () {
		if(scale)
		{
			scale = false;
			Transform[] trans = FindObjectsOfType<Transform>();

			foreach(Transform t in trans)
			{
				if(t.root == t)
				{
					t.localScale = Vector3.one * 0.8f;
				}
			}
		}
	}
}
