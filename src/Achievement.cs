/*
 * Serializable pair of an achievement type and a quantity, kept in inspector-editable private
 * fields behind read-write properties.
 */
using UnityEngine;

[System.Serializable]
public struct Achievement
{
    [SerializeField]
    private AchievementType _achievementType;
    [SerializeField]
    private int _quantity;

    public AchievementType type { get { return _achievementType; } set { _achievementType = value; } }
    public int quantity { get { return _quantity; } set { _quantity = value; } }
}
