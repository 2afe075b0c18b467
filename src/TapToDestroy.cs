/*
 * Overlay that holds up gameplay until it is destroyed, for example by the Escape key. Awake
 * disables its colliders, except those on objects named "Wall", saves the HUD flags and hides the
 * HUD controls. Start pauses the game, schedules an optional automatic destroy and turns the
 * colliders back on after a delay. OnDestroy resumes the game and either restores the saved HUD or
 * moves to mode selection.
 */
using UnityEngine;
using System.Collections;

public class TapToDestroy : MonoBehaviour
{
	[SerializeField] private bool stopGameplay = true;
	[SerializeField] private bool isFinalImage;
	[SerializeField] private float destroyAfter = 0;
	private bool isQuitting;
	private float lastTimeScale;
	
	public Collider[] colliders;

	private bool pause;
	private bool movement;
	private bool fire;
	private bool reload;

	void Awake()
	{
		colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders)
		{
			if (c.gameObject.name != "Wall")
			{
				c.enabled = false;
			}
		}

		pause = GuiManager.instance.pauseEnabled;
		movement = GuiManager.instance.movementEnabled;
		fire = GuiManager.instance.fireEnabled;
		reload = GuiManager.instance.reloadEnabled;
		
		GuiManager.instance.LimitHUD(false, false, false, false);
	}

	private void Start()
	{
		isQuitting = false;
		
		// The time scale is read before the pause is requested, so the auto-destroy delay uses the
		// scale in effect when the overlay appeared.
		float timeScale = Time.timeScale;

		if (stopGameplay)
		{
			FindObjectOfType<Game>().SetGameState(eGameState.Pause, false);
		}

		if (destroyAfter > 0)
		{
			Destroy(gameObject, timeScale * destroyAfter);
		}

		StartCoroutine(CallEnableColliders());
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ButtonOnClick();
		}
	}

	IEnumerator CallEnableColliders()
	{
		yield return new WaitForEndOfFrame();
		// this is for not activate colliders at the same time that the game is paused
		Invoke("EnableColliders", 1.0f * Time.timeScale);
	}

	void EnableColliders()
	{
		foreach (Collider c in colliders)
		{
			c.enabled = true;
		}
	}

	void OnDestroy()
	{
		// During application quit nothing is resumed or changed in the GUI.
		if (isQuitting)
			return;
		if (stopGameplay)
		{
			Game.instance.SetGameState(eGameState.Resume, false);
		}

		if (isFinalImage)
		{
			// The final image leaves for the mode selection screen and turns every HUD control on
			// once that change completes.
			GuiManager.instance.ChangeGUI(GUIType.ModeSelection, () => { GuiManager.instance.LimitHUD(true, true, true, true); });
		}
		else
		{
			// Puts back the HUD flags saved in Awake.
			GuiManager.instance.LimitHUD(movement, fire, reload, pause);
		}
	}

	void OnApplicationQuit()
	{
			isQuitting = true;
	}

	private void ButtonOnClick()
	{
		Destroy(gameObject);
	}
}
