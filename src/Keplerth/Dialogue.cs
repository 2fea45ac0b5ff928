/*
 * Runs story dialogue from story-line records: StartDialogue sets up the player and the interface,
 * then PlayDialogueSwichAni plays the panel transition and starts the SetInfoById coroutine, which
 * fills the panel for the line's Type. The next step comes from a click (DialogueOnClick), a
 * choice item, or a DialogueAniControl on the current animation, and each of them stores the next
 * line id and calls StartDialogue again. An id of 0 ends the dialogue. CurTalkNPC, NextDialogueId
 * and IsHadePortraitImg carry state from one line to the next. Fixed ids also run scripted steps
 * that place animation objects and spawn or remove story creatures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class Dialogue : MonoBehaviour
    {
        //威廉的决心坐标
        public Vector3 brokenWM69Pos;
        /// <summary>
        /// Written by ClickMatthewDoor and read later by SpwnMatthewSchip, so the door click must
        /// happen before the spawn.
        /// </summary>
        public Vector3 MatthewSchipPos;
        public UnityEngine.UI.Image BackImg;
        public SpriteRenderer ForwardPortraitImg;
        public SpriteRenderer BackPortraitImg;
        public GameObject ChoosePanel;
        /// <summary>
        /// SetInfoById indexes this list directly by option position, so it needs at least as many
        /// items as the largest choice line has Ids.
        /// </summary>
        public List<GameObject> ChooseItems;
        public UnityEngine.UI.Text ChooseTitle;
        public UnityEngine.UI.Image ChooseTitleBg;
        public GameObject TaklPanel;
        public UnityEngine.UI.Text TalkTitle;
        public UnityEngine.UI.Text TalkContent;
        public UnityEngine.UI.Image TalkTitleBg;
        public GameObject NarrationPanel;
        public UnityEngine.UI.Text NarrationTitle;
        public UnityEngine.UI.Text NarrationContent;
        public UnityEngine.UI.Image NarrationTitleBg;
        public GameObject GlobalUI;
        public GameObject DialogueNode;
        public GameObject AnimationPanel;
        /// <summary>
        /// The list is used 1-based through StartAnimation. Elements 0, 1 and 2 are also
        /// repositioned by RepairWm69, ClickMatthewDoor and TalkToDyingV.
        /// </summary>
        public List<GameObject> AnimationList;
        /// <summary>
        /// Set by StartAnimation. Later animation lines send their "Next" trigger to it and store
        /// the following line id on its DialogueAniControl.
        /// </summary>
        public GameObject CurAnimatorObj;

        public Animator DialogueAni;

        //是否隐藏头像框
        public bool IsHadePortraitImg;

        /// <summary>
        /// Line that DialogueOnClick starts next. It is taken from Ids[0] of talk and narration
        /// lines; 0 makes StartDialogue end the dialogue.
        /// </summary>
        public int NextDialogueId;
        /// <summary>
        /// NPC the player is talking to. EndDialogue resets its AI state and clears it, so code
        /// that still needs the NPC must read it first.
        /// </summary>
        public Character CurTalkNPC;
        const int GiveItemListLength = 5;
        /// <summary>
        /// Each row is an item id and a count, consumed row by row by Wm69GiveItem;
        /// GiveItemListLength must match the row count.
        /// </summary>
        int[,] GiveItemList = new int[,]{
        { 601, 3 },
        { 3501, 5 },
        { 3, 3 },
        { 3203, 2 },
        { 3204, 2 }
        };

        public void Update()
        {
            //按下ESC返回上一层UI
            if (this.ChoosePanel.activeSelf && Input.GetKeyDown(KeyCode.Escape))
            {
                // Invoke looks the method up by its name string, so renaming EndDialogue would
                // silently stop Esc from closing a choice.
                this.Invoke("EndDialogue", 0.02f);
            }
        }
        public void StartDialogue(int id)
        {
            // Marks a fake-loading state for the whole dialogue; EndDialogue and OnDisable clear
            // it again.
            Config.PlayerCharacter.GetComponent<SliderControler>().CancleProgress(false);
            Config.IsInFakeLoading = true;
            //强制转头面向playerObj
            if (this.CurTalkNPC != null)
            {
                this.CurTalkNPC.aiCon.Face(Config.PlayerObj.transform.position);
            }
            //重置放置状态
            if (Keplerth.MouseManager.mouseState == MouseState.UsePlacement)
            {
                MouseManager.mouseState = MouseState.HoldPlacement;
                PlacementSetup.PlacementImage.SetActive(false);
            }
            // Id 0 is the end marker reached through NextDialogueId, so any finished chain goes to
            // EndDialogue.
            if (id != 0)
            {
                Config.IsCanUseKeyboard = false;
                Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = true;
                DataBase.ConfigStoryLine curGuide = DataBase.ConfigStoryLine.get(id);
                this.GlobalUI.SetActive(false);
                this.DialogueNode.SetActive(true);
                // SetInfoById waits one frame before it reads the line. The id 5 and 401 steps
                // below therefore run first, so CurTalkNPC, once RepairWm69 has set it, is already
                // in place when the panels fill.
                this.PlayDialogueSwichAni(id, curGuide);
            }
            else
            {
                this.EndDialogue();
            }
            //WM69剧情流程
            if (id == 5)
            {
                // 如指挥控制仓门坏了，就自动修好
                if (!Config.PortalManager.IsExistPortalKey())
                {
                    this.RepairWm69();
                    //添加威廉剧本的指针
                    Config.PortalManager.AddStoryPortal(2, 12, -1, 997);
                }

                this.Wm69GiveItem();

                Achievement.AddWorldClue(13000);
            }
            //我是将死之人
            else if (id == 401)
            {
                this.TalkToDyingV();
            }
        }
        private void EndDialogue()
        {
            this.GlobalUI.SetActive(true);
            this.DialogueNode.SetActive(false);
            this.IsHadePortraitImg = false;
            Config.IsCanUseKeyboard = true;
            Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = false;
            // Clearing the NPC here is why the shop and repair branches copy it to
            // MouseManager.OperatingTarget before they call this.
            ClearTalkNPC();
            Config.IsInFakeLoading = false;
        }
        public void ClearTalkNPC()
        {
            if (this.CurTalkNPC != null)
            {
                this.CurTalkNPC.aiCon.CurState = ActionStateType.DoNothing;
                this.CurTalkNPC = null;
            }
        }
        private void PlayDialogueSwichAni(int id, DataBase.ConfigStoryLine storyLine)
        {
            // With no panel open this is the first line, so the appear animation plays and the
            // portrait flag only records the new line. Later lines pick a transition from the
            // previous portrait state to the new one. For example, a previous line with a portrait
            // followed by PortraitType 0 plays "DialogueNextHavePortraitToNone" and clears the
            // flag.
            if (!ChoosePanel.activeSelf && !TaklPanel.activeSelf && !NarrationPanel.activeSelf)
            {
                DialogueAni.Play("DialogueAppear", 0, 0);
                if (storyLine.PortraitType == 0)
                {
                    this.IsHadePortraitImg = false;
                }
                else
                {
                    this.IsHadePortraitImg = true;
                }
            }
            else if (this.IsHadePortraitImg && storyLine.PortraitType != 0)
            {
                DialogueAni.Play("DialogueNextHavePortraitToHave", 0, 0);
                this.IsHadePortraitImg = true;
            }
            else if (this.IsHadePortraitImg && storyLine.PortraitType == 0)
            {
                DialogueAni.Play("DialogueNextHavePortraitToNone", 0, 0);
                this.IsHadePortraitImg = false;
            }
            else if (!this.IsHadePortraitImg && storyLine.PortraitType != 0)
            {
                DialogueAni.Play("DialogueNextNonePortraitToHave", 0, 0);
                this.IsHadePortraitImg = true;
            }
            else
            {
                DialogueAni.Play("DialogueNextHavePortraitToHave", 0, 0);
                this.IsHadePortraitImg = false;
            }

            // Animation lines hide the front portrait and background at once, before the
            // coroutine's one-frame wait.
            if (storyLine.Type == 3)
            {
                ForwardPortraitImg.enabled = false;
                BackImg.enabled = false;
            }

            StartCoroutine(SetInfoById(id));
        }
        public IEnumerator SetInfoById(int id)
        {
            // Waits one frame so the transition animation and the StartDialogue steps for special
            // ids run before the panel content changes.
            yield return null;
            //找到这句对白的数据
            DataBase.ConfigStoryLine curGuide = DataBase.ConfigStoryLine.get(id);
            //显示背景图
            BackImg.enabled = true;
            //如果没有对白人物
            if (curGuide.Portrait == "0")
            {
                ForwardPortraitImg.enabled = false;
                BackPortraitImg.enabled = false;
            }
            else if (curGuide.PortraitType == 0)
            {
                ForwardPortraitImg.enabled = false;
                BackPortraitImg.enabled = false;
            }
            else if (curGuide.PortraitType == 2)
            {
                ForwardPortraitImg.enabled = false;
                BackPortraitImg.enabled = true;
                BackPortraitImg.sprite = CustomResources.Load<Sprite>(curGuide.Portrait);
            }
            else if (curGuide.PortraitType == 1)
            {
                ForwardPortraitImg.enabled = true;
                BackPortraitImg.enabled = false;
                ForwardPortraitImg.sprite = CustomResources.Load<Sprite>(curGuide.Portrait);
            }
            else
            {
                Debug.LogError("未定义的类型");
            }
            //设置说话的人名
            string talkTitle = Config.GetLangText(curGuide.Title);
            // A translated title of "0" stands for the player, so the player character's name is
            // shown instead.
            if (talkTitle == "0")
            {
                talkTitle = Config.PlayerCharacter.Name;
            }
            Sprite talkTitleRoom = CustomResources.Load<Sprite>(curGuide.TitleImage);
            // All three panels are hidden first, and only the panel for this line's Type is shown
            // again.
            this.ChoosePanel.SetActive(false);
            this.TaklPanel.SetActive(false);
            this.NarrationPanel.SetActive(false);
            //如果是普通对白
            if (curGuide.Type == 1)
            {
                this.TaklPanel.SetActive(true);
                this.TalkTitle.text = talkTitle;
                this.TalkTitleBg.sprite = talkTitleRoom;
                this.TalkContent.text = Config.GetLangText(curGuide.Dialogue);
                NextDialogueId = curGuide.Ids[0];
            }
            //旁白对话
            else if (curGuide.Type == 4)
            {
                this.NarrationPanel.SetActive(true);
                this.NarrationTitle.text = talkTitle;
                this.NarrationTitleBg.sprite = talkTitleRoom;
                this.NarrationContent.text = Config.GetLangText(curGuide.Dialogue);
                NextDialogueId = curGuide.Ids[0];
            }
            //如果是选择对白
            else if (curGuide.Type == 2)
            {
                this.ChoosePanel.SetActive(true);
                this.ChooseTitle.text = talkTitle;
                this.ChooseTitleBg.sprite = talkTitleRoom;
                //l接受这段对白的选项个数
                int ChoseNumber = curGuide.Ids.Length;
                //先关闭所有选项
                foreach (GameObject item in ChooseItems)
                {
                    item.SetActive(false);
                }
                //打开显示的对话选项并设置文本
                for (int i = 0; i < ChoseNumber; i++)
                {
                    ChooseItems[i].SetActive(true);
                    ChooseItems[i].GetComponent<ChooseItem>().ItemImage.enabled = false;
                    ChooseItems[i].GetComponent<ChooseItem>().DefaultText.text = Config.GetLangText(DataBase.ConfigStoryLine.getDialogue(curGuide.Ids[i]));
                    ChooseItems[i].GetComponent<ChooseItem>().ChooseText.text = Config.GetLangText(DataBase.ConfigStoryLine.getDialogue(curGuide.Ids[i]));
                    ChooseItems[i].GetComponent<ChooseItem>().DefaultTextNode.SetActive(true);
                    ChooseItems[i].GetComponent<ChooseItem>().ChooseTextNode.SetActive(false);
                    ChooseItems[i].GetComponent<ChooseItem>().NextDialogueId = DataBase.ConfigStoryLine.getIds(curGuide.Ids[i])[0];
                }
            }
            else if (curGuide.Type == 3)
            {
                ForwardPortraitImg.enabled = false;
                BackImg.enabled = false;
                // The first animation line opens the panel and activates the numbered animation;
                // later ones only fire "Next" on the animator that is already playing. The next
                // line id goes to the animation's DialogueAniControl rather than NextDialogueId,
                // so the animation decides when the dialogue moves on.
                if (!this.AnimationPanel.activeSelf)
                {
                    this.AnimationPanel.SetActive(true);
                    StartAnimation(curGuide.Animation);
                }
                else
                {
                    if (CurAnimatorObj == null)
                    {
                        Debug.LogError("动画错误，找不到当前正在播放的动画控制器！");
                        yield break;
                    }
                    CurAnimatorObj.GetComponent<Animator>().SetTrigger("Next");
                }
                this.CurAnimatorObj.GetComponent<DialogueAniControl>().NextDialogueId = curGuide.Ids[0];
            }
            else if (curGuide.Type == 6)
            {
                // The NPC is handed to MouseManager before EndDialogue clears CurTalkNPC, so the
                // shop still knows whom it belongs to.
                if (CurTalkNPC != null)
                {
                    MouseManager.OperatingTarget = CurTalkNPC.gameObject;
                }
                //关闭对白UI
                this.EndDialogue();
                //打开NPC商店
                Config.GlobalDataMgr.npcShopUI.GetComponent<NpcShop>().OnUIOpen();
                Keplerth.MouseManager.UiState = UIState.ShopUIOpen;
            }
            else if (curGuide.Type == 7)
            {
                // Same hand-over as the shop branch, so the repair interface keeps its target
                // after CurTalkNPC is cleared.
                if (CurTalkNPC != null)
                {
                    MouseManager.OperatingTarget = CurTalkNPC.gameObject;
                }
                //关闭对白UI
                EndDialogue();
                //打开修复
                RepairEquip.This.ShowUI(true, 0.6f, RepairType.BasicRepair);
                MouseManager.UiState = UIState.BagAndRepairUIOpen;
            }
            else
            {
                // Any other Type hides the talk and choice panels and gives keyboard and movement
                // control back to the player.
                this.ChoosePanel.SetActive(false);
                this.TaklPanel.SetActive(false);
                Config.IsCanUseKeyboard = true;
                Config.PlayerObj.GetComponent<PlayerController>().IsInGuide = false;
                ClearTalkNPC();
            }
        }
        public void DialogueOnClick()
        {
            // A NextDialogueId of 0 ends the dialogue through StartDialogue.
            StartDialogue(NextDialogueId);
        }
        public void StartAnimation(int Ani)
        {
            foreach (GameObject item in AnimationList)
            {
                item.SetActive(false);
            }
            // Ani is 1-based: animation number 1 selects AnimationList[0]. Every other entry is
            // deactivated first, so only one animation object is active at a time.
            AnimationList[Ani - 1].SetActive(true);
            CurAnimatorObj = AnimationList[Ani - 1];
        }
        /// <summary>
        /// 需绑定Animation底下每个Ani关闭自身
        /// </summary>
        public void CloseCurAni()
        {
            // Needs CurAnimatorObj, so it runs only after StartAnimation has chosen one.
            CurAnimatorObj.SetActive(false);
            AnimationPanel.SetActive(false);
        }
        public void RepairWm69()
        {
            // The first animation object is placed at the spawn point so its scene lines up with
            // the creature.
            AnimationList[0].transform.position = this.brokenWM69Pos;
            int pos_x = Structure.WorldPosToAbsPos(this.brokenWM69Pos.x);
            int pos_y = Structure.WorldPosToAbsPos(this.brokenWM69Pos.y);
            // Clears the target tile of whatever stands there before the creature is created on
            // it.
            PlacementSetup.SetThing(pos_x, pos_y, 0, int.MaxValue, false, 0);
            // The coordinates are passed by ref, so this call can rewrite pos_x and pos_y; the
            // creature data below uses the values it leaves.
            StructureArea placeData = Structure.GetCurData(ref pos_x, ref pos_y, int.MaxValue, null, int.MaxValue);
            AnimalData createData = new AnimalData()
            {
                X = pos_x,
                Y = pos_y,
                TransPosX = this.brokenWM69Pos.x,
                TransPosY = this.brokenWM69Pos.y,
                DataFloor = placeData.FloorIndex,
                CreatureId = 2301,
                BodyId = 0,
                BronTime = Config.GetCreatureIndex()
            };
            // When creation fails the method returns, so the creature is not recorded in the tile
            // data and CurTalkNPC stays null.
            this.CurTalkNPC = Config.MonsterSpawn.DoCreateAnimal(createData, true, false);
            if (this.CurTalkNPC == null)
            {
                return;
            }
            this.CurTalkNPC.aiCon.Face(Config.PlayerObj.transform.position);
            // The ItemMission state keeps the creature in its story role; ClearTalkNPC later sets
            // it back to DoNothing.
            this.CurTalkNPC.aiCon.CurState = ActionStateType.ItemMission;
            // Records the creature in the tile's data, in addition to creating it in the scene.
            placeData.TileData(pos_x, pos_y).Animals.Add(createData);
        }
        private void Wm69GiveItem()
        {
            int LastCount = 0;
            int ReturnCount = LastCount;
            int LastItemId = 0;
            BagInfo bagInfo = Config.BagInfoScript;
            //交付总共的物品

            for (int i = 0; i < GiveItemListLength; i++)
            {
                // Each iteration builds one item from a GiveItemList row, with the id in column 0
                // and the count in column 1.
                ItemData newItem = new ItemData(GiveItemList[i, 0], GiveItemList[i, 1], true);
                LastItemId = newItem.id;
                LastCount = newItem.count;
                //物品没有进入背包
                if (!BaseBag.AddNewItem(bagInfo.id, ref newItem, bagInfo.MaxBagCount, bagInfo.buttonPath, true, true))
                {
                    //物品掉落
                    Config.DropItems.DropItem(newItem, Config.PlayerObj.transform.position);
                    // The pop-up shows only what actually went into the bag. Example: a row of 5
                    // with newItem.count reading 3 afterwards shows 2, and if all 5 are left
                    // nothing is shown.
                    ReturnCount = newItem.count;
                    if (ReturnCount != LastCount)
                    {
                        Config.ShowGetNewItemUI.NewItemNeedShow(LastItemId, LastCount - ReturnCount);
                    }
                }
                else
                {
                    // When the whole stack fits, the full count from the row is shown.
                    Config.ShowGetNewItemUI.NewItemNeedShow(LastItemId, LastCount);
                }
            }
        }
        //点击马修的门
        public void ClickMatthewDoor()
        {
            TilePlacement curClickAni;
            // Prefers the placement under the mouse when it is a MatthewDoor tile; otherwise it
            // falls back to MouseManager.SpacePlacement.
            if (MouseManager.LastMouseInPlacement != null && MouseManager.LastMouseInPlacement.TiledObject.Tile.Type == TileType.MatthewDoor)
            {
                curClickAni = MouseManager.LastMouseInPlacement;
            }
            else
            {
                curClickAni = MouseManager.SpacePlacement;
            }
            int pos_x = Structure.WorldPosToAbsPos(curClickAni.transform.position.x);
            int pos_y = Structure.WorldPosToAbsPos(curClickAni.transform.position.y);
            AnimationList[1].transform.position = curClickAni.transform.position;
            this.StartDialogue(301);
            SoundsPublic.PlaySound(curClickAni.GetComponent<SoundsController>().TriggerSoundOn, curClickAni.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            // Stored for SpwnMatthewSchip, which rebuilds furniture 3168 and the creature at this
            // same spot.
            this.MatthewSchipPos = curClickAni.transform.position;
            // Replaces the door with furniture 3168, variant 2, using the same Default1 and
            // Default2 values that SpwnMatthewSchip writes.
            Tile Slider = Tile.Tiles.GetFurniture(3168, (byte)2);
            Slider.Default1 = 1;
            Slider.Default2 = 2;
            Config.TiledMap.SetPlacement(pos_x, pos_y, Slider, int.MaxValue, false);
            // Clears the mouse's stored target and item type once the door has been replaced.
            MouseManager.LastMouseInPlacement = null;
            MouseManager.tagItemType = TileType.Unknow;
        }
        public void SpwnMatthewSchip()
        {
            int pos_x = Structure.WorldPosToAbsPos(this.MatthewSchipPos.x);
            int pos_y = Structure.WorldPosToAbsPos(this.MatthewSchipPos.y);
            // Returns when the tile already holds placement 3168 on the current floor, so a
            // repeated call adds neither furniture nor a creature.
            if (Structure.GetPlacementId(pos_x, pos_y, Config.FloorIndex) == 3168)
            {
                return;
            }
            // Writes the furniture, variant and Default1/Default2 values into the structure data
            // itself, matching what ClickMatthewDoor sets on the map.
            Structure.SetFurnitureData(pos_x, pos_y, 3168, (byte)2, int.MaxValue, false);
            Structure.SetData(pos_x, pos_y, 1, StructureType.Default1, int.MaxValue, false);
            Structure.SetData(pos_x, pos_y, 2, StructureType.Default2, int.MaxValue, false);
            // The creature spawns one unit right of and half a unit below the stored door
            // position, then follows the same create, face and record steps as RepairWm69.
            int pos_x_ahead = Structure.WorldPosToAbsPos(this.MatthewSchipPos.x + 1);
            int pos_y_ahead = Structure.WorldPosToAbsPos(this.MatthewSchipPos.y - 0.5f);
            PlacementSetup.SetThing(pos_x_ahead, pos_y_ahead, 0, int.MaxValue, false, 0);
            StructureArea placeData = Structure.GetCurData(ref pos_x_ahead, ref pos_y_ahead, int.MaxValue, null, int.MaxValue);
            AnimalData createData = new AnimalData()
            {
                X = pos_x_ahead,
                Y = pos_y_ahead,
                TransPosX = this.MatthewSchipPos.x + 1,
                TransPosY = this.MatthewSchipPos.y - 0.5f,
                DataFloor = placeData.FloorIndex,
                CreatureId = 2302,
                BodyId = 0,
                BronTime = Config.GetCreatureIndex()
            };
            this.CurTalkNPC = Config.MonsterSpawn.DoCreateAnimal(createData, true, false);
            if (this.CurTalkNPC == null)
            {
                return;
            }
            this.CurTalkNPC.aiCon.Face(Config.PlayerObj.transform.position);
            this.CurTalkNPC.aiCon.CurState = ActionStateType.ItemMission;
            placeData.TileData(pos_x_ahead, pos_y_ahead).Animals.Add(createData);
        }
        //马修处死我
        public void TalkToDyingV()
        {
            // The third animation object is placed where the NPC stood, and the NPC is then
            // removed and the reference dropped.
            AnimationList[2].transform.position = this.CurTalkNPC.transform.position;
            Config.MonsterSpawn.Actives.DeleteByLocal(CurTalkNPC);
            this.CurTalkNPC = null;
        }
        private void OnDisable()
        {
            // Clears the fake-loading flag even when the object is turned off in the middle of a
            // dialogue, because StartDialogue sets it.
            Config.IsInFakeLoading = false;
        }
        public void SkipTalk()
        {
            // Reads the clip playing on layer 0 and jumps it to 99% of its length, so it ends on
            // the next update. It expects at least one clip to be playing on that layer.
            string clipName = this.DialogueAni.GetCurrentAnimatorClipInfo(0)[0].clip.name;
            //当前动画快速结束
            this.DialogueAni.Play(clipName, 0, 0.99f);
        }
    }
    /// <summary>
    /// Forwards calls from an animation object to Config.DialogueScript. NextDialogueId is filled
    /// in by SetInfoById for animation lines.
    /// </summary>
    public class DialogueAniControl : MonoBehaviour
    {
        public int NextDialogueId;
        public GameObject AnimationPanel;
        public void StartAniDialogue()
        {
            //开启下一段Ani对白
            Config.DialogueScript.StartDialogue(NextDialogueId);
        }
        public void CloseAni()
        {
            // The next line starts before the animation closes. Because SetInfoById waits a frame,
            // the panel is already inactive when it runs, so a following animation line opens it
            // again through StartAnimation.
            this.StartAniDialogue();
            //关闭自身的动画
            Config.DialogueScript.CloseCurAni();
        }
        public void SpwnMatthewSchip()
        {
            Config.DialogueScript.SpwnMatthewSchip();
        }
        public void HidePlayerAndWM69()
        {
            // Hides the model root (the parent of parts[0]) and the shadow for the player and the
            // current NPC, and the NPC's info canvas too; each one is skipped when null.
            Character player = Config.PlayerCharacter;
            Character player2 = Config.DialogueScript.CurTalkNPC;
            if (player != null)
            {
                player.CharacterModel.parts[0].parent.SetActive(false);
                player.Shadow.SetActive(false);
            }
            if (player2 != null)
            {
                player2.CharacterModel.parts[0].parent.SetActive(false);
                player2.Shadow.SetActive(false);
                player2.CharInfoCanvase.SetActive(false);
            }
        }
        public void ShowPlayerAndWM69()
        {
            // Reverses HidePlayerAndWM69 for whichever of the two characters is set at the time of
            // the call.
            Character player = Config.PlayerCharacter;
            Character player2 = Config.DialogueScript.CurTalkNPC;
            if (player != null)
            {
                player.CharacterModel.parts[0].parent.SetActive(true);
                player.Shadow.SetActive(true);
            }
            if (player2 != null)
            {
                player2.CharacterModel.parts[0].parent.SetActive(true);
                player2.Shadow.SetActive(true);
                player2.CharInfoCanvase.SetActive(true);
            }
        }
    }
}
