namespace Keplerth
{
    /// <summary>
    /// Ecological ids of wet ground where no road is laid: swamp, mud swamp, and the low wet
    /// ground of the cavern generator (CreateMap4).
    /// </summary>
    public enum HashType
    {
        WaterFlow = 2005,
        WaterFlow1 = 3001,
        FlowerWater = 4202
    }
}
