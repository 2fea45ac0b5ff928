/*
 * Runs a character's timed action bars. BeginProgress picks a duration, a completion callback and
 * a bar sprite for the requested ProgressType, resets the bar through ShowSlider, and forwards the
 * start over the network. Update then fills the sleep or normal slider by elapsed time and, on
 * reaching 1, runs EndAction and clears the state through CancleProgress. CurProgressType is the
 * state every method reads, and CancleProgress must see it before resetting it to None, because
 * its per-type cleanup depends on it. Remote copies are driven through RpcBeginProgress and
 * RpcCancelProgress, which only mirror visuals, while SetPlayerSleepImg and SetSleep lay the
 * character on a bed and BreakSleep undoes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// 世界上所有的进度条都通过这个脚本控制,model挂载在PlayerBottomUI的SliderControler对象上
    /// </summary>
    public class SliderControler : MonoBehaviour
    {

        public Slider NormalSlider;
        public Image SliderColor;
        public Character character;

        #region progressTime - 读条时长
        /// <summary>
        /// Divides the base eating time by one plus the character's eating speed bonus and floors
        /// the result at 0.1 seconds. For example, base 2 with a bonus of 0.25 gives 2 / 1.25 = 1.6
        /// s, and a bonus of 30 gives about 0.065, which is raised to 0.1. The setter changes only
        /// the base.
        /// </summary>
        public float EatingTimeRate
        {
            get
            {
                var srcTime = eatingTimeRate / (1 + character.EatingSpeed2);
                return Mathf.Max(0.1f, srcTime);
            }
            set { eatingTimeRate = value; }
        }
        /// <summary>
        /// Scales like EatingTimeRate but with the gathering bonus: the default 1.6 with a bonus of
        /// 1 gives 0.8 s. It also times both boss-door bars and is the starting value for harvester
        /// gathering.
        /// </summary>
        public float GatheringTimeRate
        {
            get
            {
                var srcTime = gatheringTimeRate / (1 + character.GatheringSpeed2);
                return Mathf.Max(0.1f, srcTime);
            }
            set { gatheringTimeRate = value; }
        }
        public float SleepSavingTimeRate
        {
            get { return sleepSavingTimeRate; }
            set { sleepSavingTimeRate = value; }
        }
        /// <summary>
        /// Backed by catchingTimeRate; it times the UsingItemToCreature bar.
        /// </summary>
        public float UsingTimeRate
        {
            get { return catchingTimeRate; }
            set { catchingTimeRate = value; }
        }
        public float SavingPetTimeRate
        {
            get { return savingPetTimeRate; }
            set { savingPetTimeRate = value; }
        }
        public float BuildTimeRate
        {
            get { return buildTimeRate; }
            set { buildTimeRate = value; }
        }
        public float PortalTimeRate
        {
            get { return portalTimeRate; }
            set { portalTimeRate = value; }
        }
        public float NpcOpenDoorTimeRate
        {
            get { return npcOpenDoorTimeRate; }
            set { npcOpenDoorTimeRate = value; }
        }
        #endregion


        public TilePlacement SleepBedPlacement;
        /// <summary>
        /// input
        /// </summary>
        public GameObject SleepNode;
        public GameObject[] SleepDirection; // sleep
        public GameObject[] SleepBody;
        public GameObject[] SleepHair;
        public GameObject[] SleepBed;
        public Slider SleepSlider;
        /// <summary>
        /// The direction node that SetSleep last showed, kept so BreakSleep and the next SetSleep
        /// can hide it.
        /// </summary>
        GameObject SleepDirectionNude;
        public GameObject PlayerModel;
        public GameObject CharShadow;
        /// <summary>
        /// Bed tile coordinates that SetPlayerSleepImg overwrites and SetRelivePos copies into the
        /// character; until a bed is chosen, the inspector values are used.
        /// </summary>
        public int TempReliveBedX = 113;
        public int TempReliveBedY = 111;
        float eatingTimeRate = 2f;
        float gatheringTimeRate = 1.6f;
        float sleepSavingTimeRate = 5f;
        float catchingTimeRate = 5f;
        float savingPetTimeRate = 5f;
        float portalTimeRate = 2f;
        float buildTimeRate = 2f;
        float npcOpenDoorTimeRate = 8f;

        /// <summary>
        /// action
        /// </summary>
        public delegate void ProgressAction();
        public ProgressAction CancleAction;
        /// <summary>
        /// Set per progress type by BeginProgress; Update runs it when the bar fills, and only on
        /// the side that owns the character.
        /// </summary>
        public ProgressAction EndAction;
        /// <summary>
        /// Seconds a full bar takes, set by BeginProgress or received in RpcBeginProgress, and read
        /// every frame by Update.
        /// </summary>
        float progressTimeSecs;

        /// <summary>
        /// progress state
        /// </summary>
        public ProgressType CurProgressType;
        /// <summary>
        /// Bar sprites are picked by index per progress type; BeginProgress and RpcBeginProgress
        /// use the same indexes, so both must change together.
        /// </summary>
        public Sprite[] ProgressColors;
        public AudioSource SoundEat;
        public AudioSource SoundDrink;

        // Update is called once per frame
        void Update()
        {
            if (CurProgressType != ProgressType.None)
            {
                if (CurProgressType == ProgressType.Sleeping)
                {
                    // A bar that is not yet visible is only shown this frame and starts filling on
                    // the next one.
                    if (SleepSlider.gameObject.activeSelf)
                    {
                        // Adds this frame's share of the duration, so the bar fills from 0 to 1 in
                        // progressTimeSecs seconds; with a duration of 0 the step is infinite and
                        // the bar completes on its first advancing frame.
                        SleepSlider.value += Time.deltaTime / progressTimeSecs;
                        if (SleepSlider.value >= 1)
                        {
                            // EndAction runs before CancleProgress, so the callback still sees the
                            // current progress type and the target or hand item that the cleanup
                            // clears afterwards. Without authority, only the visuals are cleared.
                            if (EndAction != null)
                                if (!KNetworkManager.IsMultiple() || character.hasAuthority) EndAction();
                            // Passing false keeps the character asleep after the sleep bar
                            // completes; waking happens only through BreakSleep.
                            if (!KNetworkManager.IsMultiple() || character.hasAuthority) CancleProgress(false);
                            else RpcCancelProgress();
                        }
                    }
                    else
                    {
                        SleepSlider.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (NormalSlider.gameObject.activeSelf)
                    {
                        NormalSlider.value += Time.deltaTime / progressTimeSecs;
                        if (NormalSlider.value >= 1)
                        {
                            if (EndAction != null)
                                if (!KNetworkManager.IsMultiple() || character.hasAuthority) EndAction();
                            if (!KNetworkManager.IsMultiple() || character.hasAuthority) CancleProgress(false);
                            else RpcCancelProgress();
                        }
                    }
                    else
                    {
                        NormalSlider.gameObject.SetActive(true);
                    }
                }
                // For the local player's creature action, a missing or dead target cancels the bar
                // at once.
                if (CurProgressType == ProgressType.UsingItemToCreature && character == Config.PlayerCharacter)
                {
                    if (Config.PlayerCharacter.UsingTarget == null || !Config.PlayerCharacter.UsingTarget.Alive)
                    {
                        CancleProgress(true);
                    }
                }
            }

            if (!KNetworkManager.IsMultiple() || character.hasAuthority)
            {
                // Moving, attacking or dying interrupts any bar and any sleep. BreakSleep also
                // covers a sleep without a SleepBedPlacement, which CancleProgress skips; a second
                // call returns at its IsSleeping check.
                if (IsInProgress() || character.IsSleeping)
                {
                    if (character.IsAttacking() || character.IsWalking ||
                        character.IsBeDying)
                    {
                        CancleProgress(true);
                        BreakSleep(); //结束进度条，醒来
                    }
                }
            }
        }

        // UI interact
        public bool IsInProgress()
        {
            if (CurProgressType == ProgressType.None) return false;
            return true;
        }

        public void BeginProgress(ProgressType progressType)
        {
            character.CharInfoCanvase.SetActive(true);
            // Passing None acts as a cancel request and also breaks sleep.
            if (progressType == ProgressType.None)
            {
                CancleProgress(true);
                return;
            }
            // A running bar of another type is cancelled first so that its per-type cleanup runs.
            // A repeated type keeps its state, except Eating, which is cancelled and restarted;
            // ShowSlider resets the bar to zero in either case.
            if (CurProgressType != ProgressType.None)
            {
                if (progressType != CurProgressType)
                {
                    CancleProgress(true);
                }
                else
                {
                    if (progressType == ProgressType.Eating) // 进食读条现在是每次创建新读条，重新计时
                    {
                        CancleProgress(true);
                    }
                }
            }
            CurProgressType = progressType;
            switch (progressType)
            {
                case ProgressType.Eating:
                    // Eating reads the food at PlayerHunger.EatFoodIndex and sends its id so that
                    // peers can show it in hand.
                    progressTimeSecs = EatingTimeRate;
                    EndAction = EatResult;
                    Config.PlayerCharacter.GetComponent<CharacterModel>().ShowHandItem();
                    SliderColor.sprite = ProgressColors[7];
                    CmdBeginProgress(ProgressType.Eating, Config.BagInfoScript.GetItem(PlayerHunger.EatFoodIndex).id, progressTimeSecs);
                    break;
                case ProgressType.Gathering:
                    progressTimeSecs = GatheringTimeRate;
                    // Harvester gathering splits the duration into per-drop periods: the base is
                    // scaled by a per-placement factor and then divided by 8. With the default
                    // rate 1.6 and id 3381, 1.6 × 4 = 6.4, then 6.4 / 8 = 0.8 s; other harvester
                    // ids skip the multiplier but are still divided.
                    if (MouseManager.GatheringItem != null && MouseManager.GatheringItem.TiledObject.Tile.Type == TileType.Harvester)
                    {
                        if (MouseManager.GatheringItem.TiledObject.Tile.PlacementId == 3381)
                        {
                            progressTimeSecs *= 4f;//96秒
                        }
                        else if (MouseManager.GatheringItem.TiledObject.Tile.PlacementId == 3382)
                        {
                            progressTimeSecs *= 3.47f;//83.3秒
                        }
                        else if (MouseManager.GatheringItem.TiledObject.Tile.PlacementId == 3383)
                        {
                            progressTimeSecs *= 3.07f;//73.7秒
                        }
                        else if (MouseManager.GatheringItem.TiledObject.Tile.PlacementId == 3384)
                        {
                            progressTimeSecs *= 2.6f;//62.5秒
                        }
                        progressTimeSecs /= 8f;//设计时，煤矿机产出时间为96秒，分为8分，12秒，这里再除以8，进度条12秒读完，煤矿机掉落一次
                        // Stops a repeat left from an earlier gather so that two drop timers never
                        // run together.
                        CancelInvoke("HarvesterInvoke");
                        int gatheringNum = DropItems.GetBatPlacementGathingNum(MouseManager.GatheringItem);
                        // With several drops, one drop fires every period and the bar is stretched
                        // to cover them all; gatheringNum 3 at 0.8 s gives a drop every 0.8 s and
                        // a 2.4 s bar. With one drop or fewer, no repeat starts and the bar lasts
                        // one period.
                        if (gatheringNum > 1)
                        {
                            InvokeRepeating("HarvesterInvoke", progressTimeSecs, progressTimeSecs);
                            progressTimeSecs *= gatheringNum;//8倍加速时，进度条读的快，煤矿机产出依旧是正常倍速，所以这里进度条变慢，执行12秒
                        }
                        MouseManager.StartHarvesterLoading();
                    }

                    // The result comes from this character's PlayerController, so gathering needs
                    // that component on the same object.
                    EndAction = character.GetComponent<PlayerController>().GatheringResult;
                    SliderColor.sprite = ProgressColors[4];
                    CmdBeginProgress(ProgressType.Gathering, 0, progressTimeSecs);
                    break;
                case ProgressType.Sleeping:
                    // Sleep sets no bar sprite and fills SleepSlider instead of NormalSlider.
                    progressTimeSecs = SleepSavingTimeRate;
                    EndAction = EndSleepProgress;
                    CmdBeginProgress(ProgressType.Sleeping, 0, progressTimeSecs);
                    break;
                case ProgressType.UsingItemToCreature:
                    progressTimeSecs = UsingTimeRate;
                    EndAction = character.GetComponent<PlayerController>().UsingToCreatureResult;
                    Config.PlayerCharacter.GetComponent<CharacterModel>().ShowHandItem();
                    SliderColor.sprite = ProgressColors[5];
                    // Sends the id of the currently chosen bag item so that peers can show it in
                    // hand.
                    CmdBeginProgress(ProgressType.UsingItemToCreature, Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex).id, progressTimeSecs);
                    break;

                case ProgressType.SavingPet:
                    progressTimeSecs = SavingPetTimeRate;
                    EndAction = MasterSavePet;
                    SliderColor.sprite = ProgressColors[10];
                    CmdBeginProgress(ProgressType.SavingPet, 0, progressTimeSecs);
                    break;
                case ProgressType.Portaling:
                    progressTimeSecs = PortalTimeRate;
                    // 烽火台瞬间发射
                    if (Config.PortalManager.PortalItem != null && DataBase.ConfigPlacement.getType(Config.PortalManager.PortalItem.TiledObject.Tile.PlacementId) == (int)TileType.DungeonMonitor)
                    {
                        // A zero duration makes Update complete the bar on its first advancing
                        // frame.
                        progressTimeSecs = 0;
                    }
                    EndAction = Config.PortalManager.OpenPortalPlacement;
                    SliderColor.sprite = ProgressColors[5];
                    CmdBeginProgress(ProgressType.Portaling, 0, progressTimeSecs);
                    break;
                case ProgressType.ActiveBlackBoss:
                    progressTimeSecs = GatheringTimeRate;
                    EndAction = character.GetComponent<PlayerController>().ActiveBlackBossDoorResult;
                    SliderColor.sprite = ProgressColors[4];
                    CmdBeginProgress(ProgressType.ActiveBlackBoss, 0, progressTimeSecs);
                    break;
                case ProgressType.ActiveWhiteBoss:
                    progressTimeSecs = GatheringTimeRate;
                    EndAction = character.GetComponent<PlayerController>().ActiveWhiteBossDoorResult;
                    SliderColor.sprite = ProgressColors[4];
                    CmdBeginProgress(ProgressType.ActiveWhiteBoss, 0, progressTimeSecs);
                    break;
                case ProgressType.BuildingPlacement:
                    progressTimeSecs = BuildTimeRate;
                    // The building callbacks are static on PlacementSetup; if the bar is stopped,
                    // CancleProgress clears PlacementSetup.IsSettingPlacement.
                    EndAction = PlacementSetup.DoBuild;
                    SliderColor.sprite = ProgressColors[7];
                    CmdBeginProgress(ProgressType.BuildingPlacement, 0, progressTimeSecs);
                    break;
                case ProgressType.DeletePlacement:
                    progressTimeSecs = BuildTimeRate;
                    EndAction = PlacementSetup.DeletePlacement;
                    SliderColor.sprite = ProgressColors[7];
                    CmdBeginProgress(ProgressType.DeletePlacement, 0, progressTimeSecs);
                    break;
                case ProgressType.NpcOpenDoor:
                    progressTimeSecs = NpcOpenDoorTimeRate;
                    EndAction = NpcOpenDoorResult;

                    // Uses this object's CharacterModel rather than the player's, and sends the
                    // same item id so that peers load the same sprite.
                    GetComponent<CharacterModel>().LoadFoodSprite(901);
                    GetComponent<CharacterModel>().ShowHandItem();
                    SliderColor.sprite = ProgressColors[7];
                    CmdBeginProgress(ProgressType.NpcOpenDoor, 901, progressTimeSecs);
                    break;
                case ProgressType.None:
                    break;
            }
            // Resets the matching slider to zero and shows it; it has to follow the type switch
            // because it reads CurProgressType.
            ShowSlider();
        }
        public void CmdBeginProgress(ProgressType progressType, int itemId, float progressTimeSecs)
        {
            // Only the owning side of a multiplayer session forwards the start; in single player
            // nothing is sent.
            if (KNetworkManager.IsMultiple() && character.hasAuthority)
                character.GetComponent<CreatureSync>().CmdBeginProgress((int)progressType, itemId, progressTimeSecs);
        }
        /// <summary>
        /// Mirrors a start received from the network. It takes the sender's duration as is, sets no
        /// EndAction and does not cancel what was running, since Update runs results only on the
        /// owning side. Sleeping and None fall through the switch and only update the slider.
        /// </summary>
        public void RpcBeginProgress(int progressType, int itemId, float _progressTimeSecs)
        {
            character.CharInfoCanvase.SetActive(true);
            CurProgressType = (ProgressType)progressType;
            progressTimeSecs = _progressTimeSecs;

            switch ((ProgressType)progressType)
            {
                case ProgressType.Eating:
                    GetComponent<CharacterModel>().LoadFoodSprite(itemId);
                    GetComponent<CharacterModel>().ShowHandItem();
                    SliderColor.sprite = ProgressColors[7];
                    break;
                case ProgressType.Gathering:
                    SliderColor.sprite = ProgressColors[4];
                    break;
                case ProgressType.UsingItemToCreature:
                    GetComponent<CharacterModel>().LoadFoodSprite(itemId);
                    GetComponent<CharacterModel>().ShowHandItem();
                    SliderColor.sprite = ProgressColors[5];
                    break;
                case ProgressType.SavingPet:
                    SliderColor.sprite = ProgressColors[10];
                    break;
                case ProgressType.Portaling:
                    SliderColor.sprite = ProgressColors[5];
                    break;
                case ProgressType.ActiveBlackBoss:
                case ProgressType.ActiveWhiteBoss:
                    SliderColor.sprite = ProgressColors[4];
                    break;
                case ProgressType.BuildingPlacement:
                case ProgressType.DeletePlacement:
                    SliderColor.sprite = ProgressColors[7];
                    break;
                case ProgressType.NpcOpenDoor:
                    GetComponent<CharacterModel>().LoadFoodSprite(itemId);
                    GetComponent<CharacterModel>().ShowHandItem();
                    SliderColor.sprite = ProgressColors[7];
                    break;
            }
            ShowSlider();
        }
        public void EndSleepProgress()
        {
            // Runs when the sleep bar fills and opens the confirm dialog with the sleep relive
            // source; the character stays asleep.
            Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>().OpenConfirmUI(FunctionSourse.SleepBindRelivePos);
        }
        public void MasterSavePet()
        {
            // Requires UsingTarget to still be set when the bar fills.
            Config.PlayerCharacter.UsingTarget.PetSaved(false);
        }
        public void CancleProgress(bool isBreakSleep = true)
        {
            // The per-type cleanup below reads CurProgressType, so it must run before the type is
            // reset to None.
            CloseSlider();
            // Sleep is broken only while lying on a placed bed and only when the caller asks for
            // it; Update passes false on normal completion.
            if (SleepBedPlacement != null && isBreakSleep)
            {
                BreakSleep();
            }
            if (CurProgressType == ProgressType.Eating)
            {
                SoundEat.Stop();
                Config.PlayerCharacter.GetComponent<CharacterModel>().HiddenHandItem();
            }
            else if (CurProgressType == ProgressType.Gathering)
            {
                // Ends the harvester loading state and any drop repeat that BeginProgress started.
                MouseManager.EndHarvesterLoading();
                CancelInvoke("HarvesterInvoke");
                Config.PlayerObj.GetComponent<PlayerController>().SoundGathering.Stop();
            }
            else if (CurProgressType == ProgressType.UsingItemToCreature)
            {
                // Releases the creature so that it is no longer marked as being used.
                if (Config.PlayerCharacter.UsingTarget)
                {
                    Config.PlayerCharacter.UsingTarget.InUsingType = ItemSubType.Other;
                    Config.PlayerCharacter.UsingTarget = null;
                }
                Config.PlayerCharacter.GetComponent<CharacterModel>().HiddenHandItem();
            }
            else if (CurProgressType == ProgressType.BuildingPlacement || CurProgressType == ProgressType.DeletePlacement)
            {
                PlacementSetup.IsSettingPlacement = false;
            }
            else if (CurProgressType == ProgressType.SavingPet)
            {
                if (Config.PlayerCharacter.UsingTarget != null) Config.PlayerCharacter.UsingTarget.SavedByWho = null;
                Config.PlayerCharacter.UsingTarget = null;
            }
            else if (CurProgressType == ProgressType.NpcOpenDoor)
            {
                GetComponent<CharacterModel>().HiddenHandItem();
            }

            CurProgressType = ProgressType.None;
            // The owning side tells the server; remote copies are cleared through
            // RpcCancelProgress.
            if (KNetworkManager.IsMultiple() && character.hasAuthority)
                character.GetComponent<CreatureSync>().CmdCancelProgress();
        }
        /// <summary>
        /// Visual-only cancel for remote copies: it skips the per-type cleanup and hides the hand
        /// item whatever the type.
        /// </summary>
        public void RpcCancelProgress()
        {
            CloseSlider();
            CurProgressType = ProgressType.None;
            character.GetComponent<CharacterModel>().HiddenHandItem();
        }
        /// <summary>
        /// Shows only the slider that matches the type, starting from zero; None closes both.
        /// </summary>
        void ShowSlider()
        {
            if (CurProgressType != ProgressType.None)
            {
                if (CurProgressType != ProgressType.Sleeping)
                {
                    NormalSlider.value = 0;
                    NormalSlider.gameObject.SetActive(true);
                }
                else
                {
                    SleepSlider.value = 0;
                    SleepSlider.gameObject.SetActive(true);
                }
            }
            else
            {
                CloseSlider();
            }
        }
        void CloseSlider()
        {
            NormalSlider.value = 0;
            NormalSlider.gameObject.SetActive(false);
            // SleepSlider is checked before use here because it may be unassigned.
            if (SleepSlider != null)
            {
                SleepSlider.value = 0;
                SleepSlider.gameObject.SetActive(false);
            }
        }
        public void BreakSleep()
        {
            // Returns early when the character is awake, so a repeated call does nothing.
            if (!character.IsSleeping) return;
            // The sleep buff is removed from Config.PlayerCharacter, not from this character.
            Config.PlayerCharacter.GetComponent<BuffControl>().DetachBuff((int)BuffType.Sleep);//break
            // Undoes the Static body that SetSleep set.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            // The collision box comes back only when the character is not riding.
            if (character.Horse == null)
            {
                character.BodyMutexBox.SetActive(true);
            }
            else
            {
                character.BodyMutexBox.SetActive(false);
            }
            if (SleepDirectionNude) SleepDirectionNude.SetActive(false);
            PlayerModel.SetActive(true);
            CharShadow.SetActive(true);
            character.ParticleNode.SetActive(true);
            character.IsSleeping = false;
            PlayerSync playerSync = GetComponent<PlayerSync>();
            // Only the local player's copy reports the wake-up to the server.
            if (KNetworkManager.IsMultiple() && playerSync != null)
                if (playerSync.isLocalPlayer)
                    playerSync.CmdBreakSleep();
            if (SleepBedPlacement != null)
            {
                // Switches the bed tile back to its off state and forgets the bed.
                SleepBedPlacement.TiledObject.Tile.SetStateSwtich(SleepBedPlacement.TiledObject, false);
                SleepBedPlacement = null;
            }
        }
        public void SetPlayerSleepImg(TilePlacement bedItem)
        {
            // Choosing the bed already in use does nothing; otherwise any earlier sleep is ended
            // first.
            if (SleepBedPlacement == bedItem) return;
            BreakSleep();
            SleepBedPlacement = bedItem;
            int bedItemId = bedItem.TiledObject.Tile.PlacementId;
            int direction = bedItem.TiledObject.Tile.Direction;
            // Remembers the bed tile for SetRelivePos.
            TempReliveBedX = bedItem.TiledObject.X;
            TempReliveBedY = bedItem.TiledObject.Y;
            if (bedItem.TiledObject.Tile.Type == TileType.Bed)
            {
                SetSleep(bedItemId, direction, bedItem.transform.position);
            }
            else if (bedItem.TiledObject.Tile.Type == TileType.MecoMedBed)
            {
                // This bed type always uses direction 5, shows no sleep bar and applies the sleep
                // buff directly.
                SetSleep(bedItemId, 5, bedItem.transform.position, false);
                Config.PlayerCharacter.GetComponent<BuffControl>().AttachBuff((int)BuffType.Sleep);//sleep
            }
            // Switches the bed tile to its on state; BreakSleep switches it back.
            SleepBedPlacement.TiledObject.Tile.SetStateSwtich(SleepBedPlacement.TiledObject, true);
        }
        public void SetSleep(int bedItemId, int direction, Vector3 pos, bool isNeedProgress = true)
        {
            // A Static body stops physics from moving the sleeping character; BreakSleep restores
            // Dynamic.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            character.BodyMutexBox.SetActive(false);
            SleepNode.transform.position = pos + new Vector3(0, 0, 2);
            int bodyId = character.CharacterModel.parts[(int)SpriteIndex.Body].Id;
            int hairId = character.CharacterModel.parts[(int)SpriteIndex.Hair].Id;
            int isHumanModel = DataBase.ConfigCreature.getIsHumanModel(character.CreatureId);
            string path;
            int dir = 1;
            if (SleepDirectionNude) SleepDirectionNude.SetActive(false);
            // Direction 0 skips all sprite setup but still hides the model and marks the character
            // asleep.
            if (direction != 0)
            {
                // Directions 1 to 4 pick that sprite frame, and higher directions use frame 1. The
                // arrays are indexed by direction − 1, so direction 5 reads SleepBody[4] with the
                // frame-1 body sprite.
                if (direction <= 4)
                {
                    dir = direction;
                }
                else
                {
                    dir = 1;
                }
                path = CharacterCreator.GetBodyTexturePath(isHumanModel, bodyId) + "-" + dir;
                SleepBody[direction - 1].GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(path);
                if (hairId != 0)
                {
                    path = DataBase.ConfigHairTextureInfo.getHairTexturePath(hairId) + "-" + dir;
                    SleepHair[direction - 1].GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(path);
                    SleepHair[direction - 1].SetActive(true);
                }
                else
                {
                    SleepHair[direction - 1].SetActive(false);
                }
                // 正上方有单独的床单向前动画，4方向的床也需要相应调整名字;5方向的床为正上方新增方向，所以还有单独针对5方向床的对应路径
                // 不过现在因为没有一个正上方的人的动画，所以也是先显示正上方人的方向，躺在前方的床上
                if (direction == (int)SpriteDirection.Up)
                {
                    path = DataBase.ConfigPlacement.getTexture(bedItemId) + "-1";
                }
                else
                {
                    // Other directions read frame 1 from the direction folder; for example, dir 2
                    // gives the texture path plus "/2-1".
                    path = DataBase.ConfigPlacement.getTexture(bedItemId) + "/" + dir + "-" + 1;
                }
                SleepBed[direction - 1].GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(path);
                // Remembered so that the next SetSleep or BreakSleep can hide it.
                SleepDirectionNude = SleepDirection[direction - 1];
                SleepDirectionNude.SetActive(true);
            }
            PlayerModel.SetActive(false);
            CharShadow.SetActive(false);
            character.ParticleNode.SetActive(false);
            character.IsSleeping = true;
            if (isNeedProgress)
                BeginProgress(ProgressType.Sleeping);
            PlayerSync playerSync = GetComponent<PlayerSync>();
            // Only the local player's copy reports the sleep to the server.
            if (KNetworkManager.IsMultiple() && playerSync != null)
                if (playerSync.isLocalPlayer)
                    playerSync.CmdSetSleep(bedItemId, direction, pos);

        }
        public void SetRelivePos()
        {
            // Stores the current floor and position, plus the remembered bed tile, as the relive
            // point on the player's Character.
            Config.PlayerObj.GetComponent<Character>().ReliveFloor = Config.FloorIndex;
            Config.PlayerObj.GetComponent<Character>().RelivePosX = Config.PlayerObj.transform.position.x;
            Config.PlayerObj.GetComponent<Character>().RelivePosY = Config.PlayerObj.transform.position.y;
            Config.PlayerObj.GetComponent<Character>().ReliveBedX = TempReliveBedX;
            Config.PlayerObj.GetComponent<Character>().ReliveBedY = TempReliveBedY;
            Debug.Log("保存复活点！");
        }
        public void EatResult()
        {
            // The item is checked before EatFood is called, so the check sees it as it was before
            // eating. Only Food-type items play SoundDrink, at the current effect volume.
            if (Config.BagInfoScript.GetItem(PlayerHunger.EatFoodIndex).type == ItemType.Food)
            {
                SoundDrink.volume = Config.SoundEffectVolume;
                SoundDrink.Play();
            }
            Config.BagInfoScript.EatFood(character, PlayerHunger.EatFoodIndex);
            Config.PlayerCharacter.GetComponent<CharacterModel>().HiddenHandItem();
        }

        public void NpcOpenDoorResult()
        {
            // Only a treasure goblin AI handles this result; any other character, or a missing
            // link in the chain, leaves it doing nothing.
            if (character != null && character.aiCon != null && character.aiCon.ai != null && character.aiCon.ai is AiTreasureGoblin)
            {
                (character.aiCon.ai as AiTreasureGoblin).NpcOpenDoorResult(character.aiCon);
            }
        }

        public void HarvesterInvoke()
        {
            // Each repeat drops one item while the gathered object is still a harvester;
            // CancleProgress stops the repeat.
            if (MouseManager.GatheringItem != null && MouseManager.GatheringItem.TiledObject.Tile.Type == TileType.Harvester)
            {
                Config.DropItems.BatPlacementGathing(MouseManager.GatheringItem, 1);
            }
        }
    }
}
