/*
 * Briefly replaces a creature's model with a directional sprite when a layer 13 or 2 collider
 * touches it, and plays a vanish animation. A qualifying trigger hides the master's model and
 * BodyMutexBox, shows the sprite for its facing, and schedules EndEffect two seconds later to
 * restore them. Meanwhile, Update keeps the sprite on the master and matched to its facing.
 * SeldarioDisappear spawns AppearAniNode with the master's current sprite, triggers Disappear and
 * removes the master from the active monsters.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class SeldarioEffect : MonoBehaviour
    {
        public Sprite[] Sprites;
        public SpriteRenderer SelfSprite;
        public GameObject AppearAniNode;

        void Start()
        {            
            SelfSprite = GetComponent<SpriteRenderer>();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.layer != 13 && collision.gameObject.layer != 2)
            {
                return;
            }
            Character c = GetComponent<MonsterExModel>().Master;
            if (c == null)
            {
                return;
            }
            c.BodyMutexBox.SetActive(false);
            c.CharacterModel.ModelNode.SetActive(false);
            // Cancels any pending EndEffect so a new hit restarts the two-second window.
            CancelInvoke();
            SelfSprite.enabled = true;
            SelfSprite.sprite = Sprites[c.CurFaceIndex];
            Invoke("EndEffect", 2f);
        }
        void Update()
        {
            if (SelfSprite.enabled == true)
            {
                Character c = GetComponent<MonsterExModel>().Master;
                if (c == null)
                {
                    return;
                }
                transform.position = c.transform.position;
                SelfSprite.sprite = Sprites[c.CurFaceIndex];
            }
        }
        void EndEffect()
        {
            Character c = GetComponent<MonsterExModel>().Master;
            c.CharacterModel.ModelNode.SetActive(true);
            c.BodyMutexBox.SetActive(true);
            SelfSprite.enabled = false;
        }
        public void SeldarioDisappear()
        {            
            GameObject Go = GameObject.Instantiate(AppearAniNode);
            Go.transform.position = transform.position;
            // Copies the sprite of the master's first part in its first direction onto the
            // animation's Body child.
            Go.transform.Find("Body").GetComponent<SpriteRenderer>().sprite = GetComponent<MonsterExModel>().Master.CharacterModel.parts[0].direction[0].GetComponent<SpriteRenderer>().sprite;
            Go.GetComponent<Animator>().SetTrigger("Disappear");
            GetComponent<MonsterExModel>().Master.Alive = false;
            Config.MonsterSpawn.Actives.Delete(GetComponent<MonsterExModel>().Master, true);

        }
    }
}
