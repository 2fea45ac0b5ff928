/*
 * Runs a burrowing move as a step machine in Update. BeginDilling hides the owner and plays the
 * entry animation (step 1). The hidden owner then moves toward the target (step 2). Next the exit
 * animation plays and the owner is shown partway through it (step 3), and the object is destroyed
 * when that animation ends (step 4). The object also destroys itself if the owner dies or on a
 * floor change; it subscribes to floor changes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

namespace Keplerth
{
    public class SkillDilling : MonoBehaviour
    {
        float dillingSpeed = 6;
        Character owner;
        IFightTarget target;
        public Animator ani;
        int step;
        public void BeginDilling(Character _owner, IFightTarget _target)
        {
            owner = _owner;
            target = _target;
            transform.position = owner.transform.position;
            owner.Face(0);
            owner.gameObject.SetActive(false);
            ani.SetTrigger("dillingIn");
            this.step = 1;
        }
        void ChangeFloor()
        {
            if (KNetworkManager.IsMultiple())
            {
                // The owner is made active again here only in multiplayer; otherwise it stays
                // inactive when this object is destroyed.
                owner.gameObject.SetActive(true);
            }
            Destroy(gameObject);
        }
        private void Awake()
        {
            TiledMapCreate.RegisterFloorChange(ChangeFloor);
        }
        void OnDestroy()
        {
            TiledMapCreate.RemoveFloorChange(ChangeFloor);
        }
        private void Update()
        {
            // Step 0 means BeginDilling has not run yet, so owner and target are still unset.
            if (step == 0)
                return;
            if (!owner.Alive)
            {
                Destroy(gameObject);
                return;
            }
            if (step == 1)
            {
                if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                {
                    ani.SetTrigger("idle");
                    this.step = 2;
                }
            }
            else if (step == 2)
            {
                owner.transform.position = Vector3.MoveTowards(owner.transform.position, target.transform.position, dillingSpeed * Time.deltaTime);
                float length = Vector3.Distance(owner.transform.position, target.transform.position);
                // Moves to the exit step when within 0.25 units of the target, or when more than
                // 20 units away from it.
                if (length < 0.25f || length > 20)
                {
                    transform.position = owner.transform.position;
                    ani.SetTrigger("dillingOut");
                    this.step = 3;
                }
            }
            else if (step == 3)
            {
                // Shows the owner again at 3/7 of the exit clip rather than at its end.
                if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 3 / 7f)
                {
                    this.step = 4;
                    owner.Face(0);
                    owner.gameObject.SetActive(true);
                }
            }
            else
            {
                if (ani.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                    Destroy(gameObject);
            }
        }
    }
}
