// Stand-in for the Unity engine's AudioSource: nothing is heard. Play starts the clip's play time,
// which runs with game time; isPlaying stays true until the clip's length has passed (for ever
// when looping) or Stop is called.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        double m_StartedAt = -1;
        float m_StartOffset;
        bool m_Paused;
        float m_PausedTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool isPlaying
        {
            get
            {
                if (m_StartedAt < 0 || m_Paused || !Object.IsAlive(m_Clip)) return false;
                if (m_Loop) return true;
                return Elapsed < m_Clip.length;
            }
        }

        float Elapsed { get { return (float)(Time.s_Time - m_StartedAt) + m_StartOffset; } }

        public float time
        {
            get
            {
                if (m_Paused) return m_PausedTime;
                if (m_StartedAt < 0 || !Object.IsAlive(m_Clip)) return 0f;
                float t = Elapsed;
                float len = m_Clip.length;
                if (len <= 0f) return 0f;
                return m_Loop ? t % len : Mathf.Min(t, len);
            }
            set
            {
                if (m_Paused) { m_PausedTime = value; return; }
                m_StartOffset = value;
                if (m_StartedAt >= 0) m_StartedAt = Time.s_Time;
            }
        }

        public void Play()
        {
            m_Paused = false;
            m_StartedAt = Time.s_Time;
            m_StartOffset = 0f;
        }

        public void Stop()
        {
            m_StartedAt = -1;
            m_Paused = false;
        }
    }
}
