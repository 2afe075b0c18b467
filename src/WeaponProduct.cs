/*
 * Describes a store weapon: a ZombieProduct priced in "Cash" whose product id is the weapon type's
 * enum name, with the type kept alongside.
 */
using UnityEngine;

[System.Serializable]
public class WeaponProduct : ZombieProduct
{
    [SerializeField]private eWeaponType _type;

    public WeaponProduct(eWeaponType weaponType, string inapId, string name, string description, float quantity, int price) : base(weaponType.ToString(), inapId, name, description, quantity, price, "Cash")
	{
        _type = weaponType;
	}
	
    public eWeaponType Type
	{
		get { return _type; }
	}
}
