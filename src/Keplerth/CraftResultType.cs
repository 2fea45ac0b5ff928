
/*
 * Craft outcomes are numbered 0 to 2 by order, and TypeCount stays last at 3, the count before it.
 */
namespace Keplerth
{
    public enum CraftResultType
    {
        Right,
        Wrong,
        NotFull,
        TypeCount,
    }
}
