// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.AnimationCurve, a curve
// of (time, value) keys. The stand-in evaluates straight lines between keys and holds the end values
// beyond them; a curve without keys gives 0.
using System;

namespace UnityEngine
{
    /// <summary>One key of an AnimationCurve: a value at a time.</summary>
    public struct Keyframe
    {
        float _time, _value;

        public Keyframe(float time, float value) { _time = time; _value = value; }

        internal float time { get { return _time; } }
        internal float value { get { return _value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] _keys;

        /// <summary>The curve through the given keys (sorted by time here).</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            int n = _keys.Length;
            if (n == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            if (time >= _keys[n - 1].time) return _keys[n - 1].value;
            for (int i = 1; i < n; i++)
            {
                Keyframe a = _keys[i - 1], b = _keys[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return _keys[n - 1].value;
        }
    }
}
