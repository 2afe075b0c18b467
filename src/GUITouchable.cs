/*
 * Exposes TouchableAction fields for pointer down, up and hold.
 */
using UnityEngine;

public class GUITouchable : MonoBehaviour
{
	public TouchableAction OnPointerDown;
	public TouchableAction OnPointerUp;
	public TouchableAction OnPointerHold;
}
