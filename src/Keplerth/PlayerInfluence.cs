namespace Keplerth
{
    /// <summary>
    /// Flags in OneTileData.IsPlayerChange that record what the player did to a tile.
    /// </summary>
    [System.Flags]
    public enum PlayerInfluence : ushort
    {
        /// <summary>
        /// The tile was influenced by a sacrifice: its mine gives neither the bonus nor the
        /// special drop (DropItems tests the same bit 4).
        /// </summary>
        IsInfluence_Sacrifice = 4,
    }
}
