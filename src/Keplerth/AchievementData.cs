namespace Keplerth
{
    /// <summary>
    /// One row of the achievement list, built by Achievement.GetAchievementDataList from the
    /// config table and the finished/read flags.
    /// </summary>
    public class AchievementData
    {
        public int Id;
        /// <summary>
        /// ConfigAchievement.AchievementType: 2 is always listed, 3 only once finished.
        /// </summary>
        public int AchievementType;
        public bool IsFinish;
        public bool IsRead;
    }
}
