/*
 * A fire bullet that grows in place for five seconds, then flies at a warned target and explodes.
 * Init must be called after spawning: it sets the owner and starts the bullet at 1% scale with its
 * collider off. While growing, the bullet is destroyed without exploding if the boss leaves its
 * block form. Once ready, it plays the shoot sound and picks CheckState.GetWarnTarget(owner). It
 * then moves at 6 units/s toward a random point near that target and explodes within 0.1 units of
 * it, or when it touches a character in the owner's Warn range.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class SeldarioFireBullet : MonoBehaviour
    {
        private Character owner;
        private Vector3 targetPos;
        public WeaponAttack wa;
        private float timeCount;
        private bool isReady;
        public AudioSource ShootSound;
        private void Awake()
        {
            TiledMapCreate.RegisterFloorChange(DestroySelf, true);
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        private void OnDestroy()
        {
            TiledMapCreate.RemoveFloorChange(DestroySelf, true);
        }
        void OnTriggerEnter2D(Collider2D collision)
        {
            // The collider stays off until the bullet is ready, so contact explosions only happen
            // in flight.
            if (collision.GetComponent<Character>() != null && owner != null && owner.Warn.InRange(collision.GetComponent<Character>()))
            {
                CreatExploed();
            }
        }

        public void Init(Character c)
        {
            owner = c;
            targetPos = transform.position;
            transform.localScale = Vector3.one * 0.01f;
            GetComponent<CircleCollider2D>().enabled = false;
            isReady = false;
        }

        private void Update()
        {
            timeCount += Time.deltaTime;
            if (timeCount < 5)
            {
                // Scale grows linearly with time, so at 2.5 s the bullet is half size.
                transform.localScale = Vector3.one * timeCount / 5;
                if (owner == null || owner.aiCon == null || !(owner.aiCon.ai is AiBossSeldario) || owner.ExBodyModels == null || owner.ExBodyModels.GetComponent<BossSeldarioEffect>() == null || owner.ExBodyModels.GetComponent<BossSeldarioEffect>().IsEffect == false)
                {
                    DestroySelf();
                    return;
                }
            }
            else
            {
                // The target point is chosen once, on the first ready frame; later movement does
                // not follow the target.
                if (!isReady)
                {
                    isReady = true;
                    SoundsPublic.PlaySound(ShootSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, true, false);
                    transform.localScale = Vector3.one;
                    GetComponent<CircleCollider2D>().enabled = true;
                    IFightTarget target = CheckState.GetWarnTarget(owner);
                    if (target == null)
                    {
                        // With no target, the bullet explodes where it is.
                        CreatExploed();
                        return;
                    }
                    // The offset is up to 0.8 units on each axis, spreading bullets around the
                    // target.
                    targetPos = target.transform.position + new Vector3(Random.value * 2 - 1, Random.value * 2 - 1, 0) * 0.8f;
                }
                if (Vector3.Distance(transform.position, targetPos) < 0.1f)
                {
                    CreatExploed();
                }
                else
                {

                    transform.position = Vector3.MoveTowards(transform.position, targetPos, 6 * Time.deltaTime);
                }
            }
        }

        private void CreatExploed()
        {
            Character c = owner;            
            Explosive.CreatExploed(transform.position, wa, wa.ExploedType, c, HitTypeExtEnum.None, null);
            DestroySelf();
        }

    }
}
