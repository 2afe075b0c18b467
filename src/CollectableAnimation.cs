/*
 * Gift-box pickup effect. On creation it places itself over the player car as seen by the GUI
 * camera, plays the gift sound and decides once whether the pickup pays cash or a box. Cash is
 * paid at once, with green text. A box is granted only after the fade-out, once something sets
 * _fadeOut. The fade moves the box to a HUD position over 0.3 seconds while it turns transparent,
 * then destroys the object one second later.
 */
using UnityEngine;
using System.Collections;

public class CollectableAnimation : MonoBehaviour {

    [SerializeField]
    private Transform pivot;

	[SerializeField]
	private MeshRenderer[] _meshRenderers;

	public bool _fadeOut = false;
	private bool _faded = false;

	private Camera guiCamera;
	private Vector3 offset;
	private bool giveCash = false;

	// Use this for initialization
	void Awake () 
	{
		if (pivot == null) pivot = transform; // If no Pivot is specified at the inspector, the pivot it is the object transform

		guiCamera = GuiManager.instance.guiCamera;

		// The player car's position, raised by one unit, is turned into viewport coordinates.
		// Those are mapped back through the GUI camera, and z is fixed at 5.
		Vector3 mPlayer = Camera.main.WorldToViewportPoint(Game.instance.playerCar.transform.position + Vector3.up);
        Vector3 guiPosition = guiCamera.ViewportToWorldPoint(mPlayer); 
		guiPosition.z = 5f;
		transform.position = guiPosition;

        AudioController.instance.PlayGiftBox();

		// Read only once here, so a change in the store afterwards does not switch between cash
		// and box.
		giveCash = ZombieStore.instance.MaxBoxes;
		if(giveCash)
		{
            ZombieStore.instance.GiveCashNoSave(250f);
            VFXController.instance.ComboTextFadeEffect("<quad material=1 size=00  x=.65 y=1.4 width=.7 height=.45 /> 250", 1.25f, Game.instance.playerCar.transform.position + (Vector3.up * 5f), Common.greenColor, 2f);	
		}
		else
		{
			VFXController.instance.ComboTextFadeEffect("<quad material=1 size=100  x=-.15 y=-.17 width=0.68 height=1.0 />1", 1.25f, Game.instance.playerCar.transform.position + (Vector3.up*5f), Color.yellow, 2f);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	    // The _faded latch makes sure the fade coroutine starts only once, even though _fadeOut
	    // stays true.
	    if(!_faded && _fadeOut)
		{
			_faded = true;
			StartCoroutine(FadeOutCoroutine(0.3f));
		}
	}

    IEnumerator FadeOutCoroutine(float time)
    {
		Vector3 finalPosition;
		// Viewport targets are picked by reward type. The -5 depth passed to the conversion is
		// replaced by a fixed z of 5 just below.
		if(!giveCash)
		{	
			finalPosition = guiCamera.ViewportToWorldPoint(new Vector3(0.1f, 0.5f, -5f)); // Goes to the left silver boxes hud
		}
		else
		{
			finalPosition = guiCamera.ViewportToWorldPoint(new Vector3(0.5f, 1.2f, -5f)); // Goes to the gold boxes hud
		}
		finalPosition.z = 5f;
	
		Vector3 startPosition = pivot.position;

		Color theColor = Color.white;

		float elapsed = 0.0f;
		float percent = 0.0f;
  
		// The last pass reaches percent 1 and skips the yield, so the box ends exactly on target.
		// With time 0.3 and elapsed 0.15, percent is 0.5, putting the box halfway there with alpha
		// 0.5.
		while (percent < 1f) 
		{
			percent = Mathf.Clamp01(elapsed / time);
			                       
            pivot.position = Vector3.Lerp(startPosition, finalPosition, percent);

			theColor.a = Mathf.Lerp(1f, 0f, percent);

			// Set color to every renderer of the box
			foreach(MeshRenderer renderer in _meshRenderers)
			{
				// Reading renderer.material gives each renderer its own material copy, so the fade
				// does not change the shared asset.
				renderer.material.color = theColor;
			}
			
			if (percent < 1f) 
			{
				yield return null;
				elapsed += Time.deltaTime;
			}
		}
		
		if(!giveCash) // If not overflowed store, give a free box
		{
			ZombieStore.instance.GiveBox(1f);
		}

		// The delay lets the last fade frame render before removal.
		Destroy(gameObject, 1f);
    }
}
