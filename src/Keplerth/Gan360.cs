/*
 * Fires a single bullet from GunShootPos toward TargetPos, owned by the AI controller of this
 * model's master, and plays the shot sound.
 */
using Steamworks;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class Gan360 : MonoBehaviour
    {
        public MonsterExModel MonsterExModelScript;
        public GameObject GunShootPos;
        public GameObject TargetPos;
        public AudioSource ShootSound;


        public void ShootBullet()
        {
            Vector3 StartPos = GunShootPos.transform.position;
            Vector3 targetPos1 = TargetPos.transform.position;
            ShootBulletLine(StartPos, targetPos1);
        }

        public void ShootBulletLine(Vector3 StartPos, Vector3 TargetPos)
        {
            
            AiController aiCon = MonsterExModelScript.Master.aiCon;
            float angle1 = 0;

            int bulletNumber = 1;
            int clipNumber = 0;
            int waveNumber = 0;
            float velocity = 5f;
            int poolId = 1664;


            Vector3 StartPos1 = StartPos;
            Vector3 targetPos1 = TargetPos;

            angle1 = CharacterModel.Angle_360(StartPos1, targetPos1);
            // Passing the same angle as both bounds, with one bullet, fires one straight shot; a
            // speed of 5 and pool 1664 are passed as given.
            Weapon.Berrage360(aiCon.onwer, angle1, angle1, bulletNumber, clipNumber, waveNumber, StartPos1, velocity, poolId);
            SoundsPublic.PlaySound(ShootSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

    }
}
