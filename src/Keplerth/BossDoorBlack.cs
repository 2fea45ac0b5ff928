/*
 * Forwards CreatBlackBoss and ActiveBlackManBoss to the BossDoor it references, so another object
 * can trigger them.
 */
using UnityEngine;
namespace Keplerth
{
    public class BossDoorBlack : MonoBehaviour
    {
        public BossDoor BossDoorScript;

        public void CreatBlackBoss()
        {
            BossDoorScript.CreatBlackBoss();
        }

        public void ActiveBlackManBoss()
        {
            BossDoorScript.ActiveBlackManBoss();
        }
    }
}
