/*
 * Leads a hungry animal to the nearest suitable feeding trough and eats from it. DoAction first
 * finds a trough by distance, then walks to a point beside it, takes the item in chest slot 0 and
 * starts a timed eating phase. It ends in DoNothing when the animal is full, nothing is found, or
 * the meal time passes. CheckFeed decides whether a trough qualifies and is rechecked every tick.
 * ai.EatSecs and ai.LastPlacementTarget carry state between ticks, and Init clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class ActionFeedTask : ActionTask
    {
        public override void Init(AiController ai)
        {
            base.Init(ai);
            ai.EatSecs = 0;
            ai.LastPlacementTarget = null;
        }

        /// <summary>
        /// Rejects a null object, one without TiledObject, any tile that is not a Feedingtrough,
        /// one 5 or more units away, and one with some other collider in the way. It also rejects a
        /// trough whose chest id is 0 or whose chest has nothing in slot 0.
        /// </summary>
        bool CheckFeed(GameObject placement, AiController ai)
        {
            if (placement == null)
            {
                return false;
            }

            var tiled = placement.GetComponent<TiledObject>();
            if (tiled == null)
            {
                return false;
            }

            if (tiled.Tile.Type != TileType.Feedingtrough)
            {
                return false;
            }
            Vector3 myPos = ai.transform.position;
            Vector3 feedPos = tiled.transform.position;
            //判断距离是否小于5格
            if (Vector2.Distance(myPos, feedPos) >= 5)
            {
                return false;
            }
            //判断是否有障碍物
            var obj = CheckState.GetColliderCanGo(feedPos, myPos);
            if (obj != null && obj != placement)
            {
                return false;
            }
            int chestId = tiled.Tile.ChestId;
            ItemData item;
            if (chestId == 0 ||
            !BaseBag.GetBagItems(chestId, int.MaxValue).TryGetValue(0, out item))
            {
                return false;
            }
            // Feed type 1 accepts only meat subtypes, 2 only vegetarian ones, and any other value
            // accepts every item.
            int feedType = DataBase.ConfigCreature.getFeedType(ai.onwer.CreatureId);
            if (feedType == 1)
            {
                return ItemData.meatSubTypes.IndexOf(item.subType) >= 0;
            }
            if (feedType == 2)
            {
                return ItemData.vegetarianSubTypes.IndexOf(item.subType) >= 0;
            }
            return true;
        }

        public override void DoAction(AiController ai)
        {
            //吃的操作
            if (ai.EatSecs > 0)
            {
                // Once EatSecs is above 0 the animal only counts time until it exceeds EatCD, then
                // stops.
                ai.EatSecs += Time.deltaTime;
                if (ai.EatSecs > ai.EatCD)
                {
                    ai.CurState = ActionStateType.DoNothing;
                }
                return;
            }


            //是否饥饿度已满
            if (ai.onwer.AnimalData != null &&
            ai.onwer.AnimalData.Hunger >= DataBase.ConfigCreature.getHunger(ai.onwer.CreatureId))
            {
                // Reached only when AnimalData exists and hunger has reached the configured
                // maximum; without AnimalData the task never ends here.
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            //待机操作
            Vector3 selfPos = ai.transform.position;
            if (ai.LastPlacementTarget == null)
            {
                List<GameObject> tiles;
                if (TilePlacement.Tiles.TryGetValue(TileType.Feedingtrough, out tiles))
                {
                    // The shared trough list is sorted in place, nearest first, and the first
                    // trough passing CheckFeed becomes the target; movement starts on the next
                    // tick.
                    tiles.Sort((GameObject s1, GameObject s2) =>
                    {
                        float dis = Vector2.Distance(s1.transform.position, selfPos);
                        float dis2 = Vector2.Distance(s2.transform.position, selfPos);
                        if (dis < dis2)
                        {
                            return -1;
                        }
                        return 1;
                    });
                    for (int i = 0; i < tiles.Count; i++)
                    {
                        if (CheckFeed(tiles[i], ai))
                        {
                            ai.LastPlacementTarget = tiles[i];
                            return;
                        }
                    }
                }
                // No trough list, or no trough that passes, ends the task.
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            // A target that stops qualifying, e.g. because it was emptied or blocked, clears the
            // state so the next tick searches again.
            if (CheckFeed(ai.LastPlacementTarget, ai) == false)
            {
                //重置
                this.Init(ai);
                return;
            }
            //移动
            Vector3 targetPos = GetFeedingtroughMoveTargetPosition(ai.LastPlacementTarget);
            // Arrival distance depends on whether facing and trough direction have the same
            // parity: face 1 with direction 3 gives 0.8, and face 1 with direction 2 gives 0.4.
            bool sameDir = (ai.onwer.CurFaceIndex % 2 ==
            ai.LastPlacementTarget.GetComponent<TiledObject>().Tile.Direction % 2);
            if (Vector2.Distance(selfPos, targetPos) >= (sameDir ? 0.8f : 0.4f))
            {
                if (ai.IsCanMove())
                {
                    ai.transform.position = Vector3.MoveTowards(selfPos, targetPos,
                    ai.onwer.MoveSpeed * Time.deltaTime);
                    ai.Face(targetPos);
                }
                return;
            }
            var tiled = ai.LastPlacementTarget.GetComponent<TiledObject>();
            int chestId = tiled.Tile.ChestId;
            ItemData item;
            if (chestId != 0 &&
            BaseBag.GetBagItems(chestId, int.MaxValue).TryGetValue(0, out item))
            {
                ai.Face(targetPos);
                Structure.EadFeed(chestId,item);
                // In multiplayer, outside a space floor, the chest's new contents are sent along
                // with its tile position.
                if (KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(Config.FloorIndex))
                {
                    ItemDatas list = ItemsDatas.Bag(chestId, int.MaxValue);
                    Config.Messages.CmdUpdateChest(Config.FloorIndex,
                    tiled.X, tiled.Y, chestId, Messages.Serialize(list));
                }
                // Adding deltaTime makes EatSecs positive, which switches the next tick into the
                // eating branch at the top.
                ai.EatSecs += Time.deltaTime;
                EatFeed(ai, item.id);
                return;
            }
            ai.CurState = ActionStateType.DoNothing;
        }

        /// <summary>
        /// Returns a point 0.15 units off the trough centre: direction 1 up, 2 right, 3 down, 4
        /// left, and any other value the centre itself.
        /// </summary>
        Vector3 GetFeedingtroughMoveTargetPosition(GameObject placement)
        {
            int direction = placement.GetComponent<TiledObject>().Tile.Direction;
            if (direction == 1)
            {
                return placement.transform.position + Vector3.up * 0.15f;
            }
            else if (direction == 2)
            {
                return placement.transform.position + Vector3.right * 0.15f;
            }
            else if (direction == 3)
            {
                return placement.transform.position + Vector3.down * 0.15f;
            }
            else if (direction == 4)
            {
                return placement.transform.position + Vector3.left * 0.15f;
            }
            else
            {
                return placement.transform.position;
            }
        }

        /// <summary>
        /// Feed particles play for every meal. Hunger rises only for items in the food table, by
        /// that item's FeedAnimalHunger, and only when AnimalData exists. The particle command is
        /// sent in multiplayer when this client has authority.
        /// </summary>
        void EatFeed(AiController ai, int itemId)
        {
            int feedType = DataBase.ConfigCreature.getFeedType(ai.onwer.CreatureId);
            Vector3 MouthPos = ai.onwer.CharacterModel.MouthPos();
            float leftFaceWidth = ai.onwer.CharacterModel.LeftFaceWidth();
            Config.ParticleManagerScript.LoadFeedParticleSys(feedType, MouthPos, leftFaceWidth);
            if (DataBase.ConfigFood.Table.ContainsKey(itemId) == false)
            {
                return;
            }
            int FeedAnimalHunger = DataBase.ConfigFood.getFeedAnimalHunger(itemId);
            if (ai.onwer.AnimalData != null)
            {
                ai.onwer.AnimalData.Hunger += FeedAnimalHunger;
            }
            if (KNetworkManager.IsMultiple() && ai.onwer.hasAuthority)
            {
                ai.onwer.GetComponent<CreatureSync>().CmdFeedParticle();
            }
        }

        /// <summary>
        /// Only target type 4 is accepted, setting NextMovePos to the target's position.
        /// </summary>
        public override bool SetTarget(AiController ai, GameObject target, int type)
        {
            if (type == 4)
            {
                ai.NextMovePos = target.transform.position;
                return true;
            }
            return false;
        }
    }
}
