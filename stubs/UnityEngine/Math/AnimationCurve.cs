// Stand-in for UnityEngine.AnimationCurve, Keyframe and WrapMode: a curve of keys evaluated by
// Hermite interpolation with each key's tangents, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>
    /// Unlike Unity's Keyframe, this one has no tangent weights or weighted mode, so every curve is
    /// evaluated as unweighted Hermite.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_InTangent;
        [SerializeField] private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve;
        [SerializeField] private WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] private WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // A copy of the keys, sorted by time; setting them sorts a copy.
        public Keyframe[] keys
        {
            get { return m_Curve == null ? new Keyframe[0] : (Keyframe[])m_Curve.Clone(); }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Curve = copy;
            }
        }

        public int length { get { return m_Curve == null ? 0 : m_Curve.Length; } }

        public Keyframe this[int index] { get { return m_Curve[index]; } }

        public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
        public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }

        // Adds a key with smooth tangents (the slope between its neighbours). Returns its index,
        // or -1 when a key already sits at that time.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                SmoothTangent(index);
            }
            return index;
        }

        public int AddKey(Keyframe key)
        {
            List<Keyframe> list = new List<Keyframe>(m_Curve ?? new Keyframe[0]);
            int index = 0;
            while (index < list.Count && list[index].time < key.time)
            {
                index++;
            }
            if (index < list.Count && list[index].time == key.time)
            {
                return -1;
            }
            list.Insert(index, key);
            m_Curve = list.ToArray();
            return index;
        }

        private void SmoothTangent(int index)
        {
            Keyframe key = m_Curve[index];
            float slope = 0f;
            if (index > 0 && index < m_Curve.Length - 1)
            {
                Keyframe prev = m_Curve[index - 1];
                Keyframe next = m_Curve[index + 1];
                slope = (next.value - prev.value) / (next.time - prev.time);
            }
            key.inTangent = slope;
            key.outTangent = slope;
            m_Curve[index] = key;
        }

        public float Evaluate(float time)
        {
            if (m_Curve == null || m_Curve.Length == 0)
            {
                return 0f;
            }
            Keyframe first = m_Curve[0];
            Keyframe last = m_Curve[m_Curve.Length - 1];
            if (m_Curve.Length == 1)
            {
                return first.value;
            }

            float start = first.time;
            float end = last.time;
            float span = end - start;
            if (time < start)
            {
                time = WrapTime(time, start, span, m_PreInfinity);
            }
            else if (time > end)
            {
                time = WrapTime(time, start, span, m_PostInfinity);
            }

            if (time <= start)
            {
                return first.value;
            }
            if (time >= end)
            {
                return last.value;
            }

            int i = 1;
            while (i < m_Curve.Length - 1 && m_Curve[i].time < time)
            {
                i++;
            }
            return Interpolate(m_Curve[i - 1], m_Curve[i], time);
        }

        private static float WrapTime(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f)
            {
                return start;
            }
            if (mode == WrapMode.Loop)
            {
                float offset = (time - start) % span;
                if (offset < 0f)
                {
                    offset += span;
                }
                return start + offset;
            }
            if (mode == WrapMode.PingPong)
            {
                float offset = (time - start) % (span * 2f);
                if (offset < 0f)
                {
                    offset += span * 2f;
                }
                return start + (offset <= span ? offset : span * 2f - offset);
            }
            return Mathf.Clamp(time, start, start + span);
        }

        private static float Interpolate(Keyframe a, Keyframe b, float time)
        {
            float dt = b.time - a.time;
            if (dt <= 0f)
            {
                return b.value;
            }
            // An infinite tangent makes a step: the value holds until the next key.
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float s = (time - a.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * a.outTangent * dt + h01 * b.value + h11 * b.inTangent * dt;
        }
    }
}
