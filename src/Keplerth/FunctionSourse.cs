
/*
 * Seven sources numbered 0 to 6 by order, with None (0) as the default.
 */
namespace Keplerth
{
    public enum FunctionSourse
    {
        None,
        SleepBindRelivePos,
        CheckEmancipatePet,
        ActivePortal,
        InGameGuidance,
        NeedPortalKey,
        DestoryBossVRift
    }
}
