// Stand-in for Unity's AudioSource and AudioClip: a source plays for its clip's length (host-set); nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // For the host: a silent clip with that name and length in seconds.
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        private bool m_Playing;
        private float m_Delay, m_Time;
        private List<AudioClip> m_OneShots = new List<AudioClip>();
        private List<float> m_OneShotsLeft = new List<float>();

        public bool isPlaying => m_Playing || m_OneShots.Count > 0;

        // For the host's `show`: the clip playing (or the latest one-shot while it lasts), else null.
        public string CurrentClipName => m_Playing && clip != null ? clip.name : m_OneShots.Count > 0 ? m_OneShots[m_OneShots.Count - 1].name : null;

        public void Play()
        {
            m_Playing = clip != null;
            m_Delay = 0f;
            m_Time = 0f;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            m_Delay = delay;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            m_OneShots.Add(clip);
            m_OneShotsLeft.Add(clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
            m_OneShots.Clear();
            m_OneShotsLeft.Clear();
        }

        internal override void EngineFrame(float deltaTime)
        {
            float step = deltaTime * Mathf.Abs(pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                m_OneShotsLeft[i] -= step;
                if (m_OneShotsLeft[i] <= 0f) { m_OneShots.RemoveAt(i); m_OneShotsLeft.RemoveAt(i); }
            }
            if (!m_Playing) return;
            if (clip == null) { m_Playing = false; return; }
            if (m_Delay > 0f)
            {
                m_Delay -= deltaTime;
                if (m_Delay > 0f) return;
                step = -m_Delay * Mathf.Abs(pitch);
                m_Delay = 0f;
            }
            m_Time += step;
            if (m_Time < clip.length) return;
            if (loop && clip.length > 0f) m_Time %= clip.length;
            else { m_Playing = false; m_Time = 0f; }
        }
    }
}
