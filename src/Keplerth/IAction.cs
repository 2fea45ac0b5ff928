/*
 * Action contract in which every method takes the AiController; CheckCanUse also gets an
 * IFightTarget and returns a bool.
 */
namespace Keplerth
{
    public interface IAction
    {
        void Init(AiController ai);
        void DoAction(AiController ai);
        bool CheckCanUse(AiController ai, IFightTarget target);
    }
}
