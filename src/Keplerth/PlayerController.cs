/*
 * Drives the local player's movement, attack input and the outcomes of timed interactions such as
 * gathering, capturing creatures and starting boss fights. FixedUpdate picks a path each physics
 * step: in multiplayer DoNewMoveControl reads keys for the local player, pushes changes through
 * PlayerSync and turns the synced direction flags into velocity for each player copy. Outside
 * multiplayer it falls back to Move, which reads keys directly and slides along obstacles found by
 * short raycasts. While a horse is ridden, both paths steer the horse's rigidbody instead of the
 * character's, and both set facing through WASD2Face and the fly light through SetFlyLight. Attack
 * and StopAttack share ContinuousAttack and isAttackChange so the stop logic runs once per attack,
 * and collar captures go through TargetCompensateSuccess, whose failure counter carries over
 * between calls for the same target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Mirror;
using Newtonsoft.Json;
using TMPro;
using ProtoBuf;
using UnityEngine.UI;
using System;
using Quavora;

namespace Keplerth
{
    //玩家控制角色脚本 
    public class PlayerController : NetworkBehaviour
    {
        public Rigidbody2D cameraRigidBody; //摄像机刚体
        public Rigidbody2D rigidBody;       //角色刚体
        public GameObject GatheringSlider;  //采集进度条
        public AudioSource SoundGathering;  //采集声音
        /// <summary>
        /// Set during Move when a pressed direction's raycast hits a placement collider; all four
        /// are cleared at the start of every Move call.
        /// </summary>
        private bool nearDown;
        private bool nearLeft;
        private bool nearUp;
        private bool nearRight;
        /// <summary>
        /// Bag slot that UsingToCreatureResult uses both to look up the item and to consume one of
        /// it; it is static, so every PlayerController shares it.
        /// </summary>
        public static int UsingItemIndex;      //使用物品index
        public GameObject CatchingSlider;   //捕获进度条
        public GameObject SavingPetSlider;  //拯救宠物进度条
        public GameObject PortalSlider;
        public float HpAlpha;

        /// <summary>
        /// Must be assigned, because SetFlyLight writes to it whenever either movement path sets a
        /// velocity.
        /// </summary>
        public FlyLight PlayerFlyLight;

        /// <summary>
        /// When true, holding the left mouse button calls PlayAttack on every PlayerAttack run;
        /// when false, only the press frame attacks. StopAttack clears it.
        /// </summary>
        public bool ContinuousAttack;

        /// <summary>
        /// While true, FixedUpdate and PlayerActionControl return at once, so no movement or attack
        /// input is processed.
        /// </summary>
        public bool IsInGuide { get { return isInGuide; } set { isInGuide = value; } }
        bool isInGuide = false;

        void Start()
        {
            // Falls back to the Rigidbody2D on this object when none is assigned; both movement
            // paths write velocity to it, so a missing body is reported here with an exception.
            if (rigidBody == null)
                rigidBody = GetComponent<Rigidbody2D>();
            if (rigidBody == null)
            {
                throw new System.ArgumentException("Rigidbody2D未绑定");
            }
        }

        /// <summary>
        /// 初始化玩家位置
        /// </summary>
        public void InitPlayerPos()
        {
            // Fills Config.PlayerCharacter only when it is still null; that character's stored
            // CurPosX, CurPosY and CurFloor then decide the placement, keeping this transform's
            // current z.
            Config.PlayerCharacter ??= GetComponent<Character>();
            Vector3 playerPos = new Vector3(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY, this.transform.position.z);
            SetPlayerPosFar(playerPos, Config.PlayerCharacter.CurFloor);
            // The null-conditional skips the floor display when no GameInfoShow instance exists.
            GameInfoShow.This?.ShowCurFloor(Config.PlayerCharacter.CurFloor);
        }

        /// <summary>
        /// 远距离瞬移
        /// </summary>
        /// <param name="pos">瞬移目标点（世界坐标）</param>
        /// <param name="floor">楼层</param>
        public void SetPlayerPosFar(Vector3 pos, int floor)
        {
            // Delegates entirely to the Character, so the teleport and floor change are handled
            // there.
            Config.PlayerCharacter.SetPlayerPosFar(pos, floor);
        }

        //帧间刷新
        private void FixedUpdate()
        {
            // Order matters: the guide check comes first, then the multiplayer path. Move runs
            // only when DoNewMoveControl reports it did not handle the step, which happens only
            // outside multiplayer.
            if (IsInGuide)
                return;
            if (DoNewMoveControl())
            {
                return;
            }
            //控制移动
            if (!MouseManager.IsFocusOnKeyboardBanGameObject() && Config.PlayerCharacter && Config.PlayerCharacter.Alive && MouseManager.UiState != UIState.EscUIOpen &&
                MouseManager.UiState != UIState.MiniMapUIOpen && MouseManager.UiState != UIState.DNAEditUIOpen &&
                MouseManager.UiState != UIState.ConfirmUIOpen && !Config.PlayerCharacter.IsCanMove())
            {
                // Reached only when keyboard focus is not on a blocking element, the player
                // character exists and is alive, none of the Esc, minimap, DNA-edit or confirm UIs
                // is open, and IsCanMove() returns false.
                Move();

            }

        }
        /// <summary>
        /// Returns false only outside multiplayer; otherwise it handles this copy's movement and
        /// returns true. Flags and speed start from PlayerSync, so remote copies move by the last
        /// synced input, while the local player overwrites them from its keys and sends a command
        /// only when something changed.
        /// </summary>
        bool DoNewMoveControl()
        {
            if (!KNetworkManager.IsMultiple())
            {
                return false;
            }
            PlayerSync sync = GetComponent<PlayerSync>();
            Character character = GetComponent<Character>();
            bool MoveUp = sync.MoveUp;
            bool MoveDown = sync.MoveDown;
            bool MoveLeft = sync.MoveLeft;
            bool MoveRight = sync.MoveRight;
            float MoveSpeed = sync.MoveSpeed;
            if (isLocalPlayer)
            {
                // A local player without Config.PlayerCharacter skips movement but still reports
                // the step as handled, so Move is not tried.
                if (Config.PlayerCharacter == null)
                    return true;
                // All directions start released, so when UI or focus blocks input the local player
                // sends a stop instead of keeping the previous synced flags.
                var result = false;
                MoveRight = result;
                MoveLeft = result;
                MoveDown = result;
                MoveUp = result;
                if (!MouseManager.IsFocusOnKeyboardBanGameObject() && character && character.Alive && MouseManager.UiState != UIState.EscUIOpen &&
                    MouseManager.UiState != UIState.MiniMapUIOpen && MouseManager.UiState != UIState.DNAEditUIOpen &&
                    MouseManager.UiState != UIState.ConfirmUIOpen && !character.IsCanMove())
                {
                    MoveUp = KeyBindings.GetKey(KeyBindingType.MoveUp);
                    MoveDown = KeyBindings.GetKey(KeyBindingType.MoveDown);
                    MoveLeft = KeyBindings.GetKey(KeyBindingType.MoveLeft);
                    MoveRight = KeyBindings.GetKey(KeyBindingType.MoveRight);
                    // 检查碰撞
                    bool check = true;
                    // Without a horse and with the walk box inactive, the obstacle probe is
                    // skipped and every pressed key is kept.
                    if (character.Horse == null && !character.WalkBox.activeSelf)
                    {
                        check = false;
                    }
                    if (check)
                    {
                        // The probe length is the walk collider's radius plus 0.03, reaching just
                        // past its edge; a radius of 0.25 gives 0.28. While riding, the horse's
                        // position and collider are used.
                        Vector2 checkBase = Vector2.zero;
                        float checkDistance = 0;
                        if (character.Horse != null)
                        {
                            checkBase = character.Horse.transform.position;
                            checkDistance = character.Horse.WalkBox.GetComponent<CircleCollider2D>().radius + 0.03f;
                        }
                        else
                        {
                            checkBase = character.transform.position;
                            checkDistance = character.WalkBox.GetComponent<CircleCollider2D>().radius + 0.03f;
                        }
                        if (MoveUp)
                        {
                            // A pressed direction is cancelled outright when a placement collider
                            // lies within the probe, so the player stops against it; the other
                            // axis still moves.
                            var hit = Physics2D.Raycast(checkBase, Vector2.up, checkDistance, Config.PlacementWalkBoxMask);
                            if (hit.collider != null)
                                MoveUp = false;
                        }
                        if (MoveDown)
                        {
                            var hit = Physics2D.Raycast(checkBase, Vector2.down, checkDistance, Config.PlacementWalkBoxMask);
                            if (hit.collider != null)
                                MoveDown = false;
                        }
                        if (MoveLeft)
                        {
                            var hit = Physics2D.Raycast(checkBase, Vector2.left, checkDistance, Config.PlacementWalkBoxMask);
                            if (hit.collider != null)
                                MoveLeft = false;
                        }
                        if (MoveRight)
                        {
                            var hit = Physics2D.Raycast(checkBase, Vector2.right, checkDistance, Config.PlacementWalkBoxMask);
                            if (hit.collider != null)
                                MoveRight = false;
                        }
                    }
                }
                // 检查面向
                int faceIndex = -1;
                // faceIndex stays -1 when no key survives, and the facing checks below then leave
                // the current face alone.
                WASD2Face(MoveUp, MoveLeft, MoveDown, MoveRight, ref faceIndex);
                // 检查移速
                MoveSpeed = character.MoveSpeed;
                // A character speed of 0 falls back to 2.
                if (MoveSpeed == 0)
                {
                    MoveSpeed = 2;
                }
                if (character.Horse != null)
                {
                    // The horse's speed scale applies only while its hunger is above 0; otherwise
                    // the rider's base speed is used.
                    if (character.Horse.AnimalData.SelfAnimalData.CurHunger > 0)
                    {
                        float speedScale = character.Horse.HorseMoveSpeedScale();
                        MoveSpeed *= speedScale;
                    }
                    if (faceIndex >= 0 && character.Horse.CurFaceIndex != faceIndex)
                    {
                        character.Horse.CharacterModel.CurFaceIndex = faceIndex;
                        character.Horse.Face(faceIndex);
                    }
                }
                // The rider's facing is not changed during an attack, while the horse above turns
                // regardless.
                if (!character.IsAttacking() && faceIndex >= 0 && faceIndex != character.CharacterModel.CurFaceIndex)
                {
                    character.CharacterModel.CurFaceIndex = faceIndex;
                    character.Face(faceIndex);
                }
                character.IsWalking = MoveUp || MoveDown || MoveLeft || MoveRight;
                // CmdMoveControl is sent only when the speed or any flag differs from PlayerSync's
                // values, so holding a key steady sends one command rather than one per physics
                // step. While riding, the horse's position is sent.
                if (MoveSpeed != sync.MoveSpeed || MoveUp != sync.MoveUp ||
                    MoveDown != sync.MoveDown || MoveLeft != sync.MoveLeft || MoveRight != sync.MoveRight)
                {
                    Vector3 movePos = character.transform.position;
                    if (character.Horse != null)
                    {
                        movePos = character.Horse.transform.position;
                    }
                    sync.CmdMoveControl(movePos, MoveSpeed, MoveUp, MoveDown, MoveLeft, MoveRight);
                }
            }
            // Runs for local and remote copies alike; with no flag set, the velocity is left as it
            // was. Up wins over down and left wins over right when both are held.
            if (MoveUp || MoveDown || MoveLeft || MoveRight)
            {
                int AxisUp = (MoveUp || MoveDown) ? ((MoveUp) ? 1 : -1) : 0;
                int AxisRight = (MoveLeft || MoveRight) ? ((MoveLeft) ? -1 : 1) : 0;
                // A single-axis move is scaled by 1.414 so its length matches a diagonal: speed 2
                // upward gives (0, 2.828), while up-right gives (2, 2), whose length is also about
                // 2.828.
                if (AxisUp * AxisRight == 0)
                {
                    MoveSpeed *= 1.414f;
                }

                Vector2 newVelocity = new Vector2(AxisRight, AxisUp) * MoveSpeed;
                Character character1 = GetComponent<Character>();
                // While riding, the horse's rigidbody is moved instead of the character's.
                Rigidbody2D moveRigidbody = rigidBody;
                if (character1.Horse != null)
                {
                    moveRigidbody = character1.Horse.GetComponent<Rigidbody2D>();
                }
                moveRigidbody.velocity = newVelocity;
                SetFlyLight(AxisUp, AxisRight);
            }
            return true;
        }

        //控制角色行为
        public void PlayerActionControl()
        {
            // Attacks only while not in the guide, with the player alive and none of the Esc,
            // minimap or DNA-edit UIs open; unlike the movement check, the confirm UI does not
            // block it.
            if (IsInGuide)
                return;
            //控制移动
            if (Config.PlayerCharacter.Alive && MouseManager.UiState != UIState.EscUIOpen &&
                MouseManager.UiState != UIState.MiniMapUIOpen && MouseManager.UiState != UIState.DNAEditUIOpen)
            {
                Attack();
            }
        }

        //控制主角攻击
        public void Attack()
        {
            Config.PlayerCharacter.IsAttacking();
            // Attacks are ignored while the pointer is over a UI element or the player is stunned.
            // isAttackChange records that an attack started, so the stop block below runs once per
            // attack instead of every frame.
            if (!EventSystem.current.IsPointerOverGameObject() && !Config.PlayerCharacter.IsStun())
            {
                PlayerAttack();
                if (Config.PlayerCharacter.IsAttacking())
                {
                    isAttackChange = true;
                }
            }
            // StopAttack runs only after the button is released and the attack itself has ended,
            // and the flag is then cleared.
            if (!Input.GetMouseButton(0) && isAttackChange && !Config.PlayerCharacter.IsAttacking())
            {
                //关闭攻击
                //仅在player行为转非攻击行为时关闭攻击
                //灵活性考虑
                StopAttack();
                isAttackChange = false;
            }
        }

        public void StopAttack()
        {
            // Only the local player in multiplayer sends the stop command; every copy then resets
            // its own visuals below.
            if (KNetworkManager.IsMultiple() && isLocalPlayer)
            {
                GetComponent<PlayerSync>().CmdStopAttack();
            }
            Character character = GetComponent<Character>();
            // Resets the hand's rotation and hides the weapon sprite; the held-weapon pose is
            // shown again except for fists and weapon type 6.
            character.CharacterModel.hand.transform.localRotation = UnityEngine.Quaternion.Euler(0f, 0f, 0f);
            ContinuousAttack = false;
            if (character.Weapon != null)
            {
                character.Weapon.CloseLaser();
                character.Weapon.CloseContinuesAttackSound();
                character.Weapon.GetComponent<SpriteRenderer>().enabled = false;
                if (!character.Weapon.Fist && character.Weapon.Type != 6)
                {
                    character.CharacterModel.ShowWeaponHold();
                }
            }
            // While riding, the rider's face is set to the horse's face, so both face the same way
            // after the attack.
            if (character.Horse != null)
            {
                character.CharacterModel.CurFaceIndex = character.Horse.CharacterModel.FaceIndex;
                character.Face(character.Horse.CharacterModel.FaceIndex);
            }
        }
        void PlayerAttack()
        {
            // The mouse position is converted to world space as the attack target. A press always
            // attacks, while holding the button repeats the attack only when ContinuousAttack is
            // set.
            Vector3 attackPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                Config.PlayerCharacter.PlayAttack(attackPoint, true);

            }
            else if (Input.GetMouseButton(0) && ContinuousAttack)
            {
                Config.PlayerCharacter.PlayAttack(attackPoint, true);
            }
        }

        /// <summary>
        /// 基础移动控制
        /// </summary>
        public void Move()
        {
            // Only the local player moves from the keyboard here; the method returns at once for
            // every other copy.
            if(!KNetworkManager.IsLocalPlayer(this)) {
                return;
            }
            float MoveSpeed = Config.PlayerCharacter.MoveSpeed;
            if (MoveSpeed == 0)
            {
                MoveSpeed = 2;
            }
            float MoveForce = Config.PlayerCharacter.MoveForce;
            bool MoveUp, MoveDown, MoveLeft, MoveRight,
                 MoveUp2, MoveDown2, MoveLeft2, MoveRight2;
            // When keyboard focus is on a blocking element, every direction reads as released, so
            // the else branch below sets IsWalking to false. The second set of flags carries the
            // same values as the first.
            if (!MouseManager.IsFocusOnKeyboardBanGameObject())
            {
                MoveUp = MoveUp2 = KeyBindings.GetKey(KeyBindingType.MoveUp);
                MoveDown = MoveDown2 = KeyBindings.GetKey(KeyBindingType.MoveDown);
                MoveLeft = MoveLeft2 = KeyBindings.GetKey(KeyBindingType.MoveLeft);
                MoveRight = MoveRight2 = KeyBindings.GetKey(KeyBindingType.MoveRight);
            }
            else
            {
                MoveUp = MoveUp2 = MoveDown = MoveDown2 = MoveLeft = MoveLeft2 = MoveRight = MoveRight2 = false;
            }

            int AxisUp = 0;
            int AxisRight = 0;
            // The near flags are recomputed on every call, so a wall found in the previous step
            // does not keep blocking.
            nearDown = false;
            nearLeft = false;
            nearUp = false;
            nearRight = false;
            Rigidbody2D moveRigidbody = rigidBody;
            if (Config.PlayerCharacter.Horse != null)
            {
                moveRigidbody = Config.PlayerCharacter.Horse.transform.GetComponent<Rigidbody2D>();
                if (Config.PlayerCharacter.Horse.AnimalData.SelfAnimalData.CurHunger > 0)
                {
                    float speedScale = Config.PlayerCharacter.Horse.HorseMoveSpeedScale();
                    MoveSpeed *= speedScale;
                    MoveForce *= speedScale;
                }
            }
            if (MoveUp || MoveDown || MoveLeft || MoveRight || MoveUp2 || MoveDown2 || MoveLeft2 || MoveRight2)
            {
                Vector2 newVelocity = new Vector2(0, 0);
                Config.PlayerCharacter.IsWalking = true;
                var AxisX = 0f;
                var AxisY = 0f;
                // Up takes precedence over down, and left over right, when opposite keys are held.
                if (MoveUp || MoveDown || MoveUp2 || MoveDown2)
                {
                    if (MoveUp || MoveUp2)
                    {
                        AxisUp = 1;
                    }
                    else
                    {
                        AxisUp = -1;
                    }
                    AxisY = AxisUp * MoveSpeed;
                }
                if (MoveLeft || MoveRight || MoveLeft2 || MoveRight2)
                {
                    if (MoveLeft || MoveLeft2)
                    {
                        AxisRight = -1;
                    }
                    else
                    {
                        AxisRight = 1;
                    }
                    AxisX = AxisRight * MoveSpeed;
                }
                // 碰撞处理
                bool check = true;
                // Without a horse and with the walk box inactive, no probing is done and the near
                // flags stay false.
                if (Config.PlayerCharacter.Horse == null && !Config.PlayerCharacter.WalkBox.activeSelf)
                {
                    check = false;
                }
                if (check)
                {
                    Vector2 checkBase = Vector2.zero;
                    float checkDistance = 0;
                    if (Config.PlayerCharacter.Horse != null)
                    {
                        checkBase = Config.PlayerCharacter.Horse.transform.position;
                        checkDistance = Config.PlayerCharacter.Horse.WalkBox.GetComponent<CircleCollider2D>().radius + 0.03f;
                    }
                    else
                    {
                        checkBase = Config.PlayerCharacter.transform.position;
                        checkDistance = Config.PlayerCharacter.WalkBox.GetComponent<CircleCollider2D>().radius + 0.03f;
                    }
                    // A near flag is set only when the ray hits and the player is moving toward
                    // that side, so a wall behind does not slow movement away from it.
                    var hitUp = Physics2D.Raycast(checkBase, Vector2.up, checkDistance, Config.PlacementWalkBoxMask);
                    if (hitUp.collider != null && AxisY > 0)
                        nearUp = true;
                    var hitDown = Physics2D.Raycast(checkBase, Vector2.down, checkDistance, Config.PlacementWalkBoxMask);
                    if (hitDown.collider != null && AxisY < 0)
                        nearDown = true;
                    var hitLeft = Physics2D.Raycast(checkBase, Vector2.left, checkDistance, Config.PlacementWalkBoxMask);
                    if (hitLeft.collider != null && AxisX < 0)
                        nearLeft = true;
                    var hitRight = Physics2D.Raycast(checkBase, Vector2.right, checkDistance, Config.PlacementWalkBoxMask);
                    if (hitRight.collider != null && AxisX > 0)
                        nearRight = true;
                }
                // These two blocks rebuild the velocity. With no horizontal input, or with a block
                // on that side, x keeps the rigidbody's current x and y is boosted by 1.414; the
                // second block does the same for the vertical axis. Moving up-right at speed 2
                // against a wall above gives x = 2.828 and y = the current y, so the player slides
                // along the wall.
                if (AxisX == 0 || nearLeft || nearRight)
                {
                    AxisX = moveRigidbody.velocity.x;
                    AxisY = AxisY * 1.414f;
                }
                if (AxisY == 0 || nearDown || nearUp)
                {
                    AxisX = AxisX * 1.414f;
                    AxisY = moveRigidbody.velocity.y;
                }
                newVelocity = new Vector2(AxisX, AxisY);

                moveRigidbody.velocity = newVelocity;
                SetFlyLight(AxisUp, AxisRight);

                int faceIndex = -1;
                WASD2Face(MoveUp, MoveLeft, MoveDown, MoveRight, ref faceIndex);
                WASD2Face(MoveUp2, MoveLeft2, MoveDown2, MoveRight2, ref faceIndex);
                // The horse turns with the keys even during an attack; the rider's own facing is
                // set below, outside the input check, and is held while attacking.
                if (Config.PlayerCharacter.Horse != null && faceIndex >= 0 && faceIndex != Config.PlayerCharacter.Horse.CharacterModel.CurFaceIndex)
                {
                    Config.PlayerCharacter.Horse.CharacterModel.CurFaceIndex = faceIndex;
                    Config.PlayerCharacter.Horse.Face(faceIndex);
                }
            }
            else
            {
                Config.PlayerCharacter.IsWalking = false;
            }
            int faceIndex1 = -1;
            WASD2Face(MoveUp, MoveLeft, MoveDown, MoveRight, ref faceIndex1);
            WASD2Face(MoveUp2, MoveLeft2, MoveDown2, MoveRight2, ref faceIndex1);
            if (!Config.PlayerCharacter.IsAttacking() && faceIndex1 >= 0 && faceIndex1 != Config.PlayerCharacter.CharacterModel.CurFaceIndex)
            {
                Config.PlayerCharacter.CharacterModel.CurFaceIndex = faceIndex1;
                Config.PlayerCharacter.Face(faceIndex1);
            }
        }
        /// <summary>
        /// Maps the movement signs to a target zone for the fly light; for example, vertical 1 with
        /// horizontal -1 gives UpLeft. Any horizontal value other than -1 or 0 is treated as right,
        /// and a vertical value outside -1..1 leaves the zone unchanged.
        /// </summary>
        void SetFlyLight(int vertical, int horizontal)
        {
            if (horizontal == -1)
            {
                switch (vertical)
                {
                    case -1:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.DownLeft;
                        break;
                    case 0:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.Left;
                        break;
                    case 1:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.UpLeft;
                        break;
                }
            }
            else if (horizontal == 0)
            {
                switch (vertical)
                {
                    case -1:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.Down;
                        break;
                    case 0:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.UpRight;
                        break;
                    case 1:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.Up;
                        break;
                }
            }
            else
            {
                switch (vertical)
                {
                    case -1:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.DownRight;
                        break;
                    case 0:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.Right;
                        break;
                    case 1:
                        PlayerFlyLight.TargetFlyZoon = FlyZoon.UpRight;
                        break;
                }
            }
        }
        // 返回：-1，无变化
        void WASD2Face(bool w, bool a, bool s, bool d, ref int faceIndex)
        {
            // Left wins over right, then up, then down, so holding A and W gives 1. faceIndex is
            // left untouched when nothing is pressed, which is why callers start it at -1.
            if (a)
            {
                faceIndex = 1;
            }
            else if (d)
            {
                faceIndex = 3;
            }
            else if (w)
            {
                faceIndex = 2;
            }
            else if (s)
            {
                faceIndex = 0;
            }
        }

        /// <summary>
        /// 采集物品
        /// </summary>
        public void GatheringResult()
        {

            // Dispatches on the tile type of the placement being gathered. The creature and WM69
            // branches also clear the mouse hover state, while the other types hand the placement
            // to DropItems.
            if (MouseManager.GatheringItem != null)
            {
                if (MouseManager.GatheringItem.TiledObject.Tile.Type == TileType.GatheringCreature)
                {
                    var createPos = MouseManager.GatheringItem.transform.position;
                    int placementId = MouseManager.GatheringItem.TiledObject.Tile.PlacementId;
                    int[] creatureIds;
                    // Only the first id from the config list is spawned, so the list must hold at
                    // least one entry.
                    creatureIds = DataBase.ConfigPlacement.getGatherCreature(placementId);
                    var creature = Config.MonsterSpawn.CreateCreature(createPos, creatureIds[0]);
                    // The placement id, world position and current floor are recorded on the
                    // spawned creature.
                    creature.CreatePlacementInfo = new CreaturePlacement
                    {
                        placementId = placementId,
                        x = createPos.x,
                        y = createPos.y,
                        floor = Config.FloorIndex,
                    };
                    // The spawn position is converted to absolute tile coordinates, and the tile
                    // there is reset through SetThing.
                    int x = Structure.WorldPosToAbsPos(createPos.x);
                    int y = Structure.WorldPosToAbsPos(createPos.y);

                    PlacementSetup.SetThing(x, y, 0, int.MaxValue);
                    MouseManager.LastMouseInPlacement = null;
                    MouseManager.tagItemType = TileType.Unknow;
                }
                else if (MouseManager.GatheringItem.TiledObject.Tile.Type == TileType.BrokenWM69)
                {
                    int placementId = MouseManager.GatheringItem.TiledObject.Tile.PlacementId;
                    // Records the gather achievement, stores the position on the dialogue script
                    // for dialogue 1, and then starts that dialogue.
                    Achievement.SetAchievement(placementId, AchievementType.GatherItem, 1);
                    var pos = MouseManager.GatheringItem.transform.position;
                    Config.DialogueScript.brokenWM69Pos = pos;
                    Config.DialogueScript.StartDialogue(1);
                    MouseManager.LastMouseInPlacement = null;
                    MouseManager.tagItemType = TileType.Unknow;
                } else if(MouseManager.GatheringItem.TiledObject.Tile.Type == TileType.Harvester) 
                {
                    Config.DropItems.BatPlacementGathing(MouseManager.GatheringItem, 8);
                }
                else
                {
                    Config.DropItems.PlacementGathing(MouseManager.GatheringItem);
                }
            }
            else
            {
                Debug.Log("目标不存在，操作失败");
            }

        }

        /// <summary>
        /// 使用物品于生物
        /// </summary>
        public void UsingToCreatureResult()
        {
            // Reads the item in bag slot UsingItemIndex; the debug message is logged when the slot
            // is empty or its item is not a use-on-creature item.
            ItemData item = Config.BagInfoScript.GetItem(UsingItemIndex);
            if (item != null && item.type == ItemType.UseToCreature)
            {
                //捕获
                if (Config.PlayerCharacter.UsingTarget != null)
                {
                    // A cage always catches, while a collar rolls against the creature's capture
                    // rate.
                    if (Config.PlayerCharacter.UsingTarget.InUsingType == ItemSubType.Cage)
                    {
                        Config.PlayerCharacter.UsingTarget.Alive = false;
                        Config.DropItems.CreatureCatched(Config.PlayerCharacter.UsingTarget);
                    }
                    else if (Config.PlayerCharacter.UsingTarget.InUsingType == ItemSubType.Collar)
                    {
                        int creatureId = Config.PlayerCharacter.UsingTarget.CreatureId;
                        // The config rate is divided by 1000, so 250 gives a 25% base chance.
                        float baseCaptureRate = DataBase.ConfigCreature.getCaptureRate(creatureId) / 1000f;
                        if (TargetCompensateSuccess(creatureId, baseCaptureRate))
                        {
                            Config.PlayerCharacter.UsingTarget.Alive = false;
                            PetManager.This.CreatePlayerPet(Config.PlayerCharacter.UsingTarget);
                            CompensateTime = 0;
                        }
                        else
                        {
                            Config.PlayerCharacter.UsingTarget.ShowResultFailtInfo();
                        }
                    }
                    // One item is consumed whenever a target exists, whether the collar roll
                    // succeeded or not.
                    Config.BagInfoScript.ConsumeItem(UsingItemIndex, 1);
                }
            }
            else
            {
                Debug.Log("目标不存在，操作失败");
            }

        }
        /// <summary>
        /// Count of consecutive failed rolls against lastTargetId; each failure raises the next
        /// chance by a factor of 1.05.
        /// </summary>
        public int CompensateTime;
        int lastTargetId;
        /// <summary>
        /// 每次捕捉，补偿捕捉成功率，连续捕捉失败后，补偿率递增
        /// </summary>
        public bool TargetCompensateSuccess(int targetId, float rate)
        {
            // Switching to a different creature id restarts the bonus from zero.
            if (targetId != lastTargetId)
            {
                lastTargetId = targetId;
                CompensateTime = 0;
            }
            // Succeeds when the boosted rate reaches a uniform roll in [0, 1]. A base rate of 0.25
            // after three failures becomes 0.25 × 1.05³ ≈ 0.289, and a rate of 1 or more always
            // succeeds.
            bool result = rate * Mathf.Pow(1.05f, CompensateTime) >= UnityEngine.Random.Range(0f, 1f);
            if (result)
            {
                CompensateTime = 0;
                return true;
            }
            CompensateTime++;
            return false;

        }
        /// <summary>
        ///  激活黑白鳗boss门
        /// </summary>
        public void ActiveBlackBossDoorResult()
        {
            if (MouseManager.GatheringItem != null)
            {
                // In multiplayer, the floor and tile coordinates go to the server command.
                // Offline, both boss animators found on the placement's first extra module get the
                // StartFight trigger directly.
                if (KNetworkManager.IsMultiple())
                {
                    var BossMarkTilePlacement = MouseManager.GatheringItem.TiledObject;
                    Config.Messages.CmdBlackManDoorStartFight(Config.FloorIndex, BossMarkTilePlacement.X, BossMarkTilePlacement.Y);
                }
                else
                {
                    var BossVControlCenterScript = MouseManager.GatheringItem.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>();
                    BossVControlCenterScript.BlackBossAni.SetTrigger("StartFight");
                    BossVControlCenterScript.WhiteBossAni.SetTrigger("StartFight");
                }
            }
            else
            {
                Debug.Log("目标不存在，操作失败");
            }
        }
        /// <summary>
        ///  激活白boss房
        /// </summary>
        public void ActiveWhiteBossDoorResult()
        {
            if (MouseManager.GatheringItem != null)
            {
                if (KNetworkManager.IsMultiple())
                {
                    // The tile position is packed with the floor as z and sent with the current
                    // world tick; offline, the fight starts locally through ActiveBossVBattle.
                    var pos = new Vector3Int(MouseManager.GatheringItem.TiledObject.X, MouseManager.GatheringItem.TiledObject.Y, Config.FloorIndex);
                    Config.Messages.CmdActiveBossVBattle(pos, Config.WorldTicks);
                }
                else
                {
                    ActiveBossVBattle(MouseManager.GatheringItem);
                }
            }
            else
            {
                Debug.Log("目标不存在，操作失败");
            }
        }
        /// <summary>
        /// Starts the fight animation on the control center in the placement's first extra module
        /// and moves the room to its fight-prepare state. The default of -1 uses the current world
        /// tick as the start tick, and any other value is taken as given.
        /// </summary>
        public static void ActiveBossVBattle(TilePlacement target, long startFightWorldTicks = -1)
        {
            var BossVControlCenterScript = target.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossVControlCenter>();
            BossVControlCenterScript.StartFightAni();
            BossVControlCenterScript.CurRoomState = BossVControlCenter.RoomState.FightPrepareAni;
            if (startFightWorldTicks == -1)
            {
                BossVControlCenterScript.StartFightTicks = Config.WorldTicks;
            }
            else
            {
                BossVControlCenterScript.StartFightTicks = startFightWorldTicks;
            }
        }

        /// <summary>
        /// Set in Attack when an attack begins and cleared after StopAttack, so the stop runs once
        /// per attack.
        /// </summary>
        bool isAttackChange;
    }
}
