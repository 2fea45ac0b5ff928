/*
 * Fires a five-bullet fan from this object toward TargetPos for the red super skill. Bullets come
 * from the shared BulletManager pool and are credited to the owning column's Character and force.
 */
using UnityEngine;
using Keplerth;

/// <summary>
/// 红色小怪的脚本 做一个写死原版视角方向的五连射
/// </summary>
namespace Quavora
{
    public class RedWeapon : MonoBehaviour
    {
        public SuperSkillRed RedScript;
        public EnergyColumn MasterEnergyColumn;
        public Vector3 TargetPos;
        public AudioSource ActionVRedAttack;

        public void ShootFiveBullet()
        {
            // Offsets run -50, -25, 0, 25 and 50 degrees around the aim angle, so the middle
            // bullet flies straight at TargetPos.
            int tmpAngle = - 50 ;
            for(int i = 0; i < 5; i++)
            {
                GameObject newObj = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();
                newObj.SetActive(true);
                newObj.GetComponent<BulletHit>().Master = MasterEnergyColumn.Master;
                newObj.transform.position = transform.position;

                float angle = CharacterModel.Angle_360(transform.position, TargetPos);
                Weapon.SetBulletPropetry(newObj, transform.position, angle + tmpAngle, 1673, 0, MasterEnergyColumn.Master.Force);
                tmpAngle += 25;
            }
            SoundsPublic.PlaySound(ActionVRedAttack, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }
    }
}
