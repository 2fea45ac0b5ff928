/*
 * Hits the Character on this object or its parents with 3 ToCreatual trap damage once the
 * component has been enabled for 0.125 seconds. It then disables itself, so there is no second
 * hit.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap9Effect2 : MonoBehaviour
    {
        float m_timer;
        WeaponAttack wa;
        void Awake()
        {

            wa = new WeaponAttack();
            wa.ToCreatual = 3;
        }

        void Update()
        {
            m_timer += Time.deltaTime;

            if (m_timer >= 0.125)
            {
                Character c = GetComponentInParent<Character>();
                if (c != null)
                {
                    c.Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");
                }
                this.enabled = false;
            }
        }
    }
}
