// Stand-in for the Unity engine's QualitySettings and RenderSettings: the chosen quality level and the ambient light colour, kept as state.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int level = levelNames.Length - 1;

        /// <summary>A copy, as in Unity.</summary>
        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>Out-of-range indices are clamped; nothing is rendered, so the expensive changes are moot.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Math.Max(0, Math.Min(levelNames.Length - 1, index));
        }
    }

    public static class RenderSettings
    {
        /// <summary>Unity's default ambient colour.</summary>
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
    }
}
