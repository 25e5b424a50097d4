// Stand-in for Unity's ParticleSystem: emits and ages particles as counts in time (rate, lifetime, duration, loop); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve rateOverTime { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
        }

        // Unity's defaults.
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private MinMaxCurve m_StartLifetime = 5f;
        private MinMaxCurve m_RateOverTime = 10f;

        private bool m_Emitting;
        private float m_Time, m_ToEmit;
        private List<float> m_ParticlesLeft = new List<float>();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isEmitting => m_Emitting;
        public int particleCount => m_ParticlesLeft.Count;

        public void Play()
        {
            if (m_Emitting) return;
            m_Emitting = true;
            m_Time = 0f;
            m_ToEmit = 0f;
        }

        // As Unity's default Stop: emission stops, living particles die out.
        public void Stop() { m_Emitting = false; }

        internal override void EngineFrame(float deltaTime)
        {
            for (int i = m_ParticlesLeft.Count - 1; i >= 0; i--)
            {
                m_ParticlesLeft[i] -= deltaTime;
                if (m_ParticlesLeft[i] <= 0f) m_ParticlesLeft.RemoveAt(i);
            }
            if (!m_Emitting) return;
            m_Time += deltaTime;
            for (m_ToEmit += m_RateOverTime.constant * deltaTime; m_ToEmit >= 1f; m_ToEmit -= 1f) m_ParticlesLeft.Add(m_StartLifetime.constant);
            if (!m_Loop && m_Time >= m_Duration) m_Emitting = false;
        }
    }
}
