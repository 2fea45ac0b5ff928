/*
 * Runs a two-stage aiming beam. A thin line grows from this object to a reticle that follows the
 * target. At ShootTime it fires once: it explodes at the tracked end point and flashes a thicker
 * line that fades out. InitAimingBeam must be called to arm each use. Update then refreshes the
 * end point, jitters the width, advances the timer and redraws the lines, in that order.
 * CurAimTime is the single clock that TimeCount and SetLine both read, and reaching MaxTime or
 * losing a live target deactivates the whole object.
 */
using System;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class AimingBeam : MonoBehaviour
    {
        public GameObject MasterColumn;
        public GameObject TargetObj;
        public GameObject targetImage;
        public LineRenderer Line;
        public LineRenderer ShootLine;
        /// <summary>
        /// Seconds since InitAimingBeam; it drives both line widths and the fire and end
        /// thresholds.
        /// </summary>
        public float CurAimTime;
        private Vector2 centerPos = new Vector2(0f, 0.2f);
        public Vector3 RealEndPos = Vector3.zero;
        public Vector3 ShootPos = Vector3.zero;
        private Vector3 offset = new Vector3(0f, 0.2f, 0f);
        public float MaxTime = 5;
        public float ShootTime = 4;
        public float Step = 0.001f;
        private float bianxingTime;
        /// <summary>
        /// Random width factor that both lines are multiplied by; aaa replaces it every 0.2
        /// seconds.
        /// </summary>
        private float MultiplierValue = 1f;
        public WeaponAttack Wa;
        public AudioSource ActionVAimingBeamShoot;
        public AudioSource ActionVAimingBeamStart;

        void Start()
        {

        }

        /// <summary>
        /// Arms the beam for a new shot. The aiming line is left inactive after each shot, so a
        /// reused beam would draw no aiming line without this call. Its width starts at 0 and
        /// SetLine grows it.
        /// </summary>
        public void InitAimingBeam()
        {
            CurAimTime = 0;
            Line.gameObject.SetActive(true);
            Line.widthMultiplier = 0;
            ShootLine.gameObject.SetActive(false);
            GetRealEndPos();
            targetImage.transform.position = RealEndPos;
            targetImage.SetActive(true);
            SoundsPublic.PlaySound(ActionVAimingBeamStart, RealEndPos, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        private void Update()
        {
            // Forcing the clock to MaxTime makes TimeCount take its end branch this frame, so a
            // missing or dead target shuts the beam off instead of firing.
            if (TargetObj == null || TargetObj.GetComponent<Character>().Alive == false)
            {
                CurAimTime = MaxTime;
            }

            GetRealEndPos();
            aaa();
           
            targetImage.transform.position = RealEndPos;
            // TimeCount runs before SetLine so that a line it switches on is sized and placed in
            // the same frame.
            TimeCount();

            SetLine();
        }

        /// <summary>
        /// Compares the clock before and after this frame's delta so each threshold fires only on
        /// the frame that crosses it. Example: CurAimTime 3.98 with a delta of 0.03 gives 4.01,
        /// which crosses ShootTime 4, so the shot fires; on the next frame 4.01 is no longer below
        /// 4, so it does not fire again.
        /// </summary>
        private void TimeCount()
        {
            float newAimTime = (CurAimTime + Time.deltaTime);


            if (CurAimTime < ShootTime && newAimTime >= ShootTime)
            {
                // Freezes the shot end point so the fading shot line stays where the explosion
                // was, even if the target keeps moving.
                ShootPos = RealEndPos;
                CreatExploed();
                Line.gameObject.SetActive(false);
                ShootLine.gameObject.SetActive(true);
                ShootLine.widthMultiplier = 0.3f;
                targetImage.SetActive(false);
                SoundsPublic.PlaySound(ActionVAimingBeamShoot, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            }
            else if (CurAimTime < MaxTime && newAimTime >= MaxTime || CurAimTime >= MaxTime)
            {
                CurAimTime = 0f;
                ShootLine.gameObject.SetActive(false);
                transform.gameObject.SetActive(false);
            }
            // This also runs after the end branch, so a finished beam holds one frame's delta
            // until InitAimingBeam zeroes it.
            CurAimTime += Time.deltaTime;
        }

        public void SetLine()
        {
            float width = 0f;

            if (Line.gameObject.activeSelf)
            {
                // Ramps from 0 to full width over the first 4 seconds. At 2 seconds the width is
                // 0.04 × 0.5 = 0.02, before the random factor.
                width = 0.04f * Mathf.Min(1f, CurAimTime / 4f);
                Line.positionCount = 2;
                Line.SetPosition(0, transform.position);

                Line.SetPosition(1, targetImage.transform.position);
                Line.widthMultiplier = width* MultiplierValue;
            }

            if (ShootLine.gameObject.activeSelf)
            {
                // Fades from 0.3 to 0 over the 0.2 seconds after ShootTime. At 4.1 seconds it is
                // 0.3 × (1 − 0.5) = 0.15; from 4.2 seconds on it clamps to 0, though the line
                // stays active until MaxTime.
                width = 0.3f * Mathf.Max(0f, 1f - (CurAimTime - ShootTime) / 0.2f);
                ShootLine.positionCount = 2;
                ShootLine.SetPosition(0, transform.position);

                ShootLine.SetPosition(1, ShootPos);
                ShootLine.widthMultiplier = width * MultiplierValue;
            }
        }

        public void aaa()
        {
            // bianxingTime adds up frame time. Once it reaches 0.2 seconds it resets and a new
            // factor between 0.9 and 1.1 is drawn, which makes the beam flicker.
            if (bianxingTime >= 0.2)
            {
                bianxingTime = 0;
                MultiplierValue = UnityEngine.Random.Range(0.9f, 1.1f);
            }
            bianxingTime += Time.deltaTime;

        }

        public void GetRealEndPos()
        {
            // With no target, the last end point is kept.
            if (TargetObj != null)
            {
                RealEndPos = WeaponLaser.GetEndPos(transform.position, TargetObj.transform.position + offset, 20f, Config.WallAndPlayerMask);
            }
        }

        public void CreatExploed()
        {
            // The explosion is credited to the energy column's Master when there is one; otherwise
            // null is passed as the owner.
            Character Master = null;
            if (MasterColumn != null && MasterColumn.GetComponent<EnergyColumn>().Master != null)
            {
                Master = MasterColumn.GetComponent<EnergyColumn>().Master;
            }

            Explosive.CreatExploed(RealEndPos, Wa, Wa.ExploedType, Master);
        }
    }
}
