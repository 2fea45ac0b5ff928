/*
 * Holds a Wa object and a BulletHit for a far attack; it has no behaviour of its own.
 */
using UnityEngine;
namespace Keplerth
{
    public class BossMutantParasytorFarAttack : MonoBehaviour
    {
        public GameObject Wa;
        public BulletHit HitScript;
    }
}
