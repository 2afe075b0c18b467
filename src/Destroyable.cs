/*
 * On a collision with a player car that has not crashed, takes a pooled splash effect at the first
 * contact point, emits splashAmmount particles and deactivates the effect after one second.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour {

    [SerializeField]
    private GameObject splashPrefab;

    [SerializeField]
    private int splashAmmount = 5;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "PlayerCar")
        {
            CarController controller = col.gameObject.GetComponent<CarController>();
            // A splashAmmount of zero or less switches the splash off entirely.
            if (!controller.isCrashed && splashAmmount > 0)
            {
                GameObject bloodPool = GlobalPool.instance.GetElement(splashPrefab, col.contacts[0].point, Quaternion.identity, false);
                bloodPool.particleSystem.Emit(splashAmmount);
                bloodPool.GetComponent<PoolObject>().SetInactiveInTime(1f);
            }
        }
    }
}
