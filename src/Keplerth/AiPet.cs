/*
 * Pet AI that passes hits and ticks to AiDoNothing's shared pet routines, handing its own UseSkill
 * to PetExecute.
 */
namespace Keplerth
{
    public class AiPet : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            PetOnHit(ai, target);
        }

        public override void Execute(AiController ai)
        {
            PetExecute(ai, UseSkill);
        }

    }
}
