/*
 * Runs a cooldown poison effect attached under a player character, driven only on the owner's
 * local client. Enabling starts the timer halfway; the bug becomes visible after 5 seconds and the
 * trigger collider turns on after 10. The first Character that is not NoneTarget inside the
 * trigger resets the timer, spawns creature 25005 at this position and hides everything again. In
 * multiplayer games the show and hide states are sent through PlayerSync.
 */
using UnityEngine;

namespace Keplerth
{
    public class PlayerAoePoison : MonoBehaviour
    {
        /// <summary>
        /// 每10秒放一次毒
        /// </summary>
        float SkillCD = 10;
        private float useTime;
        public Vector3 offest = new Vector3(0.9f, 1.3f, 0f);

        public Animator Bug;
        public GameObject Poison;
        public GameObject LightArea;
        public GameObject LightColor;

        Character onwer;

        // Start is called before the first frame update
        void Start()
        {
            // The owning Character must sit exactly three levels above this object.
            onwer = transform.parent.parent.parent.GetComponent<Character>();
        }

        private void OnEnable()
        {
            // Starting at half the cooldown makes the effect appear on the next local frame and be
            // ready to fire 5 seconds later.
            useTime = SkillCD / 2;
        }
        private void OnDisable()
        {
            // Only non-local copies reset and hide on disable.
            if (!KNetworkManager.IsLocalPlayer(onwer))
            {
                useTime = 0;
                UnShow();
            }
        }
        // Update is called once per frame
        public void Update()
        {
            if (!KNetworkManager.IsLocalPlayer(onwer))
            {
                return;
            }

            useTime += Time.deltaTime;
            if (useTime > SkillCD/2)
            {
                // The sprite check makes OnShow run once per cycle instead of every frame.
                if (!GetComponent<SpriteRenderer>().enabled)
                {
                    OnShow();
                }
                if (useTime > SkillCD)
                {
                    GetComponent<CircleCollider2D>().enabled = true;
                }
            }
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (!KNetworkManager.IsLocalPlayer(onwer))
            {
                return;
            }
            if (useTime > SkillCD)
            {
                Character CH = collision.GetComponent<Character>();
                if (CH != null)
                {
                    if (CH.type == CharacterType.NoneTarget)
                    {
                        return;
                    }
                    useTime = 0;

                    Config.MonsterSpawn.CreateCreature(transform.position, 25005, false).WalkBox.SetActive(false);

                    UnShow();
                }
            }
        }

        public void OnShow()
        {
            GetComponent<SpriteRenderer>().enabled = true;
            Bug.SetTrigger("ShowBug");
            if (KNetworkManager.IsMultiple() && onwer != null && onwer.isLocalPlayer)
            {
                onwer.GetComponent<PlayerSync>().CmdPosionShow(true);
            }
        }

        public void ShowColor()
        {
            LightArea.SetActive(true);
            LightColor.SetActive(true);
        }

        public void UnShow()
        {
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<CircleCollider2D>().enabled = false;
            LightArea.SetActive(false);
            LightColor.SetActive(false);
            // The command is sent only by the local player object in a networked game.
            if (KNetworkManager.IsMultiple() && onwer != null && onwer.isLocalPlayer)
            {
                onwer.GetComponent<PlayerSync>().CmdPosionShow(false);
            }
        }
        public void ShowPoison()
        {
        }
    }
}
