// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's physics types
// (Rigidbody, Collider and its kinds, joints, PhysicMaterial, Collision, ContactPoint, RaycastHit, Physics).
// Nothing is simulated: bodies and colliders keep what is set, forces change velocity at once and
// nothing moves by itself, queries hit nothing, and collision messages come only from whoever sends them.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public Vector3 centerOfMass;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;

        /// <summary>The transform's world position.</summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>The transform's world rotation.</summary>
        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void WakeUp() { }

        // The change of speed a push gives over one physics step: Force and Acceleration act for
        // Time.fixedDeltaTime, Impulse and VelocityChange at once; Force and Impulse are divided by the mass.
        Vector3 SpeedChange(Vector3 push, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return push * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return push * Time.fixedDeltaTime;
                case ForceMode.Impulse: return push / m;
                default: return push;
            }
        }

        /// <summary>Changes the velocity at once by the push (a kinematic body ignores it).</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += SpeedChange(force, mode);
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        /// <summary>The stand-in applies only the straight part of a push at a point; it does not spin the body.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }

        /// <summary>A push away from the explosion, falling off to nothing at radius (no limit for radius 0).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float strength = explosionRadius > 0f ? explosionForce * (1f - distance / explosionRadius) : explosionForce;
            Vector3 dir = distance > 1e-5f ? away / distance : Vector3.up;
            AddForce(dir * strength, ForceMode.Force);
        }

        /// <summary>Changes the angular velocity as a torque over one step on a unit inertia per mass.</summary>
        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic) angularVelocity += SpeedChange(torque, ForceMode.Force);
        }

        public void MovePosition(Vector3 position) { transform.position = position; }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public PhysicMaterial material;

        /// <summary>World box of the collider; here a unit box at the transform's position.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }

        /// <summary>The point of the bounds nearest to position.</summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The box's center in world space, its size scaled by the transform's world scale (rotation ignored).</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider { }

    public struct JointSpring
    {
        public float spring;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.1f;
        public JointSpring suspensionSpring;

        /// <summary>Always false: nothing simulates the wheel touching the ground.</summary>
        public bool isGrounded { get { return false; } }
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
    }

    /// <summary>A point where two colliders touch, as seen from thisCollider.</summary>
    public struct ContactPoint
    {
        Vector3 _point;
        Collider _thisCollider, _otherCollider;

        /// <summary>The stand-in's own constructor (not the engine's), for whoever plays a collision.</summary>
        public ContactPoint(Vector3 point, Collider thisCollider, Collider otherCollider)
        {
            _point = point; _thisCollider = thisCollider; _otherCollider = otherCollider;
        }

        public Vector3 point { get { return _point; } }
        public Collider thisCollider { get { return _thisCollider; } }
        public Collider otherCollider { get { return _otherCollider; } }
    }

    /// <summary>What OnCollisionEnter receives: the other GameObject and the contact points.</summary>
    public class Collision
    {
        readonly GameObject _other;
        readonly ContactPoint[] _contacts;

        /// <summary>The stand-in's own constructor (not the engine's): a collision with other at the given contacts.</summary>
        public Collision(GameObject other, params ContactPoint[] contacts)
        {
            _other = other;
            _contacts = contacts ?? new ContactPoint[0];
        }

        public GameObject gameObject { get { return _other; } }
        public ContactPoint[] contacts { get { return _contacts; } }
    }

    /// <summary>What a ray or shape cast hit. The stand-in's queries never hit, so it is always the empty one.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; private set; }
        public Vector3 normal { get; private set; }
        public Collider collider { get; private set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>Scene queries. Nothing is simulated, so every query hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            return new RaycastHit[0];
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask) { return false; }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return false; }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
    }
}
