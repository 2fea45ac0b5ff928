/*
 * Runs the boss room. Start reads the master tile's Default1 value to decide between setting up a
 * fresh fight and showing the finished room, and FightEnd writes that value so later loads come up
 * finished. During the fight, Update watches the three energy columns, and the first full column
 * starts its colored super skill through BeganSuperSkill. CurSkillState stays set until that
 * skill's end method puts it back to None, which blocks a second cast. Skill objects, pooled
 * electric balls, holes and columns are kept in the fields here, and ClearAll removes them on
 * fight end, on disable or in TryDelete. In multiplayer, column creation, casts and state changes
 * also go out as Config.Messages commands keyed by MultipleKey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth {
    public class BossVControlCenter : MonoBehaviour {
        /// <summary>
        /// Init is an alias of Idle with the same value 0, so the int sent by CmdChangeRoomState
        /// can't tell them apart; Fight is sent as 2.
        /// </summary>
        public enum RoomState {
            Idle,              //刚加载进来
            Init = Idle,
            FightPrepareAni,   //播放战斗开始的动画
            Fight,             //战斗中
            End,               //结束，打倒V，家具破碎
        }
        public RoomState CurRoomState;
        public TilePlacement MasterPlacement;
        public long StartFightTicks;

        /// <summary>
        /// While this is anything other than None, Update skips the super-skill check;
        /// SuperSkillGreenEnd, DestroyRedSkillObj and DestroyPurpleSkillObj set it back to None.
        /// </summary>
        public enum CastingSkillState {
            None,
            Green,
            Red,
            Purple,
        }
        public CastingSkillState CurSkillState;


        //Boss战
        public GameObject[] ColumnObjList = new GameObject[3];
        /// <summary>
        /// CreatEnergyBallHole fills the slots in the order left, front, right. ClearAll destroys
        /// the entries but doesn't null them, and a later pass skips them because Unity reports
        /// destroyed objects as null.
        /// </summary>
        public GameObject[] EnergyBallHoleList = new GameObject[3];
        /// <summary>
        /// Only emptied in this class; in single player ClearEnergyBall removes each entry's
        /// Character from MonsterSpawn.Actives first.
        /// </summary>
        public List<GameObject> EnergyBallList = new List<GameObject>();
        public GameObject SkillRedObj;
        public GameObject SkillPurpleObj;
        /// <summary>
        /// The cache holds only inactive balls, while ElectricBallList holds every ball ever
        /// instantiated, cached or flying, and that second list is what ClearAll destroys.
        /// </summary>
        public ArrayList ElectricBallCache = new ArrayList();//闪烁电球缓存池
        public ArrayList ElectricBallList = new ArrayList();//闪烁电球列表
        public ArrayList SkillGreenObjList = new ArrayList();//技能施放中的列表
        private GameObject otherNode;

        /// <summary>
        /// Together with offsetUpperRight, this marks the rectangle around the boss where purple
        /// bombs land: x from -7.5 to 7.5 and y from -9.5 to -0.5.
        /// </summary>
        private Vector2 offsetLowerLeft = new Vector2(-7.5f, -9.5f);
        private Vector2 offsetUpperRight = new Vector2(7.5f, -0.5f);

        Vector3 PlayerPos = Vector3.zero;
        /// <summary>
        /// Keeps the camera 120 units back on z while both camera tweens lerp x and y.
        /// </summary>
        Vector3 zOffset = new Vector3(0, 0, -120);
        private bool cameraToBoss = false;//自动移动镜头
        private bool cameraToPlayer = false;//自动移动镜头
        /// <summary>
        /// Both camera tweens last moveTime seconds, and MoveCameraToBoss and MoveCameraToPlayer
        /// each restart curMoveTime at 0.
        /// </summary>
        private float moveTime = 1f;
        private float curMoveTime = 0;
        /// <summary>
        /// Finds the scene node that parents spawned holes, skill objects and electric balls, and
        /// looks it up again whenever the cached reference compares equal to null.
        /// </summary>
        public GameObject OtherNode {
            get {
                if (otherNode == null) {
                    otherNode = GameObject.Find("Nodes/OtherNode");
                }

                return otherNode;
            }

            set {
                otherNode = value;
            }
        }

        /// <summary>
        /// Default1 is 0 for a room that hasn't been beaten, and FightEnd sets it to 1, so a reload
        /// of a beaten room skips setup and plays the end idle pose. A fresh room gets its holes
        /// locally in both modes, but its columns are spawned here only in single player.
        /// </summary>
        void Start() {
            // Every step below reads MasterPlacement's tile, so without it the room stays
            // uninitialised.
            if (MasterPlacement == null) {
                Debug.LogError("MasterPlacement为空，初始化失败");
                return;
            }

            if (MasterPlacement.TiledObject.Tile.Default1 == 0) {
                CurRoomState = RoomState.Idle;
                Structure.SetData(MasterPlacement.TiledObject.X, MasterPlacement.TiledObject.Y, 0, StructureType.HideSurvey, int.MaxValue, false);
                MasterPlacement.SetPlacementSurveyPoint();
                //创建三个可破坏家具
                if (KNetworkManager.IsMultiple()) {
                    // In multiplayer the server is asked to create the columns for this room key
                    // instead of spawning them locally.
                    Config.Messages.CmdInitOneBossDoor(MultipleKey);
                } else {
                    CreateAllEnergyColumn();
                }
                CreatEnergyBallHole();
            } else {
                CurRoomState = RoomState.End;
                GetComponent<Animator>().Play("V_Object_End_Idle");
            }
        }

        void Update() {

            if (CurRoomState == RoomState.Fight) {
                //检测是否释放大招
                if (CurSkillState == CastingSkillState.None) {
                    // In multiplayer the check runs only when PlayerSync.IsNeareastCharacter
                    // returns true for the boss position, and the client that casts is the one
                    // that sends CmdCastSuperSkill.
                    if (KNetworkManager.IsMultiple()) {
                        if (PlayerSync.IsNeareastCharacter(transform.position.x, transform.position.y)) {
                            CheckForSuperSkill();
                        }
                    } else {
                        CheckForSuperSkill();
                    }

                }

                // The purple skill needs per-frame timing for its bombs, so it runs from here for
                // as long as the purple skill object exists.
                if (SkillPurpleObj != null) {
                    SuperSkillPurple();
                }
            }

            // Example with moveTime 1: half a second after MoveCameraToBoss, the camera is halfway
            // between the stored player position and the boss, both pushed back by zOffset.
            if (cameraToBoss) {
                if (curMoveTime < moveTime) {
                    curMoveTime += Time.deltaTime;
                    Camera.main.transform.position = Vector3.Lerp(PlayerPos + zOffset, transform.position + zOffset, curMoveTime / moveTime);
                } else {
                    cameraToBoss = false;
                }
            }

            // When this tween finishes, it gives back camera following, keyboard input and the
            // guide flag, all of which FightEnd took away.
            if (cameraToPlayer) {
                if (curMoveTime < moveTime) {
                    curMoveTime += Time.deltaTime;
                    Camera.main.transform.position = Vector3.Lerp(transform.position + zOffset, PlayerPos + zOffset, curMoveTime / moveTime);
                } else {
                    Camera.main.GetComponent<CameraManager>().enabled = true;
                    cameraToBoss = false;
                    cameraToPlayer = false;

                    Config.IsCanUseKeyboard = true;
                    Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = false;
                }
            }
        }



        //创建三个可破坏家具
        public void CreateAllEnergyColumn() {
            // The array slot becomes the column's Index and so chooses its skill in
            // BeganSuperSkill: slot 0 (left) is green, slot 1 (front) is red and slot 2 (right) is
            // purple.
            Vector3 centralPos = transform.position;
            Vector3 posLeft = centralPos + new Vector3(-4.5f, -2, 0);
            Vector3 posFront = centralPos + new Vector3(0, -8, 0);
            Vector3 posRight = centralPos + new Vector3(4.5f, -2, 0);
            int tempForce = 5015;

            // All three columns use creature id 5015, the same id ElectricArcBall checks to decide
            // who is hostile.
            ColumnObjList[0] = Config.MonsterSpawn.CreateCreature(posLeft, tempForce).gameObject;
            ColumnObjList[1] = Config.MonsterSpawn.CreateCreature(posFront, tempForce).gameObject;
            ColumnObjList[2] = Config.MonsterSpawn.CreateCreature(posRight, tempForce).gameObject;

            for (int i = 0; i < ColumnObjList.Length; i++) {
                var item = ColumnObjList[i].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>();
                item.Index = i;
                item.ColumnInit();
                item.ControlCenterScript = this;
                // Columns spawned while the room is already in End show their dead sprite.
                if (CurRoomState == RoomState.End) {
                    item.LoadDieSpr();
                }
            }
        }

        /// <summary>
        /// Each hole sits opposite its column. The left and right holes are at y -8 where those
        /// columns are at -2, and the front hole is at -2 where its column is at -8. Each hole gets
        /// its slot as HoleIndex and a back reference to this controller.
        /// </summary>
        public void CreatEnergyBallHole() {
            Vector3 centralPos = transform.position;
            Vector3 posLeft = centralPos + new Vector3(-4.5f, -8f, 0);
            Vector3 posFront = centralPos + new Vector3(0, -2f, 0);
            Vector3 posRight = centralPos + new Vector3(4.5f, -8f, 0);



            for (int i = 0; i < 3; i++) {
                EnergyBallHoleList[i] = Instantiate(EnergyBallHole);
                EnergyBallHoleList[i].transform.SetParent(OtherNode.transform);
                var script = EnergyBallHoleList[i].GetComponent<EnergyBallHole>();
                script.ControlCenter = this;
                script.HoleIndex = i;
            }

            EnergyBallHoleList[0].transform.position = posLeft;
            EnergyBallHoleList[1].transform.position = posFront;
            EnergyBallHoleList[2].transform.position = posRight;
        }

        //检测是否释放大招
        public void CheckForSuperSkill() {
            // Columns are tried in slot order, and the loop stops after the first alive column at
            // full energy. If slots 0 and 2 are both full, only green fires this frame. A missing
            // column or body is logged and skipped.
            for (int i = 0; i < ColumnObjList.Length; i++) {
                if (ColumnObjList[i] == null || ColumnObjList[i].transform.GetComponent<Character>().ExBodyModels == null) {
                    Debug.Log("能量柱列表异常，能量柱为空");
                    continue;
                }
                var column = ColumnObjList[i].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>();

                if (column != null && column.IsAlive) {
                    if (column.CurEnergy >= column.MaxEnergy) {
                        if (KNetworkManager.IsMultiple()) {
                            BeganSuperSkill(i);
                            // The seed sent with the cast is WorldTicks mod 10, so tick 1234, for
                            // example, sends 4.
                            var randomSeed = (short)(Config.WorldTicks % 10);
                            Config.Messages.CmdCastSuperSkill(MultipleKey, i, randomSeed);

                        } else {
                            BeganSuperSkill(i);
                        }

                        break;//一次只可以释放一个大招
                    }
                }
            }
        }

        //大招释放开始
        public void BeganSuperSkill(int columnIndex) {
            if (ColumnObjList[0] == null) {
                return;
            }


            var script = ColumnObjList[columnIndex].transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>();
            // castSkillColumn is stored before the null check. StartSuperSkillGreen, SuperSkillRed
            // and CreatePurpleBossObj later read its position, so they depend on this call having
            // run first.
            castSkillColumn = script;

            if (script == null) {
                return;
            }


            // Emptying the energy keeps this column from qualifying again as soon as CurSkillState
            // returns to None.
            script.CurEnergy = 0;

            script.ChangeBaseImage();

            // Resetting both timers makes SuperSkillPurple count its 1.6-second wind-up and its
            // 9-second limit from this cast.
            nextBombTime = 0;
            superSkillLastTime = 0;

            // The skill follows the column's own Index rather than columnIndex, and any Index
            // outside 0 to 2 falls back to green.
            switch (script.Index) {
                case 0:
                    //绿色闪电大招
                    script.GetComponent<Animator>().SetTrigger("Green");
                    CurSkillState = CastingSkillState.Green;
                    break;
                case 1:
                    //红色加速球大招
                    script.GetComponent<Animator>().SetTrigger("Red");
                    CurSkillState = CastingSkillState.Red;
                    break;
                case 2:
                    //紫色炸弹大招
                    script.GetComponent<Animator>().SetTrigger("Purple");
                    CurSkillState = CastingSkillState.Purple;
                    break;
                default:
                    //绿色闪电大招
                    script.GetComponent<Animator>().SetTrigger("Green");
                    CurSkillState = CastingSkillState.Green;
                    break;
            }

        }

        //绿色大招：召唤10个电球
        public void StartSuperSkillGreen() {
            // Both random streams are rebuilt from GreenSkillSeed at the start of every green
            // cast; GetGreenSkillTarget draws from the first one.
            GreenSkillRandom = new MonoV30Random(GreenSkillSeed);
            GreenSkillRandom2 = new MonoV30Random(GreenSkillSeed);
            var tempPos = castSkillColumn.transform.position;
            var obj = Instantiate(GreenSkillPrefab);
            obj.transform.SetParent(OtherNode.transform);
            obj.transform.position = tempPos;
            // Tracked so that SuperSkillGreenEnd can destroy every green object that is still
            // alive.
            SkillGreenObjList.Add(obj);
            var script = obj.GetComponent<SuperSkillGreen>();
            script.CurAttackNumber = 0;
            script.ControlCenter = this;

            script.Ani.Play("BossV_Green_SkillStart", 0, 0);
        }

        public short GreenSkillSeed = 0;
        public MonoV30Random GreenSkillRandom;
        public MonoV30Random GreenSkillRandom2;

        /// <summary>
        /// In multiplayer the target is drawn from the alive creatures on the player mask within 15
        /// units of the boss, and null is returned when the lookup gives no list; in single player
        /// the target is always the local player object.
        /// </summary>
        public GameObject GetGreenSkillTarget() {
            if (KNetworkManager.IsMultiple()) {
                var list = CheckState.GetAliveCreatureTargetInRange(transform.position, 15f, Config.PlayerMask);
                if (list != null) {
                    var random = Utility.SpecificRandomRange(GreenSkillRandom, 0, list.Count);
                    return list[random].transform.gameObject;
                } else {
                    return null;
                }
            } else {
                return Config.PlayerObj;
            }
        }

        public void SuperSkillGreenEnd() {
            // Walks backwards because FreeSkillGreenObj removes each object from this same list,
            // and a forward loop would skip entries.
            for (int i = SkillGreenObjList.Count - 1; i >= 0; i--) {
                FreeSkillGreenObj((GameObject)SkillGreenObjList[i]);
            }

            CurSkillState = CastingSkillState.None;
        }

        public void FreeSkillGreenObj(GameObject obj) {
            SkillGreenObjList.Remove(obj);
            Destroy(obj);
        }

        //红色大招：加速球
        public void SuperSkillRed() {
            var tempPos = castSkillColumn.transform.position;
            SkillRedObj = Instantiate(RedSkillPrefab);
            SkillRedObj.transform.SetParent(OtherNode.transform);
            SkillRedObj.transform.position = tempPos;
            // The red object takes the casting column as its master.
            SkillRedObj.GetComponent<SuperSkillRed>().MasterEnergyColumn = castSkillColumn;
        }

        /// <summary>
        /// Puts the skill state back to None at once, but only asks the red object's animator to
        /// play End; the object isn't destroyed here.
        /// </summary>
        public void DestroyRedSkillObj() {
            CurSkillState = CastingSkillState.None;

            if (SkillRedObj != null) {
                SkillRedObj.GetComponent<Animator>().SetTrigger("End");
            }
        }

        //紫色大招：炸弹
        private float maxGreenSkillTime = 5f;//绿球技能最大持续时间
        private float maxRedSkillTime = 6;//红球技能最大持续时间
        private float maxPurpleSkillTime = 9f;//紫球技能最大持续时间

        /// <summary>
        /// Seconds since the last bomb volley and since the purple cast began; BeganSuperSkill
        /// zeroes both.
        /// </summary>
        private float nextBombTime = 0;
        private float superSkillLastTime = 0;

        /// <summary>
        /// Worked timing: nextBombTime also grows during the 1.6-second wind-up, so the first
        /// volley fires on the first frame after it. After that a volley of 4 bombs comes at least
        /// every 0.2 seconds, because leftover time is dropped, until 9 seconds, which gives about
        /// 37 volleys.
        /// </summary>
        public void SuperSkillPurple() {
            nextBombTime += Time.deltaTime;
            superSkillLastTime += Time.deltaTime;

            //防止卡在动画开始时间
            if (superSkillLastTime <= 1.6f) {
                return;
            }

            if (nextBombTime >= 0.2f) {
                nextBombTime = 0;
                //超时
                if (superSkillLastTime < maxPurpleSkillTime) {
                    for (int i = 0; i < 4; i++) {
                        // Each bomb lands uniformly inside the offset rectangle around the boss
                        // and explodes on behalf of the casting column's Master.
                        float directionX = Random.Range(transform.position.x + offsetLowerLeft.x, transform.position.x + offsetUpperRight.x);
                        float directionY = Random.Range(transform.position.y + offsetLowerLeft.y, transform.position.y + offsetUpperRight.y);
                        var TargetPos = new Vector3(directionX, directionY, 0);
                        var bomb = Instantiate(PurpleBomb);
                        bomb.transform.position = TargetPos;
                        bomb.GetComponent<BossV_Bomb>().master = castSkillColumn.Master;
                    }
                }
            }

            // The skill ends at the time limit or as soon as the local player character dies, even
            // between volleys.
            if (superSkillLastTime >= maxPurpleSkillTime || (!Config.PlayerCharacter.Alive)) {
                DestroyPurpleSkillObj();
            }
        }

        /// <summary>
        /// Once SkillPurpleObj is set, Update calls SuperSkillPurple every frame of the fight.
        /// </summary>
        public void CreatePurpleBossObj() {
            var tempPos = castSkillColumn.transform.position;
            SkillPurpleObj = Instantiate(PurpleSkillPrefab);
            SkillPurpleObj.transform.SetParent(OtherNode.transform);
            SkillPurpleObj.transform.position = tempPos;
        }

        /// <summary>
        /// Like DestroyRedSkillObj, this resets the skill state and plays End on the object, which
        /// stays referenced in SkillPurpleObj.
        /// </summary>
        public void DestroyPurpleSkillObj() {
            CurSkillState = CastingSkillState.None;

            if (SkillPurpleObj != null) {
                SkillPurpleObj.GetComponent<Animator>().SetTrigger("End");
            }
        }

        //闪烁电球之球
        public GameObject GetElectricBall() {
            // Reuses the most recently freed ball when the cache has one. Only new balls are added
            // to ElectricBallList. Fly time, bounce count and scale are reset in both cases,
            // because a reused ball keeps the values it had when it was freed.
            GameObject obj = null;
            if (ElectricBallCache.Count > 0) {
                obj = (GameObject)ElectricBallCache[ElectricBallCache.Count - 1];
                ElectricBallCache.RemoveAt(ElectricBallCache.Count - 1);
            } else {
                obj = Instantiate(ElectricArcBall);
                obj.transform.SetParent(OtherNode.transform);
                ElectricBallList.Add(obj);
            }

            var script = obj.GetComponent<ElectricArcBall>();
            script.ControlCenter = this;
            script.CurRebound = 0;
            script.CurFlyTime = 0;
            script.Scale = 1;
            obj.SetActive(true);
            return obj;
        }

        /// <summary>
        /// Velocity is zeroed and the ball is parked at its parent's origin before it goes back to
        /// the cache. Free each ball once per GetElectricBall, because every call adds it to the
        /// cache again.
        /// </summary>
        public void FreeElectricBall(GameObject obj) {
            obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(false);
            ElectricBallCache.Add(obj);
        }

        public GameObject ElectricArcBall;
        public GameObject EnergyBallHole;
        public GameObject PurpleBomb;
        public GameObject GreenSkillPrefab;
        public GameObject RedSkillPrefab;
        public GameObject PurpleSkillPrefab;

        private EnergyColumn castSkillColumn;
        private Vector3Int key;

        /// <summary>
        /// The room's key as the server's messages address it: the same value as MultipleKey.
        /// </summary>
        public Vector3Int roomKey {
            get {
                return MultipleKey;
            }

            set {
                MultipleKey = value;
            }
        }

        /// <summary>
        /// Built lazily from the master tile and the current floor: tile (12, 40) on floor 2 gives
        /// (12, 40, 2). A zero key counts as not yet built, so setting Vector3Int.zero makes the
        /// next get rebuild it.
        /// </summary>
        public Vector3Int MultipleKey {
            get {
                if (key == Vector3Int.zero) {
                    key = new Vector3Int(MasterPlacement.TiledObject.X, MasterPlacement.TiledObject.Y, Config.FloorIndex);
                }

                return key;
            }

            set {
                key = value;
            }
        }

        public void StartFightAni() {
            GetComponent<Animator>().SetTrigger("StartFight");
        }

        /// <summary>
        /// Seven x, y pairs added to the boss position, one pair per CreateEndExplosion call, read
        /// at exploedIndex * 2.
        /// </summary>
        private float[] exploedOffsetPos = new float[] { -0.41f, 0.7f, -1.15f, 0.53f, -1.87f, 0.72f, -1.94f, 1.43f, -1.92f, 2.35f, -1.54f, 2.89f, -0.75f, 3f };
        //是第几次爆炸
        int[] brokenPcPlacementId = new int[] { 8023, 8022, 8023, 8022, 8022, 8023, 8022, 8023 };
        //破损机器在总墙体的什么位置
        int[] brokenPcOffset = new int[] { -1, 1, -3, 1, -4, 1, -4, 2, -4, 4, -4, 6, -3, 6, -1, 6 };
        /// <summary>
        /// The ids, the directions and the offset pairs have eight entries each, one more than the
        /// explosion offsets, because the explosion at index 6 also places entry 7.
        /// </summary>
        int[] brokenPcDirection = new int[] { 3, 3, 4, 4, 4, 1, 1, 2 };

        //正式硬控
        public void StartFight() {
            // Every slot of ColumnObjList is dereferenced here, so all three columns must exist
            // before the fight starts.
            CurRoomState = RoomState.Fight;
            foreach (var item in ColumnObjList) {
                item.transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().StartFight();
            }

            if (KNetworkManager.IsMultiple()) {
                Config.Messages.CmdChangeRoomState(MultipleKey, (int)RoomState.Fight);
            }
        }

        /// <summary>
        /// Stage 0 as the server reports it to a joining client: the room is loaded and waits for
        /// its fight to be started, so the columns stay idle and the holes stay shut.
        /// </summary>
        public void StartFight0(bool customHoleTime) {
            CurRoomState = RoomState.Idle;
            CurSkillState = CastingSkillState.None;
            StartFightTicks = 0;
        }

        /// <summary>
        /// Does the same as StartFight, but logs and always sends CmdChangeRoomState without
        /// checking KNetworkManager.IsMultiple.
        /// </summary>
        public void StartFight2(bool customHoleTime) {
            Debug.Log("中控：StartFight()");
            CurRoomState = RoomState.Fight;
            foreach (var item in ColumnObjList) {
                item.transform.GetComponent<Character>().ExBodyModels.GetComponent<EnergyColumn>().StartFight();
            }

            Config.Messages.CmdChangeRoomState(MultipleKey, (int)RoomState.Fight);
        }

        private Vector3 DyingVOffset = new Vector3(-0.28f, 2.24f, 0);
        /// <summary>
        /// Spawns the creature at DyingVOffset from the boss and marks it NoneTarget straight after
        /// spawning.
        /// </summary>
        public void CreateDyingV() {
            Vector3 pos = transform.position + DyingVOffset;
            int force = 5017; //dyingV的ID
            var tileX = Structure.WorldPosToAbsPos(pos.x);
            var tileY = Structure.WorldPosToAbsPos(pos.y);
            var tempCharacter = Config.MonsterSpawn.CreateCreature(pos, (int)force);
            tempCharacter.type = CharacterType.NoneTarget;
        }

        private int offSetBedX = 2;
        private int offSetBedY = 5;

        private Vector3 bossDropOffset = new Vector3(-0.72f, 2.3f, 0);
        /// <summary>
        /// Rolls the drop of creature id 5010 at bossDropOffset and counts one KillMoster step for
        /// that same id.
        /// </summary>
        public void BossDrop() {
            Vector3 pos = transform.position + bossDropOffset;
            int force = 5010;
            Config.DropItems.CreatureDeadDrop(force, pos, false);
            Achievement.SetAchievement(force, AchievementType.KillMoster, 1);
        }

        /// <summary>
        /// Each call does the next step of the end sequence: it explodes, places one broken piece
        /// of furniture and advances exploedIndex. Example at index 0: an explosion at the boss
        /// plus (-0.41, 0.7) with the attack's own type, then furniture 8023 facing 3 at tile (X-1,
        /// Y+1). Indices 2 and 4 use explosion type 2 instead.
        /// </summary>
        public void CreateEndExplosion() {
            WeaponAttack wa = new WeaponAttack();
            Vector3 pos = transform.position + new Vector3(exploedOffsetPos[exploedIndex * 2], exploedOffsetPos[exploedIndex * 2 + 1], 0);
            if (exploedIndex == 2 || exploedIndex == 4) {
                Explosive.CreatExploed(pos, wa, 2, null);
            } else {
                Explosive.CreatExploed(pos, wa, wa.ExploedType, null);
            }

            //破坏机器
            int tileX = MasterPlacement.TiledObject.X + brokenPcOffset[exploedIndex * 2];
            int tileY = MasterPlacement.TiledObject.Y + brokenPcOffset[exploedIndex * 2 + 1];
            PlacementSetup.SetFurniture(tileX, tileY, brokenPcPlacementId[exploedIndex], brokenPcDirection[exploedIndex], false);

            //S形最后一个要额外设置
            if (exploedIndex == 6) {
                exploedIndex++;
                tileX = MasterPlacement.TiledObject.X + brokenPcOffset[exploedIndex * 2];
                tileY = MasterPlacement.TiledObject.Y + brokenPcOffset[exploedIndex * 2 + 1];
                PlacementSetup.SetFurniture(tileX, tileY, brokenPcPlacementId[exploedIndex], brokenPcDirection[exploedIndex], false);
            }

            exploedIndex++;

        }

        private int exploedIndex;
        private float castTime = 0;
        /// <summary>
        /// Writing Default1 as 1 is what Start checks to load this room straight into End. Keyboard
        /// input and camera following stay off until MoveCameraToPlayer's tween finishes in Update.
        /// </summary>
        public void FightEnd() {
            CurRoomState = RoomState.End;

            Structure.SetData(MasterPlacement.TiledObject.X, MasterPlacement.TiledObject.Y, 1, StructureType.Default1, int.MaxValue, false);
            GetComponent<Animator>().SetTrigger("End");

            Config.IsCanUseKeyboard = false;
            Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = true;

            MoveCameraToBoss();

            // ClearAll also resets CurSkillState through the red and purple end methods; after it,
            // the broken columns and holes are placed as furniture.
            ClearAll();

            CreateBrokenEnergyColumnAndHole();
        }

        /// <summary>
        /// The player position is captured once, so the tween runs toward the boss from a fixed
        /// start point even if the player moves.
        /// </summary>
        public void MoveCameraToBoss() {
            PlayerPos = Config.PlayerObj.transform.position;
            //关闭镜头跟随
            Camera.main.GetComponent<CameraManager>().enabled = false;
            cameraToBoss = true;
            cameraToPlayer = false;
            curMoveTime = 0;
        }

        /// <summary>
        /// Takes the current player position as the tween's end point; camera following stays off
        /// until Update finishes the tween.
        /// </summary>
        public void MoveCameraToPlayer() {
            PlayerPos = Config.PlayerObj.transform.position;
            //关闭镜头跟随
            Camera.main.GetComponent<CameraManager>().enabled = false;
            cameraToBoss = false;
            cameraToPlayer = true;
            curMoveTime = 0;
        }

        //清理能量球
        public void ClearAll() {
            foreach (var item in EnergyBallHoleList) {
                if (item != null) {
                    Destroy(item);
                }
            }

            foreach (GameObject item in ElectricBallList) {
                Destroy(item);
            }

            ElectricBallList.Clear();
            ElectricBallCache.Clear();

            // Column and energy-ball creatures are removed here only in single player.
            if (!KNetworkManager.IsMultiple()) {
                ClearColumn();
                ClearEnergyBall();
            }

            // These two calls also set CurSkillState back to None.
            DestroyRedSkillObj();
            DestroyPurpleSkillObj();
        }

        private void ClearEnergyBall() {
            foreach (var item in EnergyBallList) {
                if (item != null && item.GetComponent<Character>() != null) {
                    Config.MonsterSpawn.Actives.Delete(item.GetComponent<Character>());
                }
            }
            EnergyBallList.Clear();
        }

        private void ClearColumn() {
            foreach (var item in ColumnObjList) {
                if (item != null) {
                    Debug.Log("删柱子");
                    Config.MonsterSpawn.Actives.Delete(item.GetComponent<Character>());
                }

            }
        }
        /// <summary>
        /// A finished room places thing 3302 at offset (2, 5) from the master tile each time it is
        /// disabled. An unfinished multiplayer room instead sends CmdTryDeleteFight with the boss
        /// position.
        /// </summary>
        public void OnDisable() {

            ClearAll();

            if (CurRoomState == RoomState.End) {
                int x = MasterPlacement.TiledObject.X + offSetBedX;
                int y = MasterPlacement.TiledObject.Y + offSetBedY;
                PlacementSetup.SetThing(x, y, 3302, -206);
            }

            if (KNetworkManager.IsMultiple()) {
                if (CurRoomState != RoomState.End) {
                    Vector2 centralPos = transform.position;

                    Config.Messages.CmdTryDeleteFight(MultipleKey, centralPos);
                }

            }
        }

        /// <summary>
        /// Drops an unfinished fight on the server when the last player left the room: the local
        /// effects are cleared and the room goes back to its idle stage (the server deletes the
        /// columns and balls by net id). A finished room keeps its end pose.
        /// </summary>
        public void TryDelete() {
            if (CurRoomState == RoomState.End) {
                return;
            }
            ClearAll();
            for (int i = 0; i < ColumnObjList.Length; i++) {
                ColumnObjList[i] = null;
            }
            EnergyBallList.Clear();
            CurSkillState = CastingSkillState.None;
            CurRoomState = RoomState.Idle;
            StartFightTicks = 0;
        }

        /// <summary>
        /// Each tile offset is twice a world offset used at setup: tempOffsetPos matches the
        /// columns and tempOffsetPos2 matches the holes. For example, slot 0 gives thing 8054 at
        /// (X-9, Y-4) and thing 8055 at (X-9, Y-16).
        /// </summary>
        public void CreateBrokenEnergyColumnAndHole() {
            int[] tempOffsetPos = { -9, -4, 0, -16, 9, -4 };
            int[] tempOffsetPos2 = { -9, -16, 0, -4, 9, -16 };

            int tileX = MasterPlacement.TiledObject.X, tileY = MasterPlacement.TiledObject.Y;
            for (int i = 0; i < 3; i++) {
                tileX = MasterPlacement.TiledObject.X + tempOffsetPos[i * 2];
                tileY = MasterPlacement.TiledObject.Y + tempOffsetPos[i * 2 + 1];
                PlacementSetup.SetThing(tileX, tileY, 8054, int.MaxValue);

                tileX = MasterPlacement.TiledObject.X + tempOffsetPos2[i * 2];
                tileY = MasterPlacement.TiledObject.Y + tempOffsetPos2[i * 2 + 1];
                PlacementSetup.SetThing(tileX, tileY, 8055, int.MaxValue);
            }
        }
    }
}
