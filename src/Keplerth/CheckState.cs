/*
 * Static helpers the AI uses to pick targets and to test paths and sight. Each target getter
 * builds a predicate and passes it to the warn or attack range's SelectTarget. The predicate
 * requires a Character accepted by filterTarget and, outside multiplayer, excludes creatures whose
 * AI is stopped; some getters add path, sight or hand-distance conditions. Path and line-of-fire
 * tests are 2D raycasts between two points. Other helpers wrap structure production and feeding
 * checks, a viewport test, pet checks, and overlap-circle searches that share the Config.hitsList
 * buffer.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class CheckState
    {
        /// <summary>
        /// In multiplayer the first clause of the OR is true, so stopped creatures can be chosen.
        /// Characters without an AI controller always pass that clause.
        /// </summary>
        public static IFightTarget GetWarnTarget(Character c)
        {
            System.Func<IFightTarget, bool> m_SelectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && c.Warn.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple()||(fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop));

            IFightTarget Target = c.Warn.SelectTarget(m_SelectTarget);
            return Target;
        }
        /// <summary>
        /// Also skips characters on the warn ignore list. If nothing qualifies while ignores exist,
        /// the list is cleared and the search runs again; the recursion stops once a target is
        /// found or GetIgnoreCount returns 0.
        /// </summary>
        public static IFightTarget GetFixWarnTarget(Character c)
        {
            System.Func<IFightTarget, bool> m_SelectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && !c.Warn.InIgnore(fightTarget) && c.Warn.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple() || (fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop));

            IFightTarget Target = c.Warn.SelectTarget(m_SelectTarget);
            if (Target == null && c.Warn.GetIgnoreCount() > 0)
            {
                c.Warn.ClearIgnores();
                Target = GetFixWarnTarget(c);
            }
            return Target;
        }
        /// <summary>
        /// Adds CheckCanGo from the target to this character, so only targets with no blocking tile
        /// on the straight line between them qualify.
        /// </summary>
        public static IFightTarget GetCanGoWarnTarget(Character c)
        {
            //处理找到目标无法前进
            System.Func<IFightTarget, bool> m_SelectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && c.Warn.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple() || (fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop) &&
                CheckCanGo(fightTarget.transform.position, c.transform.position));

            IFightTarget Target = c.Warn.SelectTarget(m_SelectTarget);
            return Target;
        }
        /// <summary>
        /// Adds CheckInSight, so a target must lie in the facing cone, or be very close, and be
        /// reachable in a straight line.
        /// </summary>
        public static IFightTarget GetInSightWarnTarget(Character c)
        {
            System.Func<IFightTarget, bool> m_SelectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && c.Warn.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple() || (fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop) &&
                CheckInSight(c, fightTarget.transform.position));

            IFightTarget Target = c.Warn.SelectTarget(m_SelectTarget);
            return Target;
        }
        /// <summary>
        /// Like GetWarnTarget, but it returns every match, using the WarnRange component on the
        /// Warn object.
        /// </summary>
        public static List<IFightTarget> GetWarnTargetAll(Character c)
        {
            System.Func<IFightTarget, bool> m_SelectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && c.Warn.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple() || (fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop));

            List<IFightTarget> Targets = c.Warn.GetComponent<WarnRange>().SelectTargetAll(m_SelectTarget);
            return Targets;
        }
        public static List<IFightTarget> GetDistanceSortWarnTargetAll(Character c)
        {
            List<IFightTarget> Targets = GetWarnTargetAll(c);

            return DistanceSort(Targets, c);
        }
        /// <summary>
        /// Sorts the given list in place, nearest to c first, and returns that same list. The
        /// comparator returns 1 when b is closer, which puts b ahead of a. Distances are recomputed
        /// on every comparison, and List.Sort may swap targets at equal distance.
        /// </summary>
        public static List<IFightTarget> DistanceSort(List<IFightTarget> list, Character c)
        {
            list.Sort((a, b) =>
            {
                float distance1 = Vector2.Distance(a.transform.position, c.transform.position);
                float distance2 = Vector2.Distance(b.transform.position, c.transform.position);

                if (distance2 < distance1)
                    return 1;
                else if (distance2 == distance1)
                    return 0;
                return -1;
            }
            );
            return list;
        }
        /// <summary>
        /// Picks a pet's target in this order: the nearest warn target with a clear straight path;
        /// the pet's own LastTarget; its owner's LastTarget; the nearest warn target that is a
        /// player or whose AI is in Attack or HumanoidMoveAndAttack. If none of these applies, it
        /// returns null.
        /// </summary>
        public static IFightTarget GetPetTarget(Character c)
        {
            List<IFightTarget> Targets = GetDistanceSortWarnTargetAll(c);

            foreach (var target in Targets)
            {
                if (CheckCanGo(target.transform.position, c.transform.position))
                    return target;
            }
            if (c.aiCon.LastTarget != null)
                return c.aiCon.LastTarget;
            if (c.PetOnwer != null && c.PetOnwer.aiCon != null && c.PetOnwer.aiCon.LastTarget != null)
                return c.PetOnwer.aiCon.LastTarget;
            foreach (var target in Targets)
            {
                // Every element passed the "is Character" predicate in GetWarnTargetAll, so this
                // cast yields a Character.
                Character tower = target as Character;
                if (tower.IsPlayer)
                    return target;
                AiController tai = tower.aiCon;
                if (tai != null)
                {
                    if (tai.CurState == ActionStateType.Attack ||
        tai.CurState == ActionStateType.HumanoidMoveAndAttack)
                        return target;
                }
            }
            return null;
        }
        /// <summary>
        /// 视线前方的目标
        /// 能看到的目标
        /// </summary>
        public static IFightTarget GetInSightAtkTarget(Character c)
        {
            // A target must first pass the predicate: its hand is within 0.4 of this character's
            // hand, or CheckArcherCanAtk finds the line between the hands open. It is then
            // rejected if Utility.DistanceBetween the collider centre (position plus offset) and
            // its hand, minus 1, exceeds the radius. For example, with radius 2, a value of 2.8
            // passes and 3.2 fails.
            AttackRange atkRange = c.AttackRange.GetComponent<AttackRange>();
            System.Func<IFightTarget, bool> selectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && atkRange.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple() || (fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop) 
                &&
                (Vector2.Distance((fightTarget as Character).CharacterModel.hand.position, c.CharacterModel.hand.position) < 0.4f
                || CheckArcherCanAtk((fightTarget as Character).CharacterModel.hand.position, c.CharacterModel.hand.position))
                );

            IFightTarget Target = atkRange.SelectTarget(selectTarget);

            if (Target == null)
                return null;
            CircleCollider2D m_Collider = atkRange.GetComponent<CircleCollider2D>();
            Vector3 EnemyPos = c.transform.position + (Vector3)m_Collider.offset;
            Vector3 TargetPos = Target.gameObject.GetComponent<Character>().CharacterModel.hand.transform.position;
            //使用手部距离
            if (Utility.DistanceBetween(EnemyPos, TargetPos) - 1f > m_Collider.radius)
                return null;

            return Target;
        }
        /// <summary>
        /// Works like GetInSightAtkTarget but without the hand-distance or line-of-fire condition.
        /// Only the radius-plus-one check against the target's hand remains.
        /// </summary>
        public static IFightTarget GetAtkTarget(Character c)
        {
            AttackRange atkRange = c.AttackRange.GetComponent<AttackRange>();
            System.Func<IFightTarget, bool> selectTarget = ((IFightTarget fightTarget) =>
                fightTarget is Character && atkRange.filterTarget(fightTarget) &&
                (KNetworkManager.IsMultiple() || (fightTarget as Character).aiCon == null || (fightTarget as Character).aiCon.CurState != ActionStateType.Stop) 
                );

            IFightTarget Target = atkRange.SelectTarget(selectTarget);

            if (Target == null)
                return null;
            CircleCollider2D m_Collider = atkRange.GetComponent<CircleCollider2D>();
            Vector3 EnemyPos = c.transform.position + (Vector3)m_Collider.offset;
            Vector3 TargetPos = Target.gameObject.GetComponent<Character>().CharacterModel.hand.transform.position;
            //使用手部距离
            if (Utility.DistanceBetween(EnemyPos, TargetPos) - 1f > m_Collider.radius)
                return null;

            return Target;
        }
        public static bool IsCanProduct(Character c)
        {
            // Both overloads pass only x and y to Structure.CheckAnimalCanProduct; z is ignored.
            return Structure.CheckAnimalCanProduct(c.CreatureId, c.transform.position.x, c.transform.position.y);
        }
        public static bool IsCanProduct(int creatureId, Vector3 pos)
        {
            return Structure.CheckAnimalCanProduct(creatureId, pos.x, pos.y);
        }
        /// <summary>
        /// Passes a base value of 10 and the creature's configured feed type to
        /// Structure.CheckFeedingtrough at the creature's position, and returns whatever it gives
        /// back.
        /// </summary>
        public static int GetFeedHungerValue(Character c)
        {
            var value = 10;

            int feedType = DataBase.ConfigCreature.getFeedType(c.CreatureId);
            return Structure.CheckFeedingtrough(value, c.transform.position.x, c.transform.position.y, feedType);
        }
        /// <summary>
        /// Returns true when GetColliderCanGo finds no blocking tile on the segment between the two
        /// points.
        /// </summary>
        public static bool CheckCanGo(Vector3 targetPos, Vector3 thisPos)
        {
            if (GetColliderCanGo(targetPos, thisPos) == null)
            {
                return true;
            }
            return false;
        }
        public static GameObject GetTileGameObject(Vector3 targetPos, Vector3 thisPos)
        {
            TiledObject tmp = GetTile(targetPos, thisPos);
            if (tmp != null)
                return tmp.gameObject;
            else
                return null;
        }
        /// <summary>
        /// Casts one ray from thisPos toward targetPos, limited to their distance, against
        /// WallAndPlacementMask. It returns the TiledObject on the hit collider, which is null when
        /// that collider has none.
        /// </summary>
        public static TiledObject GetTile(Vector3 targetPos, Vector3 thisPos)
        {
            RaycastHit2D hit2D = Physics2D.Raycast(thisPos, targetPos - thisPos, Vector2.Distance(thisPos, targetPos), Config.WallAndPlacementMask);
            if (hit2D.collider == null)
            {
                return null;
            }
            return hit2D.collider.gameObject.GetComponent<TiledObject>();
        }
        /// <summary>
        /// Examines every hit under PlacementWalkBoxMask and reads the TiledObject from each
        /// collider's parent. It returns that parent for the first hit in the array whose tile
        /// reports CheckCanGo false; passable tiles and colliders without a TiledObject are
        /// skipped.
        /// </summary>
        public static GameObject GetColliderCanGo(Vector3 targetPos, Vector3 thisPos)
        {
            RaycastHit2D[] hit2Ds = Physics2D.RaycastAll(thisPos, targetPos - thisPos, Vector2.Distance(thisPos, targetPos), Config.PlacementWalkBoxMask);
            for (int i = 0; i < hit2Ds.Length; i++)
            {
                if (hit2Ds[i].collider == null)
                {
                    continue;
                }
                TiledObject tiled = hit2Ds[i].collider.transform.parent.GetComponent<TiledObject>();
                if (tiled != null && tiled.Tile.CheckCanGo() == false)
                {
                    return hit2Ds[i].collider.transform.parent.gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true if the target's own collider lies on the segment under the AllCreature
        /// mask. Other creatures on the path do not affect the result.
        /// </summary>
        public static bool ExistCharacterInPath(Vector3 targetPos, Vector3 thisPos, Character target)
        {
            RaycastHit2D[] hit2Ds = Physics2D.RaycastAll(thisPos, targetPos - thisPos, Vector2.Distance(thisPos, targetPos), Config.AllCreature);
            for (int i = 0; i < hit2Ds.Length; i++)
            {
                if (hit2Ds[i].collider.gameObject.GetComponent<Character>() == target)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Walks the hits among walls, placements and creatures. Doors whose StateSwtich is set are
        /// passed over, a placement whose getIsBulletAttack value is 1000 returns false, and other
        /// placements are passed over. The result is false only when such a placement comes before
        /// the target in the hit array.
        /// </summary>
        public static bool CheckArcherCanAtk(Vector3 targetPos, Vector3 thisPos, Character target)
        {

            RaycastHit2D[] hit2Ds = Physics2D.RaycastAll(thisPos, targetPos - thisPos, Vector2.Distance(thisPos, targetPos), Config.WallAndPlacementMask | Config.AllCreature);
            for (int i = 0; i < hit2Ds.Length; i++)
            {
                TiledObject tmp = hit2Ds[i].collider.gameObject.GetComponent<TiledObject>();
                if (tmp != null)
                {
                    if (tmp.Tile.Type == TileType.Door && tmp.Tile.StateSwtich)
                        continue;
                    //门未锁定不会阻挡
                    if (DataBase.ConfigPlacement.getIsBulletAttack(tmp.Tile.PlacementId) == 1000)
                        return false;
                    continue;
                }
                if (hit2Ds[i].collider.gameObject.GetComponent<Character>() == target)
                {
                    //判定通过
                    return true;
                }
            }
            return true;
        }
        /// <summary>
        /// Same placement rules without creatures or a target. It returns false if any placement on
        /// the segment has the value 1000 and is not a door with StateSwtich set.
        /// </summary>
        public static bool CheckArcherCanAtk(Vector3 targetPos, Vector3 thisPos)
        {

            RaycastHit2D[] hit2Ds = Physics2D.RaycastAll(thisPos, targetPos - thisPos, Vector2.Distance(thisPos, targetPos), Config.WallAndPlacementMask);
            for (int i = 0; i < hit2Ds.Length; i++)
            {
                TiledObject tmp = hit2Ds[i].collider.gameObject.GetComponent<TiledObject>();
                if (tmp != null)
                {
                    if (tmp.Tile.Type == TileType.Door && tmp.Tile.StateSwtich)
                        continue;
                    //门未锁定不会阻挡
                    if (DataBase.ConfigPlacement.getIsBulletAttack(tmp.Tile.PlacementId) == 1000)
                        return false;
                    continue;
                }
            }
            return true;
        }
        /// <summary>
        /// Measures from the horse when mounted. Within 1.5 units the direction is ignored and only
        /// the path matters. Otherwise FaceIndex decides what is rejected: 0 rejects angles of
        /// 30–150 degrees above, 2 rejects 30–150 degrees below, 1 rejects angles under 60, and any
        /// other index rejects angles over 120. Targets that are not rejected must still pass
        /// CheckCanGo. For example, with FaceIndex 1, a target straight left (180) is kept and one
        /// straight right (0) is rejected.
        /// </summary>
        public static bool CheckInSight(Character c, Vector3 targetPos)
        {
            int type = c.CharacterModel.FaceIndex;
            Vector3 tmpVector = c.transform.position;
            if (c.Horse != null)
                tmpVector = c.Horse.transform.position;
            if (Vector2.Distance(targetPos, tmpVector) < 1.5f)
            {
                return CheckCanGo(targetPos, tmpVector);
            }
            Vector3 TargetVector = targetPos - tmpVector;
            // Vector2.Angle is unsigned, from 0 to 180, so whether the target is above or below
            // comes only from the sign of TargetVector.y.
            float jiajiao = Vector2.Angle(Vector2.right, TargetVector);
            //上
            if (type == 0)
            {
                if (jiajiao > 30 && jiajiao < 150 && TargetVector.y > 0)
                {
                    return false;
                }
            }
            else if (type == 2)
            {
                if (jiajiao > 30 && jiajiao < 150 && TargetVector.y < 0)
                {
                    return false;
                }
            }
            else if (type == 1)
            {
                if (jiajiao < 60)
                {
                    return false;
                }
            }
            else
            {
                if (jiajiao > 120)
                {
                    return false;
                }
            }
            return CheckCanGo(targetPos, tmpVector);
        }
        /// <summary>
        /// Returns true when the point projects inside the main camera's viewport range of 0 to 1
        /// on both x and y.
        /// </summary>
        public static bool IsInView(Vector3 worldPos)
        {
            Vector2 pos = Camera.main.WorldToViewportPoint(worldPos);
            if (pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only for a creature that has a PetOnwer and whose AnimalData reports
        /// IsPlayerPet.
        /// </summary>
        public static bool IsPlayerPetAndFollow(AiController ai)
        {
            if(ai.onwer.PetOnwer == null)
            {
                return false;
            }
            if(ai.onwer.AnimalData != null && ai.onwer.AnimalData.IsPlayerPet())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unlike IsPlayerPetAndFollow, this ignores PetOnwer and only requires
        /// AnimalData.SelfAnimalData to exist.
        /// </summary>
        public static bool IsPlayerPet(AiController ai)
        {
            if(ai.onwer.AnimalData != null && ai.onwer.AnimalData.SelfAnimalData != null)
            {
                return true;
            }
            return false;
        }
        public static Collider2D GetNearestAliveCreatureTarget(Vector2 position, float radius, int layerMask)
        {
            // OverlapCircleNonAlloc fills the shared Config.hitsList, so the result count is
            // capped by that buffer's length, and the next call overwrites it. Each collider found
            // must have a Character on its transform, or reading Alive fails.
            int ArrayLength = Physics2D.OverlapCircleNonAlloc(position, radius, Config.hitsList, layerMask);
            float minDistantce = float.MaxValue;
            int minIndex = -1;
            for (int i = 0; i < ArrayLength; i++)
            {
                float distance = Vector2.Distance(position, Config.hitsList[i].transform.position);
                // Distance is compared first, so only colliders closer than the current best are
                // checked for being Alive and not IsBeDying; the nearest live one wins.
                if (distance < minDistantce)
                {
                    if (Config.hitsList[i].transform.GetComponent<Character>().Alive &&
                        !Config.hitsList[i].transform.GetComponent<Character>().IsBeDying)
                    {
                        minDistantce = distance;
                        minIndex = i;
                    }
                }
            }
            if (minIndex >= 0)
            {
                return Config.hitsList[minIndex];
            }
            return null;
        }
        /// <summary>
        /// Runs the same overlap query but returns every Alive character (IsBeDying is not
        /// checked). The results are copied into a new list, so they survive later reuse of
        /// hitsList.
        /// </summary>
        public static List<Collider2D> GetAliveCreatureTargetInRange(Vector2 position, float radius, int layerMask)
        {
            int ArrayLength = Physics2D.OverlapCircleNonAlloc(position, radius, Config.hitsList, layerMask);
            List<Collider2D> targets = new List<Collider2D>();
            for (int i = 0; i < ArrayLength; i++)
            {
                if (Config.hitsList[i].transform.GetComponent<Character>().Alive)
                    targets.Add(Config.hitsList[i]);
            }
            return targets;
        }
    }
}
