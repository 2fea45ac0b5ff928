/*
 * Five AI action kinds numbered 0 to 4 by order, with Unknow (0) as the default.
 */
namespace Keplerth
{
    public enum AiActionType
    {
        Unknow,
        Tree,
        Wall,
        Fruit,
        Feed
    }
}
