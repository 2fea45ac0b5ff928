
/*
 * Three feeding states numbered 0 to 2, with hungry (0) as the default.
 */
namespace Keplerth
{
    public enum FeedState
    {
        hungry,
        eating,
        notHungry
    }
}
