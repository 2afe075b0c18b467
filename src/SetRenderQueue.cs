/*
 * In Awake, sets the render queue of every material on this object's renderers and its children's,
 * including inactive ones, to m_queue.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	[SerializeField] protected int m_queue = 3020;

	protected void Awake() {
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);

		foreach(Renderer renderer in renderers){
			Material[] mats = renderer.materials;
			foreach(Material mat in mats){
				mat.renderQueue = m_queue;
			}
		}
	}
}
