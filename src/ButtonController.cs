/*
 * Tints a button's sprite and mesh renderers toward downColor over 0.1 seconds on press, then
 * fades them back to their remembered starting colours on release. Init records the starting
 * colours and InitColors replaces them. OnButtonDown and OnButtonUp each stop the running fade
 * before starting the next, so only one coroutine drives the colours at a time. Nothing in this
 * file calls those two handlers.
 */
using UnityEngine;
using System.Collections;

public class ButtonController : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer[] spriteRenderers;
	[SerializeField]
	private Color downColor = Color.gray;
	[SerializeField]
	private MeshRenderer[] meshRenderers;
	
	private Color[] startSpriteColors;
	private Color[] startMeshColors;
	
	private bool _pressedDown;

	private Coroutine currentCoroutine;

	void Awake(){
		Init ();
	}

	/// <summary>
	/// Empty serialized arrays fall back to all child renderers, including inactive ones. The
	/// colour snapshots are taken afterward because they are index-aligned with these arrays.
	/// </summary>
	public void Init(){
		if(spriteRenderers.Length < 1){
			spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
		}
		
		if(meshRenderers.Length < 1){
			meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
		}
		
		startSpriteColors = new Color[spriteRenderers.Length];
		startMeshColors = new Color[meshRenderers.Length];
		
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			startSpriteColors[i] = spriteRenderers[i].color;
		}
		
		for (int i = 0; i < meshRenderers.Length; i++)
		{
			// Reading material gives this renderer its own material instance, so tinting does not
			// touch other objects that share the material.
			startMeshColors[i] = meshRenderers[i].material.color;
		}
		
		_pressedDown = false;
	}

	/// <summary>
	/// Sets both the live and the remembered colours, so later release fades return to this colour.
	/// Init must have run first, because the colour arrays are sized there.
	/// </summary>
	public void InitColors(Color color){
		if(spriteRenderers == null){
			return;
		}
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			spriteRenderers[i].color = color;
			startSpriteColors[i] = color;
		}
		
		for (int i = 0; i < meshRenderers.Length; i++)
		{
			meshRenderers[i].material.color = color;
			startMeshColors[i] = color;
		}
	}
	
	void OnDisable()
    {
        // Restores the starting colours so a button disabled mid-press does not come back tinted.
        if (currentCoroutine != null)
        {
			StopCoroutine(currentCoroutine);
			ResetColor();
        }
    }
	
	void OnButtonDown(){
		
		if(currentCoroutine != null){
			StopCoroutine(currentCoroutine);
		}
		
		currentCoroutine = StartCoroutine(ChangeColorCoroutine(.1f));
	}
	
	void OnButtonUp(){
		
		if(currentCoroutine != null){
			StopCoroutine(currentCoroutine);
		}
		
		currentCoroutine = StartCoroutine(ResetColorCoroutine(.1f));
	}
	
	IEnumerator ChangeColorCoroutine(float time){
		float percent = 0;
		float elapsed = 0;
		// The last drawn step can be short of 1. With 0.04 s frames and time 0.1 it draws 0, 0.4
		// and 0.8, then stops at 1.2.
		while(percent <= 1){
			for (int i = 0; i < spriteRenderers.Length; i++) 
			{
				spriteRenderers[i].color = Color.Lerp(startSpriteColors[i], downColor, percent);	
			}
			
			for (int i = 0; i < meshRenderers.Length; i++) 
			{
				meshRenderers[i].material.color = Color.Lerp(startMeshColors[i], downColor, percent);	
			}
			
			yield return null;
			// Unscaled time keeps the fade working when timeScale is 0.
			elapsed += Time.unscaledDeltaTime;
			percent = elapsed / time;
		}
	}
	
	void ResetColor(){
		for (int i = 0; i < spriteRenderers.Length; i++) 
		{
			spriteRenderers[i].color = startSpriteColors[i];
		}
		
		for (int i = 0; i < meshRenderers.Length; i++) 
		{
			meshRenderers[i].material.color = startMeshColors[i];
		}
	}

	IEnumerator ResetColorCoroutine(float time){
		float percent = 0;
		float elapsed = 0;
		while(percent <= 1){
			for (int i = 0; i < spriteRenderers.Length; i++) 
			{
				spriteRenderers[i].color = Color.Lerp(downColor, startSpriteColors[i],  percent);	
			}
			
			for (int i = 0; i < meshRenderers.Length; i++) 
			{
				meshRenderers[i].material.color = Color.Lerp(downColor, startMeshColors[i], percent);	
			}
			
			yield return null;
			elapsed += Time.unscaledDeltaTime;
			percent = elapsed / time;
		}
		
		// Snaps to the exact starting colours because the loop can exit before drawing percent 1.
		for (int i = 0; i < spriteRenderers.Length; i++) 
		{
			spriteRenderers[i].color = startSpriteColors[i];	
		}
		
		for (int i = 0; i < meshRenderers.Length; i++) 
		{
			meshRenderers[i].material.color = startMeshColors[i];	
		}
		
		_pressedDown = false;
	}
}
