/*
 * Shows the scrolling help log. Each help id that has not yet been shown becomes an item created
 * from a prefab chosen by the entry's type, and the id is recorded in the current WorldState
 * through HelpInfosData. After each addition the panel opens and relays out its items. Once ten
 * seconds pass without the pointer over it, each item plays a close animation and the panel then
 * collapses. Infos holds the live items in creation order, and DeleteId uses an item's position in
 * Infos as the index into HelpInfoIds.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// The help log of the current world, kept in its WorldState: HelpInfoIds lists the entries in
    /// the order the log shows them, ShowedHelpInfos every entry shown once.
    /// </summary>
    [ProtoContract]
    public class HelpInfosData
    {
        public void AddId(int id)
        {
            WorldState state = WorldStates.CurrentState();
            if (state.HelpInfoIds == null)
            {
                // HelpInfoIds may be null in the world state and is created here on first use;
                // ShowedHelpInfos is expected to exist already.
                state.HelpInfoIds = new List<int>();
            }
            // A repeatable id is appended again on every call, so HelpInfoIds can hold duplicates,
            // while ShowedHelpInfos keeps each id once.
            state.HelpInfoIds.Add(id);
            if (!state.ShowedHelpInfos.Contains(id))
            {
                state.ShowedHelpInfos.Add(id);
            }
        }

        public void DeleteId(int index)
        {
            List<int> ids = WorldStates.CurrentState().HelpInfoIds;
            // Out-of-range indexes are ignored, including the -1 that List.IndexOf returns for an
            // unknown item.
            if (ids != null && index >= 0 && index < ids.Count)
            {
                ids.RemoveAt(index);
            }
        }

        /// <summary>
        /// 判断是否已经提示过某提示信息
        /// A repeatable entry (repeat 1) never counts as shown.
        /// </summary>
        public bool HasShowed(int id)
        {
            return DataBase.ConfigHelpInfos.getRepeat(id) == 0 && WorldStates.CurrentState().ShowedHelpInfos.Contains(id);
        }
    }

    /// <summary>
    /// 游戏提示信息界面
    /// </summary>
    public class HelpInfomation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private HelpInfosData helpInfosData;
        /// <summary>
        /// 已提示的帮助信息
        /// </summary>
        public HelpInfosData HelpInfosData
        {
            get
            {
                // The data object is created on first access, so callers never get null unless
                // null is assigned through the setter.
                if (helpInfosData == null)
                {
                    helpInfosData = new HelpInfosData();
                }
                return helpInfosData;
            }
            set
            {
                helpInfosData = value;
            }
        }

        public List<GameObject> InfoTypes = new List<GameObject>();
        private List<GameObject> Infos = new List<GameObject>();
        public GameObject ScrollView;
        public GameObject Content;
        public GameObject ShowBtn;
        public GameObject CloseBtn;
        public GameObject EmptyItem;
        public Scrollbar Scrollbar;
        /// <summary>
        /// CreateInfo trims only when the count already exceeds 50, so up to 51 items stay live.
        /// </summary>
        int maxInfoCount = 50;
        public void Start()
        {
        }

        public GameObject AddId(int id)
        {
            if (HelpInfosData.HasShowed(id) == false)
            {
                Scrollbar.value = 0;
                var item = CreateInfo(id);
                item.GetComponent<HelpInfoItem>().StartAni();
                // Starts a timed chain: ResetContentSize runs after 0.01 seconds, RefreshContent
                // 0.05 seconds after that, and the automatic close ten seconds later.
                Invoke("ResetContentSize", 0.01f);
                HelpInfosData.AddId(id);
                return item;
            }
            // Null means the entry was not shown, because it is non-repeatable and has already
            // been shown.
            return null;
        }

        public void AddId(int id, string content)
        {
            var item = AddId(id);
            if (item != null)
            {
                // content is passed on only when an item was actually created.
                item.GetComponent<HelpInfoItem>().SetContent(content);
            }
        }

        GameObject CreateInfo(int id)
        {
            int index = DataBase.ConfigHelpInfos.getType(id);
            string content = DataBase.ConfigHelpInfos.getText(id);
            var item = Instantiate(InfoTypes[index]);
            item.transform.SetParent(Content.transform);
            item.transform.localScale = Vector3.one;
            item.GetComponent<HelpInfoItem>().SetData(id, false);
            // Example: with 51 items live, adding one destroys the oldest first, which leaves 51
            // again. HelpInfoIds is not trimmed here.
            if (Infos.Count > maxInfoCount)
            {
                Destroy(Infos[0]);
                Infos.RemoveAt(0);
            }
            Infos.Add(item);
            return item;
        }

        public void DeleteId(GameObject item)
        {
            // The GameObject itself is not destroyed here; only the bookkeeping entries are
            // removed.
            var index = Infos.IndexOf(item);
            HelpInfosData.DeleteId(index);
            Infos.Remove(item);
        }

        /// <summary>
        /// 更改Content的大小
        /// </summary>
        public void ResetContentSize()
        {
            // Re-parenting moves EmptyItem to the last child position, so it stays at the end of
            // the list, and switching Content off and on makes its layout components recalculate.
            EmptyItem.transform.SetParent(Content.transform);
            Content.SetActive(false);
            Content.SetActive(true);
            Invoke("RefreshContent", 0.05f);
        }

        public void RefreshContent()
        {
            Content.SetActive(false);
            ShowContent();
            // CancelInvoke without arguments cancels every pending Invoke on this component, so
            // earlier close timers are dropped before the new ten-second one is set.
            CancelInvoke();
            Invoke("CloseContentAni", 10);
        }

        public void AddNewItem(int id)
        {
            // Fixed pairs: item id 3004 adds help entry 6, and buff id 9001 adds entry 5.
            if (id == 3004)
            {
                int infoId = 6;
                AddId(infoId);
            }
        }

        public void AddNewBuff(int id)
        {
            if (id == 9001)
            {
                int infoId = 5;
                AddId(infoId);
            }
        }

        public void ConsumeItem(int itemId)
        {
            string log;
            if (Config.SelectLanguage != LanguageType.Chinese)
            {
                // Non-Chinese languages join the three parts with spaces, while Chinese joins them
                // directly.
                log = Config.GetLangText(DataBase.ConfigHelpInfos.getText(19)) + " " + Config.GetLangText(DataBase.ConfigItem.getName(itemId)) + " " + Config.GetLangText(DataBase.ConfigHelpInfos.getText(20));
            }
            else
            {
                log = Config.GetLangText(DataBase.ConfigHelpInfos.getText(19)) + Config.GetLangText(DataBase.ConfigItem.getName(itemId)) + Config.GetLangText(DataBase.ConfigHelpInfos.getText(20));
            }
            // The message is logged under entry 19, so nothing appears if entry 19 is
            // non-repeatable and has already been shown.
            AddId(19, log);
        }


        public void CloseContentAni()
        {
            foreach (var item in Infos)
            {
                item.GetComponent<HelpInfoItem>().CloseContent();
            }
            // Two seconds after the close animations start, the panel collapses to the show
            // button.
            Invoke("CloseContent", 2.0f);
        }

        public void CloseContent()
        {
            Content.SetActive(false);
            ShowBtn.SetActive(true);
            CloseBtn.SetActive(false);
            ScrollView.SetActive(false);
        }

        public void ShowContent()
        {
            foreach (var item in Infos)
            {
                item.GetComponent<HelpInfoItem>().OpenContent();
            }
            Content.SetActive(true);
            ShowBtn.SetActive(false);
            CloseBtn.SetActive(true);
            ScrollView.SetActive(true);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            foreach (var item in Infos)
            {
                item.GetComponent<HelpInfoItem>().OpenContent();
            }
            // Any pending automatic close or relayout step is cancelled while the pointer is over
            // the panel, and mouse-wheel use is switched off. OnPointerExit schedules the close
            // again ten seconds later and switches the wheel back on.
            CancelInvoke();
            Config.IsCanUseMouseWheel = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Invoke("CloseContentAni", 10);
            Config.IsCanUseMouseWheel = true;
        }
    }
}
