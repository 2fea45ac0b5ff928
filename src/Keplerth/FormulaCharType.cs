/*
 * Four character kinds numbered 0 to 3, with None (0) as the default.
 */
using ProtoBuf;

namespace Keplerth
{
    public enum FormulaCharType
    {
        None,
        Player,
        PlayerPet,
        Monster
    }
}
