/*
 * Gift-box pickup placed in the level. While active, it pulses its renderers between white and
 * grey. Every 5 seconds it destroys itself if the player car is at least 30 units further along z.
 * When the player car touches it, it hides, emits a 60-particle burst, spawns the gift animation
 * effect and destroys itself. Init brings back a saved local pose and turns the collider and
 * renderers on again.
 */
using UnityEngine;
using System.Collections;

public class CollectableController : MonoBehaviour {

    /// <summary>
    /// These fields have the same names as the inherited Component properties and hide them, so
    /// inside this class they mean the components cached in Awake.
    /// </summary>
    private BoxCollider collider;
    private MeshRenderer[] renderers;
    private ParticleSystem particleSystem;

    private Vector3 _initialPosition;
    private Quaternion _initialRotation;

    private bool _isActive;
    private bool _initialized;

    void Awake()
    {
		collider = GetComponent<BoxCollider>();
		renderers = GetComponentsInChildren<MeshRenderer>();
		particleSystem = GetComponentInChildren<ParticleSystem>();

		_isActive = true;

		// The starting local pose is saved here so Init can put the pickup back in place.
		_initialPosition = transform.localPosition;
		_initialRotation = transform.localRotation;
        _initialized = true;
    }
    
    void Start()
    {
        StartCoroutine(AnimationCoroutine(0.5f));
        StartCoroutine(CheckDestroy());
    }

    IEnumerator CheckDestroy()
    {
        while (true)
        {
            // Because the check runs every 5 seconds, a passed pickup can stay for up to 5
            // seconds.
            yield return new WaitForSeconds(5f); // 5 Seconds

            if (Game.instance.playerCar != null)
            {
                // For example, with the car at z 130 and the pickup at z 95 the gap is 35, which
                // is 30 or more, so the pickup is removed. A car behind the pickup gives a
                // negative gap and nothing happens.
                if (Game.instance.playerCar.transform.position.z - transform.position.z >= 30f) // If player car passed
                {
                    Destroy(gameObject); // Destroy itself
                }
            }
        }
    }
    
    void Init()
    {
        _isActive = true;
        if (_initialized)
        {
            transform.localPosition = _initialPosition;
            transform.localRotation = _initialRotation;
        }
		collider.enabled = true;
		foreach(MeshRenderer renderer in renderers)
			renderer.enabled = true;
		// Starts a new pulse coroutine, since the previous one ended when _isActive went false.
		StartCoroutine(AnimationCoroutine(0.5f));
    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "PlayerCar")
        {
			// Turning off the collider first stops further triggers from firing before the object
			// is destroyed.
			collider.enabled = false;
			foreach(MeshRenderer renderer in renderers)
				renderer.enabled = false;
			_isActive = false;
            particleSystem.Emit(60);
            particleSystem.transform.parent = null;
            Destroy(particleSystem.gameObject, particleSystem.startLifetime);
			// Spawned at the world origin with no rotation.
			Instantiate(PrefabsList.instance.GetEffect(eEffectType.GiftAnimation), Vector3.zero, Quaternion.identity);
			Destroy(gameObject);
        }
    }

    /// <summary>
    /// Animate the collectable until reaches active = false
    /// </summary>
    /// <param name="time">Animation time</param>
    IEnumerator AnimationCoroutine(float time)
    {
        float elapsed = 0;
        float percent = 0;
        while (_isActive)
        {
            while (_isActive && percent < 1)
            {
                foreach(MeshRenderer renderer in renderers)
                {
                    renderer.material.color = Color.Lerp(Color.white, Color.grey, percent);
                }
                yield return null;
                elapsed += Time.deltaTime;
                percent = elapsed / time;
            }
            percent = 0;
            elapsed = 0;
            while (_isActive && percent < 1)
            {
                foreach (MeshRenderer renderer in renderers)
                {
                    renderer.material.color = Color.Lerp(Color.grey, Color.white, percent);
                }
                yield return null;
                elapsed += Time.deltaTime;
                percent = elapsed / time;
            }
            percent = 0;
            elapsed = 0;
        }
    }
}
