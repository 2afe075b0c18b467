/*
 * Init finds LightProbeFix components on the LightProbeFix layer within a 200-unit sphere centred
 * 200 units ahead along world z, and copies this shadowOffset into each one.
 */
using UnityEngine;

public class RoadLPFix : MonoBehaviour {
	
	[SerializeField]
	public Vector3 shadowOffset;
	
	private void Init() {
		Debug.Log("RoadLPFix INIT()");
		Collider[] hits = Physics.OverlapSphere(this.transform.position + Vector3.forward * 200f, 200f, LayerMask.GetMask("LightProbeFix"));
			
			foreach (Collider hit in hits) {
				Debug.Log("Found hit!");
				LightProbeFix controller = hit.GetComponent<LightProbeFix>();
				
				if (controller != null) {
					controller.shadowOffset = shadowOffset;
				}
			}
	}
}
