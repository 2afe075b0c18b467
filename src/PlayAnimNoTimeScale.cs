/*
 * Loops the object's default clip by restarting it from the completion callback of a
 * coroutine-driven Play.
 */
using UnityEngine;

public class PlayAnimNoTimeScale : MonoBehaviour {
    private void PlayLoop(Animation animation, AnimationClip clip) {
        StartCoroutine(animation.Play(clip.name, false, ()=> { PlayLoop(animation,clip); }));
    }
    void Start() {
       
        PlayLoop(animation, animation.clip);
    }
}
