/*
 * Shows a single-colour laser line from this object to a target point and fades it out linearly
 * over a given time. Start hides the renderer, and ShootLazer shows it and restarts the fade.
 * Update lowers the alpha until the time is up, then hides the line again.
 */
using UnityEngine;

public class LazahControllah : MonoBehaviour {
     private LineRenderer _lineRenderer;
     private Color lastColor;
     private bool vanishing;

	 float elapsedTime;
	 float fadeTime;

	 // Use this for initialization
	 void Start () {
		 _lineRenderer = GetComponent<LineRenderer>();
		 _lineRenderer.enabled = false;
		 vanishing = false;
	 }
	
     public void ShootLazer(Vector3 targetPoint, float startWidth, float endWidth, Color color, float pfadeTime){
             _lineRenderer.enabled = true;
             // Relies on _lineRenderer assigned in Start, so this must not be called before Start
             // has run.
             _lineRenderer.SetPosition(0, this.transform.position);
             _lineRenderer.SetPosition(1, targetPoint);
             _lineRenderer.SetWidth(startWidth, endWidth);
             _lineRenderer.SetColors(color, color);
             
             lastColor = color;
             fadeTime = pfadeTime;
             elapsedTime = 0.0f;
             vanishing = true;
     }


    void Update(){
    	if (vanishing){
    		elapsedTime += Time.deltaTime;
    		if (elapsedTime >= fadeTime){
    			vanishing = false;
    			_lineRenderer.enabled = false;
    		}else{
	    		float newAlpha = lastColor.a - lastColor.a * (elapsedTime / fadeTime);	
	    		Color color = lastColor;
	    		color.a = newAlpha;
	    		_lineRenderer.SetColors(color, color);
    		}
    	}
    }
	
}
