/*
 * Manages a fixed set of buff cells that Awake finds by name. UpdateBuffUI hides every cell, then
 * assigns visible buffs to cells in order and refreshes each one. ReActiveInfo then plays the gain
 * animation on active cells whose buffs are newly gained.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class BuffManager : MonoBehaviour
    {
        public string path;
        public int MaxBuffCount;
        private List<GameObject> buffCell = new List<GameObject>();
        public GameObject BuffNode;
        public static BuffManager This;

        private void ReActiveInfo(List<Buff> bufflist)
        {
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(BuffNode.GetComponent<RectTransform>());
            List<Buff> Buffs = Config.PlayerObj.GetComponent<BuffControl>().Buffs;
            // The loop is bounded by the shorter of the buff list and the cell list.
            int len = Mathf.Min(bufflist.Count, buffCell.Count);
            for (int i = 0; i < len; i++)
            {
                if (buffCell[i].activeSelf && Buffs[i].IsFirstGet)
                {
                    buffCell[i].GetComponent<BuffCell>().PlayGetAni();
                    // Clearing the flag keeps the gain animation to a single play per buff.
                    Buffs[i].IsFirstGet = false;
                }
            }
        }

        void Awake()
        {
            This = this;
            for (int i = 0; i < MaxBuffCount; i++)
            {
                // For example, a path of "Buff (" and i = 2 gives "Buff (2)". GameObject.Find
                // returns null when no active object has that name, so the cell list would hold
                // null.
                string name = path + i.ToString() + ")";
                buffCell.Add(GameObject.Find(name));
            }
        }

        public void UpdateBuffUI(List<Buff> bufflist)
        {
            int count = buffCell.Count;
            for (int i = 0; i < count; i++)
            {
                buffCell[i].SetActive(false);
            }

            int id = 0;
            // Holds the id of the last buff given a cell, and starts at -1.
            int temp = -1;
            int len = bufflist.Count;

            for (int i = 0; i < len; i++)
            {
                // Only consecutive duplicate ids are merged; the same id split by another buff
                // gets a second cell. Visible buffs beyond MaxBuffCount are not shown.
                if (temp != bufflist[i].Id && bufflist[i].Visable && id < count)
                {
                    temp = bufflist[i].Id;
                    buffCell[id].SetActive(true);
                    buffCell[id].GetComponent<BuffCell>().BuffsIndex = i;
                    buffCell[id].GetComponent<BuffCell>().UpDateCell();
                    id++;
                }
            }
            // Forces the tooltip's layout to recalculate right away instead of waiting for the
            // next layout pass.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(Config.GlobalDataMgr.itemShortInfo.GetComponent<RectTransform>());
            ReActiveInfo(bufflist);
        }

        public void AddOneBuff()
        {

        }
    }
}
