/*
 * Fades sprite and mesh renderers under given parents by lerping alpha between zero and each
 * renderer's alpha at Awake. It uses unscaled time, so fades still run when timeScale is 0.
 * Colliders are disabled after a fade out and enabled before a fade in, so hidden GUI takes no
 * input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiAnimationFade : GUIAnimationController
{
	[SerializeField] private GameObject[] spriteParents;
	[SerializeField] private List<SpriteRenderer> spriteRenderers;
	[SerializeField] private List<MeshRenderer> meshRenderers;

	private float[] originalSpriteAlphas;
	private float[] originalMeshAlphas;

	private void Awake()
	{
		// Found renderers are appended to any list set in the inspector, and the list is created
		// if it is null.
		foreach(GameObject go in spriteParents)
		{
			foreach(SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>(true))
			{
				if(spriteRenderers == null)
				{
					spriteRenderers = new List<SpriteRenderer>();
				}
				spriteRenderers.Add(sr);
			}
			
			foreach(MeshRenderer mr in go.GetComponentsInChildren<MeshRenderer>(true))
			{
				if(meshRenderers == null)
				{
					meshRenderers = new List<MeshRenderer>();
				}
				meshRenderers.Add(mr);
			}
		}

		// Original alphas are stored by index, so the renderer lists must not change after Awake.
		originalSpriteAlphas = new float[spriteRenderers.Count];
		originalMeshAlphas = new float[meshRenderers.Count];

		for(int i = 0; i < spriteRenderers.Count; i++)
		{
			originalSpriteAlphas[i] = spriteRenderers[i].color.a;
		}

		for(int i = 0; i < meshRenderers.Count; i++)
		{
			// Reading .material gives each renderer its own material instance, so fading one does
			// not affect others sharing it.
			originalMeshAlphas[i] = meshRenderers[i].material.color.a;
		}
	}

	public override IEnumerator FadeOutCoroutine(float time)
	{
		float percent = 0f;
		float elapsed = 0f;

		while(percent < 1f)
		{
			elapsed += Time.unscaledDeltaTime;
			// percent can pass 1 on the last frame, and Lerp clamps it; for example, a time of 0.5
			// with 0.52 elapsed lands exactly on the target alpha.
			percent = elapsed / time;

			for(int i = 0; i < spriteRenderers.Count; i++)
			{
				Color newColor = spriteRenderers[i].color;
				newColor.a = Mathf.Lerp(originalSpriteAlphas[i], 0f, percent);
				spriteRenderers[i].color = newColor;
			}

			for(int i = 0; i < meshRenderers.Count; i++)
			{
				Color newColor = meshRenderers[i].material.color;
				newColor.a = Mathf.Lerp(originalMeshAlphas[i], 0f, percent);
				meshRenderers[i].material.color = newColor;
			}

			yield return null;	
		}

		foreach(Collider col in GetComponentsInChildren<Collider>(true))
		{
			col.enabled = false;
		}
	}

	public override IEnumerator FadeInCoroutine(float time)
	{
		float percent = 0f;
		float elapsed = 0f;

		// Colliders are enabled before the fade starts, so input returns as soon as the GUI begins
		// to appear.
		foreach(Collider col in GetComponentsInChildren<Collider>(true))
		{
			col.enabled = true;
		}

		while(percent < 1f)
		{
			elapsed += Time.unscaledDeltaTime;
			percent = elapsed / time;

			for(int i = 0; i < spriteRenderers.Count; i++)
			{
				Color newColor = spriteRenderers[i].color;
				newColor.a = Mathf.Lerp(0f, originalSpriteAlphas[i], percent);
				spriteRenderers[i].color = newColor;
			}

			for(int i = 0; i < meshRenderers.Count; i++)
			{
				Color newColor = meshRenderers[i].material.color;
				newColor.a = Mathf.Lerp(0f, originalMeshAlphas[i], percent);
				meshRenderers[i].material.color = newColor;
			}

			yield return null;	
		}
	}
}
