/*
 * Aims a red-weapon skill at the nearest living target within 15 units and fires up to four shots.
 * Each DriveWeapon call finds the target again and passes it and the master EnergyColumn to
 * RedWeapon. It then counts the shot, shows the single body facing toward the target and sets a
 * left or right attack trigger. The fifth call asks the control center to destroy the skill object
 * instead. With no target, it sets the End trigger.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class SuperSkillRed : MonoBehaviour
    {
        public EnergyColumn MasterEnergyColumn;
        public GameObject WeaponNode;
        public RedWeapon RedWeaponScript;
        public Animator WeaponAni;
        public GameObject BodyDown;
        public GameObject BodyLeft;
        public GameObject BodyUp;
        public GameObject BodyRight;
        private float attackRange = 15f;
        private Vector2 targetPos = Vector2.zero;
        private int CurShootCount;
        private int MaxShootCount = 4;
        public GameObject AttackNode;

        public bool GetTarget()
        {

            // Only colliders in Config.PlayerMask are searched.
            Collider2D target = CheckState.GetNearestAliveCreatureTarget(transform.position, attackRange, Config.PlayerMask);
                       
            if (target != null)
            {
                targetPos = target.transform.position;
                
                return true;
            }
            return false;
        }

        public void DriveWeapon()
        {

            if (GetTarget() == false)
            {
                Debug.Log("范围内无适合的目标");
                transform.GetComponent<Animator>().SetTrigger("End");
                return;
            }
            RedWeaponScript.MasterEnergyColumn = MasterEnergyColumn;
            RedWeaponScript.TargetPos = targetPos;

            // Target data reaches RedWeapon before the count check, so even the call that ends the
            // skill updates it.
            if (CurShootCount < MaxShootCount)
            {
                CurShootCount++;
            }
            else
            {
                MasterEnergyColumn.ControlCenterScript.DestroyRedSkillObj();
                return;
            }


            Vector2 dir = targetPos - (Vector2)transform.position;
            // Horizontal wins when |x| exceeds 0.6·|y|: dir (1, 1.5) gives 1 > 0.9, so Right,
            // while dir (1, 2) gives 1 < 1.2, so Up. Downward directions and exact ties fall
            // through to Down.
            if (dir.x > 0 && Mathf.Abs(dir.x) > 0.6f * Mathf.Abs(dir.y))
            {
                BodyDown.SetActive(false);
                BodyLeft.SetActive(false);
                BodyUp.SetActive(false);
                BodyRight.SetActive(true);
            }
            else if (dir.x < 0 && Mathf.Abs(dir.x) > 0.6f * Mathf.Abs(dir.y))
            {
                BodyDown.SetActive(false);
                BodyLeft.SetActive(true);
                BodyUp.SetActive(false);
                BodyRight.SetActive(false);
            }
            else if (dir.y > 0 && Mathf.Abs(dir.x) < 0.6f * Mathf.Abs(dir.y))
            {
                BodyDown.SetActive(false);
                BodyLeft.SetActive(false);
                BodyUp.SetActive(true);
                BodyRight.SetActive(false);
            }
            else
            {
                BodyDown.SetActive(true);
                BodyLeft.SetActive(false);
                BodyUp.SetActive(false);
                BodyRight.SetActive(false);
            }



            float angle = CharacterModel.Angle_360(WeaponNode.transform.position, targetPos);
            Quaternion quaternion = Quaternion.Euler(transform.rotation.x, transform.rotation.y, angle);

            WeaponNode.transform.localRotation = quaternion; //骨骼动画无法立即获取
            // A target directly above or below counts as left.
            if (targetPos.x <= transform.position.x)
                WeaponAni.SetTrigger("AttackLeft");
            else
                WeaponAni.SetTrigger("AttackRight");

        }

        public void DestroyRedSkillObj()
        {
            Destroy(transform.gameObject);
        }

    }
}
