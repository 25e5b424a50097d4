// Stand-in for Unity's Animator, AnimatorStateInfo, AnimatorClipInfo and AnimationClip: keeps the current state and its time, and follows the animation events and exit transitions the host gives it; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; } = 1f;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        public AnimationClip clip => m_Clip;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        public float normalizedTime => m_NormalizedTime;
    }

    public class Animator : Behaviour
    {
        // For the host: the state entered when the animator is first used, if nothing was played before.
        public string defaultState;

        private string m_State;
        private float m_NormalizedTime;
        private Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        private List<(string state, float time, string function)> m_Events = new List<(string, float, string)>();
        private Dictionary<string, string> m_Exits = new Dictionary<string, string>();

        // For the host's `show`.
        public string CurrentStateName { get { EnterDefaultState(); return m_State; } }

        // For the host: an animation event, the function sent to the animator's object each time the state's clip passes that normalized time.
        public void AddEvent(string state, float normalizedTime, string function) { m_Events.Add((state, normalizedTime, function)); }

        // For the host: the state the controller goes on to once the state's clip has played (an exit transition).
        public void SetExit(string state, string next) { m_Exits[state] = next; }

        private AnimationClip Clip(string state)
        {
            if (!m_Clips.TryGetValue(state, out AnimationClip c)) m_Clips[state] = c = new AnimationClip { name = state };
            return c;
        }

        private void EnterDefaultState()
        {
            if (m_State == null && !string.IsNullOrEmpty(defaultState)) { m_State = defaultState; m_NormalizedTime = 0f; }
        }

        // As Unity: without a normalized time, playing the current state again goes on from where it is; another state starts at 0.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnterDefaultState();
            if (!float.IsNegativeInfinity(normalizedTime)) m_NormalizedTime = normalizedTime;
            else if (stateName != m_State) m_NormalizedTime = 0f;
            m_State = stateName;
        }

        // The stand-in has no blending: the state changes at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnterDefaultState();
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_NormalizedTime };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnterDefaultState();
            return m_State == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = Clip(m_State) } };
        }

        internal override void EngineFrame(float deltaTime)
        {
            EnterDefaultState();
            if (m_State == null) return;
            float before = m_NormalizedTime;
            m_NormalizedTime += deltaTime / Mathf.Max(Clip(m_State).length, 0.0001f);
            foreach (var e in m_Events.ToArray())
                if (e.state == m_State && Mathf.Floor(before - e.time) != Mathf.Floor(m_NormalizedTime - e.time))
                    gameObject.SendMessage(e.function, null, SendMessageOptions.DontRequireReceiver);
            if (m_NormalizedTime >= 1f && m_Exits.TryGetValue(m_State, out string next)) { m_State = next; m_NormalizedTime = 0f; }
        }
    }
}
