/*
 * Unity adds a TextMesh to any object this empty component is attached to.
 */
using UnityEngine;
 
[RequireComponent(typeof(TextMesh))]
public class Reloading : MonoBehaviour {

		
}
