/*
 * Unity component that owns one Weapon. Awake chooses the Weapon subclass from weaponType, Start
 * adds the upgrade levels bought in the store, and Update passes frame time to the weapon. Input
 * methods (fire, reload, aim, auto-aim) are passed straight through to the weapon. Cal50 shares
 * the Machinegun logic and SnowCannon shares the Rocketlauncher logic.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {
	[SerializeField]
	public eWeaponType weaponType;
	[SerializeField]
	public WeaponProperties weaponProperties;
	[SerializeField]
	private WeaponUpgradeDefinition Upgrades;

	private Weapon _actualWeapon;
	public bool shootPressed;
	public bool _debug;

	[SerializeField]
	private float maxAimAngle = 55;

	bool _updateEnabled = true;

	public bool updateEnabled {
		get {
			return _updateEnabled;
		}
		set {
			// Pausing also mutes every AudioSource on this object by setting its volume to 0, and
			// resuming sets it to 1, which replaces any other volume.
			_updateEnabled = value;
			AudioSource[] audios = GetComponents<AudioSource>();
			foreach(AudioSource audio in audios) {
				audio.volume = value ? 1 : 0;
			}
		}
	}

	public int CurrentAmmo {
		get {
			if(_actualWeapon != null)
				return _actualWeapon.CurrentAmmo;
			else
				return 0;
		}
	}
	public int MaxAmmo {
		get {
			if(_actualWeapon != null)
				return _actualWeapon.maxAmmo;
			else
				return 0;
		}
	}

	// Use this for initialization
	void Awake () {
		// Weapon plays its reload sound through this transform's AudioSource, so one is added if
		// it is missing.
		if(this.audio == null) {
			gameObject.AddComponent<AudioSource>();
		}
		switch (weaponType) {
		case eWeaponType.Machinegun:
			_actualWeapon = new Machinegun(weaponProperties, transform);
			break;
		case eWeaponType.Cal50:
			_actualWeapon = new Machinegun(weaponProperties, transform);
			break;
		case eWeaponType.FlameThrower:
			_actualWeapon = new Flamethrower(weaponProperties, transform);
			break;
		case eWeaponType.Minigun:
			_actualWeapon = new Minigun(weaponProperties, transform);
			break;
		case eWeaponType.RocketLauncher:
			_actualWeapon = new Rocketlauncher(weaponProperties, transform);
			break;
		case eWeaponType.Shotgun:
			_actualWeapon = new Shotgun(weaponProperties, transform);
			break;
		case eWeaponType.PlasmaCannon:
			_actualWeapon = new PlasmaCannon(weaponProperties, transform);
			break;
		case eWeaponType.SnowCannon:
			_actualWeapon = new Rocketlauncher(weaponProperties, transform);
			break;
		}

		// Outside debug mode, auto-aim stays at level 0 until SetAutoAim is called.
		if(_debug) {
			_actualWeapon.SetAutoAim(weaponProperties.autoAimLevel, weaponProperties.autoAimRadius, weaponProperties.autoAimSpeed);
		}
	}

	void Start() {

		// Store product names are the enum name plus a suffix, for example "Shotgun" + "Damage"
		// gives "ShotgunDamage"; the quantity owned, rounded, is the upgrade level.
		int rateOfFireLevel		= Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture)  + "RateOfFire").Quantity);
		int maxAmmoLevel		= Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture) + "ClipSize").Quantity);
		int damageLevel			= Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture) + "Damage").Quantity);
		int reloadTimeLevel		= Mathf.RoundToInt(Market.Store.Current.FindProduct(weaponType.ToString(Configuration.Instance.currentCulture) + "ReloadTime").Quantity);
		ApplyUpgrades(rateOfFireLevel, maxAmmoLevel, damageLevel, reloadTimeLevel);
	}

	public void OnReloadPressed() {
		_actualWeapon.ReloadPressed = true;
	}

	public void SetFirePressed(bool value) {
		_actualWeapon.FirePressed = value;
	}

	public void SetAutoAim(int autoAimLevel, float radius, float speed) {
		_actualWeapon.SetAutoAim(autoAimLevel, radius, speed);
	}

	public void SetAim(float aimAxis) {
		// The axis is scaled to degrees, so an input of -1 to 1 gives -55 to 55 degrees with the
		// default maxAimAngle.
		_actualWeapon.SetAim(aimAxis*maxAimAngle);
	}

	void Update() {
		if(_debug) {
			// In debug mode, the inspector's shootPressed field sets the fire button every frame.
			_actualWeapon.FirePressed = shootPressed;
		}

		if(_updateEnabled) {
			_actualWeapon.Update(Time.deltaTime);
		}
	}

	public void ApplyUpgrades(int rateOfFireLevel, int maxAmmoLevel, int damageLevel, int reloadTimeLevel) {
		// Upgrades add to the current values, so calling this twice stacks them. For example,
		// level 3 with rateOfFirePerLevel 2 adds 6 shots per second. Reload time goes down per
		// level and must stay above zero.
		_actualWeapon.rateOfFire	+= rateOfFireLevel * Upgrades.rateOfFirePerLevel;
		_actualWeapon.maxAmmo		+= maxAmmoLevel * Upgrades.maxAmmoPerLevel;
		_actualWeapon.damage		+= damageLevel * Upgrades.damagePerLevel;
		_actualWeapon.reloadTime	-= reloadTimeLevel * Upgrades.reloadTimePerLevel;
		// Refills to the new clip size, so a clip upgrade is usable right away.
		_actualWeapon.CurrentAmmo = _actualWeapon.maxAmmo;
	}

	void OnDrawGizmos() {
		if(_actualWeapon != null) {
			_actualWeapon.OnDrawGizmos();
		}
	}
}
