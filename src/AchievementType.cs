/*
 * Lists the achievements the game tracks. Each member carries a DescriptionAttribute text from
 * System.ComponentModel, and WeaponProperties.killAchievement picks one of these members for each
 * weapon.
 */
using UnityEngine;
using System.ComponentModel;

public enum AchievementType
{
    [DescriptionAttribute("objShoot1")] killZ1, 
    [DescriptionAttribute("objShoot2")] killZ2,
    [DescriptionAttribute("objShoot3")] killZ3, 
    [DescriptionAttribute("objShoot4")] killZ4,
    [DescriptionAttribute("objShoot5")] killZ5,
    [DescriptionAttribute("objShoot6")] killZTotal, 
    [DescriptionAttribute("objRunOver1")] runOverZ1,
    [DescriptionAttribute("objRunOver2")] runOverZ2,
    [DescriptionAttribute("objRunOver3")] runOverZ3,
    [DescriptionAttribute("objRunOver4")] runOverZ4,
    [DescriptionAttribute("objRunOver5")] runOverZ5,
    [DescriptionAttribute("objRunOver6")] runOverZTotal,
    [DescriptionAttribute("objPickUp1")] pickUpZ1,
    [DescriptionAttribute("objPickUp2")] pickUpZ2,
    [DescriptionAttribute("objPickUp3")] pickUpZ3,
    [DescriptionAttribute("objPickUp4")] pickUpZ4,
    [DescriptionAttribute("objPickUp5")] pickUpZ5,
    [DescriptionAttribute("objPickUp6")] pickUpZTotal,
    [DescriptionAttribute("objCrash")] crash,
    [DescriptionAttribute("objRollOver")] rollOver,
    [DescriptionAttribute("objMtWithoutCrash")] metersWithoutCrash,
    [DescriptionAttribute("objMtWithOutPickup")] metersWithOutPickup,
    [DescriptionAttribute("objMetersTotal")] metersTotal,
    [DescriptionAttribute("objOwnCars")] carsTotal,
    [DescriptionAttribute("objOwnWeapons")] weaponsTotal,
    [DescriptionAttribute("objPointsTotal")] pointsTotal,
    /// <summary>
    /// The per-weapon kill entries follow the same order as eWeaponType, from Machinegun to
    /// SnowCannon.
    /// </summary>
    [DescriptionAttribute("objShootWeapon1")] killMachinegun,
    [DescriptionAttribute("objShootWeapon2")] killShotgun,
    [DescriptionAttribute("objShootWeapon3")] killMinigun,
    [DescriptionAttribute("objShootWeapon4")] killCal50,
    [DescriptionAttribute("objShootWeapon5")] killFlamethrower,
    [DescriptionAttribute("objShootWeapon6")] killPlasmaCannon,
    [DescriptionAttribute("objShootWeapon7")] killRocketLauncher,
    [DescriptionAttribute("objShootWeapon8")] killSnowCannon,
    /// <summary>
    /// Has no description and equals 34, the number of achievements declared before it.
    /// </summary>
    maxAchievements
}
