/*
 * Moves a light around its owner in two phases. When TargetFlyZoon differs from the zone it has
 * reached, it heads for that zone's point in Zoon at MoveSpeed. Once its local position equals
 * that point it counts as arrived, and it then drifts between random points within 0.1 of the zone
 * at NormalSpeed. In multiplayer, a target change made by the local player is forwarded through
 * PlayerSync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    public class FlyLight : MonoBehaviour
    {
        public GameObject LightImage;
        void Start()
        {
            // The light must be a direct child of the owning Character, because owner is read
            // every frame.
            owner = transform.parent.GetComponent<Character>();
        }

        /// <summary>
        /// Current destination for transform.localPosition.
        /// </summary>
        public Vector3 nextPos;
        //准备变换区域
        private bool needChangeZoon = true;
        //目标区域
        private FlyZoon targetFlyZoon = FlyZoon.Right;

        public FlyZoon TargetFlyZoon
        {
            get => targetFlyZoon;
            set
            {
                if (targetFlyZoon != value)
                {
                    targetFlyZoon = value;
                    if (KNetworkManager.IsMultiple() && owner != null && owner.isLocalPlayer)
                        owner.GetComponent<PlayerSync>().CmdSetTargetFlyZoon((int)value);
                }
            }
        }
        //当前区域
        private FlyZoon curFlyZoon = FlyZoon.Unknown;
        //飘移速度
        private float NormalSpeed = 0.1f;
        //冲向区域速度
        private float MoveSpeed = 2;

        private Character owner;

        void Update()
        {
            // A pending change while already marked as arrived sends the light back to the
            // approach phase.
            if (needChangeZoon && curFlyZoon == TargetFlyZoon)
            {
                curFlyZoon = FlyZoon.Unknown;
            }

            if (curFlyZoon != TargetFlyZoon)
            {
                //如果到了准备区域，当前区域设为目标区域
                if (transform.localPosition == nextPos)
                {
                    // Arrival uses exact equality, which is reached because MoveTowards never
                    // overshoots nextPos.
                    curFlyZoon = TargetFlyZoon;
                    needChangeZoon = false;
                }
                else
                {
                    // Zoon is indexed by the zone's integer value, so each target zone needs a
                    // matching key.
                    nextPos = new Vector3(Zoon[(int)TargetFlyZoon][0], Zoon[(int)TargetFlyZoon][1], owner.transform.position.z);
                    needChangeZoon = true;
                }
            }
            else
            {
                needChangeZoon = false;
                if (transform.localPosition == nextPos)
                {
                    nextPos = new Vector3(Zoon[(int)TargetFlyZoon][0] + Random.Range(-.1f, .1f)
                                        , Zoon[(int)TargetFlyZoon][1] + Random.Range(-.1f, .1f), owner.transform.position.z);
                }
            }
            var speed = needChangeZoon ? MoveSpeed : NormalSpeed;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, nextPos, speed * Time.deltaTime);
        }
        /// <summary>
        /// Keys -1 to 7 map zone values to x and y offsets.
        /// </summary>
        public Dictionary<int, float[]> Zoon = new Dictionary<int, float[]> {
            //主角头顶等待区域
            {-1,new float[]{0.45f,0.8f} },
            //w
            {0,new float[]{0f,-.3f} },
            //a
            {1,new float[]{-.45f,-.3f} },
            //s
            {2,new float[]{-.45f,.25f} },
            //d
            {3,new float[]{-.45f,.8f} },

            //对应玩家四个面向的灯移动区域
            //los
            {4,new float[]{0f,.8f} },
            //ros
            {5,new float[]{.45f,.8f} },
            //loa
            {6,new float[]{.45f,.25f} },
            //roa
            {7,new float[]{.45f,-.3f} },
        };
    }
}
