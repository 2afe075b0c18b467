/*
 * Extends the market Product with an integer price and the id of the currency it is priced in,
 * "Cash" unless given; both fields are serialized so Unity keeps them.
 */
using UnityEngine;

[System.Serializable]
public class ZombieProduct : Market.Product
{
    [SerializeField]private int _price;
    [SerializeField]private string _currencyId;
    public ZombieProduct(string id, string inapId, string name, string description, float quantity, int price, string currId = "Cash") : base(id, inapId, name, description, quantity)
	{
        _price = price;
        _currencyId = currId;
	}

    public int Price
    {
        get { return _price; }
        set { _price = value; }
    }

    public string CurrencyId
    {
        get { return _currencyId; }
        set { _currencyId = value; }
    }
}
