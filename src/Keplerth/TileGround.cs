namespace Keplerth
{
    /// <summary>
    /// Ecological ids (TiledCreateMap.GetEcological) grouped by the ground they sound like; each
    /// member is the last id of its group, so "id &lt;= member" picks the first group that holds it:
    /// surface forest and frigid zones 1001-2005, surface desert 3001-3003, then the underground
    /// generators 4001-4005, 4101-4103, 4201-4203, 4301-4303 and the single-biome maps 5001-5003.
    /// </summary>
    public enum TileGround
    {
        Forest_GentleSlope = 2005,
        Desert_GentleSlope = 3003,
        Mountain_GentleSlope = 4005,
        MagicForest_GentleSlope = 4103,
        MagmaCavern_GentleSlope = 4203,
        Snow_GentleSlope = 4303,
        Candyi_GentleSlope = 5003
    }
}
