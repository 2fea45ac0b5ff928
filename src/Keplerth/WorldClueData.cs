namespace Keplerth
{
    /// <summary>
    /// One found world clue, built by Achievement.GetWorldClueDataList from WorldClueDatas.
    /// </summary>
    public class WorldClueData
    {
        public int Id;
        public bool IsRead;
    }
}
