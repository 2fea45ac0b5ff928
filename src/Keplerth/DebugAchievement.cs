/*
 * Debug buttons that wipe stored achievements, world clues or self-achievement guidance through
 * Achievement, then refresh the matching UI: the achievement button's new-marker after the first
 * two, the guidance panel after the last.
 */
using UnityEngine;

namespace Keplerth
{
    public class DebugAchievement : MonoBehaviour
    {
        public AchievementUI achievementUI;
        public InGameGuidance inGameGuidanceUI;
        public AchievementButton achievementButton;

        public void ClearAllAchievements()
        {
            Achievement.ClearAllAchievement();
            achievementButton.ShowNew();
        }

        public void ClearAllWorldClues()
        {
            Achievement.ClearAllWorldClue();
            achievementButton.ShowNew();
        }

        public void ClearAllGuidances()
        {
            Achievement.ClearAllSelfAchievement();
            inGameGuidanceUI.Reset();
        }
    }
}
