/*
 * Draws a two-point line from this object's position to a given end point, then fades both end
 * colours to transparent over a set time and hides itself. DrawTracer sets up the line and starts
 * the fade. Update advances the fade each frame. When the time runs out, it disables the renderer
 * and sends SetInactive to this object's components, with no error if none handles it.
 */
using UnityEngine;

[RequireComponent(typeof(PoolObject))]
[RequireComponent(typeof(LineRenderer))]
public class BulletTracer : MonoBehaviour {

	private LineRenderer lineRenderer;

	private bool vanishing = false;

    private float elapsedTime;
    private float fadeTime;
    private Color startColor;
    private Color endColor;

	void Awake() {
		lineRenderer = GetComponent<LineRenderer>();
	}

	void Init() {


	}


	void Update() {
		if (vanishing) {
			elapsedTime += Time.deltaTime;

			if (elapsedTime >= fadeTime) {
				vanishing = false;
				lineRenderer.enabled = false;
				SendMessage("SetInactive", SendMessageOptions.DontRequireReceiver);
			} else {

				// Alpha falls linearly with the elapsed fraction: start alpha 0.8, fadeTime 0.5
				// and elapsed 0.25 give 0.8 - 0.8 * 0.5 = 0.4.
				float newAlphaStart = startColor.a - startColor.a * (elapsedTime / fadeTime);
				Color tempStartColor;
				tempStartColor = startColor;
				tempStartColor.a = newAlphaStart;

				float newAlphaEnd = endColor.a - endColor.a * (elapsedTime / fadeTime);
				Color tempEndColor;
				tempEndColor = endColor;
				tempEndColor.a = newAlphaEnd;

				lineRenderer.SetColors(tempStartColor, tempEndColor);
			}
		}
	}	

	public void DrawTracer(Vector3 endPoint, float startWidth, float endWidth, Color startColor, Color endColor, float fadeTime) {
		
		lineRenderer.enabled = true;

		lineRenderer.SetVertexCount(2);
		lineRenderer.SetColors(startColor, endColor);
		lineRenderer.SetWidth(startWidth, endWidth);

		lineRenderer.SetPosition(0, transform.position);
		lineRenderer.SetPosition(1, endPoint);

        this.startColor = startColor;
        this.endColor = endColor;
		this.fadeTime = fadeTime;
		
		vanishing = true;
		elapsedTime = 0;
		
	}

}
