/*
 * Holds fight references and empty attack methods; while isFighting is true, Update starts
 * MeleeAttack, which logs the current time once a second in an endless loop.
 */
using System.Dynamic;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Keplerth
{
    public class FightManager : MonoBehaviour
    {
        public GameObject player;

        public GameObject curChooseArmy;
        private bool isFighting;

        void Start()
        {
        
        }

        void Update()
        {
            if (isFighting==true)
            {
                StartCoroutine (MeleeAttack ());
            }
        
        }

        IEnumerator MeleeAttack()
        {
            while (true){
                // Waits one second of scaled game time between log lines.
                yield return new WaitForSeconds(1);
                Debug.Log(string.Format ("Timer2 is up !!! time=${0}", Time.time));

            }
        }

    
        void MagicAttack()
        {
        }
    
        void RangedAttack()
        {
        }
    
    }
}
