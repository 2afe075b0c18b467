/*
 * Sizes a background sprite once at start so it fills, fits or stretches over an orthographic
 * camera's view. In stretch mode it can also shift the sprite up to leave room for an ad banner
 * when one is showing.
 */
using UnityEngine;

public class BackGroundScale : MonoBehaviour {

	[SerializeField]
	private ScaleMode scaleMode;
	[SerializeField]
	private Camera camera;
	[SerializeField]
	private SpriteRenderer spriteRenderer;
	[SerializeField]
	private bool bannerOffset;
	
	// Use this for initialization
	void Start () {
		float startRatio = spriteRenderer.bounds.size.x / spriteRenderer.bounds.size.y;
		float camRatio = camera.aspect;
		
		switch (scaleMode) 
		{
		case ScaleMode.ScaleToFill:
			// A wider sprite is scaled by height so the view is covered. For example, a 4x2 sprite
			// has ratio 2, and with camera aspect 1.5 and orthographicSize 5 the scale is 10/2 =
			// 5, which makes the sprite 20 wide against a 15-wide view.
			if (startRatio > camRatio)
			{
				float scale = camera.orthographicSize * 2 / spriteRenderer.bounds.size.y;
				transform.localScale = Vector3.one * scale;
			}
			else 
			{
				float scale = camera.orthographicSize * camera.aspect * 2 
					/ spriteRenderer.bounds.size.x;
				transform.localScale = Vector3.one * scale;
			}
			break;
			
		case ScaleMode.ScaleToFit:
			// This makes the opposite choice to fill, so the whole sprite stays visible and bars
			// may show on one axis.
			if (startRatio <= camRatio)
			{
				float scale = camera.orthographicSize * 2 / spriteRenderer.bounds.size.y;
				transform.localScale = Vector3.one * scale;
			}
			else 
			{
				float scale = camera.orthographicSize * camera.aspect * 2 
					/ spriteRenderer.bounds.size.x;
				transform.localScale = Vector3.one * scale;
			}
			break;
			
		case ScaleMode.StretchToFill:
			// The sprite's world size is passed through as a point into screen pixels, so the
			// banner height can be added in pixels before converting back.
			Vector3 bounds = camera.WorldToScreenPoint(spriteRenderer.bounds.size);
			
			if(bannerOffset && BxLib.BxAds.BxAds.GetInstance().IsBannerShowing()){
				// The banner allowance steps with screen height: 32 pixels below 400, 50 pixels up
				// to 720, and 90 pixels above that.
				if(Screen.height < 400){
					bounds.y += 32;
				}
				else if(Screen.height >= 400 && Screen.height <= 720){
					bounds.y += 50;
				}
				else{
					bounds.y += 90;
				}
			}
			
			bounds = camera.ScreenToWorldPoint(bounds);
			// Moves the sprite up by half the extra height so its lower edge clears the banner
			// area.
			transform.localPosition = Vector3.up 
				* (bounds.y - spriteRenderer.bounds.size.y) / 2;
			
			float camAspect = camera.aspect;
			float imageAspect = bounds.x / bounds.y;
			float aspectRatio = camAspect / imageAspect;
			
			if (imageAspect > camRatio)
			{
				float scale = camera.orthographicSize * 2 / bounds.y;
				// X and y are scaled separately to stretch the sprite, and Vector3.forward keeps z
				// at 1.
				transform.localScale = Vector3.up * scale
					+ Vector3.right * scale * aspectRatio + Vector3.forward;
			}
			else 
			{
				float scale = camera.orthographicSize * camera.aspect * 2 
					/ spriteRenderer.bounds.size.x;
				transform.localScale = Vector3.up * (scale / aspectRatio)
					+ Vector3.right * scale + Vector3.forward;
			}
			
			break;
		}
	}
}
