/*
 * Declares the data passed with pointer and drag events, a per-touch callback using Unity's Touch,
 * and how acceleration and turning are controlled: by touch buttons or by the accelerometer.
 */
using UnityEngine;


public struct PointerEventArgs
{
    public GameObject gameObject;
    public Vector2 position;
}

public struct DragEventArgs
{
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public GameObject gameObject;
}

public delegate void TouchableAction(Touch touch);

public enum eInputMode
{
    turnTouchButton,
    turnAccelerometer,
    AUTO
}

public struct sInputMode
{
    public eInputMode accelerateMode;
    public eInputMode turnMode;
}
