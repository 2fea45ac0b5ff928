/*
 * While the boss's block form is active, fires three fire bullets 0.1 s apart. Five seconds after
 * the last one, it leaves a SeldarioBall 0.2 units below itself. Init must be called to set the
 * owner and the bullet count. It destroys itself on a floor change, or as soon as the owner, its
 * Seldario AI, or a BossSeldarioEffect with IsEffect set is missing.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class SeldarioCharge : MonoBehaviour
    {
        public Character owner;
        public GameObject FireBulletPrefeb;
        private float timeCount;
        private int bulletCount;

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

        public void Init(Character c)
        {
            owner = c;
            bulletCount = 3;
        }

        private void Update()
        {
            // Checked every frame, so EndEffect clearing IsEffect, or losing the boss, cancels the
            // charge without a ball.
            if (owner == null || owner.aiCon == null || !(owner.aiCon.ai is AiBossSeldario) || owner.ExBodyModels == null || owner.ExBodyModels.GetComponent<BossSeldarioEffect>() == null || owner.ExBodyModels.GetComponent<BossSeldarioEffect>().IsEffect == false)
            {
                DestroySelf();
                return;
            }
            BossSeldarioEffect bossSeldarioEffect = owner.ExBodyModels.GetComponent<BossSeldarioEffect>();
            timeCount += Time.deltaTime;
            if (bulletCount <= 0)
            {
                // timeCount was reset when the last bullet fired, so this waits five seconds after
                // it.
                if (timeCount >= 5)
                {
                    if (KNetworkManager.IsMultiple())
                    {
                        // In multiplayer, only the side with authority over the owner asks for the
                        // ball through the network message; other sides just destroy the charge.
                        if (owner.hasAuthority)
                        {
                            Config.Messages.CmdSeldarioBallCreate(Config.FloorIndex, transform.position + Vector3.down * 0.2f, false);
                        }
                    }
                    else
                    {
                        GameObject SeldarioBallGo = Instantiate(bossSeldarioEffect.BallPrefeb);
                        SeldarioBallGo.transform.position = transform.position + Vector3.down * 0.2f;
                    }
                    DestroySelf();
                }
            }
            else if (timeCount >= 0.1f)
            {
                bulletCount--;
                timeCount = 0;
                GameObject go = Instantiate(FireBulletPrefeb);
                go.transform.position = transform.position;
                go.GetComponent<SeldarioFireBullet>().Init(owner);
            }


        }
}
}
