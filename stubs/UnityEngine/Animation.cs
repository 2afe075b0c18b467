// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's animation types
// (Animation, AnimationState, AnimationClip, Animator). Nothing moves: Animation keeps which state
// plays and each state's time, speed and wrap mode; Animator keeps the IK goals it is given.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        float _length;

        /// <summary>The stand-in's own constructor (not the engine's): a clip with a name and a length in seconds.</summary>
        public AnimationClip(string name, float length) { this.name = name; _length = length; }

        public float length { get { return _length; } }
    }

    /// <summary>One named state of an Animation. Its length is that of the Animation's clip of the same name, else 0.</summary>
    public class AnimationState
    {
        readonly Animation _owner;
        readonly string _name;
        float _time, _normalizedTime;

        internal bool playing;

        public float speed = 1f;
        public WrapMode wrapMode;

        internal AnimationState(Animation owner, string name) { _owner = owner; _name = name; }

        public float length
        {
            get
            {
                AnimationClip clip = _owner.clip;
                return (clip != null && clip.name == _name) ? clip.length : 0f;
            }
        }

        public float time
        {
            get { return _time; }
            set { _time = value; float l = length; _normalizedTime = l > 0f ? value / l : 0f; }
        }

        /// <summary>Time as a fraction of length.</summary>
        public float normalizedTime
        {
            get { return _normalizedTime; }
            set { _normalizedTime = value; _time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        // States live beside the component, not in its fields, so a clone made field by field starts with its own.
        static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> States =
            new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

        public AnimationClip clip;

        Dictionary<string, AnimationState> StateTable { get { return States.GetValue(this, a => new Dictionary<string, AnimationState>()); } }

        /// <summary>The state of that name (made when first asked for).</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!StateTable.TryGetValue(name, out state))
                {
                    state = new AnimationState(this, name);
                    StateTable[name] = state;
                }
                return state;
            }
        }

        /// <summary>True while a state plays (from Play or CrossFade until Stop).</summary>
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in StateTable.Values) if (s.playing) return true;
                return false;
            }
        }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            return Play(clip.name);
        }

        /// <summary>Plays the named state alone.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            foreach (AnimationState s in StateTable.Values) s.playing = false;
            target.playing = true;
            return true;
        }

        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        /// <summary>Plays the state after the one now playing; nothing advances in the stand-in, so it starts only if nothing plays.</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            if (!isPlaying) Play(animation);
            return this[animation];
        }

        /// <summary>Puts every state back to its start.</summary>
        public void Rewind()
        {
            foreach (AnimationState s in StateTable.Values) s.time = 0f;
        }

        /// <summary>Would pose the object at the states' current times; nothing to pose here.</summary>
        public void Sample() { }

        /// <summary>Stops and rewinds every state.</summary>
        public void Stop()
        {
            foreach (AnimationState s in StateTable.Values) { s.playing = false; s.time = 0f; }
        }
    }

    /// <summary>Keeps the IK goals set on it; there is no IK pass.</summary>
    public class Animator : Behaviour
    {
        Vector3[] _ikPositions = new Vector3[4];
        Quaternion[] _ikRotations = new Quaternion[4];
        float[] _ikPositionWeights = new float[4], _ikRotationWeights = new float[4];

        // Copy on write, so a clone made field by field never shares a change.
        static T[] With<T>(T[] list, AvatarIKGoal goal, T value)
        {
            T[] copy = (T[])list.Clone();
            copy[(int)goal] = value;
            return copy;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { _ikPositions = With(_ikPositions, goal, goalPosition); }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { _ikRotations = With(_ikRotations, goal, goalRotation); }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { _ikPositionWeights = With(_ikPositionWeights, goal, Mathf.Clamp01(value)); }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { _ikRotationWeights = With(_ikRotationWeights, goal, Mathf.Clamp01(value)); }
    }
}
