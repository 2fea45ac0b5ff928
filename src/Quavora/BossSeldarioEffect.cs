/*
 * Switches a boss between a block form and its exposed body, and sends ball hits to the boss AI.
 * Start reads the master Character from the sibling MonsterExModel and enters the block form. It
 * then waits five seconds before Init lets the trigger and Update run. EndEffect exposes the body
 * and enables the master's collider, then schedules StartEffect to bring the block form back six
 * seconds later. BossDieStart cancels that schedule and shows the body sprite through
 * BodyRenderer, and BossDie hands off to Master.OnDie.
 */
using UnityEngine;
using Mirror;
using Newtonsoft.Json.Linq;
using Keplerth;

namespace Quavora
{
    public class BossSeldarioEffect : MonoBehaviour
    {
        public Sprite[] Sprites; //方块，对应BodyRenderer
        public Sprite[] BodySprites; //自身，对应SelfSprite
        public SpriteRenderer BodyRenderer;
        public SpriteRenderer SelfSprite;
        private Character Master;
        private BoxCollider2D BoxCollider;
        private int CurFaceIndex;
        public bool IsInit = false;
        public GameObject BallPrefeb;
        public GameObject ChargePrefeb;
        public bool IsEffect = true;
        private bool IsDying = false;

        void Start()
        {
            Master = GetComponent<MonsterExModel>().Master;
            Master.Face(0);
            BoxCollider = Master.GetComponent<BoxCollider2D>();
            SelfSprite = GetComponent<SpriteRenderer>();
            CurFaceIndex = Master.CurFaceIndex;
            StartEffect();
            // Until Init runs, OnTriggerEnter2D and Update return at once, so the block form set
            // by StartEffect stays unchanged for the first five seconds.
            Invoke("Init", 5);
        }
        void Init()
        {
            IsInit = true;            
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (IsInit == false)
            {
                return;
            }
            // Only colliders on layers 13 or 2 go on; anything else is ignored.
            if (collision.gameObject.layer != 13 && collision.gameObject.layer != 2)
            {
                return;
            }
            // A bomb trigger detonates its ball at once and is not counted as a ball hit.
            if (collision.GetComponent<SeldarioBomb>() != null)
            {
                collision.GetComponent<SeldarioBomb>().ball.Boom();
                return;
            }
            // An explosion tagged IsSeldarioBall is reported to the boss AI through
            // OnSeldarioBallHit.
            if (collision.GetComponent<ExploedHit>() != null && collision.GetComponent<ExploedHit>().hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsSeldarioBall) && IsInit)
            {
                (Master.aiCon.ai as AiBossSeldario).OnSeldarioBallHit(Master.aiCon);
            }
        }
        void Update()
        {
            if (!IsInit)
            {
                return;
            }            
            // Both sprite arrays are indexed by the master's CurFaceIndex every frame, so each
            // needs an entry for every facing; while dying, BodyRenderer shows the body sprite
            // instead of the block sprite.
            SelfSprite.sprite = BodySprites[Master.CurFaceIndex];
            BodyRenderer.sprite = IsDying ? BodySprites[Master.CurFaceIndex] : Sprites[Master.CurFaceIndex];
            // The master's box collider is enabled only while the body sprite is shown.
            BoxCollider.enabled = SelfSprite.enabled;
        }

        private void StartEffect()
        {
            // IsEffect set here is what SeldarioCharge and SeldarioFireBullet check to keep
            // running; clearing it in EndEffect makes them destroy themselves.
            Master.BodyMutexBox.SetActive(false);
            BodyRenderer.sprite = Sprites[Master.CurFaceIndex];
            BodyRenderer.enabled = true;
            SelfSprite.enabled = false;
            BoxCollider.enabled = false;
            IsEffect = true;
        }
        public void EndEffect()
        {
            Master.BodyMutexBox.SetActive(true);
            SelfSprite.sprite = BodySprites[Master.CurFaceIndex];
            SelfSprite.enabled = true;
            BodyRenderer.enabled = false;
            BoxCollider.enabled = true;
            IsEffect = false;
            // Cancelling first keeps a single pending StartEffect, so repeated EndEffect calls
            // restart the six-second window rather than stacking.
            CancelInvoke("StartEffect");
            Invoke("StartEffect", 6);
        }
        public void BossDieStart()
        {
            // Cancels the pending StartEffect so the block form does not return during death.
            CancelInvoke("StartEffect");
            IsDying = true;
            BodyRenderer.sprite = BodySprites[Master.CurFaceIndex];
            BodyRenderer.material = SelfSprite.material;
            BodyRenderer.enabled = true;
            SelfSprite.enabled = false;
        }
        public void BossDie()
        {
            Master.OnDie();
        }
    }
}
