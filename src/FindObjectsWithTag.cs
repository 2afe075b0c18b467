using UnityEngine;

public class FindObjectsWithTag : MonoBehaviour {

	public bool find;

	public int layer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(find)
		{
			find = false;
			foreach(GameObject go in FindObjectsOfType<GameObject>())
			{
				if(go.layer == layer)
				{
					Debug.Log(go.name + " is in layer " + layer);
				}
			}

		}
	}
}
