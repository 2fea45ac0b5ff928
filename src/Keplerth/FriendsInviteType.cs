
/*
 * A three-way setting numbered 0 to 2: None (0), On and Off.
 */
namespace Keplerth
{
    public enum FriendsInviteType
    {
        None,
        On,
        Off
    }
}
