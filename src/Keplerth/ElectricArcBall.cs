/*
 * Drives one pooled electric ball. It ages every frame, shrinks on each solid bounce, and bursts
 * after three bounces, on touching a hostile living character, or after 20 seconds without a
 * bounce. Bursting only restores the scale, zeroes the velocity and fires the Boom trigger.
 * FreeElectricBall hands the object back to ControlCenter's cache, which resets its counters when
 * the ball is reused.
 */
using System.Linq;
using UnityEngine;

namespace Keplerth
{
    public class ElectricArcBall : MonoBehaviour {
        public GameObject MasterColumn;
        public BossVControlCenter ControlCenter;

        public int CurRebound = 0;
        private int MaxRebound = 3;//最大反弹次数

        public float CurFlyTime;
        private float maxFlyTime = 20;//最大存在时间

        public float Scale = 1;

        public AudioSource ActionVElectricBallWall;
        public AudioSource ActionVElectricBallDisappear;
        void Start() {

        }

        void Update() {
            CurFlyTime += Time.deltaTime;
            if (CurFlyTime >= maxFlyTime) {
                BegainBoom();
            }
        }

        private void BegainBoom() {
            transform.localScale = Vector3.one;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Animator>().SetTrigger("Boom");
        }

        /// <summary>
        /// Hostility is judged against creature id 5015: a character whose force differs from that
        /// id's force, isn't in its friendly list and isn't dying gets buffs 161 and 162, and the
        /// ball bursts.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision) {
            int selfForce = DataBase.ConfigCreature.getForce(5015);
            int[] selfFriendlyForce = DataBase.ConfigCreature.getFriendlyForce(5015);

            Character targetCharacter = collision.transform.GetComponent<Character>();
            if (targetCharacter != null) {
                if (targetCharacter.Force != selfForce && !selfFriendlyForce.Contains(targetCharacter.Force)) {
                    if (!targetCharacter.IsBeDying) {
                        targetCharacter.transform.GetComponent<BuffControl>().AttachBuff(161);
                        targetCharacter.transform.GetComponent<BuffControl>().AttachBuff(162);

                        BegainBoom();
                    }
                }
            }
        }

        /// <summary>
        /// Each bounce restarts the age timer and shrinks the ball by 0.2 in scale. Scale goes to
        /// 0.8, then 0.6, and the third bounce reaches MaxRebound, plays the disappear sound
        /// instead of the wall sound, and bursts.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D collision) {
            CurFlyTime = 0;
            
            CurRebound++;
            Scale -= 0.2f;
            transform.localScale = Vector3.one * Scale;
            if (CurRebound >= MaxRebound) {
                SoundsPublic.PlaySound(ActionVElectricBallDisappear, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
                BegainBoom();
            }else {
                SoundsPublic.PlaySound(ActionVElectricBallWall, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            }
        }

        public void FreeElectricBall() {
            ControlCenter.FreeElectricBall(transform.gameObject);
        }
    }
}
