/*
 * Runs in edit mode too. Ticking change applies materialTextures[index] as the shared material's
 * main texture once and then clears the flag. ChangeMaterials swaps the renderer's material by
 * index.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadMaterialChanger : MonoBehaviour {
	
	[SerializeField]
	private Material[] roadMaterials;
	
	[SerializeField]
	private MeshRenderer meshRenderer;
	
	[SerializeField]
	private Texture[] materialTextures;
	
	public int index;
	public bool change;
	
	void Update(){
		if (change) {
			change = false;
			// Editing the shared material changes every renderer that uses it.
			ChangeTexture(meshRenderer.sharedMaterial, materialTextures [index]);
		}
	}
	
	public void ChangeTexture(Material material, Texture texture){
		material.SetTexture("_MainTex", texture);
	}
	
	public void ChangeMaterials(int materialIndex){
		meshRenderer.material = roadMaterials[materialIndex];
	}
}
