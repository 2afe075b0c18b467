/*
 * Declares camera, weapon state, car type and car upgrade enums, plus the per-level increments of
 * a weapon upgrade.
 */
using UnityEngine;

public enum eCamara {
    Camara1,
    Camara2,
    Camara3,
    MaxCamaras
}

internal enum eWeapon {
    Ready,
    Firing,
    Reloading
}

/// <summary>
/// The order sets the store's upgrade price factor, e.g. CarSleigh at position 6 pays 2.2 times the
/// template price, and the names are the product ids.
/// </summary>
public enum ePlayerCarType
{
    CarF150,
    CarBuggy,
    CarHumvee,
    CarUTV,
    CarHarvester,
    CarMustang,
    CarSleigh,
    MaxCars
}

public enum eCarUpgradeType
{
    Handling,
    Weight,
    Armor,
    MaxUpgradeType
}

internal enum WeaponType {
    Machinegun,
    Shotgun,
    Minigun,
    RocketLauncher,
    Flamethrower,
    PlasmaCannon
}

[System.Serializable]
internal struct WeaponUpgradeDefinition {
    public float rateOfFirePerLevel;
    public int maxAmmoPerLevel;
    public float damagePerLevel;
    public float reloadTimePerLevel;
}
