// Stand-in for the Unity engine's Time: the game clock that EngineLoop.RunFrame advances.
using System;

namespace UnityEngine
{
    public class Time
    {
        // Kept in double so long runs do not lose precision.
        internal static double timeD;
        internal static double unscaledTimeD;
        internal static double fixedTimeD;
        internal static float deltaTimeValue;
        internal static float timeScaleValue = 1f;
        internal static float fixedDeltaTime = 0.02f;
        internal static bool inFixedStep;

        /// <summary>Game time in seconds since the start of the run (scaled by timeScale).</summary>
        public static float time => (float)(inFixedStep ? fixedTimeD : timeD);

        /// <summary>Scaled seconds of the current frame; inside FixedUpdate the fixed step.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeValue;

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = Math.Max(0f, value); }
        }

        public static float unscaledTime => (float)unscaledTimeD;

        /// <summary>The run's own clock: unscaled seconds of the frames run so far.</summary>
        public static float realtimeSinceStartup => (float)unscaledTimeD;

        internal static void Advance(float dt)
        {
            unscaledTimeD += dt;
            deltaTimeValue = dt * timeScaleValue;
            timeD += deltaTimeValue;
        }

        internal static void Reset()
        {
            timeD = 0;
            unscaledTimeD = 0;
            fixedTimeD = 0;
            deltaTimeValue = 0f;
            timeScaleValue = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
