/*
 * An internal list of five pet abilities numbered 0 to 4, with None first.
 */
namespace Keplerth
{
    internal enum PetAbilityType
    {
        None,
        Horse,
        Fight,
        Bag,
        GoAroud
    }
}
