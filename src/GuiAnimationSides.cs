/*
 * Slides four groups of GUI objects off screen toward the left, right, top or bottom edge, and
 * back again. Awake stores, for each object, its resting local position and an off-screen target
 * worked out from the GUI camera's view size and the object's renderer bounds. The two coroutines
 * then interpolate between those stored pairs. FadeOutCoroutine turns off the panel's colliders
 * before moving objects out, and FadeInCoroutine turns them back on only once objects are back in
 * place, so the panel takes no presses while it moves. Both coroutines read the tables Awake
 * fills, so Awake must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiAnimationSides : GUIAnimationController {
	[SerializeField]
	private GameObject[] leftObjects;
    /// <summary>
    /// Per object, index 0 holds the resting localPosition captured in Awake and index 1 holds the
    /// off-screen target. The right, up and down tables use the same layout.
    /// </summary>
    private Vector3[,] leftFinalPosition;
	[SerializeField]
	private GameObject[] rightObjects;
    private Vector3[,] rightFinalPosition;
	[SerializeField]
	private GameObject[] upObjects;
    private Vector3[,] upFinalPosition;
	[SerializeField]
	private GameObject[] downObjects;
    private Vector3[,] downFinalPosition;
    /// <summary>
    /// Renderers left out of the bounds that size each object's off-screen offset. If this list is
    /// null, no renderer is counted and the bounds stay an empty box at the origin.
    /// </summary>
    [SerializeField]
    private List<Renderer> excludeRenderers;

    /// <summary>
    /// Colliders that FadeOutCoroutine leaves enabled and FadeInCoroutine never touches. Both
    /// coroutines call Contains on this list, so it must not be null when they run.
    /// </summary>
    [SerializeField]
    private List<Collider> excludeColliders;

    [SerializeField]
    private Camera guiCamera;
	
	private enum Direction
    { left, right, up, down };

	private void Awake() {
        // Falls back to a scene object named "GUI Camera". InitializeDock reads this camera, so it
        // has to be set before the four calls below.
        if (guiCamera == null) {
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        InitializeDock(leftObjects, ref leftFinalPosition, Direction.left);
        InitializeDock(rightObjects, ref rightFinalPosition, Direction.right);
        InitializeDock(upObjects, ref upFinalPosition, Direction.up);
        InitializeDock(downObjects, ref downFinalPosition, Direction.down);
	}

	private void InitializeDock(GameObject[] goArray, ref Vector3[,] vectorArray, Direction direction) {
		vectorArray = new Vector3[goArray.Length, 2];
        // For an orthographic camera, orthographicSize is half the view height in world units, and
        // multiplying by aspect gives half the width. For example, size 5 and aspect 1.6 give 5
        // and 8.
        float height = guiCamera.orthographicSize;
        float width = height*guiCamera.aspect;
        Vector3 displacementAmount = new Vector3(width,height,0);
        for(int a=0; a<goArray.Length; a++){
            vectorArray[a,0] = goArray[a].transform.localPosition;
            // The first loop seeds the box from the first renderer that is not excluded. This
            // keeps the Encapsulate pass below from stretching the box to include the origin of a
            // default Bounds.
            Bounds bounds = new Bounds();
            Renderer[] rendererArray = goArray[a].GetComponentsInChildren<Renderer>(true);
            for (int r = 0; r < rendererArray.Length; r++) {
                if (excludeRenderers != null && !excludeRenderers.Contains(rendererArray[r])) {
                    bounds = rendererArray[r].bounds;
                    break;
                }
            }
            for (int r = 0; r < rendererArray.Length; r++) {
                if (excludeRenderers != null && !excludeRenderers.Contains(rendererArray[r])) {
                    bounds.Encapsulate(rendererArray[r].bounds);
                }
            }
            switch(direction){
                case Direction.left:
                    // Target x moves left by the half view width plus the gap between the object's
                    // |x| and the |x| of its bounds' right edge. For example, half width 8, local
                    // x -6 and bounds.max.x -4 give 8 + |6 - 4| = 10, so x becomes -10. Only x
                    // changes; y and z keep their resting values.
                    Vector3 displacement = Vector3.left*(displacementAmount.x+Mathf.Abs(Mathf.Abs(goArray[a].transform.localPosition.x)-Mathf.Abs(bounds.max.x)));
                    vectorArray[a,1] = new Vector3(displacement.x, goArray[a].transform.localPosition.y, goArray[a].transform.localPosition.z);
                    break;
                case Direction.right:
                    displacement = Vector3.right*(displacementAmount.x+Mathf.Abs(Mathf.Abs(goArray[a].transform.localPosition.x)-Mathf.Abs(bounds.min.x)));
                    vectorArray[a,1] = new Vector3(displacement.x, goArray[a].transform.localPosition.y,  goArray[a].transform.localPosition.z);
                    break;
                case Direction.up:
	                // Up measures from the bounds' bottom edge (min.y) and down from the top edge
	                // (max.y); both replace only y.
	                displacement = Vector3.up*(displacementAmount.y+Mathf.Abs(Mathf.Abs(goArray[a].transform.localPosition.y)-Mathf.Abs(bounds.min.y)));
                    vectorArray[a,1] = new Vector3(goArray[a].transform.localPosition.x, displacement.y,  goArray[a].transform.localPosition.z);
                    break;
                case Direction.down:
	                displacement = Vector3.down*(displacementAmount.y+Mathf.Abs(Mathf.Abs(goArray[a].transform.localPosition.y)-Mathf.Abs(bounds.max.y)));
                    vectorArray[a,1] = new Vector3(goArray[a].transform.localPosition.x, displacement.y,  goArray[a].transform.localPosition.z);
                    break;
            }
        }
    }
	
	public override IEnumerator FadeOutCoroutine(float time) {
		float percent = 0;
		float elapsed = 0;

        Collider[] colliders = GetComponentsInChildren<Collider>(true);
        // Colliders go off before any movement, so nothing on the panel can be pressed while it
        // slides out.
        foreach (Collider col in colliders) {
            if (!excludeColliders.Contains(col)) {
                col.enabled = false;
            }
        }

        while (percent<1) {
			// Unscaled time keeps the slide running while Time.timeScale is 0. With time 0.5 and
			// 0.2 s frames, percent goes 0.4, 0.8, 1.2; Vector3.Lerp clamps 1.2 to 1, so the last
			// frame lands exactly on the target before the loop ends.
			elapsed += Time.unscaledDeltaTime;
			percent = elapsed/time;
			
			for(int a=0; a<leftObjects.Length; a++){
                leftObjects[a].transform.localPosition = Vector3.Lerp(leftFinalPosition[a,0],leftFinalPosition[a,1],percent);
            }
			for(int a=0; a<rightObjects.Length; a++){
                rightObjects[a].transform.localPosition = Vector3.Lerp(rightFinalPosition[a,0],rightFinalPosition[a,1],percent);
            }
			for(int a=0; a<upObjects.Length; a++){
                upObjects[a].transform.localPosition = Vector3.Lerp(upFinalPosition[a,0],upFinalPosition[a,1],percent);
            }
			for(int a=0; a<downObjects.Length; a++){
                downObjects[a].transform.localPosition = Vector3.Lerp(downFinalPosition[a,0],downFinalPosition[a,1],percent);
            }
			
			yield return null;
		}
	}
   
	public override IEnumerator FadeInCoroutine(float time) {
		float percent = 0;
		float elapsed = 0;
		while (percent<1) {

            elapsed += Time.unscaledDeltaTime;
			percent = elapsed/time;
			
			for(int a=0; a<leftObjects.Length; a++){
				// This is the reverse of the fade-out: objects move from the off-screen target
				// back to the resting position captured in Awake.
				leftObjects[a].transform.localPosition = Vector3.Lerp(leftFinalPosition[a,1], leftFinalPosition[a,0], percent);
			}
			for(int a=0; a<rightObjects.Length; a++){
                rightObjects[a].transform.localPosition = Vector3.Lerp(rightFinalPosition[a,1], rightFinalPosition[a,0], percent);
            }
			for(int a=0; a<upObjects.Length; a++){
                upObjects[a].transform.localPosition = Vector3.Lerp(upFinalPosition[a,1], upFinalPosition[a,0], percent);
            }
			for(int a=0; a<downObjects.Length; a++){
                downObjects[a].transform.localPosition = Vector3.Lerp(downFinalPosition[a,1], downFinalPosition[a,0], percent);
            }
			
			yield return null;
		}

        // Colliders come back only after the last frame has placed every object.
        Collider[] colliders = GetComponentsInChildren<Collider>(true);
        foreach (Collider col in colliders) {
            if (!excludeColliders.Contains(col)) {
                col.enabled = true;
            }
        }
    }
}
