/*
 * Forwards PoisonAppear to CreatePoisonBug on the referenced insect boss.
 */
using UnityEngine;

namespace Keplerth
{
    public class PoisonBugAppear : MonoBehaviour
    {
        public InsectBossAni InsectBoss;
        public void PoisonAppear()
        {
            InsectBoss.CreatePoisonBug();
        }
    }

}
