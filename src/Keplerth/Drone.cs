/*
 * Base class for drones that follow an owner. It keeps the facing index and its sprite, and
 * switches the drone image to InWallMaterial while it overlaps a wall. Subclasses move DroneNode
 * and call SetCurFaceSprite with their position and target.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    public class Drone : MonoBehaviour
    {
        public GameObject DroneNode;
        public GameObject DroneImg;
        public Vector3 LastPosition = Vector3.zero; //无人机的妙移动

        [Header("对应玩家四面向 下左上右")]
        public Sprite[] DroneSprits = new Sprite[] { };
        //无人机各朝向赋值
        public Vector2[] DroneStandPoses = new Vector2[] { };
        //0下 1左 2上 3右
        private int curFace;
        public int CurFace
        {
            get => curFace;
            set
            {
                // Swaps the sprite only when the facing changes; DroneSprits needs entries for
                // indices 0 to 3.
                if (curFace != value)
                {
                    curFace = value;
                    DroneImg.GetComponent<SpriteRenderer>().sprite = DroneSprits[curFace];
                }
            }
        }

        public Material InWallMaterial;
        public Material NormalMaterial;

        public void SetMaterialInWall()
        {
            // A 0.01-unit ray from the image position against Config.WallMask serves as an overlap
            // test.
            if (Physics2D.Raycast(DroneImg.transform.position, Vector2.one, 0.01f, Config.WallMask).collider != null)
            {
                DroneImg.GetComponent<SpriteRenderer>().material = InWallMaterial;
            }
            else
            {
                DroneImg.GetComponent<SpriteRenderer>().material = NormalMaterial;
            }
        }

        public void SetCurFaceSprite(Vector2 selfPos, Vector2 targetPos)
        {
            var xDis = selfPos.x - targetPos.x;
            var yDis = selfPos.y - targetPos.y;
            // Facing follows the larger axis gap. Ties go vertical, and a target exactly at the
            // drone's position gives 2.
            if (Mathf.Abs(xDis) > Mathf.Abs(yDis))
            {
                // A positive xDis means the target lies to the left, so the facing is 1.
                if (xDis > 0)
                    CurFace = 1;
                else
                    CurFace = 3;
            }
            else
            {
                if (yDis > 0)
                    CurFace = 0;
                else
                    CurFace = 2;
            }
        }
    }
}
