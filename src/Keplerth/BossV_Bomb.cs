/*
 * Each purple-skill bomb creates one explosion at its own position using Wa's settings with master
 * as owner; EffectEnd then destroys the bomb object.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class BossV_Bomb : MonoBehaviour {
        //之所以伤害还是球来结算，是为了和砖石碰撞
        public Character master;
        public WeaponAttack Wa;
        public void CreatVBomb() {
            Explosive.CreatExploed(transform.position, Wa,Wa.ExploedType,master);
        }

        public void EffectEnd() {
            Destroy(transform.gameObject);
        }

    }
}
