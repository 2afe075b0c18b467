/*
 * A ZombieProduct with a maximum level; its id is supplied directly and its currency defaults to
 * "Cash".
 */
using UnityEngine;

[System.Serializable]
public class Upgrade : ZombieProduct
{
    [SerializeField]private int _max;
    public Upgrade(string id, string inapId, string name, string description, float quantity, int price, int maxLevel, string currId = "Cash")
		: base(id, inapId, name, description, quantity, price, currId)
	{
        _max = maxLevel;
	}

    public int MaxLevel
    {
        get { return _max; }
    }
}
