/*
 * Sets each listed shared material's main texture to its variant at the given index, which changes
 * every renderer sharing that material.
 */
using UnityEngine;

public class MaterialFactory : MonoBehaviour {
	
	
	[SerializeField]
	private MaterialDefinition[] _materials;

	public void ChangeTextures(int index) {
		foreach(var mat in _materials){
			mat.sharedMaterial.SetTexture("_MainTex", mat.textures[index]);
		}
	}
}
