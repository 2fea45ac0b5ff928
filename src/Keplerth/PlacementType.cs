namespace Keplerth
{
    /// <summary>
    /// ConfigPlacement.Type values, the same numbers as TileType, under the names the placement
    /// code uses.
    /// </summary>
    public enum PlacementType
    {
        CHEST = (int)TileType.Chest,
        /// <summary>
        /// A relic portal that still has to be activated (TileType.InactivePortal).
        /// </summary>
        RelicActive2 = (int)TileType.InactivePortal,
        Portal = (int)TileType.ActivePortal,
    }
}
