/*
 * Calls Shoot on the Trap5Effect of the Range object every ShootTime seconds, starting one second
 * after SetState. It also passes the player-set flag to TrapEffect.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap5Base : MonoBehaviour
    {
        public float ShootTime = 3;
        public GameObject Range;

        public Trap5Effect TrapEffect;

        public void SetState(GameObject g, bool isPlayerSet)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            InvokeRepeating("SetTrapShow", 1, ShootTime);
        }

        public void SetTrapShow()
        {
            Range.GetComponent<Trap5Effect>().Shoot();
        }

    }
}
