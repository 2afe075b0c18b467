using UnityEngine;

public class DecalDestroy : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Destroy(gameObject, 5f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
