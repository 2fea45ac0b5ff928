/*
 * Drives a bubble above its owner character that shows either a mission item request or a timed
 * mind image or animation. Update reads the owner's face index every frame, mirrors the bubble's
 * tail pieces and places the bubble from Poses. The mission path runs ShowMission or
 * ShowMissionItem, then DoSetMission and CheckPlayerItemEnough. GiveMissionItem then removes the
 * items, and MissionFinish runs one second later to drop rewards and call ResetMission. The mind
 * path runs StartMind, which schedules StartEnd after the configured duration; MindEnd then hides
 * the bubble. hasMission blocks minds, and OnUIClose cancels every pending Invoke.
 */
using DataBase;
using System;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class Mind : MonoBehaviour
    {
        public GameObject Onwer;
        public Sprite MissionImgLeft;
        public Sprite MissionImgRight;
        public GameObject MissionPanel;
        public GameObject MissionUI;
        //显示任务
        public GameObject MissionLeftTop;
        public GameObject MissionRightBotton;
        public GameObject MissionGiveItemBtn;
        public Text MissionGiveItemText;
        public Animator MissionFinishAni;
        public Image MissionItemImg;
        public MissionItemInfo MissionItemInfo;
        public GameObject MissionItemCountPanel;
        public Text MissionItemNeedCount;
        public Text MissionItemTextMiddle;
        public Text MissionItemBagCount;
        //Mind显示
        public Sprite MindImgLeft;
        public Sprite MindImgRight;
        public GameObject MindImgObj;
        public Image MindImg;
        public GameObject MindObj;
        public GameObject MindLeftTop;
        public GameObject MindRightBotton;
        public Animator MindImgAni;

        /// <summary>
        /// These are local offsets indexed by face index 0 to 3. SetMindPos fills four, and Update
        /// reads one every frame, so they must exist before this object is active.
        /// </summary>
        public Vector3[] Poses;

        /// <summary>
        /// Starts at -1 but is overwritten at the top of each Update before any use.
        /// </summary>
        int lastFaceIndex = -1;
        /// <summary>
        /// Holds the bag count from the latest SetItemBagCountText call.
        /// </summary>
        int lastItemCount = -1;

        /// <summary>
        /// True exactly while curMissionId is nonzero. While it is set, StartMind returns at once.
        /// </summary>
        bool hasMission;
        int curMissionId;
        /// <summary>
        /// The id of the mind now shown. MindEnd resets it to 0, so a repeated StartMind with the
        /// same id is ignored until then, and id 0 is never started.
        /// </summary>
        int curMind;
        private void Start()
        {
            if (MissionGiveItemText != null)
				MissionGiveItemText.text = Config.GetLangText("UIStartGame101");
        }

        void Update()
        {
            if (!this.transform.gameObject.activeSelf)
            {
                return;
            }
            int faceIndex = Onwer.GetComponent<Character>().CharacterModel.FaceIndex;
            lastFaceIndex = faceIndex;
            // The mind panel is checked first. ShowMissionOrMind keeps only one of the two panels
            // active.
            if (this.MindObj.activeSelf)
            {
                SetMindUI();
            }
            else if (this.MissionUI.activeSelf)
            {
                SetMissionUI();
            }
            //设置自身位置、朝向
            this.transform.localPosition = Poses[lastFaceIndex];
        }

        //设置任务UI位置
        void SetMissionUI()
        {
            // Face indexes 2 and 3 use the right-bottom tail, a panel x of -115 and a UI x of
            // 0.15. Indexes 0 and 1 mirror these with the left-top tail, 45 and -0.15. The panel's
            // y is kept.
            Vector2 pos = MissionPanel.GetComponent<RectTransform>().anchoredPosition;
            //更改位置，根据人物方向
            if (lastFaceIndex >= 2)
            {
                MissionLeftTop.SetActive(false);
                MissionRightBotton.SetActive(true);
                MissionPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-115, pos.y);
                MissionUI.transform.localPosition = new Vector3(0.15f, MissionUI.transform.localPosition.y, MissionUI.transform.localPosition.z);
            }
            else
            {
                MissionLeftTop.SetActive(true);
                MissionRightBotton.SetActive(false);
                MissionPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(45, pos.y);
                MissionUI.transform.localPosition = new Vector3(-0.15f, MissionUI.transform.localPosition.y, MissionUI.transform.localPosition.z);
            }
            //判断任务物品是否可交付
            ConfigMission m = ConfigMission.get(curMissionId);
            // The bag is re-read every frame the mission panel shows, so the give button follows
            // inventory changes live.
            SetItemBagCountText(m);
        }
        /// <summary>
        /// Sums the count of the mission item in bag 0 and compares it with ItemNumber. For
        /// example, with 5 needed, 3 owned turns the text red and disables the button, while 5 or
        /// more turns it green and enables it. The layout rebuild lets a wider count resize the
        /// panel in the same frame.
        /// </summary>
        void SetItemBagCountText(ConfigMission m)
        {
            int itemAmount = BaseBag.GetItemCountSum(0, m.ItemId);
            lastItemCount = itemAmount;
            if (lastItemCount >= m.ItemNumber)
            {
                //可交付
                this.MissionItemBagCount.color = Color.green;
                this.MissionGiveItemBtn.GetComponent<Button>().interactable = true;
            }
            else
            {
                this.MissionItemBagCount.color = Color.red;
                this.MissionGiveItemBtn.GetComponent<Button>().interactable = false;
            }
            this.MissionItemBagCount.text = lastItemCount.ToString();
            if (MissionItemCountPanel != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(MissionItemCountPanel.GetComponent<RectTransform>());
            }
        }
        
        void SetMindUI()
        {
            // The same threshold is used here as for the mission UI, but the signs are reversed:
            // face index 2 or 3 puts the mind image at -0.15, while the mission UI goes to +0.15.
            if (lastFaceIndex >= 2)
            {
                this.MindLeftTop.SetActive(false);
                this.MindRightBotton.SetActive(true);
                this.MindImgObj.transform.localPosition = new Vector3(-0.15f, MindImgObj.transform.localPosition.y, MindImgObj.transform.localPosition.z);
            }
            else
            {
                this.MindLeftTop.SetActive(true);
                this.MindRightBotton.SetActive(false);
                this.MindImgObj.transform.localPosition = new Vector3(0.15f, MindImgObj.transform.localPosition.y, MindImgObj.transform.localPosition.z);
            }
        }
        bool isAni;
        float duration;

        string MindImgPath = "0";
        string MindAniPath = "0";
        /// <summary>
        /// Only IsAni equal to 1 counts as animated. duration is later passed to Invoke as seconds.
        /// Both paths keep their previous values until the first call.
        /// </summary>
        void GetMindData(int id)
        {
            DataBase.ConfigMind m = DataBase.ConfigMind.get(id);
            if (m.IsAni == 1)
            {
                isAni = true;
            }
            else
            {
                isAni = false;
            }
            duration = m.Duration;
            MindImgPath = m.ContentImg;
            MindAniPath = m.ContentAni;
        }
        /// <summary>
        /// Reads the creature's mind positions as four x,y pairs. For example, face index 1 takes
        /// elements 2 and 3, so the array needs at least 8 values. z is always 0.
        /// </summary>
        public void SetMindPos(int creatureId)
        {
            Poses = new Vector3[4];
            for (int i = 0; i < 4; i++)
            {
                Poses[i] = new Vector3(DataBase.ConfigCreature.getMindPos(creatureId)[i * 2], DataBase.ConfigCreature.getMindPos(creatureId)[i * 2 + 1], 0);
            }
        }
        /// <summary>
        /// A repeated call with the current id does nothing. ShowMission always re-applies the
        /// mission and also handles id 0.
        /// </summary>
        public void ShowMissionItem(int missionId)
        {
            if (curMissionId == missionId)
            {
                return;
            }
            DoSetMission(missionId);
        }
        /// <summary>
        /// Mission id 0 clears the mission, hides the bubble and stops there. Otherwise the item's
        /// drop texture goes into both the bubble image and the panel image. The tail sprites are
        /// set back to the mission pair, since StartMind swaps in the mind pair.
        /// </summary>
        public void DoSetMission(int missionId)
        {
            curMissionId = missionId;
            hasMission = missionId == 0 ? false : true;
            this.transform.gameObject.SetActive(hasMission);
            if (!hasMission)
            {   
                return;
            }
            int itemId = DataBase.ConfigMission.get(curMissionId).ItemId;
            MissionItemInfo.CurItemId = itemId;
            //MindPanel显示
            string path = ConfigItem.getDropTexture(itemId);
            MindImg.sprite = CustomResources.Load<Sprite>(path);
            MindImg.color = Color.white;
            MindLeftTop.GetComponent<Image>().sprite = MissionImgLeft;
            MindLeftTop.GetComponent<Image>().color = Color.white;
            MindRightBotton.GetComponent<Image>().sprite = MissionImgRight;
            MindRightBotton.GetComponent<Image>().color = Color.white;
            //MissionPanel显示
            MissionItemImg.sprite = CustomResources.Load<Sprite>(path);
            // A texture path of "0" is only logged; the sprites above are still assigned from it.
            if (path == "0")
            {
                Debug.Log("配置了不存在的物品：" + itemId);
            }
            MissionGiveItemBtn.SetActive(true);
            //检查玩家是否拥有足够物品可交付
            CheckPlayerItemEnough();
        }
        /// <summary>
        /// Activates exactly one of the two panels, then rebuilds the count layout so its size is
        /// correct at once.
        /// </summary>
        public void ShowMissionOrMind(bool isShowMission)
        {
            MissionUI.SetActive(isShowMission);
            MindObj.SetActive(!isShowMission);
            if (MissionItemCountPanel != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(MissionItemCountPanel.GetComponent<RectTransform>());
            }
        }
        /// <summary>
        /// Writes the required count first, then refreshes the owned count, its colour and the give
        /// button.
        /// </summary>
        public void CheckPlayerItemEnough()
        {
            ConfigMission m = ConfigMission.get(curMissionId);
            MissionItemNeedCount.text = m.ItemNumber.ToString();
            SetItemBagCountText(m);
        }

        /// <summary>
        /// Counts bag 0 again at the moment of the press. If that is short, only the count text
        /// changes. Otherwise the button is hidden so it cannot be pressed twice, ItemNumber items
        /// are deleted and the finish animation is triggered. Because OnUIClose cancels pending
        /// invokes, disabling this object within that second stops MissionFinish from running.
        /// </summary>
        public void GiveMissionItem()
        {
            ConfigMission m = ConfigMission.get(curMissionId);
            int itemAmount = BaseBag.GetItemCountSum(0, m.ItemId);
            //更新物品个数显示
            MissionItemBagCount.text = itemAmount.ToString();
            //校验背包物品个数 > 完成任务需求个数
            if (itemAmount >= m.ItemNumber)
            {
                this.MissionItemBagCount.color = Color.green;
                this.MissionItemNeedCount.color = Color.green;
                this.MissionItemTextMiddle.color = Color.green;
                MissionGiveItemBtn.SetActive(false);
                //引擎内部扣除
                BaseBag.DeleteItemByCount(0, m.ItemId, m.ItemNumber);
                this.MissionFinishAni.transform.gameObject.SetActive(true);
                MissionFinishAni.SetTrigger("PlayFinishMission");
                //延迟1秒播放任务完成界面
                this.Invoke("MissionFinish", 1);
                
            }
        }

        public void MissionFinish()
        {
            // The reward uses the owner's MissionListId and MissionId, which ResetMission zeroes
            // afterwards, so the reset must stay last.
            Config.DropItems.MissionRewardItem(Onwer.GetComponent<Character>().AnimalData.MissionListId, Onwer.transform.position);                                                          //加载奖励
            // The base money is scaled by a random factor from 0.8 to 1 and by one plus the
            // player's bonus, then truncated. For example, a base of 100 with no bonus gives
            // roughly 80 to 100.
            int total = (int)(ConfigMission.getMoney(Onwer.GetComponent<Character>().AnimalData.MissionId) * UnityEngine.Random.Range(0.8f, 1f) * (1 + Config.PlayerCharacter.MoreMissionMoney));
            Config.DropItems.DropMoney(total, Onwer.transform.position);
            Achievement.SetAchievement(AchievementType.MissionFinish, 1);
            this.ResetMission();
        }

        /// <summary>
        /// Returns while inactive, and this call hides the object itself, so a repeated reset
        /// neither clears the owner again nor sends a second network message.
        /// </summary>
        public void ResetMission()
        {
            if (!this.transform.gameObject.activeSelf)
            {
                return;
            }
            Onwer.GetComponent<Character>().AnimalData.MissionListId = 0;
            Onwer.GetComponent<Character>().AnimalData.MissionId = 0;
            // The owner's AI is set to DoNothing together with the cleared mission ids.
            Onwer.GetComponent<Character>().aiCon.CurState = ActionStateType.DoNothing;
            curMissionId = 0;
            hasMission = false;
            this.OnUIClose();
            this.transform.gameObject.SetActive(hasMission);
            // In multiplayer, the server broadcasts the finish to clients with an Rpc, and a
            // client sends a Cmd to the server instead.
            if (KNetworkManager.IsMultiple())
            {
                if (Mirror.NetworkServer.active)
                {
                    Onwer.GetComponent<CreatureSync>().RpcFinishNpcMission();
                }
                else
                {
                    Onwer.GetComponent<CreatureSync>().CmdFinishNpcMission();
                }
            }
        }

        /// <summary>
        /// CancelInvoke drops both a pending MissionFinish and a pending StartEnd. The text colours
        /// go back to black and the finish animation is hidden for the next mission.
        /// </summary>
        void OnUIClose()
        {
            this.CancelInvoke();
            this.MissionItemBagCount.color = Color.black;
            this.MissionItemNeedCount.color = Color.black;
            this.MissionItemTextMiddle.color = Color.black;
            this.MissionFinishAni.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Disabling ends any mind, so curMind returns to 0 and the next StartMind of the same id
        /// is not ignored.
        /// </summary>
        private void OnDisable()
        {
            OnUIClose();
            MindEnd();
        }

        public void StartMind(MindEnum e)
        {
            StartMind((int)e);
        }

        /// <summary>
        /// Returns while a mission shows or the same mind is already up. The mind panel is chosen
        /// and the mind tail sprites are swapped in. A previous StartEnd timer is cancelled so it
        /// cannot cut this one short. Then either an animator controller or a static sprite is
        /// loaded, and StartEnd is scheduled after duration seconds.
        /// </summary>
        public void StartMind(int id)
        {
            if (hasMission)
            {
                return;
            }
            //正在显示同一个，返回
            if (curMind == id)
            {
                return;
            }
            ShowMissionOrMind(false);
            //背景图片
            this.MindLeftTop.GetComponent<Image>().sprite = MindImgLeft;
            this.MindRightBotton.GetComponent<Image>().sprite = MindImgRight;
            //动作
            this.transform.GetComponent<Animator>().enabled = true;
            //显示
            this.transform.gameObject.SetActive(true);
            this.CancelInvoke();
            //获取Mind描述
            GetMindData(id);
            if (isAni)
            {
                MindImgAni.enabled = true;
                MindImgAni.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(MindAniPath);
            }
            else
            {
                MindImgAni.enabled = false;
                MindImg.sprite = CustomResources.Load<Sprite>(MindImgPath);
            }
            //显示动画
            this.transform.GetComponent<Animator>().SetTrigger("MindStart");
            curMind = id;
            this.Invoke("StartEnd", duration);

            // Only the side with authority over the owner sends the mind id on through the
            // command.
            if (KNetworkManager.IsMultiple() && Onwer != null)
            {
                if (Onwer.GetComponent<CreatureSync>().hasAuthority)
                {
                    Onwer.GetComponent<CreatureSync>().CmdStartMind(id);
                }
            }
        }

        /// <summary>
        /// When active in the hierarchy, this only fires the MindEnd animator trigger. Otherwise
        /// the Animator cannot play, so MindEnd runs directly.
        /// </summary>
        public void StartEnd()
        {
            if (this.transform.gameObject.activeInHierarchy)
            {
                this.transform.GetComponent<Animator>().SetTrigger("MindEnd");
            }
            else
            {
                MindEnd();
            }
        }

        /// <summary>
        /// Disables the animator, hides the bubble and clears curMind, which leaves StartMind free
        /// to show any id again.
        /// </summary>
        public void MindEnd()
        {
            this.transform.GetComponent<Animator>().enabled = false;
            //隐藏（创建时默认隐藏）
            this.transform.gameObject.SetActive(false);
            curMind = 0;
        }

        /// <summary>
        /// Id 0 resets the mission, which has no effect while this object is inactive. Any other id
        /// is always re-applied, unlike ShowMissionItem.
        /// </summary>
        public void ShowMission(int missionId)
        {
            if (missionId == 0)
            {
                this.ResetMission();
                return;
            }
            DoSetMission(missionId);
        }
    }
}
