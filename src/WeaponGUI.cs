/*
 * Defines the weapon kinds, their upgrade kinds and the per-weapon settings edited in the
 * Inspector.
 */
using UnityEngine;

/// <summary>
/// The store builds product ids from these names and scales upgrade prices by 1 + 0.2 × position,
/// so reordering changes prices while renaming changes saved ids; MaxWeapons sizes the upgrade
/// table.
/// </summary>
public enum eWeaponType {
    Machinegun,
    Shotgun,
    Minigun,
    Cal50,
    FlameThrower,
    PlasmaCannon,
    RocketLauncher,
    SnowCannon,
    MaxWeapons
}

/// <summary>
/// Also indexes the generic weapon upgrade templates, which must come in this order.
/// </summary>
public enum eWeaponUpgradeType {
    RateOfFire,
    Damage,
    ClipSize,
    ReloadTime,
    MaxUpgradeType
}

[System.Serializable]
public struct WeaponProperties {
    [SerializeField]
    public int MaxAmmo;
    [SerializeField]
    public float Damage;
    [SerializeField]
    public float Range;
    [SerializeField]
    public float FireRadius;
    [SerializeField]
    public float MissRatio;
    [SerializeField]
    public Transform Muzzle;
    [SerializeField]
    public Transform PivotX;
    [SerializeField]
    public Transform PivotY;
    [SerializeField]
    public Transform ParticleTransform;
    [SerializeField]
    public ParticleSystem ParticleSystem;
    [SerializeField]
    public LayerMask HitLayers;
    [SerializeField]
    public float RateOfFire;
    [SerializeField]
    public float ReloadTime;
    [SerializeField]
    public GameObject[] extraGameObjects;
    [SerializeField]
    public AudioClip[] audioClips;
    [SerializeField]
    public AchievementType killAchievement;

    /// <summary>
    /// Unity serializes public fields of a serializable struct without SerializeField, so these
    /// show in the Inspector too.
    /// </summary>
    public int autoAimLevel;
    public float autoAimRadius;
    public float autoAimSpeed;
}
