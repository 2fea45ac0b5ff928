/*
 * Runs one laser beam. UpdateLine stretches the line from StartPos to EffectEndPos, moves EndPos
 * there, updates the light, and turns the object with the end point's parent plus RotationZ. From
 * Awake the PolygonCollider2D cycles 0.15 s on and 0.05 s off, and every trigger entry deals a
 * fixed 7 creature damage.
 */
using DataBase;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class Trap1Effect : WeaponLaser
    {
        //光线终点
        public GameObject EffectEndPos;

        public float RotationZ;
        //是否是玩家身上带的陷阱
        public bool IsPlayerSet;
        WeaponAttack wa;
        private void Awake()
        {
            wa = new WeaponAttack();
            wa.ToCreatual = 7;

            OpenHitCollider();
        }

        //设置光线
        public void SetLaser()
        {
            // Repeats UpdateLine every 0.03 s, in addition to the per-frame call from Update.
            InvokeRepeating("UpdateLine", 0, 0.03f);
        }

        //更新线段的起始位置 终点位置
        void Update()
        {
            UpdateLine();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character character = collision.gameObject.GetComponent<Character>();

            // Force 106 characters are spared unless the trap is player-set.
            if (!IsPlayerSet && character != null && character.Force == 106)
            {
                return;
            }

            if (character != null)
                character.Hit(null, wa, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsTrap), "Particle/Perferb/HitParticle/Default");
        }
        public void UpdateLine()
        {
            //获取线段的起始点和终点
            Vector3 fromPos = StartPos.transform.position;
            Vector3 toPos = EffectEndPos.transform.position;

            Vector3 dir = toPos - fromPos;

            SetLine(line, toPos);

            EndPos.transform.position = toPos;

            SetTrap1Light(dir);

            // RotationZ counts whole turns, so 0.25 adds 90 degrees.
            gameObject.transform.rotation = Quaternion.Euler(0, 0, EffectEndPos.transform.parent.rotation.eulerAngles.z + RotationZ * 360);
        }
        public void OpenHitCollider()
        {
            PolygonCollider2D.enabled = true;

            Invoke(nameof(CloseHitCollider), 0.15f);
        }

        public void CloseHitCollider()
        {
            PolygonCollider2D.enabled = false;
            Invoke(nameof(OpenHitCollider), 0.05f);
        }
    }
}
