/*
 * Trigger zone that, when a PlayerCar-tagged collider enters, turns off its own collider and
 * applies its four flags to the HUD.
 */
using UnityEngine;

public class ControlEnabler : MonoBehaviour 
{
	public bool enableFire;
	public bool enableMovement;
	public bool enableReload;
	public bool enablePause;

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("PlayerCar"))
		{
			this.collider.enabled = false;
			GuiManager.instance.LimitHUD(enableMovement, enableFire, enableReload, enablePause);
		}
	}
}
