/*
 * Spawns near attack objects for the boss. Each call instantiates NearAttackObj at this object's
 * position, sets its swing direction with an animator trigger, and hands its hit component the
 * creature that owns this model.
 */
using UnityEngine;
namespace Keplerth
{
    public class BossMutantParasytorAni : MonoBehaviour
    {
        public GameObject Target;
        public GameObject NearAttackObj;
        public GameObject FarAttackObj;

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// type 0 to 3 selects down, left, up or right, and any other value falls back to down. The
        /// prefab needs an Animator and a BossMutantParasytorNearAttack component, and this object
        /// needs a MonsterExModel.
        /// </summary>
        public void CreatAttackObj(int type)
        {
            GameObject nearAttackPrefab;
            switch (type)
            {
                case 0:
                    nearAttackPrefab = GameObject.Instantiate(NearAttackObj);
                    nearAttackPrefab.GetComponent<Animator>().SetTrigger("Attack_Down");
                    break;

                case 1:
                    nearAttackPrefab = GameObject.Instantiate(NearAttackObj);
                    nearAttackPrefab.GetComponent<Animator>().SetTrigger("Attack_Left");
                    break;

                case 2:
                    nearAttackPrefab = GameObject.Instantiate(NearAttackObj);
                    nearAttackPrefab.GetComponent<Animator>().SetTrigger("Attack_Up");
                    break;
                case 3:
                    nearAttackPrefab = GameObject.Instantiate(NearAttackObj);
                    nearAttackPrefab.GetComponent<Animator>().SetTrigger("Attack_Right");
                    break;
                default:
                    nearAttackPrefab = GameObject.Instantiate(NearAttackObj);
                    nearAttackPrefab.GetComponent<Animator>().SetTrigger("Attack_Down");
                    break;
            }
            nearAttackPrefab.transform.position = this.transform.position;

            // Setting master on the instance's AllHit ties its hits to the owning creature, which
            // is read from this object's MonsterExModel.
            nearAttackPrefab.GetComponent<BossMutantParasytorNearAttack>().HitScript.master = transform.GetComponent<MonsterExModel>().Master;
        }
    }
}
