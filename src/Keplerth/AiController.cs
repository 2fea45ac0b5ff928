using System.Collections.Generic;
using DataBase;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Sits on every creature beside its Character (onwer) and runs its shared IAi (ai) and the
    /// shared action of its current state once per physics tick (50 ticks a second). All
    /// per-creature AI state lives here, because the IAi and IAction instances are shared by every
    /// creature of a kind.
    /// </summary>
    public class AiController : MonoBehaviour
    {
        /// <summary>
        /// The AI runs only while the local player is inside this box around the creature; in
        /// multiplayer the server also keeps a creature's authority with a player inside it.
        /// </summary>
        public static float MaxStopDistanceX = 20f;
        public static float MaxStopDistanceY = 12f;
        /// <summary>
        /// A creature farther than this from the local player is deleted (saved ones are written
        /// back to their tile); the server keeps it while another player is nearer than this.
        /// </summary>
        public static float MaxDeleteDistance = 30f;

        // Enabled controllers, told by CheckMap when a placement changes the walkable map.
        private static readonly List<AiController> actives = new List<AiController>();

        public Character onwer;
        public IAi ai;
        public int aiId;
        /// <summary>
        /// Set by tools such as the damage test model to hold the creature still.
        /// </summary>
        public bool IsStopAI;

        private ActionStateType curState = ActionStateType.DoNothing;
        /// <summary>
        /// Entering a different state runs that state's Init once; setting the current state
        /// again does nothing.
        /// </summary>
        public ActionStateType CurState
        {
            get { return curState; }
            set
            {
                if (curState == value)
                {
                    return;
                }
                ActionStateType oldState = curState;
                curState = value;
                if (oldState == ActionStateType.Follow)
                {
                    // Follow steers by velocity; the body is stopped when it leaves the state.
                    StopBody();
                }
                IAction action;
                if (Actions.ActionsDic.TryGetValue(value, out action))
                {
                    action.Init(this);
                }
            }
        }

        // Ticks
        public int CurTick;
        public int MaxTick = 100;           // ticks between A* searches while chasing
        public int NeedRestTicks;
        public int EscapeTicks;

        // Targets
        public IFightTarget LastTarget;
        public Vector3 lastTargetPos;       // goal of the last A* search
        public GameObject LastPlacementTarget;
        public Vector3 LastTargetInSightPos;
        public long LastTargetInSightTicks;
        public bool IsOnHit;
        public float OnHitSecs;
        public float OnHitCD = 10f;         // seconds a chase lasts after a hit without seeing the target
        public float ChaseDistance = 15f;
        public float FollowDistance = 1.5f;
        public bool isOutOfRange;
        public bool IsTasking;
        public Vector3 GuardPos;

        // Movement
        public Vector3 NextMovePos;
        public Vector3 QuickMoveTargetPos;
        public float QuickMovePrepareSecs;
        public float QuickMovePrepareCD = 0.5f;
        public float QuickMoveLastSecs;
        public float QuickMoveLastCD = 0.3f;
        public float QuickMoveEndSecs;
        public float QuickMoveEndCD = 0.5f;

        // A* path finding; the search runs on LocalServer's worker and writes these back.
        public AStar astar = new AStar();
        public List<PointData> astarPath = new List<PointData>();
        public volatile bool isAstarSuccess = true;
        public volatile bool isStartFindPath;
        public bool isMapChange;

        // Skills
        public SkillParams SkillParams = new SkillParams();
        public ActionParams ActionParams = new ActionParams { SkillCD = new float[0][] };

        /// <summary>
        /// Per skill {elapsed, cooldown}; the AI's Init fills ActionParams.SkillCD.
        /// </summary>
        public float[][] SkillCD
        {
            get { return ActionParams.SkillCD; }
            set { ActionParams.SkillCD = value; }
        }

        private SkillAction skillAction;
        public SkillAction SkillAction
        {
            get
            {
                if (skillAction == null)
                {
                    skillAction = GetComponent<SkillAction>();
                }
                return skillAction;
            }
        }

        // Moods and needs
        public float EatSecs;
        public float EatCD = 2f;
        public float SleepSecs;
        public float CurSleepCD;
        public float AngerySecs;
        public float AngeryCD = 5f;
        public float CurAngeryCD = 5f;

        // Breeding and growing of kept animals; the elapsed times are kept in the save record.
        private float growCD = -1;

        /// <summary>
        /// Seconds between two births, from the creature table; 0 for creatures without a save
        /// record, which never breed.
        /// </summary>
        public float ProductCD
        {
            get
            {
                if (onwer == null || onwer.AnimalData == null)
                {
                    return 0;
                }
                return ConfigCreature.getMultiplyCD(onwer.CreatureId);
            }
        }

        public float ProductSecs
        {
            get { return onwer.AnimalData.ProductSecs; }
            set { onwer.AnimalData.ProductSecs = value; }
        }

        /// <summary>
        /// Seconds until the creature grows up, drawn once from its GrowTime range; 0 when it
        /// never grows or has no save record.
        /// </summary>
        public float GrowCD
        {
            get
            {
                if (onwer == null || onwer.AnimalData == null)
                {
                    return 0;
                }
                if (growCD < 0)
                {
                    int[] growTime = ConfigCreature.getGrowTime(onwer.CreatureId);
                    int[] growIds = ConfigCreature.getGrowId(onwer.CreatureId);
                    if (growTime.Length < 2 || growTime[0] == 0 || growIds.Length == 0 || growIds[0] == 0)
                    {
                        growCD = 0;
                    }
                    else
                    {
                        growCD = UnityEngine.Random.Range(growTime[0], growTime[1]);
                    }
                }
                return growCD;
            }
        }

        public float GrowSecs
        {
            get { return onwer.AnimalData.GrowSecs; }
            set { onwer.AnimalData.GrowSecs = value; }
        }

        // A delete request has been sent for this creature; cleared when it is reused.
        private bool isDeleting;

        private void Awake()
        {
            if (onwer == null)
            {
                onwer = GetComponent<Character>();
            }
            skillAction = GetComponent<SkillAction>();
            NextMovePos = transform.position;
            CurSleepCD = UnityEngine.Random.Range(5f, 15f);
        }

        private void OnEnable()
        {
            if (!actives.Contains(this))
            {
                actives.Add(this);
            }
        }

        private void OnDisable()
        {
            actives.Remove(this);
        }

        private void FixedUpdate()
        {
            if (ai == null || onwer == null)
            {
                return;
            }
            AiDoNothing everyClient = ai as AiDoNothing;
            if (everyClient != null)
            {
                everyClient.DoActionOnEveryClient(this);
            }
            // Only the side that owns the creature thinks for it; the others follow through
            // NetworkTransform and the synced skill actions.
            if (IsStopAI || !onwer.Alive || onwer.IsBeDying)
            {
                return;
            }
            if (KNetworkManager.IsMultiple() && !onwer.hasAuthority)
            {
                return;
            }
            Character player = Config.PlayerCharacter;
            if (player == null)
            {
                return;
            }
            // The player's own pet and mount keep thinking wherever they are, so they catch up.
            if (!IsBoundToPlayer())
            {
                Vector3 offset = transform.position - player.transform.position;
                if (((Vector2)offset).magnitude > MaxDeleteDistance)
                {
                    if (!isDeleting)
                    {
                        isDeleting = true;
                        Config.MonsterSpawn.Actives.Delete(onwer);
                    }
                    return;
                }
                if (Mathf.Abs(offset.x) > MaxStopDistanceX || Mathf.Abs(offset.y) > MaxStopDistanceY)
                {
                    return;
                }
            }

            if (curState == ActionStateType.Follow)
            {
                StopBody();
            }
            ai.Execute(this);
            // The AI may have removed its own creature (a treasure goblin leaving, say).
            if (!onwer.Alive || !gameObject.activeInHierarchy)
            {
                return;
            }
            IAction action;
            if (Actions.ActionsDic.TryGetValue(curState, out action))
            {
                action.DoAction(this);
            }
            BreedAndGrow();
        }

        private bool IsBoundToPlayer()
        {
            return (onwer.PetOnwer != null && onwer.PetOnwer.IsPlayer) ||
                (onwer.HorseOnwer != null && onwer.HorseOnwer.IsPlayer);
        }

        private void StopBody()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body != null)
            {
                body.velocity = Vector2.zero;
            }
        }

        /// <summary>
        /// Puts a pooled creature back to a fresh AI state before its AI is created again.
        /// </summary>
        public void ResetAiInfo()
        {
            curState = ActionStateType.DoNothing;
            CurTick = 0;
            NeedRestTicks = 0;
            EscapeTicks = 0;
            LastTarget = null;
            lastTargetPos = Vector3.zero;
            LastPlacementTarget = null;
            LastTargetInSightPos = Vector3.zero;
            LastTargetInSightTicks = 0;
            IsOnHit = false;
            OnHitSecs = 0;
            isOutOfRange = false;
            IsTasking = false;
            GuardPos = Vector3.zero;
            NextMovePos = transform.position;
            QuickMoveTargetPos = Vector3.zero;
            QuickMovePrepareSecs = 0;
            QuickMoveLastSecs = 0;
            QuickMoveEndSecs = 0;
            astarPath.Clear();
            isAstarSuccess = true;
            isStartFindPath = false;
            isMapChange = false;
            SkillParams.ResetData();
            ActionParams = new ActionParams { SkillCD = new float[0][] };
            EatSecs = 0;
            SleepSecs = 0;
            CurSleepCD = UnityEngine.Random.Range(5f, 15f);
            AngerySecs = 0;
            CurAngeryCD = AngeryCD;
            growCD = -1;
            IsStopAI = false;
            isDeleting = false;
            StopBody();
        }

        /// <summary>
        /// The character may move and is not a pet told to stay (2) or to guard its post (5).
        /// </summary>
        public bool IsCanMove()
        {
            // Character.IsCanMove is true while the character is held in place (PlayerController moves on false).
            if (onwer.IsCanMove())
            {
                return false;
            }
            if (onwer.AnimalData != null && onwer.AnimalData.SelfAnimalData != null)
            {
                int actionType = onwer.AnimalData.SelfAnimalData.ActionType;
                if (actionType == 2 || actionType == 5)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns the creature, and the mount it rides, toward a world position.
        /// </summary>
        public void Face(Vector3 pos)
        {
            onwer.CharacterModel.Face(pos.x, pos.y);
            if (onwer.Horse != null)
            {
                onwer.Horse.CharacterModel.Face(pos.x, pos.y);
            }
        }

        public bool IsLocalPlayerInRange(float range)
        {
            Character player = Config.PlayerCharacter;
            if (player == null || player.CurFloor != onwer.CurFloor)
            {
                return false;
            }
            return Vector2.Distance(player.transform.position, transform.position) < range;
        }

        /// <summary>
        /// Walks toward NextMovePos at the move speed times speedScale; a rider moves its mount
        /// at the mount's speed.
        /// </summary>
        public static void MoveTo(AiController ai, float speedScale = 1f)
        {
            Character c = ai.onwer;
            if (!ai.IsCanMove())
            {
                c.IsWalking = false;
                return;
            }
            Transform mover = ai.transform;
            float speed = c.MoveSpeed;
            if (c.Horse != null)
            {
                mover = c.Horse.transform;
                speed = c.Horse.MoveSpeed;
                c.Horse.IsWalking = true;
            }
            ai.NextMovePos.z = mover.position.z;
            mover.position = Vector3.MoveTowards(mover.position, ai.NextMovePos, speed * speedScale * Time.deltaTime);
            ai.Face(ai.NextMovePos);
            c.IsWalking = true;
        }

        /// <summary>
        /// Dashes toward targetPos at the move speed times speedScale; a step into a wall or a
        /// blocking placement is not taken, so the dash ends there.
        /// </summary>
        public static void QuickMove(AiController ai, Vector3 targetPos, float speedScale)
        {
            if (ai.onwer.IsCanMove())
            {
                return;
            }
            Transform self = ai.transform;
            targetPos.z = self.position.z;
            Vector3 next = Vector3.MoveTowards(self.position, targetPos, ai.onwer.MoveSpeed * speedScale * Time.deltaTime);
            if (CheckState.CheckCanGo(next, self.position))
            {
                self.position = next;
            }
        }

        public static void QuickMoveTo(AiController ai, float speedScale)
        {
            QuickMove(ai, ai.QuickMoveTargetPos, speedScale);
        }

        /// <summary>
        /// Starts a new rest: the tick count restarts and the rest lasts 1 to 4 seconds.
        /// </summary>
        public void RandomRestTicks()
        {
            CurTick = 0;
            NeedRestTicks = UnityEngine.Random.Range(50, 200);
        }

        public void RandomEscapeTicks()
        {
            CurTick = 0;
            EscapeTicks = UnityEngine.Random.Range(150, 300);
        }

        /// <summary>
        /// Picks a reachable point up to 3 units away on each axis; if none of a few tries is
        /// reachable the creature stays where it is.
        /// </summary>
        public void RandomNextMovePos()
        {
            Vector3 pos = transform.position;
            for (int i = 0; i < 5; i++)
            {
                Vector3 next = pos + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f), 0);
                if (CheckState.CheckCanGo(next, pos))
                {
                    NextMovePos = next;
                    return;
                }
            }
            NextMovePos = pos;
        }

        public void RandomNextMovePosInRange(Vector3 center, float range)
        {
            float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
            float distance = UnityEngine.Random.Range(0f, range);
            NextMovePos = new Vector3(center.x + Mathf.Cos(angle) * distance, center.y + Mathf.Sin(angle) * distance, transform.position.z);
        }

        /// <summary>
        /// Picks a reachable point 2 to 4 units away, within 60 degrees of the direction away
        /// from the threat (the last target, else the nearest warn target); with no threat any
        /// direction will do.
        /// </summary>
        public void RandomEscapePos()
        {
            Vector3 pos = transform.position;
            IFightTarget threat = LastTarget;
            if (!onwer.Warn.filterTarget(threat))
            {
                threat = CheckState.GetWarnTarget(onwer);
            }
            Vector3 away = Vector3.right;
            float spread = 180f;
            if (threat != null && threat.transform.position != pos)
            {
                away = pos - threat.transform.position;
                away.z = 0;
                away = away.normalized;
                spread = 60f;
            }
            Vector3 next = pos;
            for (int i = 0; i < 6; i++)
            {
                Vector3 dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-spread, spread), Vector3.forward) * away;
                next = pos + dir * UnityEngine.Random.Range(2f, 4f);
                if (CheckState.CheckCanGo(next, pos))
                {
                    break;
                }
            }
            NextMovePos = next;
        }

        /// <summary>
        /// Takes the next waypoint off astarPath. The path runs from the goal (index 0), the cell
        /// of lastTargetPos, back to the start cell (last index); cells are half a unit. Cells
        /// already in plain sight are skipped, so the creature walks straight between turns.
        /// </summary>
        public void MergePath()
        {
            if (astarPath.Count == 0)
            {
                return;
            }
            Vector3 selfPos = onwer.WalkBox.transform.position;
            int next = astarPath.Count - 1;
            while (next > 0 && CheckState.CheckCanGo(PathCellPos(astarPath[next - 1]), selfPos))
            {
                next--;
            }
            NextMovePos = PathCellPos(astarPath[next]);
            astarPath.RemoveRange(next, astarPath.Count - next);
        }

        private Vector3 PathCellPos(PointData cell)
        {
            PointData goal = astarPath[0];
            int x = Structure.WorldPosToAbsPos(lastTargetPos.x) + cell.X - goal.X;
            int y = Structure.WorldPosToAbsPos(lastTargetPos.y) + cell.Y - goal.Y;
            return new Vector3(x * 0.5f + 0.25f, y * 0.5f + 0.25f, transform.position.z);
        }

        /// <summary>
        /// A built placement with a walk box changes the walkable map, so every running AI plans
        /// its path again soon.
        /// </summary>
        public static void CheckMap(int placementId)
        {
            if (ConfigPlacement.getWalkBox(placementId).Length <= 1)
            {
                return;
            }
            for (int i = 0; i < actives.Count; i++)
            {
                actives[i].isMapChange = true;
            }
        }

        /// <summary>
        /// Removes the creature from its current tile record, so it is not saved again under the
        /// floor it leaves.
        /// </summary>
        public void DeleteAnimalInfo()
        {
            if (onwer.AnimalData != null)
            {
                Structure.DeleteCreature(onwer.AnimalData);
            }
        }

        /// <summary>
        /// Removes this creature; in multiplayer the server decides, isRealRemove asking it to
        /// remove the creature even while others can see it.
        /// </summary>
        public void DeleteCreature(bool isRealRemove)
        {
            if (KNetworkManager.IsMultiple() && onwer.netId != 0)
            {
                Config.Messages.CmdDeleteCreature(onwer.netIdentity, isRealRemove, onwer.Alive);
            }
            else
            {
                Config.MonsterSpawn.Actives.DoDelete(onwer);
            }
        }

        /// <summary>
        /// A creature with a mission slot (MissionIndex) draws a new mission when it has none and
        /// has not drawn one today, so a finished mission is replaced the next day. The list is
        /// drawn from the creature's mission lists and the mission from that list, both by their
        /// appear chances. The current mission is then shown.
        /// </summary>
        public void DoSetMission()
        {
            AnimalData data = onwer.AnimalData;
            if (data == null)
            {
                return;
            }
            int day = LightManager.GetGameDay() + 1;
            if (data.MissionIndex != 0 && data.MissionId == 0 && data.MissionCreatedDay != day)
            {
                List<int> lists = new List<int>();
                foreach (int listId in ConfigCreature.getMissionListIds(onwer.CreatureId))
                {
                    if (listId > 0)
                    {
                        lists.Add(listId);
                    }
                }
                if (lists.Count > 0)
                {
                    int[] listChances = new int[lists.Count];
                    for (int i = 0; i < lists.Count; i++)
                    {
                        listChances[i] = ConfigMissionList.getAppearChance(lists[i]);
                    }
                    int missionListId = Utility.RandomIn(lists.ToArray(), listChances);
                    int[] missions = ConfigMissionList.getMissionIds(missionListId);
                    int[] missionChances = new int[missions.Length];
                    for (int i = 0; i < missions.Length; i++)
                    {
                        missionChances[i] = ConfigMission.getAppearChance(missions[i]);
                    }
                    data.MissionListId = missionListId;
                    data.MissionId = Utility.RandomIn(missions, missionChances);
                    data.MissionCreatedDay = day;
                }
            }
            onwer.CharacterMind.ShowMission(data.MissionId);
        }

        /// <summary>
        /// Lays the egg placement eggId on the creature's tile, its hatch clock already advanced
        /// by eclipseTime seconds.
        /// </summary>
        public void CreateEgg(int eggId, int eclipseTime)
        {
            int x = Structure.WorldPosToAbsPos(transform.position.x);
            int y = Structure.WorldPosToAbsPos(transform.position.y);
            PlacementSetup.SetThing(x, y, eggId);
            Config.TiledMap.GetPlacementTile(x, y).SetGrowTime(x, y, eclipseTime);
        }

        /// <summary>
        /// Kept animals (AiAnimal advances the clocks) breed every ProductCD seconds and grow up
        /// after GrowCD seconds.
        /// </summary>
        private void BreedAndGrow()
        {
            if (onwer.AnimalData == null)
            {
                return;
            }
            float productCD = ProductCD;
            if (productCD != 0 && ProductSecs >= productCD)
            {
                ProductSecs -= productCD;
                Breed();
            }
            float growCD = GrowCD;
            if (growCD != 0 && GrowSecs >= growCD)
            {
                Grow();
            }
        }

        /// <summary>
        /// One birth as the offline catch-up in MonsterSpawn.DisableProduct does it: a fed animal
        /// (hunger above 0) with room for its kind spends a full stomach on a young animal, or,
        /// for egg layers, on an egg.
        /// </summary>
        private void Breed()
        {
            AnimalData data = onwer.AnimalData;
            if (data.Hunger <= 0 || !CheckState.IsCanProduct(onwer))
            {
                return;
            }
            data.Hunger -= ConfigCreature.getHunger(onwer.CreatureId);
            int[] multiply = ConfigCreature.getMultiplyID(onwer.CreatureId);
            if (multiply[0] == 0)
            {
                AddAnimal(multiply[1], 0);
                Achievement.SetAchievement(multiply[1], AchievementType.CreateNewAnimal, 1);
            }
            else
            {
                CreateEgg(multiply[1], 0);
            }
        }

        /// <summary>
        /// The young animal is replaced by a grown one of one of its GrowId kinds, on the same
        /// spot and with the same hunger.
        /// </summary>
        private void Grow()
        {
            int[] growIds = ConfigCreature.getGrowId(onwer.CreatureId);
            int grownId = growIds[UnityEngine.Random.Range(0, growIds.Length)];
            float hunger = onwer.AnimalData.Hunger;
            // Counted as gone, so its tile record is dropped and not written back.
            onwer.Alive = false;
            Config.MonsterSpawn.Actives.Delete(onwer, true);
            AddAnimal(grownId, hunger);
        }

        /// <summary>
        /// Creates a saved animal of creatureId on this creature's tile, as
        /// MonsterSpawn.CreateDisableAnimal does for births while the player was away.
        /// </summary>
        private void AddAnimal(int creatureId, float hunger)
        {
            Vector3 pos = transform.position;
            int x = Structure.WorldPosToAbsPos(pos.x);
            int y = Structure.WorldPosToAbsPos(pos.y);
            StructureArea curData = Structure.GetCurData(ref x, ref y);
            AnimalData animal = new AnimalData
            {
                X = x,
                Y = y,
                TransPosX = pos.x,
                TransPosY = pos.y,
                DataFloor = curData.FloorIndex,
                CreatureId = creatureId,
                BronTime = Config.GetCreatureIndex(),
                BodyId = 0,
                Hunger = hunger
            };
            Config.MonsterSpawn.DoCreateAnimal(animal);
            curData.TileData(x, y).Animals.Add(animal);
        }
    }
}
