/*
 * Tutorial screen that shows one page of Tutorials at a time. Each shown page's animation plays
 * forward and then backward on real time, repeating until it is stopped. StopAllCoroutines runs
 * before every page change so only one loop is active. Advancing past the last page, or pressing
 * Escape, returns to the previous GUI.
 */
using UnityEngine;

public class TutorialController : GuiBehaviour
{
	[SerializeField] private GameObject[] Tutorials;
	[SerializeField] private int currentTutorial;

	public override void SetGuiActive(bool value)
	{
		base.SetGuiActive(value);

		if (value)
		{
			currentTutorial = 0;
			// Opening always restarts at the first page with every other page hidden.
			Tutorials[0].SetActive(true);

			for (int i = 1; i < Tutorials.Length; i++)
			{
				Tutorials[i].SetActive(false);
			}
            
			StopAllCoroutines();

			PlayPingPong(Tutorials[0].animation, Tutorials[0].animation.clip);
		}
	}

	void Update()
	{
		if (inputActive && Input.GetKeyDown(KeyCode.Escape))
		{
			// Stopping the coroutines ends the animation loop, and clearing inputActive keeps
			// further Escape presses from triggering another back change.
			StopAllCoroutines();
			inputActive = false;
			GuiManager.instance.ChangeGUIBack();
		}
	}

	/// <summary>
	/// The two coroutines are chained through their callbacks: forward, then reverse, then this
	/// method again. Because every stage is started on this behaviour, StopAllCoroutines ends
	/// whichever stage is running.
	/// </summary>
	void PlayPingPong(Animation animation, AnimationClip clip)
	{
		StartCoroutine(AnimationExtensions.Play(animation, clip.name, false
			, () => { StartCoroutine(AnimationExtensions.ReverseNonTimeScale(animation, clip, () => PlayPingPong(animation, clip))); }));
	}

	private void TutorialOnClick()
	{
		// Requires a non-empty Tutorials array; on the last page a click leaves the screen
		// instead.
		if (currentTutorial < Tutorials.Length - 1)
		{
			Tutorials[currentTutorial].SetActive(false);
			currentTutorial++;
			Tutorials[currentTutorial].SetActive(true);
            
			StopAllCoroutines();

			PlayPingPong(Tutorials[currentTutorial].animation, Tutorials[currentTutorial].animation.clip);
		}
		else
		{
			StopAllCoroutines();
			inputActive = false;
			GuiManager.instance.ChangeGUIBack();
		}
	}
}
