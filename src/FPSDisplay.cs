/*
 * Shows in a TextMesh the frame rate over the last second and the running average since start,
 * refreshing about once a second.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	private TextMesh textMesh;
	private float lastTime;
	private float promedio;
	private float elapsedTime;
	private float totalTime;
	private int frameCount;
	private int totalFrames;
	// Use this for initialization
	void Start () {
		frameCount = 0;
		textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		frameCount++;
		elapsedTime += Time.deltaTime;
		// For example, 58 frames in 1.02 s shows FPS 56.86.
		if(elapsedTime >= 1.0f)
		{
			totalFrames += frameCount;
			totalTime += elapsedTime;
			textMesh.text = "FPS: " + ( frameCount / elapsedTime).ToString ("n2")
				+ "\nAVG: " + ( totalFrames / totalTime).ToString ("n2");
			frameCount = 0;
			elapsedTime = 0.0f;
		}
	}
}
