/*
 * Drives a continuous beam weapon. ShootBeamInDir finds where the beam stops with GetEndPos, then
 * stretches the polygon collider, the line renderer and the light sprite to that length and shows
 * Effect, while CloseLine hides it. GetEndPos casts from the owner's hand toward the aim point,
 * caps the length at 6 units and cuts it at the nearest blocking tile or living character. The
 * drawn geometry starts at StartPos, so collider and light lengths are measured from there rather
 * than from the hand.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class WeaponLaser : MonoBehaviour
    {
        public Character Master;
        public LineRenderer line;//宙光 光线渲染器
        public LineRenderer line2;//宙刀 光线渲染器
        public PolygonCollider2D PolygonCollider2D;
        public GameObject StartPos;
        public GameObject EndPos;
        public GameObject Effect;
        public GameObject Ligtht;

        public GameObject LigthtStart;
        public GameObject LigthtEnd;
        public GameObject LigthtColorEnd;

        public bool IsTrap;
        public bool IsShooting = false;

        public void CloseLine()
        {
            Effect.SetActive(false);
            IsShooting = false;
        }
        /// <summary>
        /// 宙刀光束
        /// </summary>
        /// <param name="target"></param>
        public void ShootBeamInDir(Vector3 target)
        {
            IsShooting = true;
            // Master is read from the Weapon on this object on every shot, so the beam starts at
            // whoever holds it now.
            Master = gameObject.GetComponent<Weapon>().Master;
            var start = Master.CharacterModel.hand.transform.position;
            var end = target;

            if (IsTrap)
            {
                end = GetEndPos(start, end, 6, Config.TrapLaserMask);
            }
            else
            {
                end = GetEndPos(start, end, 6, Config.PlayerLaserMask);
            }

            var offset = end - StartPos.transform.position;

            Vector2[] paths = PolygonCollider2D.GetPath(0);
            // Point 1 of the first path is the collider's far tip along local y; setting it to the
            // beam length plus 0.1 makes the hit area match what is drawn.
            paths[1].y = offset.magnitude + 0.1f;
            PolygonCollider2D.points = paths;
            SetLine(line, end);
            EndPos.transform.position = end;

            SetLight(offset);

            Effect.SetActive(true);
        }

        //射线检测检测到的，不能穿墙，不能穿越可攻击对象（人、生长物、建筑、油桶）
        ////////核心：获得枪的末端
        public static Vector3 GetEndPos(Vector2 start, Vector2 end, float distance, int mask)
        {
            // If start equals end the direction is zero and the result is start itself.
            var direction = (end - start).normalized;
            //设置的最大距离
            end = direction * distance + start;

            // RaycastAll hits are not handled in order, so each blocker only shortens distance
            // through Min and the nearest one wins. Distances use the blocker's transform
            // position, not the hit point: with a wall centred 2.5 units away, end becomes start
            // plus 2.5 times direction.
            var hits = Physics2D.RaycastAll(start, end - start, Vector2.Distance(start, end), mask);
            #region 射线检测
            //找到射线检测到的最近的可攻击物体
            foreach (var hit in hits)
            {
                //不能被穿过的物体
                if (hit.collider != null)
                {
                    TiledObject wall1 = hit.transform.gameObject.GetComponent<TiledObject>();
                    if (wall1 != null)
                    {
                        // A tile blocks when its placement's IsBulletAttack is above zero, unless
                        // it is a door whose StateSwtich is true.
                        if ((DataBase.ConfigPlacement.getIsBulletAttack(wall1.Tile.PlacementId)) > 0)
                        {
                            //特殊墙体，可以穿过
                            if (!(wall1.Tile.Type == TileType.Door && wall1.Tile.StateSwtich == true))
                            {
                                var d2 = Vector2.Distance(hit.collider.gameObject.transform.position, start);
                                // A blocker centred exactly on start is skipped so it cannot
                                // shrink the beam to zero length.
                                if (d2 == 0)
                                {
                                    continue;
                                }
                                distance = Mathf.Min(distance, d2);
                                end = direction * distance + start;
                            }
                        }
                    }

                    //生物包括玩家和怪物
                    var creature = hit.transform.gameObject.GetComponent<Character>();
                    if (creature != null)
                    {
                        // Any Character that is not dying stops the beam; dying ones let it pass.
                        if (!creature.IsBeDying)//建筑挂在角色下面
                        {
                            distance = Mathf.Min(distance, Vector2.Distance(hit.collider.gameObject.transform.position, start));
                            end = direction * distance + start;
                        }
                    }
                }
            }
            #endregion
            return end;
        }

        public void SetLight(Vector3 offset)
        {
            // The light is centred halfway along a length of offset plus 0.4 and scaled to that
            // length, so it overlaps each end by 0.2.
            Ligtht.transform.localPosition = new Vector3(0, (offset.magnitude + 0.4f) / 2, 150);
            Ligtht.transform.localScale = new Vector3(0.5f, offset.magnitude + 0.4f);

            var tmp = offset + offset.normalized / 4;
        }

        public void SetTrap1Light(Vector3 offset)
        {
            Ligtht.transform.localPosition = new Vector3(0, (offset.magnitude + 0.4f) / 2, 150);
            Ligtht.transform.localScale = new Vector3(0.5f, offset.magnitude + 0.4f);
        }

        /// <summary>
        /// 设置线段，线段显示的范围从子物体开始到end位置
        /// 还有就是材质的渐变效果
        /// </summary>
        /// <param name="line"></param>
        /// <param name="end"></param>
        public void SetLine(LineRenderer line, Vector3 end)
        {
            line.positionCount = 2;//顶点数，线段一定是2
            line.SetPosition(0, StartPos.transform.position);//设置顶点，0是射线开始，1是射线终点
            line.SetPosition(1, end);
            // sharedMaterial is the material asset, so every renderer using it scrolls together;
            // the offset moves 20 units per second of frame time.
            line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * 20f, 0);//激光是一个瞬时发射，要想看到效果只能通过UV动画
            // Wrapping to zero past 10000 keeps the offset from growing without bound.
            if (Mathf.Abs(line.sharedMaterial.mainTextureOffset.x) > 10000)
            {
                line.sharedMaterial.mainTextureOffset = Vector2.zero;
            }
        }
    }

}
