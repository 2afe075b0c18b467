/*
 * Central effects spawner, reached through a static instance that searches the scene the first
 * time it is read. Start builds grouping containers under this object and creates one persistent
 * copy each of the blood splash, little explosion, blood squirt, car explosion and sparks systems
 * from the effects list. Each effect call then moves the matching shared system to the target and
 * emits a burst, so Start must have run before any call. Flames, combo text and ragdolls come from
 * GlobalPool instead. Ragdolls are posed by copying the hit character's transforms bone by bone.
 */
using UnityEngine;
using System.Linq;

public class VFXController : MonoBehaviour {

    /// <summary>
    /// Cached controller. It is filled on the first read of instance and reused after that.
    /// </summary>
    private static VFXController _instance;
    public static VFXController instance
    {
        get
        {
            // Unity's overloaded equality also treats a destroyed controller as null, which
            // triggers a new scene search. The result stays null if no VFXController exists.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<VFXController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Effects list loaded in Start. Every effect below is picked by a fixed position in this
    /// array.
    /// </summary>
    private GameObject[] _particleList;
    /// <summary>
    /// Empty container objects parented to this controller to group spawned effects. In this code,
    /// only the particles and ragdolls containers receive children.
    /// </summary>
    private GameObject _activeParticles;
    private GameObject _activeGore;
    private GameObject _activeDecals;
    private GameObject _activeRagdolls;

    /// <summary>
    /// One instance of each system is shared by all calls. A later call moves the same emitter, so
    /// two effects requested in one frame both emit from the last position set.
    /// </summary>
    private ParticleSystem _bloodSplashSystem;
    private ParticleSystem _carExplosionSystem;
    private ParticleSystem _littleExplosionSystem;
    private ParticleSystem _iceExplosionSystem;
    private ParticleSystem _bloodSquirtSystem;
    private ParticleSystem _sparksSystem;


    private float _updateTimer;
    private float _cleanupTimer;

    /// <summary>
    /// Until this runs, the shared system fields are null. BloodSplash, Sparks and BloodSquirt
    /// check for that, but Explosion, Clear and CarExplosion do not.
    /// </summary>
    void Start()
    {
        _particleList = PrefabsList.instance.GetEffectsList();
        _activeParticles = new GameObject("Active Particles");
        _activeParticles.transform.parent = this.transform;
        _activeGore = new GameObject("Active Gore");
        _activeGore.transform.parent = this.transform;
        _activeDecals = new GameObject("Active Decals");
        _activeDecals.transform.parent = this.transform;
        _activeRagdolls = new GameObject("Active Ragdolls");
        _activeRagdolls.transform.parent = this.transform;

        GameObject _bloodSplash = Instantiate(_particleList[(int)eEffectType.BloodSplash]) as GameObject;
        Destroy(_bloodSplash.GetComponent<PoolObject>()); // Destroy the pool object.
        _bloodSplash.transform.parent = _activeParticles.transform;
        _bloodSplashSystem = _bloodSplash.GetComponent<ParticleSystem>();

        GameObject _littleExplosion = Instantiate(_particleList[(int)eEffectType.Explosion]) as GameObject;
        Destroy(_littleExplosion.GetComponent<PoolObject>()); // Destroy the pool object.
        _littleExplosion.transform.parent = _activeParticles.transform;
        _littleExplosionSystem = _littleExplosion.GetComponent<ParticleSystem>();

        GameObject _bloodSquirt = Instantiate(_particleList[(int)eEffectType.BloodSquirt]) as GameObject;
        Destroy(_bloodSquirt.GetComponent<PoolObject>()); // Destroy the pool object.
        _bloodSquirt.transform.parent = _activeParticles.transform;
        _bloodSquirtSystem = _bloodSquirt.GetComponent<ParticleSystem>();

        GameObject _carExplosion = Instantiate(_particleList[(int)eEffectType.CarExplosion]) as GameObject;
        _carExplosion.transform.parent = _activeParticles.transform;
        Destroy(_carExplosion.GetComponent<PoolObject>()); // Destroy the pool object.
        _carExplosionSystem = _carExplosion.GetComponent<ParticleSystem>();

        GameObject _sparks = Instantiate(_particleList[(int)eEffectType.Sparks]) as GameObject;
        _sparks.transform.parent = _activeParticles.transform;
        Destroy(_sparks.GetComponent<PoolObject>()); // Destroy the pool object.
        _sparksSystem = _sparks.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Removes live particles from the five systems created in Start. The ice system, which is
    /// created lazily, is left untouched.
    /// </summary>
    public void Clear()
    {
        _sparksSystem.Clear();
        _carExplosionSystem.Clear();
        _bloodSquirtSystem.Clear();
        _littleExplosionSystem.Clear();
        _bloodSplashSystem.Clear();
    }

    /// <summary>
    /// Forwards to the world-space overload with a fade time of one second.
    /// </summary>
    public void ComboTextFadeEffect(string text, float charSize, Vector3 position, Color color)
    {
		ComboTextFadeEffect(text, charSize, position, color, 1.0f);
    }

	/// <summary>
	/// Converts a screen-pixel position through the GUI camera and fixes z at 1 so the text sits at
	/// a set depth. The pooled object is deactivated after 2 seconds regardless of fadeTime, so a
	/// fadeTime of 3 is cut off at 2.
	/// </summary>
	public void ComboTextFadeEffectScreenSpace(string text, float charSize, Vector2 position, Color color, float fadeTime)
    {
		Vector3 worldPos = GuiManager.instance.guiCamera.ScreenToWorldPoint(position);
		worldPos.z = 1f;
		GameObject comboText = GlobalPool.instance.GetElement(PrefabsList.instance.GetEffect(eEffectType.ComboTextFade), worldPos, Quaternion.identity, false);
		MultilanguageTextMesh txt = comboText.GetComponentInChildren<MultilanguageTextMesh>();
		txt.SetFont();
		TextFadeOut fade = comboText.GetComponentInChildren<TextFadeOut>();
		fade.Initialize(color, text, charSize, fadeTime);
        comboText.GetComponent<PoolObject>().SetInactiveInTime(2f);
    }

	/// <summary>
	/// Projects the world point to the screen through the main camera, then back into the GUI
	/// camera's space. This way the text appears over the spot where the world point shows on
	/// screen.
	/// </summary>
	public void ComboTextFadeEffect(string text, float charSize, Vector3 position, Color color, float fadeTime)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
        Vector3 worldPos = GuiManager.instance.guiCamera.ScreenToWorldPoint(screenPos);
        worldPos.z = 1f;
        GameObject comboText = GlobalPool.instance.GetElement(PrefabsList.instance.GetEffect(eEffectType.ComboTextFade), worldPos, Quaternion.identity, false);
        MultilanguageTextMesh txt = comboText.GetComponentInChildren<MultilanguageTextMesh>();
        txt.SetFont();
		TextFadeOut fade = comboText.GetComponentInChildren<TextFadeOut>();
		fade.Initialize(color, text, charSize, fadeTime);
		comboText.GetComponent<PoolObject>().SetInactiveInTime(2f);
    }

    /// <summary>
    /// Creates a ragdoll of the specified character
    /// </summary>
    /// <param name="originalTransform">Transform of the object to replicate the ragdoll</param>
    public GameObject CreateRagdoll(Transform originalTransform, GameObject ragdollPrefab)
    {
        // The pooled object may keep motion from an earlier use. Zeroing every body's velocity
        // makes the ragdoll start at rest before it is posed.
        GameObject ragdoll = GlobalPool.instance.GetElement(ragdollPrefab, originalTransform.position, originalTransform.rotation, false);
		Rigidbody[] ragdollBodies = ragdoll.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody ragdollBody in ragdollBodies)
		{
			ragdollBody.velocity = Vector3.zero;
			ragdollBody.angularVelocity = Vector3.zero;
		}
		
        // Copies the character's current pose by matching bone names, so the ragdoll starts
        // exactly where the animated body was.
        CopyTransformsRecurse(originalTransform, ragdoll.transform);
        ragdoll.transform.parent = _activeRagdolls.transform;

        return ragdoll;
    }

    public GameObject SetOnFire(Transform targetTransform, Vector3 point, Vector3 size, float timeOnFire, float fireIntensity)
    {
        // Uses the same flame prefab as CarExplosion. The flame is parented to the target so it
        // follows it, and point and size are in the target's local space.
        GameObject flame = GlobalPool.instance.GetElement(_particleList[(int)eEffectType.Flames], false);
        flame.transform.parent = targetTransform;
        flame.transform.localRotation = Quaternion.identity;
        flame.transform.localPosition = point;
        flame.transform.localScale = size;
        FlameController flameCtrl = flame.GetComponent<FlameController>();
        // Lifetime and emission rate are handed to FlameController, which does the actual burning
        // and expiry.
        flameCtrl.LifeTime = timeOnFire;
        flameCtrl.EmissionRate = fireIntensity;
        return flame;
    }

    /// <summary>
    /// Creates a blood splash effect on the destination
    /// </summary>
    public void BloodSplash(Vector3 position, Vector3 rotation, int quantity, float timeToLive)
    {
        // A UnityEngine.Object tests false when it was never created or has been destroyed, so
        // calling before Start does nothing.
        if (_bloodSplashSystem)
        {
            _bloodSplashSystem.transform.position = position;
            // Rotation is given as Euler degrees. The callers in this class pass (270, 0, 0).
            _bloodSplashSystem.transform.rotation = Quaternion.Euler(rotation);
            _bloodSplashSystem.Emit(quantity);
        }
    }

    public void GoreExplosion(Vector3 point)
    {
        // Instantiated fresh on every call instead of pooled, and destroyed 3 seconds later.
        GameObject goreExplosion = Instantiate(PrefabsList.instance.GetEffectsList()[(int)eEffectType.GoreSplash], point, Quaternion.Euler(270, 0, 0)) as GameObject;
        Destroy(goreExplosion, 3);
    }

    /// <summary>
    /// Create a body bag from the specified enemyRagdoll and sets a blood splash effect
    /// </summary>
    /// <param name="targetTransform">Ragdoll original transform</param>
    /// <param name="contactPoint">Blood splash position</param>
    public GameObject CrashEnemyRagdoll(Transform targetTransform, Vector3 contactPoint, GameObject ragdollGO)
    {
        // Builds the ragdoll first, then adds a two-particle splash at the contact point.
        GameObject ragdoll = CreateRagdoll(targetTransform, ragdollGO);
        BloodSplash(contactPoint, new Vector3(270f, 0, 0), 2, 3);
        return ragdoll;
    }

    public GameObject EnemyRagdollExplosion(Transform targetTransform, Vector3 contactPoint, float force, float radius, GameObject ragdollGO, int bloodParticles)
    {
        BloodSplash(contactPoint, new Vector3(270f, 0, 0), bloodParticles, 3);
        GameObject ragdoll = CreateRagdoll(targetTransform, ragdollGO);
        if (ragdoll)
        {
			// Only the root rigidbody receives the explosion force; the limbs follow through their
			// joints. The radius is doubled, so a radius of 3 gives a falloff of 6 units.
			ragdoll.rigidbody.AddExplosionForce(force, contactPoint, radius*2);
        }
        return ragdoll;
    }

    /// <summary>
    /// The car must have a BoxCollider as its collider and a rigidbody. Otherwise the cast gives
    /// null and reading bc.center throws. The explosion push uses a fixed radius of 5.
    /// </summary>
    public void CarExplosion(GameObject car, Vector3 position, float force, out GameObject flameEffect)
    {
        BoxCollider bc = car.collider as BoxCollider;
        car.rigidbody.AddExplosionForce(force, position, 5f);
		// The shared emitter is parented to the car for a moment, so its local position and scale
		// match the collider's centre and size. Restoring the old parent afterwards keeps the car
		// from carrying the system away or destroying it along with itself.
		Transform tmpParent = _carExplosionSystem.transform.parent;
		_carExplosionSystem.transform.parent = car.transform;
		_carExplosionSystem.transform.localPosition = bc.center;
		_carExplosionSystem.transform.localRotation = Quaternion.identity;
		_carExplosionSystem.transform.localScale = new Vector3(bc.size.x, bc.size.y, bc.size.z);
		// These settings overwrite the system's own values and stay in effect for later emissions.
		_carExplosionSystem.particleSystem.startLifetime = 1.0f;
		_carExplosionSystem.particleSystem.startSize = 5f;
		_carExplosionSystem.particleSystem.Emit(1);
		_carExplosionSystem.transform.parent = tmpParent;

        // The flame stays attached to the car and is returned through flameEffect so the caller
        // can keep track of it.
        GameObject flame = GlobalPool.instance.GetElement(_particleList[(int)eEffectType.Flames], false);
        flame.transform.parent = car.transform;
		flame.transform.localPosition = bc.center;
		flame.transform.localRotation = Quaternion.identity;
		flame.transform.localScale = new Vector3(bc.size.x, bc.size.y, bc.size.z);
        FlameController flameCtrl = flame.GetComponent<FlameController>();
        flameCtrl.EmissionRate = 15;
        flameCtrl.LifeTime = 10;
        flameCtrl.StartSize = 1.5f;
        flameEffect = flame;

        AudioSource.PlayClipAtPoint(AudioController.instance._SFX[0], car.transform.position); // Play boom sound
    }

    /// <summary>
    /// This overload only pushes the car with the raw force vector and plays the crash sound. It
    /// shows no particles or flame.
    /// </summary>
    public void CarExplosion(GameObject car, Vector3 position, Vector3 force)
    {
        BoxCollider bc = car.collider as BoxCollider;
        car.rigidbody.AddForce(force);
		AudioController.instance.PlayBigCrash(car.transform.position);
    }

	/// <summary>
	/// Same sequence as the first overload, but the car is pushed with a direct force vector
	/// instead of a radial explosion force.
	/// </summary>
	public void CarExplosion(GameObject car, Vector3 position, Vector3 force, out GameObject flameEffect)
	{
		BoxCollider bc = car.collider as BoxCollider;
		car.rigidbody.AddForce(force);
		Transform tmpParent = _carExplosionSystem.transform.parent;
		_carExplosionSystem.transform.parent = car.transform;
		_carExplosionSystem.transform.localPosition = bc.center;
		_carExplosionSystem.transform.localRotation = Quaternion.identity;
		_carExplosionSystem.transform.localScale = new Vector3(bc.size.x, bc.size.y, bc.size.z);
		_carExplosionSystem.particleSystem.startLifetime = 1.0f;
		_carExplosionSystem.particleSystem.startSize = 5f;
		_carExplosionSystem.particleSystem.Emit(1);
		_carExplosionSystem.transform.parent = tmpParent;
		
		GameObject flame = GlobalPool.instance.GetElement(_particleList[(int)eEffectType.Flames], false);
		flame.transform.parent = car.transform;
		flame.transform.localPosition = bc.center;
		flame.transform.localRotation = Quaternion.identity;
		flame.transform.localScale = new Vector3(bc.size.x, bc.size.y, bc.size.z);
		FlameController flameCtrl = flame.GetComponent<FlameController>();
		flameCtrl.EmissionRate = 15;
		flameCtrl.LifeTime = 10;
		flameCtrl.StartSize = 1.5f;
		flameEffect = flame;
		
		AudioSource.PlayClipAtPoint(AudioController.instance._SFX[0], car.transform.position); // Play boom sound
	}

    public void IceExplosion(Vector3 position)
    {
        // Created on the first ice explosion and reused after that.
        if (_iceExplosionSystem == null)
        {
            GameObject exp = Instantiate(_particleList[(int)eEffectType.IceExplosion]) as GameObject;
            Destroy(exp.GetComponent<PoolObject>()); // Destroy the pool object.
            exp.transform.parent = _activeParticles.transform;
            _iceExplosionSystem = exp.GetComponent<ParticleSystem>();
        }
        _iceExplosionSystem.transform.position = position;
        _iceExplosionSystem.Emit(4);
    }

    public void Explosion(Vector3 position)
    {
		// Emits two particles and has no null check, so it relies on Start having run.
		_littleExplosionSystem.transform.position = position;
		_littleExplosionSystem.Emit(2);
    }

    /// <summary>
    /// Gets the transform in the hierarchy with the specified name
    /// </summary>
    /// <param name="current">Transform to search</param>
    /// <param name="name">Name of the Transform to return</param>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }

        for (int i = 0; i < current.childCount; ++i)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Copies the transforms on a hierarchy recursively, to make a duplicate structure
    /// </summary>
    /// <param name="src">Source of the copy</param>
    /// <param name="dst">Destination of the copy</param>
    private static void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;

        CharacterJoint joint = dst.GetComponent<CharacterJoint>();
        if (joint)
        {
            // After a bone moves, the connected anchor is recomputed in the connected body's space
            // so the joint does not pull the bone back to its old anchor. The joint must have a
            // connectedBody.
            joint.connectedAnchor = joint.connectedBody.transform.InverseTransformPoint(dst.position);
        }

        foreach (Transform child in dst)
        {
            // Match the transform with the same name
            Transform curSrc = src.Find(child.name);
            if (curSrc)
            {
                CopyTransformsRecurse(curSrc, child);
            }
        }
    }

    public void Sparks(Vector3 point, int particleCount)
    {
        if (_sparksSystem)
        {
            // Moves the shared emitter to the point and emits the requested number of sparks.
            _sparksSystem.transform.position = point;
            _sparksSystem.particleSystem.Emit(particleCount);
        }
    }

    public void BloodSquirt(Vector3 point, Vector3 direction)
    {
        if (_bloodSquirtSystem)
        {
            _bloodSquirtSystem.transform.position = point;
            // LookAt takes a world position, so the emitter is turned toward the point given in
            // direction before two particles are emitted.
            _bloodSquirtSystem.transform.LookAt(direction);
            _bloodSquirtSystem.particleSystem.Emit(2);
        }
    }

    public void CreateDecal(GameObject decal, Vector3 position, Vector3 direction, Vector3 scale)
    {

    }
}
