/*
 * Shows an upgrade's level as a row of icons and colours the plus arrow grey once the upgrade is
 * at its maximum level. Init must run before UpdateLevel, because it looks up the Upgrade product
 * by the given prefix plus the serialized suffix.
 */
using UnityEngine;
using Market;

public class GuiUpgradeController : MonoBehaviour
{
    [SerializeField]
    private string upgradeSuffix;
    [SerializeField]
    private SpriteRenderer[] _icons;
    [SerializeField]
    private ButtonController _plusArrow;
    [SerializeField]
    private Transform levelIconsTransform;
	[SerializeField]
	private SpriteRenderer background;

    private Upgrade _upgrade;
    private int _currentLevel;
    private float _offset;
    private float _startOffset;

    public void Init (string upgradePreffix)
    {
		_upgrade = Store.Current.FindProduct(upgradePreffix + upgradeSuffix) as Upgrade;
		_currentLevel = 0;
        
		if(_upgrade.MaxLevel == _upgrade.Quantity)
		{
			_plusArrow.InitColors(Color.grey);
		}
		else
		{
        	_plusArrow.InitColors(Color.white);
		}
        
        // Owned levels are white and the rest grey, so MaxLevel 5 with Quantity 2 lights icons 0
        // and 1. _icons needs at least MaxLevel entries.
        for (int i = 0; i < _upgrade.MaxLevel; i++)
        {
            if (i < _upgrade.Quantity)
            {
                _icons[i].color = Color.white;
            }
            else
            {
                _icons[i].color = Color.grey;
            }
        }
    }
    
    public void UpdateLevel()
    {
        //change icons colour
        for (int i = 0; i < _upgrade.MaxLevel; i++)
        {
            if (i < _upgrade.Quantity)
            {
                _icons[i].color = Color.white;
            }
            else
            {
                _icons[i].color = Color.grey;
            }
        }
    }
}
