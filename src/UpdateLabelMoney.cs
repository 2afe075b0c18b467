/*
 * Label that shows the stock of the currency currencyID, formatted with "n0": grouped digits and
 * no decimals, such as 12,345 in an English culture. It listens to OnCashChanged only while
 * enabled. With deactivateOnZero set, it hides itself when the stock is zero.
 */
using UnityEngine;

public class UpdateLabelMoney : MonoBehaviour
{	
	[SerializeField] private TextMesh labelMoney;
	[SerializeField] private Animation animation;
	[SerializeField] private bool deactivateOnZero = false;
	[SerializeField] private string currencyID = "Cash";
	
	private void OnEnable()
	{
		// When deactivateOnZero is off, the label is shown even at zero.
		if (!deactivateOnZero || ZombieStore.instance.FindCurrency(currencyID).Stock > 0)
		{
			labelMoney.text = ZombieStore.instance.FindCurrency(currencyID).Stock.ToString("n0");
			ZombieStore.instance.OnCashChanged += UpdateCash;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		ZombieStore.instance.OnCashChanged -= UpdateCash;
	}

	private void UpdateCash(Market.Currency cash)
    {
        // Changes to other currencies are ignored. The optional animation plays on every shown
        // update.
        if(cash.Id == currencyID) {
			if (!deactivateOnZero || cash.Stock > 0)
			{
				labelMoney.text = cash.Stock.ToString("n0");
				if (animation != null)
				{
					animation.Play();
				}
			}
			else
			{
				// Deactivating runs OnDisable, which removes this handler, so the label stays
				// hidden until something enables it again.
				gameObject.SetActive(false);
			}
		}
	}	
}
