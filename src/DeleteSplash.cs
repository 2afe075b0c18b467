/*
 * Keeps a splash screen up until a Game object exists, then fades it out while bringing audio
 * back, and destroys itself. Start mutes all audio and checks for the game every quarter second.
 * Once the game is found, the checks stop and StartDestroy runs startFadeTime seconds later. It
 * hides the child text, restarts the music and starts the fade coroutine.
 */
using UnityEngine;
using System.Collections;

public class DeleteSplash : MonoBehaviour {
	bool fadeDestroy;
	[SerializeField]
	private SpriteRenderer[] spriteRenderers;
	public float startFadeTime = 2.0f;
	public float fadeTime = 2.0f;

	float theVolume;
	float theMusicVolume;

	void Start()
	{
		fadeDestroy = false;
		InvokeRepeating("CheckDestroy", 0, 0.25f);
		
		AudioListener.volume =0;
		AudioController.instance.music.volume = 0;
	}

	void CheckDestroy()
	{
		Game g = GameObject.FindObjectOfType<Game>();
		if (g) { //If game is loaded, start the fade
			CancelInvoke();
			Invoke("StartDestroy", startFadeTime);
		}
	}
	
	void StartDestroy()
	{
		GetComponentInChildren<TextMesh>().transform.gameObject.SetActive(false);
		
		//for each sprite renderer lose a bit of alpha
		StartCoroutine(FadeSplashRoutine());
		
		// These are the fade targets: full volume when the setting is on, otherwise zero, so the
		// audio stays muted.
		theVolume = Configuration.Instance.getSound() ? 1 : 0;
		theMusicVolume = Configuration.Instance.getMusic() ? 1 : 0;
		
		AudioController.instance.music.Stop();
		AudioController.instance.music.Play();
	}
	
	
	IEnumerator FadeSplashRoutine()
	{
		float elapsed = 0.0f;
		float percent = 0.0f;
		
		Color[] colors = new Color[spriteRenderers.Length];
		
		for(int i=0; i <spriteRenderers.Length ; ++i)
		{
			colors[i] = spriteRenderers[i].color;
		}
		
		// The first pass runs with percent 0, so nothing changes until the second frame. The loop
		// ends once elapsed passes fadeTime.
		while(percent <= 1)
		{
			for(int i=0; i <spriteRenderers.Length ; ++i)
			{
				// The allowed step is the whole fraction elapsed, not one frame's share, so alpha
				// drops fast. With fadeTime 2, a frame at about 1 second may move alpha by 0.5.
				colors[i].a = Mathf.MoveTowards(colors[i].a,0, percent);
				spriteRenderers[i].color = colors[i];
			}
			
			AudioListener.volume = Mathf.MoveTowards(AudioListener.volume,theVolume, percent);
			AudioController.instance.music.volume = Mathf.MoveTowards(AudioController.instance.music.volume,theMusicVolume, percent);
			
			yield return null;
			
			elapsed += Time.deltaTime;
			percent = elapsed / fadeTime;
		}
		
		Destroy(gameObject);
	}
}
