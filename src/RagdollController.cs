/*
 * Caches the child rigidbodies, renderers and colliders on Awake. While this component is enabled,
 * Update checks every _checkTimer seconds whether the object is more than 10 units behind the
 * player car along z, and if so broadcasts SetInactive down its hierarchy. SetEnabled switches the
 * ragdoll's physics, visibility, collisions and this component together, so turning it off also
 * stops that polling.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour
{
    private Transform _playerTransform;
    private float _elapsedTime;
    private Rigidbody[] _rigidBodies;
    private Renderer[] _renderers;
    private Collider[] _colliders;
    private bool _enabled;
    public float _checkTimer = 3f;

    public Transform playerTransform {
        get {
            // The car's transform is looked up lazily and cached once found, so a Game instance or
            // car created after this object is still picked up.
            if (_playerTransform == null && Game.instance != null && Game.instance.playerCar != null)
                _playerTransform = Game.instance.playerCar.transform;

            return _playerTransform;
        }
    }

    // Use this for initialization
    void Awake()
    {
        _rigidBodies = GetComponentsInChildren<Rigidbody>();
        _renderers = GetComponentsInChildren<Renderer>();
        _colliders = GetComponentsInChildren<Collider>();
    }

    // Use this for initialization
    void Start()
    {
        _elapsedTime = 0f;
        
        _enabled = true;
    }

    private void Init()
    {
        SetEnabled(true);
        _elapsedTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (_enabled)
        {
            _elapsedTime += Time.deltaTime;
            if (_elapsedTime >= _checkTimer)
                CheckDisable();
        }
    }

    private void CheckDisable()
    {
        // The timer restarts whether or not the player can be found, so the next check waits
        // another full interval.
        _elapsedTime = 0f;
        
        if (playerTransform)
        {
            // For example, at z 5 with the player at z 20, 5 is less than 10, so SetInactive is
            // sent.
            if (transform.position.z < playerTransform.position.z - 10f)
                BroadcastMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Reset()
    {
        SetEnabled(false);
    }

    public void SetEnabled(bool value)
    {
        // Until Awake has filled the caches there is nothing to toggle, so the call does nothing.
        if(_rigidBodies == null)
            return;
        
        enabled = value;
        
        if(!value)
        {
            FlameController flame = GetComponentInChildren<FlameController>();
            if(flame)
                flame.Disable();
            
            foreach(Rigidbody body in _rigidBodies)
                body.isKinematic = true;
        }
        else
        {
            foreach(Rigidbody body in _rigidBodies)
            {
                body.isKinematic = false;
                // Velocities are zeroed so the re-enabled ragdoll starts from rest.
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
                body.WakeUp();
            }
            
            _elapsedTime = 0f;
        }
        
        
        foreach(var renderer in _renderers)
            renderer.enabled = value;
        
        foreach(var collider in _colliders)
            collider.enabled = value;
    }

}
