/*
 * A networked ball that detonates on a timer, is pushed away when a player hits it, and follows
 * floor changes. Awake registers ChangeFloor and schedules Boom after BoomTime. On clients,
 * ResetBoomTime recomputes the remaining delay from DestroyWorldTick. Boom stops the body and sets
 * the Boom animator trigger. CreatExploed hands off to the SeldarioBomb, which creates the
 * explosion and destroys the ball. FixedUpdate keeps its z in step with the map's depth sorting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Keplerth;

namespace Quavora
{
    public class SeldarioBall : NetworkBehaviour, IFightTarget, IRangeTarget
    {
        public Animator ani;
        public SeldarioBomb bomb;
        public long DestroyWorldTick;
        public int[] FriendlyForce = new int[1];        
        int IFightTarget.Force { get { return 0; } }//敌对势力        
        bool IFightTarget.IsBeDying { get { return false; } }
        int[] IFightTarget.FriendlyForce { get { return FriendlyForce; } }//友方势力        
        bool IFightTarget.Alive { get { return true; } }//判断是否活着            
        CharacterType IFightTarget.Type { get { return CharacterType.NoneTarget; } }//目标类型
        /// <summary>
        /// Any hit, whatever its weapon data, only starts a knockback; the ball reports itself
        /// alive and not dying through these properties.
        /// </summary>
        void IFightTarget.Hit(Character source, WeaponAttack wa, List<int> bl, int hitTypeExt, string particleHitTarget = "Particle/Perferb/HitParticle/Default")
        {
            StartCoroutine(Knockback(source, wa));            
        }
        private IEnumerator Knockback(Character source, WeaponAttack wa)
        {
            yield return new WaitForSeconds(0.02f);
            // Only hits from player characters push the ball; a source that is null after the
            // short wait is ignored too.
            if (source == null || source.IsPlayer == false)
            {
                yield break;
            }
            Vector3 thisPos = transform.position;
            Vector3 sourcePos = source.CharacterModel.hand.position;

            // Pushes straight away from the attacker's hand: the velocity gain is 380 divided by
            // mass, times deltaTime, so with mass 1 and a 0.02 s frame the speed rises by 7.6.
            Vector2 Vet = thisPos - sourcePos;
            Vet = Vet.normalized;
            int fight = 380;

            transform.transform.GetComponent<Rigidbody2D>().velocity += Vet * fight / (transform.transform.GetComponent<Rigidbody2D>().mass) * Time.deltaTime;
            
            // Speed is capped at 15 while keeping direction, so repeated hits cannot speed it up
            // without limit.
            if (transform.transform.GetComponent<Rigidbody2D>().velocity.magnitude > 15)
            {
                transform.transform.GetComponent<Rigidbody2D>().velocity = transform.transform.GetComponent<Rigidbody2D>().velocity.normalized * 15;
            }

        }
        public float BoomTime = 8;

        void Awake()
        {
            TiledMapCreate.RegisterFloorChange(ChangeFloor, true);
            Invoke("Boom", BoomTime);
        }

        public void ResetBoomTime()
        {
            // Once the world tick has reached DestroyWorldTick, the ball is removed without
            // exploding. Otherwise the remaining ticks are divided by 50 to get seconds, so 200
            // ticks left schedules Boom in 4 s.
            if (Config.WorldTicks >= DestroyWorldTick)
            {
                DestroySeldarioBall();
                return;
            }
            CancelInvoke("Boom");
            Invoke("Boom", (DestroyWorldTick - Config.WorldTicks) / 50f);
        }
        public override void OnStartClient()
        {
            // Active only when its floor matches the local floor; ResetBoomTime still runs either
            // way.
            gameObject.SetActive(netIdentity.FloorIndex == Config.FloorIndex);
            ResetBoomTime();            
        }
        void ChangeFloor()
        {
            // In multiplayer the ball survives floor changes and is only hidden away from its
            // floor; in single player any floor change destroys it.
            if (KNetworkManager.IsMultiple())
            {
                if (netIdentity.FloorIndex != Config.FloorIndex)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                    ResetBoomTime();
                }
                if (Config.WorldTicks > DestroyWorldTick)
                {
                    DestroySeldarioBall();
                }
            }
            else
            {
                DestroySeldarioBall();
            }
        }

        public void DestroySeldarioBall()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            // Unregisters the floor handler so it is not called for a destroyed ball.
            TiledMapCreate.RemoveFloorChange(ChangeFloor, true);
        }
        void FixedUpdate()
        {            
            // Snaps the position to a grid of 4 rows and 2 columns per unit and asks ZSortManager
            // for that cell's creature depth, then adds a net offset of -0.00021. For example, y
            // 1.3 gives ceil(3.2) = 4 and x 1.0 gives ceil(1.5) = 2.
            int YIndex = (int)System.Math.Ceiling((transform.position.y - 0.5f) * 4);
            int XIndex = (int)System.Math.Ceiling((transform.position.x - 0.25f) * 2);
            float z = ZSortManager.SetCreatureZ(XIndex, YIndex) - 0.00001f+ 0.00005f- 0.00025f;
            transform.position = new Vector3(transform.position.x, transform.position.y, z);
        }

        public void Boom()
        {
            // Stops the ball where it is; the explosion is not created here but in CreatExploed.
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            ani.SetTrigger("Boom");
        }
        public void CreatExploed()
        {
            bomb.CreatExploed();
        }

    }
}
