/*
 * Plays a timed heavy beam as a small state machine held in CurState. Enabling the object captures
 * the end point and starts preparation (state 1). An Invoke after PrepareTime switches to shooting
 * (state 2) and enables the attack node. Another Invoke after ShootTime starts a fade (state 3),
 * and the end of the fade sets Done (state 4); disabling resets the state to 0. Update only
 * animates the lines for the current state. The line end points are set once, in InitBeam, so the
 * beam stays aimed where the target was when the object was enabled.
 */
using UnityEngine;

namespace Keplerth
{
    public class BigBeam : MonoBehaviour
    {
        public GameObject TargetObj;
        public GameObject AttackNode;
        public LineRenderer PrepareLine;
        public LineRenderer ShootLine1;
        public LineRenderer ShootLine2;
        public GameObject ShootStartParticle;
        public Vector3 RealEndPos = Vector3.zero;
        private Vector3 offset = new Vector3(0f, 0.2f, 0f);
        float PrepareTime = 1.2f;
        float ShootTime = 3f;
        float EndTransitionTime = 0.5f;
        private float curTime = 0.0f;
        private float beamWidth = 1;
        public bool IsShootOver = false;
        /// <summary>
        /// Holds 0 when disabled, 1 while preparing, 2 while shooting, 3 while fading and 4 when
        /// done, as the methods below set it.
        /// </summary>
        public int CurState = 0;

        /// <summary>
        /// Values of CurState that other classes test.
        /// </summary>
        public static class State
        {
            /// <summary>
            /// EndShoot sets this value; OnDisable sets 0 instead.
            /// </summary>
            public const int Done = 4;
        }
        public AudioSource ActionVBigBeam;

        private void OnEnable()
        {
            // The end point must be found before InitBeam, because InitBeam writes it into all
            // three lines.
            GetRealEndPos();
            InitBeam();
        }

        void Update()
        {
            SetLine();
        }

        public void InitBeam()
        {
            curTime = 0;
            CurState = 1;
            PrepareLine.gameObject.SetActive(false);
            ShootLine1.gameObject.SetActive(false);
            ShootLine2.gameObject.SetActive(false);
            ShootStartParticle.SetActive(false);

            AttackNode.SetActive(false);


            PrepareLine.SetPosition(0, transform.position);
            PrepareLine.SetPosition(1, RealEndPos);
            ShootLine1.SetPosition(0, transform.position);
            ShootLine1.SetPosition(1, RealEndPos);
            ShootLine2.SetPosition(0, transform.position);
            ShootLine2.SetPosition(1, RealEndPos);

            SoundsPublic.PlaySound(ActionVBigBeam, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);

            BeamPrepare();
            // Invoke looks the method up by its name, so renaming BeamShoot or EndTransition
            // breaks the sequence without an error at compile time.
            Invoke("BeamShoot", PrepareTime);
        }

        public void GetRealEndPos()
        {
            // TargetObj is dereferenced here without a check, so it must be assigned before the
            // object is enabled.
            RealEndPos = WeaponLaser.GetEndPos(transform.position, TargetObj.transform.position + offset, 20f, 0);
        }

        public void SetLine()
        {
            if (CurState == 1)
            {
                beamWidth = 0.2f;

                PrepareLine.positionCount = 2;
                PrepareLine.widthMultiplier = beamWidth * 1.0f;


                // sharedMaterial is the material asset itself, so this scroll is shared by every
                // renderer that uses it. Subtracting 5 units per second slides the texture along
                // the line. Wrapping to zero past 10000 keeps the offset bounded, which takes
                // about 2000 seconds of scrolling to reach.
                PrepareLine.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 5, 0);
                if (Mathf.Abs(PrepareLine.sharedMaterial.mainTextureOffset.x) > 10000)
                {
                    PrepareLine.sharedMaterial.mainTextureOffset = Vector2.zero;
                }
            }
            else if (CurState == 2)
            {
                beamWidth = 1;

                ShootLine1.positionCount = 2;
                // The outer line is drawn 1.4 times as wide as the inner one.
                ShootLine1.widthMultiplier = beamWidth * 1.4f;
                ShootLine1.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 5, 0);
                if (Mathf.Abs(ShootLine1.sharedMaterial.mainTextureOffset.x) > 10000)
                {
                    ShootLine1.sharedMaterial.mainTextureOffset = Vector2.zero;
                }

                ShootLine2.positionCount = 2;
                ShootLine2.widthMultiplier = beamWidth * 1.0f;
                ShootLine2.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 5, 0);
                if (Mathf.Abs(ShootLine2.sharedMaterial.mainTextureOffset.x) > 10000)
                {
                    ShootLine2.sharedMaterial.mainTextureOffset = Vector2.zero;
                }
            }
            else if (CurState == 3)
            {
                // Shrinks at 10 units per second from the 1 that EndTransition sets, so the fade
                // lasts about 0.1 seconds, roughly six frames at 60 frames per second.
                beamWidth -= 10 * Time.deltaTime;

                if (beamWidth > 0)
                {
                    ShootLine1.widthMultiplier = beamWidth * 1.4f;
                    ShootLine2.widthMultiplier = beamWidth * 1.0f;

                    ShootLine1.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 5, 0);
                    if (Mathf.Abs(ShootLine1.sharedMaterial.mainTextureOffset.x) > 10000)
                    {
                        ShootLine1.sharedMaterial.mainTextureOffset = Vector2.zero;
                    }

                    ShootLine2.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 5, 0);
                    if (Mathf.Abs(ShootLine2.sharedMaterial.mainTextureOffset.x) > 10000)
                    {
                        ShootLine2.sharedMaterial.mainTextureOffset = Vector2.zero;
                    }
                }
                else
                {
                    // Called once the width reaches zero. It sets state 4, which no branch here
                    // handles, so SetLine stops touching the lines.
                    EndShoot();
                }
            }
        }

        public void BeamPrepare()
        {
            CurState = 1;
            PrepareLine.gameObject.SetActive(true);
        }

        public void BeamShoot()
        {
            CurState = 2;
            PrepareLine.gameObject.SetActive(false);
            ShootLine1.gameObject.SetActive(true);
            ShootLine2.gameObject.SetActive(true);
            ShootStartParticle.SetActive(true);
            AttackNode.SetActive(true);

            // Turns the attack node about z so it points from itself toward the captured end
            // point.
            float angle = CharacterModel.Angle_360(AttackNode.transform.position, RealEndPos);
            Quaternion q = Quaternion.Euler(transform.rotation.x, transform.rotation.y, angle);
            AttackNode.transform.localRotation = q;

            Invoke("EndTransition", ShootTime);
        }

        public void EndTransition()
        {
            CurState = 3;
            beamWidth = 1;
        }

        public void EndShoot()
        {
            PrepareLine.gameObject.SetActive(false);
            ShootLine1.gameObject.SetActive(false);
            ShootLine2.gameObject.SetActive(false);
            ShootStartParticle.SetActive(false);
            AttackNode.SetActive(false);

            // Cancels every Invoke still pending on this component.
            CancelInvoke();
            CurState = 4;
        }

        void OnDisable()
        {
            CurState = 0;
            PrepareLine.gameObject.SetActive(false);
            ShootLine1.gameObject.SetActive(false);
            ShootLine2.gameObject.SetActive(false);
            ShootStartParticle.SetActive(false);
            AttackNode.SetActive(false);

            // Cancelling here stops a beam disabled mid-sequence from changing state while it is
            // hidden. CurState 0 tells a disabled beam apart from a finished one.
            CancelInvoke();
        }
    }
}
