/*
 * Throws a net. BeginFly places it at the thrower and marks it as flying, and Update moves it
 * toward the target at flySpeed. On contact it hides the flying sprite, and ShowNet joins it by
 * spring joints to the target and to the target's mount or rider. After landing, Update sets
 * IsInNet on both characters every frame for 10 seconds and then destroys the object. OnDisable
 * clears IsInNet on both.
 */
using UnityEngine;
using DataBase;
using Mirror;


// 捕兽技能
namespace Keplerth
{
    public class SkillUseNet : MonoBehaviour
    {
        float flySpeed = 10;
        public SpriteRenderer FlyNetImg;
        public SpriteRenderer NetImg;

        public SpringJoint2D Line;
        public SpringJoint2D Line2;
        Character Target;
        Character Target2;

        bool isCanFly;
        float time = 10;
        void Start()
        {
        }

        void Update()
        {
            if (isCanFly)
            {
                // Unity's null check is also true for a destroyed Character, so losing the target
                // in flight removes the net.
                if (Target == null)
                {
                    Destroy(gameObject);
                    return;
                }
                 this.transform.position = Vector3.MoveTowards(this.transform.position, Target.transform.position, flySpeed * Time.deltaTime);

                // Arrival threshold: within 0.05 units the net stops flying and unfolds.
                if (Vector3.Distance(this.transform.position, Target.transform.position) < 0.05f)
                {
                    isCanFly = false;
                    FlyNetImg.gameObject.SetActive(false);
                    ShowNet();
                }
            }
            else
            {
                if (time > 0)
                {
                    time -= Time.deltaTime;
                    // IsInNet is set on every frame of the hold, not only once when the net lands.
                    if (Target != null)
                        Target.IsInNet = true;

                    if (Target2 != null)
                        Target2.IsInNet = true;
                }
                else if (time <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }

        void OnDisable()
        {
            if (Target != null)
                Target.IsInNet = false;
            if (Target2 != null)
                Target2.IsInNet = false;
        }

        public void BeginFly(Character c, IFightTarget target)
        {
            // The cast requires the target to be a Character; any other IFightTarget throws
            // InvalidCastException.
            this.Target = (Character)target;
            transform.position = c.transform.position;
            isCanFly = true;
        }

        public void ShowNet()
        {
            NetImg.gameObject.SetActive(true);
            Target.IsInNet = true;

            Line.connectedBody = Target.gameObject.GetComponent<Rigidbody2D>();

            // Checks the target's Horse first: if there is one, the net moves to the horse and
            // holds it with the second joint. Otherwise it tries the rider through HorseOnwer.
            Target2 = Target.Horse;

            if (Target2 != null)
            {
                this.transform.position = Target2.transform.position;
                SetLine(Line2, Target2);
            }

            else
            {
                Target2 = Target.HorseOnwer;

                if (Target2 != null)
                {
                    SetLine(Line2, Target2);
                }
            }

        }

        /// <summary>
        /// A null target leaves the line unconnected.
        /// </summary>
        void SetLine(SpringJoint2D line, Character target)
        {
            if (target != null)
            {
                target.IsInNet = true;
                line.transform.position = target.transform.position;
                line.connectedBody = target.gameObject.GetComponent<Rigidbody2D>();
            }
        }
    }
}
