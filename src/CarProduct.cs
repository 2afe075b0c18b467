/*
 * Describes a store car: a ZombieProduct priced in "Cash", whose product id is the car type's enum
 * name.
 */
using UnityEngine;

[System.Serializable]
public class CarProduct : ZombieProduct
{
	[SerializeField]private ePlayerCarType _type;
    
	public CarProduct(ePlayerCarType carType, string inapId, string name, string description, float quantity, int price) : base(carType.ToString(), inapId, name, description, quantity, price, "Cash")
	{
		_type = carType;
	}
	
	public ePlayerCarType Type
	{
		get { return _type; }
	}
}
