/*
 * Trigger hit for a skill owned by the creature on Master's MonsterExModel. Each character it
 * touches, other than that creature, gets the six-hit effect and then, unless it dodges, takes
 * Damage as creature damage.
 */
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class SixHitSkill : MonoBehaviour
    {
        public GameObject Master;
        public int Damage = 70;
        private void OnTriggerEnter2D(Collider2D collision)
        {
            // A new attack is built on every contact, so a change to Damage takes effect on the
            // next hit.
            WeaponAttack toCreatual = new WeaponAttack();
            toCreatual.ToCreatual = Damage;

            if (collision != null && Master.GetComponent<MonsterExModel>().Master.transform.gameObject == collision.gameObject)
            {
                return;
            }

            if(collision == null || collision.gameObject.GetComponent<Character>()== null)
            {
                return;
            }

            Character target = collision.gameObject.GetComponent<Character>();
            // The effect plays before the dodge roll, so it shows even when the hit is dodged.
            Master.GetComponent<MonsterExModel>().Master.GetComponent<SkillAction>().CreatSixHitSkillEffect(collision.gameObject.GetComponent<Character>());
            if (Character.DodgeJudge(target))
            {
                return;
            }
            target.Hit(Master.GetComponent<MonsterExModel>().Master, toCreatual, null, 0, "Particle/Perferb/HitParticle/Default");

        }
    }
}
