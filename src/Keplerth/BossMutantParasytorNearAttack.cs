/*
 * Holds the AllHit that BossMutantParasytorAni.CreatAttackObj gives an owner to.
 */
using UnityEngine;
namespace Keplerth
{
    public class BossMutantParasytorNearAttack : MonoBehaviour
    {
        public GameObject Wa;
        public AllHit HitScript;
    }
}
