/*
 * Makes a sprite light fade out and back in over one random cycle time, forever while enabled is
 * true. After each fade-out there is a failtureRate chance that the light becomes broken. A broken
 * light runs at half alpha and flickers on and off for a short spell, then waits a full cycle, and
 * keeps doing this from then on.
 */
using UnityEngine;
using System.Collections;

public class LucecitasController : MonoBehaviour {
	private SpriteRenderer spriteRenderer;
	private Color startColor;
	private Color endColor;
	public bool broken = false;

	public bool enabled = true;
	public float startAlpha = 0.1f;
	public float minTime = 1.0f;
	public float maxTime = 3.0f;

	public float failtureRate = 0.1f;
	public float maxFailtureTime = 0.5f;
	public float minFailtureTime = 0.5f;

	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Both colors share the sprite's hue; the start color gets startAlpha, or half of it when
		// broken, and the end color has zero alpha, so the sprite starts invisible.
		startColor = spriteRenderer.color;
		if(!broken) {
			startColor.a = startAlpha;
		} else {
			startColor.a = startAlpha * 0.5f;
		}
		endColor = startColor;
		endColor.a = 0;
		spriteRenderer.color = endColor;

		// One cycle length is picked per light and reused for every fade and for every pause after
		// a flicker.
		StartCoroutine(FadeLightCoroutine(Random.Range(minTime, maxTime)));

	}

	IEnumerator FadeLightCoroutine(float time) {
		// A random starting point makes lights fade out of step, so the first fade-out is shorter
		// than a full cycle.
		float elapsed = Random.Range(0, time);
		float percent = 0;
		while(enabled) {
			if(!broken) {
				while(percent < 1) {
					spriteRenderer.color = Color.Lerp(startColor, endColor, percent);
					yield return null;
					elapsed += Time.deltaTime;
					percent = Mathf.Clamp01(elapsed/time);
				}
				elapsed = 0;
				percent = 0;
				// Nothing inside the loop sets broken back to false, so once a light breaks it
				// stays broken.
				broken = Random.value <= failtureRate;
				if(broken) {
					startColor.a = startAlpha * 0.5f;
				}
			}

			if(broken) {
				float startTime = Time.time;
				float failtureTime = Random.Range(minFailtureTime, maxFailtureTime);
				// Each pass switches the sprite on and off for 0.05 s each and adds the real time
				// that passed; with a 0.5 s failure time, that is about five flickers.
				while(elapsed <= failtureTime) {
					spriteRenderer.color = startColor;
					yield return new WaitForSeconds(0.05f);
					spriteRenderer.color = endColor;
					yield return new WaitForSeconds(0.05f);
					elapsed += Time.time - startTime;
					startTime = Time.time;
				}
				yield return new WaitForSeconds(time);
				elapsed = 0;
				percent = 0;
			}

			if(!broken) {
				while(percent < 1) {
						
						spriteRenderer.color = Color.Lerp(endColor, startColor, percent);
						yield return null;
						elapsed += Time.deltaTime;
						percent = Mathf.Clamp01(elapsed/time);
				}
				elapsed = 0;
				percent = 0;
			}
		}
	}
	// Update is called once per frame
	void Update () {

	}


}
