/*
 * Shows the player's current guide tasks and replaces each finished task with its follow-ups.
 * Start builds one GuidanceItem for each id in Achievement's current task list and stores it in
 * ItemDict under that task id. RefreshTask then runs as a loop that reschedules itself, started
 * from Awake. While nextIdList holds ids, each call adds one queued task to the panel; otherwise
 * it asks Achievement for a finished task, removes it, and queues the task's next ids. Hovering
 * shows the close button and highlights every item.
 */
using DataBase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth {
    public class InGameGuidance : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler {
        public GameObject InGameGuidanceItemPrefeb;
        public GameObject Panel;
        public Text CloseText;
        public GameObject CloseBtn;
        /// <summary>
        /// Holds the live items by task id; Dictionary.Add throws if the same id is added twice.
        /// </summary>
        private Dictionary<int, GuidanceItem> ItemDict = new Dictionary<int, GuidanceItem>();
        /// <summary>
        /// Holds follow-up task ids waiting to be shown; each RefreshTask call takes one.
        /// </summary>
        private LinkedList<int> nextIdList = new LinkedList<int>();
        public static InGameGuidance instance;

        void Awake() {
            instance = this;
            // Starts the polling loop one second after creation; every RefreshTask call schedules
            // the next one.
            Invoke("RefreshTask", 1f);
        }
        private void OnEnable() {
            CloseText.text = Config.GetLangText("UIStartGame82");
        }
        void Start() {
            LinkedList<int> curTaskIdList = Achievement.GetCurTaskIdList();
            foreach (int curTaskId in curTaskIdList) {
                // Find returns the node holding this value, so id equals curTaskId.
                int id = curTaskIdList.Find(curTaskId).Value;
                ConfigAchievement task = ConfigAchievement.get(id);
                if (task != null) {
                    GameObject goItem = Instantiate(this.InGameGuidanceItemPrefeb);
                    goItem.SetActive(true);
                    goItem.transform.SetParent(this.Panel.transform);
                    goItem.transform.localPosition = Vector3.zero;
                    goItem.transform.localScale = Vector3.one;
                    // Each new item takes the template's current sibling index, so under the same
                    // parent it lands just before the template and after items added earlier.
                    goItem.transform.SetSiblingIndex(this.InGameGuidanceItemPrefeb.transform.GetSiblingIndex());
                    GuidanceItem script = goItem.GetComponent<GuidanceItem>();
                    script.SetTask(task);
                    this.ItemDict.Add(id, script);
                }
            }
            this.SetInGameGuidanceOn(Config.IsInGameGuidanceOn);
        }
        public void SetInGameGuidanceOn(bool isOn) {
            this.Panel.SetActive(isOn);
        }
        public void ClickClose() {
            Config.GlobalDataMgr.ConfirmUI.GetComponent<ConfirmUI>().OpenConfirmUI(FunctionSourse.InGameGuidance);
        }
        public void SetLang() {
            this.CloseText.text = Config.GetLangText("UIStartGame82");
            foreach (var kv in ItemDict) {
                kv.Value.SetLang();
            }
        }
        public void OnPointerEnter(PointerEventData eventData) {
            this.CloseBtn.SetActive(true);
            foreach(var kv in ItemDict) {
                kv.Value.SetMouseIn();
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            this.CloseBtn.SetActive(false);
            foreach (var kv in ItemDict) {
                kv.Value.SetMouseOut();
            }
        }

        /// <summary>
        /// Rebuilds from Achievement's current list; queued follow-ups are dropped, and the
        /// RefreshTask loop keeps running.
        /// </summary>
        public void Reset() {
            foreach(var kv in ItemDict) {
                kv.Value.Destroy();
            }
            ItemDict.Clear();
            nextIdList.Clear();
            this.Start();
        }

        public void RefreshTask() {
            if (nextIdList.Count > 0) { 
                int nextId = nextIdList.First.Value;
                nextIdList.RemoveFirst();
                // A next id of 0 is skipped but still uses up one turn of the loop.
                if (nextId != 0) {
                    ConfigAchievement task = ConfigAchievement.get(nextId);
                    if (task != null) {
                        // A task is registered as current only when its item is shown.
                        Achievement.AddCurTask(nextId);
                        GameObject goItem = Instantiate(this.InGameGuidanceItemPrefeb);
                        goItem.SetActive(true);
                        goItem.transform.SetParent(this.Panel.transform);
                        goItem.transform.localScale = Vector3.one;
                        goItem.transform.SetSiblingIndex(this.InGameGuidanceItemPrefeb.transform.GetSiblingIndex());
                        GuidanceItem script = goItem.GetComponent<GuidanceItem>();
                        script.SetTask(task);
                        // Matches the hover highlight if the pointer is already over the panel.
                        if (CloseBtn.activeSelf) {
                            script.SetMouseIn();
                        }
                        script.ShowAnim();
                        this.ItemDict.Add(nextId, script);
                    }
                }
                // The 0.42 s gap staggers the appearance of queued tasks.
                Invoke("RefreshTask", 0.42f);
            }else {
                int doneId = Achievement.CheckCurTaskDone();
                if (doneId != 0) {
                    Achievement.RemoveCurTask(doneId);
                    if (ItemDict.ContainsKey(doneId)) {
                        // When the panel is hidden, the item is destroyed at once, since no
                        // animation would be seen.
                        if (Panel.activeInHierarchy) {
                            ItemDict[doneId].HideAnim();    //这一步是主要的动画效果
                        }else {
                            ItemDict[doneId].Destroy();
                        }
                        ItemDict.Remove(doneId);
                    }
                    // Follow-ups are queued even when the finished task had no item on screen.
                    int[] nextIds = ConfigAchievement.getNextIds(doneId);
                    foreach (int nextId in nextIds) {
                        nextIdList.AddLast(nextId);
                    }
                    // The 1.35 s wait lets the hide animation play before the next item appears.
                    Invoke("RefreshTask", 1.35f);   //吧是1.25f, 0.1是为了动画，这一步是主要的动画效果
                } else {
                    // When no task has finished, polls again in half a second.
                    Invoke("RefreshTask", 0.5f);
                }
            }
        }
    }
}
