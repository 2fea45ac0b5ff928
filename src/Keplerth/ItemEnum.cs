namespace Keplerth
{
    /// <summary>
    /// Fixed slot keys inside special containers.
    /// </summary>
    public enum ItemEnum
    {
        /// <summary>
        /// The bee hive's result slot, where its nectar (item 4) piles up.
        /// </summary>
        Nectar = 100,
    }
}
