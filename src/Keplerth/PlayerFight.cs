using Keplerth;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Keplerth
{
    /// <summary>
    /// 搁置。
    /// </summary>
    [System.Obsolete("")]

    public class PlayerFight : FightManager
    {
        /// <summary>
        /// This class is obsolete, and Start and Update are empty.
        /// </summary>
        public bool isInFightRange;

        public GameObject[] weapon;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Fight(GameObject target)
        {

            Debug.Log("Fight(GameObject target)");

            // Sends StartAttack to the object named "Player" with the target.
            GameObject.Find("Player").SendMessage("StartAttack", target);
        }
    }
}
