/*
 * Coroutine that fades a sprite from clear to white while sliding it from initialPosition to
 * finalPosition. The fade and slide take 15% of the given time, so a time of 2 finishes them in
 * 0.3 s of scaled time.
 */
using UnityEngine;
using System.Collections;

public class BoxAnimationController : MonoBehaviour {

    private SpriteRenderer spriteRenderer;

    private IEnumerator AnimationCoroutine(float time, Vector3 initialPosition, Vector3 finalPosition) {
        float elapsed = 0.0f;
        float percent = 0.0f;

        float currentActionTime = time * 0.15f;
        
        while(percent < 1.0f) {
            // Clamping makes the last frame land exactly on white and finalPosition. Elapsed time
            // is added after the yield, so the first frame is drawn at 0.
            percent = Mathf.Clamp01(elapsed / currentActionTime);
            spriteRenderer.color = Color.Lerp(Color.clear, Color.white, percent);
            spriteRenderer.transform.position = Vector3.Lerp(initialPosition, finalPosition, percent);
            yield return null;
            elapsed += Time.deltaTime;
        }

        
        currentActionTime = time * 0.5f;
        while(percent < 1.0f) {
            percent = Mathf.Clamp01(elapsed / currentActionTime);
            spriteRenderer.color = Color.Lerp(Color.clear, Color.white, percent);
            yield return null;
            elapsed += Time.deltaTime;
        }
    }
}
