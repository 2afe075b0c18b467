using UnityEngine;

public class ParticleDestroyer : MonoBehaviour
{
	private float timeOut = 1.5f;
	void Start()
	{
		Invoke("DestroyNow", timeOut);
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//Destroys the particle game object which created this decal
	void DestroyNow()
	{
		Destroy(this.gameObject);
	}
}
