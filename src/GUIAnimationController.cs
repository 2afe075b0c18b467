/*
 * Base class for components that fade a GUI out or in as a coroutine lasting the given time.
 */
using UnityEngine;
using System.Collections;

public abstract class GUIAnimationController : MonoBehaviour
{
	public abstract IEnumerator FadeOutCoroutine(float time);

	public abstract IEnumerator FadeInCoroutine(float time);
}
