/*
 * When create is ticked, fires one bullet prefab from here with a random rotation, forward speed
 * and fixed spin. If autoDestroy is set, the bullet is destroyed after destroyTime seconds.
 */
using UnityEngine;

public class RagdollTest : MonoBehaviour {

	Vector3 initialPosition;
	public GameObject[] bullets;
	public bool create;
	public float initialVelocity;

	public Vector3 initialAngularVelocity;

	public bool autoDestroy;
	public float destroyTime = 15;

	public int index;

	// Use this for initialization
	void Start () {
		index = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(create)
		{
			Quaternion initialRotation = Quaternion.Euler(new Vector3(Random.Range (0f, 360f), Random.Range (0f, 360f), Random.Range (0f, 360f)));
			// The index is clamped and then post-incremented. With three bullets it fires 0, 1, 2,
			// then repeats 2.
			index = Mathf.Clamp(index, 0, bullets.Length -1);
			GameObject bulletInstance = Instantiate (bullets[index++], transform.position, initialRotation) as GameObject;
			bulletInstance.rigidbody.velocity = transform.forward * initialVelocity;
			bulletInstance.rigidbody.angularVelocity = initialAngularVelocity;

			if(autoDestroy)
			{
				Destroy(bulletInstance, destroyTime);
			}
			create = false;
		}
	}
}
