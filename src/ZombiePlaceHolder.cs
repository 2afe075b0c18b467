using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a placeholder used to positioning zombies.
/// </summary>
[ExecuteInEditMode]
public class ZombiePlaceHolder : MonoBehaviour {

	/// <summary>
	/// The zombie prefabs spawned at this position.
	/// </summary>
	public List<GameObject> zombies;
	/// <summary>
	/// The size of the area the zombies may wander in.
	/// </summary>
	public Vector2 moveBoundsSize;
	/// <summary>
	/// The size of the area the zombies are spawned in.
	/// </summary>
	public Vector2 spawnArea;
	public bool IA_active = true;
	/// <summary>
	/// Zero takes the module's zombie life multiplier.
	/// </summary>
	public float lifeMultiplier = 0.0f;

	/// <summary>
	/// Gives the placeholder a collider covering its spawn and move areas, so other placeholders can be kept apart from it.
	/// </summary>
	public void CreateCollider() {
		BoxCollider box = GetComponent<BoxCollider>();
		if(box == null) {
			box = gameObject.AddComponent<BoxCollider>();
		}
		box.size = new Vector3(Mathf.Max(moveBoundsSize.x, spawnArea.x), 2.0f, Mathf.Max(moveBoundsSize.y, spawnArea.y));
	}
}
