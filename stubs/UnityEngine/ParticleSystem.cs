// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.ParticleSystem.
// Nothing is simulated: it keeps its settings, plays nothing and never reports a collision event.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Where a particle struck something (the stand-in never reports one).</summary>
        public struct CollisionEvent
        {
            public Vector3 intersection { get; private set; }
        }

        public float emissionRate = 10f;
        public bool enableEmission = true;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float startLifetime = 5f;

        public void Play() { }

        public void Stop() { }

        public void Clear() { }

        public void Emit(int count) { }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { }

        /// <summary>Would fast-forward the system by t seconds; nothing to move here.</summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        public int safeCollisionEventSize { get { return 0; } }

        public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents) { return 0; }
    }
}
