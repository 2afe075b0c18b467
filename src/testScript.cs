/*
 * Keeps a single clone of theCube alive and swaps it for a freshly named clone each time
 * changeInstance is ticked.
 */
using UnityEngine;

public class testScript : MonoBehaviour {

	public GameObject theCube;

	public bool changeInstance;

	GameObject _theClone; 
	int _cloneCount;

	// Use this for initialization
	void Start () {
		_theClone = Instantiate(theCube) as GameObject;
		_cloneCount = 0;
		_theClone.name = "TheClone" + _cloneCount;
		changeInstance = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(changeInstance)
		{
			ChangeInstance();
			changeInstance = false;
		}
	}

	void ChangeInstance()
	{
		// The old clone is destroyed before the new one is made, so only one exists.
		Destroy(_theClone);
		_theClone = Instantiate(theCube) as GameObject;
		_cloneCount ++;
		// Names run TheClone0, TheClone1 and so on, counting replacements.
		_theClone.name = "TheClone" + _cloneCount;
	}
}
