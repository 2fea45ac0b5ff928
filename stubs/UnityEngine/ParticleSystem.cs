// Stand-in for the Unity engine's ParticleSystem: play state and the main module's settings; no particles exist.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float durationValue = 5f;
        private bool loopValue = true;
        [NonSerialized] internal bool playing;

        /// <summary>Unity's main module: a handle whose setters write through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.durationValue; }
                set { system.durationValue = value; }
            }

            public bool loop
            {
                get { return system.loopValue; }
                set { system.loopValue = value; }
            }
        }

        public MainModule main => new MainModule(this);

        /// <summary>Starts this system and the ones below it.</summary>
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.playing = true;
            }
        }
    }
}
