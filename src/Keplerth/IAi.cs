/*
 * AI behaviour contract whose every method receives the AiController: Init, Execute, OnHit (which
 * also gets a Character), enter and exit callbacks for attack and warn ranges, and the
 * IsUsingSkill query.
 */
using Mirror;

namespace Keplerth
{
    public interface IAi
    {
        void Init(AiController ai);
        void Execute(AiController ai);
        void OnHit(AiController ai, Character target);
        void EnterAtkRange(AiController ai);
        void ExitAtkRange(AiController ai);
        void EnterWarnRange(AiController ai);
        void ExitWarnRange(AiController ai);
        bool IsUsingSkill(AiController ai);
    }
}
