// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): no sound is made; a source keeps its settings and a play position that runs on the unscaled clock.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank placeholder (Resources, WWW): its length is unknown (0).
        internal AudioClip()
        {
        }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Seconds.</summary>
        public float length { get; internal set; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        private float volumeValue = 1f;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private double startedAt;
        [NonSerialized] private float startOffset;
        [NonSerialized] private float seek;

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Math.Max(0f, Math.Min(1f, value)); }
        }

        public bool loop { get; set; }

        public float pitch { get; set; } = 1f;

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        /// <summary>
        /// True from Play until Stop or Pause; a clip of known length that does not loop also ends when it has
        /// played through.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null)
                {
                    return false;
                }
                return loop || clip.length <= 0f || Elapsed() < clip.length;
            }
        }

        /// <summary>The play position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing || paused)
                {
                    return seek;
                }
                float t = Elapsed();
                float len = clip != null ? clip.length : 0f;
                if (len > 0f)
                {
                    t = loop ? t % len : Math.Min(t, len);
                }
                return t;
            }
            set
            {
                seek = Math.Max(0f, value);
                if (playing && !paused)
                {
                    startOffset = seek;
                    startedAt = Time.unscaledTime;
                }
            }
        }

        /// <summary>Starts the clip from the set time (from the start when it was already playing).</summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            startOffset = playing ? 0f : seek;
            playing = true;
            paused = false;
            seek = 0f;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            seek = 0f;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                seek = time;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (playing && paused)
            {
                paused = false;
                startOffset = seek;
                startedAt = Time.unscaledTime;
            }
        }

        private float Elapsed()
        {
            return startOffset + (float)(Time.unscaledTime - startedAt) * pitch;
        }
    }
}
