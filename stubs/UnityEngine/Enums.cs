// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine enums the game names
// (the members it names, plus a zero "none/default" member where a field starts out at zero).
using System;

namespace UnityEngine
{
    /// <summary>The limbs an Animator's IK pass can reach for.</summary>
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>Whether SendMessage and BroadcastMessage complain when nothing receives the message.</summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    /// <summary>How Rigidbody.AddForce reads its vector: a force or acceleration over one physics step, or at once.</summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Where a TextMesh's text sits around its position.</summary>
    public enum TextAnchor { UpperCenter, MiddleLeft, MiddleCenter, MiddleRight, LowerCenter }

    public enum WrapMode { Default = 0, Loop = 2 }

    public enum PrimitiveType { Capsule }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 1 << 1,
        FreezePositionZ = 1 << 3,
        FreezeRotation = (1 << 4) | (1 << 5) | (1 << 6),
    }
}
