using Kilo.Framework.GameEvent;
using ProtoBuf;
using Saber.Unity;

namespace Keplerth
{
    /// <summary>
    /// None is 0.
    /// </summary>
    public enum FormulaCharType
    {
        None,
        Player,
        PlayerPet,
        Monster
    }
}
