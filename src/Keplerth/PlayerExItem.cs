/*
 * Holds integer flags for a character's extra equipment and, for several of them, mirrors the flag
 * onto the owning Character's objects whenever it is set. Each of the FlyLight, PosionPet,
 * FlashLight and CollectionDrone setters follows the same pattern: store the value, return early
 * if the matching object on Onwer is null, then activate it for any nonzero value and deactivate
 * it for zero. The poison pet setter also toggles a DistanceJoint2D on the owner, which it looks
 * up once and caches. Setting MineLight calls the OnMineLightChange callback. Onwer must be
 * assigned before those four setters run, because they dereference it.
 */
using UnityEngine;
using Keplerth;

namespace Keplerth
{
    /// <summary>
    /// 额外的插件
    /// </summary>
    public class PlayerExItem
    {
        /// <summary>
        /// 角色GameObject
        /// </summary>
        public Character Onwer;

        /// <summary>
        /// 飞跃灯
        /// </summary>
        int flyLight;
        /// <summary>
        /// 尸体处理
        /// </summary>
        int eatBody;
        /// <summary>
        /// 灭菌虫
        /// </summary>
        int posionPet;
        /// <summary>
        /// 角色手电筒
        /// </summary>
        int flashLight;
        /// <summary>
        /// 采矿灯
        /// </summary>
        int mineLight;
        /// <summary>
        /// 收集者无人机
        /// </summary>
        int collectionDrone;

        /// <summary>
        /// 表示是否在洞穴中
        /// </summary>
        int isInDungeons;

        /// <summary>
        /// 是否有飞跃灯
        /// </summary>
        public int FlyLight
        {
            set
            {
                flyLight = value;
                // The value is stored before this check, so the getter still reports it even when
                // the object is missing and nothing gets toggled.
                if (Onwer.FlyLightObj == null)
                {
                    return;
                }
                // Any nonzero value counts as owned, so 1 and 2 both activate the object.
                if (flyLight != 0)
                {
                    Onwer.FlyLightObj.SetActive(true);
                }
                else
                {
                    Onwer.FlyLightObj.SetActive(false);
                }
            }

            get { return flyLight; }
        }

        /// <summary>
        /// 是否有清理尸体的功能
        /// </summary>
        public int EatBody
        {
            set
            {
                eatBody = value;
            }

            get
            {
                return eatBody;
            }
        }

        /// <summary>
        /// 是否有变异虫
        /// </summary>
        public int PosionPet
        {
            set
            {
                posionPet = value;
                if (Onwer.PoisonBugObj == null)
                {
                    return;
                }
                if (posionPet != 0)
                {
                    // The owner's DistanceJoint2D is fetched once and kept in the joint field, so
                    // later sets reuse it.
                    if (joint == null)
                    {
                        joint = Onwer.gameObject.GetComponent<DistanceJoint2D>();
                    }

                    Onwer.PoisonBugObj.SetActive(true);
                    // Resetting localPosition puts the bug back at its parent's origin each time
                    // it is re-enabled.
                    Onwer.PoisonBugObj.transform.localPosition = Vector3.zero;
                    joint.enabled = true;
                }
                else
                {
                    if (joint == null)
                    {
                        joint = Onwer.gameObject.GetComponent<DistanceJoint2D>();
                    }

                    // Turning the pet off disables the joint as well as hiding the bug object.
                    joint.enabled = false;
                    Onwer.PoisonBugObj.SetActive(false);
                }
            }

            get
            {
                return posionPet;
            }
        }

        /// <summary>
        /// 是否有角色手电筒
        /// </summary>
        public int FlashLight
        {
            set
            {
                flashLight = value;
                if (Onwer.FlashLightObj == null)
                {
                    return;
                }
                if (flashLight != 0)
                {
                    Onwer.FlashLightObj.SetActive(true);
                }
                else
                {
                    Onwer.FlashLightObj.SetActive(false);
                }
            }

            get { return flashLight; }
        }

        /// <summary>
        /// 是否有采矿灯
        /// </summary>
        public int MineLight
        {
            set
            {
                mineLight = value;

                //此机制是为了监听MineObjectPool中的隐藏
                if (OnMineLightChange != null)
                {
                    // Subscribers are called on every set, even when the new value equals the old
                    // one.
                    OnMineLightChange();
                }
            }

            get { return mineLight; }
        }

        /// <summary>
        /// 是否是在洞穴中
        /// </summary>
        public int IsInDungeons
        {
            set
            {
                isInDungeons = value;
            }

            get
            {
                return isInDungeons;
            }
        }
        /// <summary>
        /// 是否拥有自动收集者无人机
        /// </summary>
        public int CollectionDrone
        {
            set
            {
                collectionDrone = value;
                if (Onwer.CollectionDroneObj == null)
                {
                    return;
                }
                if (collectionDrone != 0)
                {
                    Onwer.CollectionDroneObj.SetActive(true);
                }
                else
                {
                    Onwer.CollectionDroneObj.SetActive(false);
                }
            }

            get
            {
                return collectionDrone;
            }
        }

        /// <summary>
        /// The callback signature takes no arguments, so listeners must read MineLight themselves.
        /// </summary>
        public delegate void MineLightChange();
        /// <summary>
        /// mineLight更新时MineObjectPool中的观察者
        /// </summary>
        public MineLightChange OnMineLightChange;

        /// <summary>
        /// Cached joint shared by both branches of the PosionPet setter; it stays null until that
        /// setter first runs with PoisonBugObj present.
        /// </summary>
        DistanceJoint2D joint;
    }
}
