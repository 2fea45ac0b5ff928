/*
 * Manages up to maxShowNumber item-gain popups in fixed seat slots, merging repeat gains of one
 * item and queueing the rest. NewItemNeedShow is the entry point. CreatShowUI fills a slot,
 * reusing a pooled popup if CacheUI has one. DeleteOneShowUI is called by a popup when it
 * finishes; it pools that popup and gives the freed slot to the oldest waiting entry. ShowItem
 * slots must match OneNewItemTips.Index, because a popup deletes itself by that index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{

    /// <summary>
    /// 获得提示UI
    /// </summary>
    public class ShowGetNewItemUI : MonoBehaviour
    {
        /// <summary>
        /// 可以显示的最大数量
        /// </summary>
        private int maxShowNumber = 8;
        /// <summary>
        /// 实例物品
        /// </summary>
        public GameObject GetNewItemInBagUIObj;
        /// <summary>
        /// 需要使用的位置集合
        /// </summary>
        public GameObject[] SeatsNode;

        /// <summary>
        /// 已经生成的物品显示UI
        /// </summary>
        public GameObject[] ShowItem = new GameObject[10];

        /// <summary>
        /// 点击Unit后缓存起来的UI
        /// </summary>
        public ArrayList CacheUI = new ArrayList();

        /// <summary>
        /// 还没有显示的物品
        /// </summary>
        List<GetNewItemTipsInfo> waitList = new List<GetNewItemTipsInfo>();

        public GameObject CacheNode;

        /// <summary>
        /// 创建一个新的显示Unit
        /// </summary>
        /// <param name="id"></param>
        public void NewItemNeedShow(int id,int number)
        {
            // The scan stops at the first empty slot, so only slots before it are checked for a
            // matching item; a popup already in its end state never takes new gains.
            for(int i = 0;i < maxShowNumber; i++)
            {
                if(ShowItem[i] == null)
                {
                    CreatShowUI(id, number,i);
                    return;
                }else if(ShowItem[i].GetComponent<OneNewItemTips>().ItemId == id && ShowItem[i].GetComponent<OneNewItemTips>().CurUiState != TipsState.end)
                {
                    //如果相同ID的Unit已经生成则刷新数值，返回
                    var obj = ShowItem[i].GetComponent<OneNewItemTips>();
                    obj.ItemNumber += number;
                    obj.RefreshInfo();
                    return;
                }
            }
            //Unit已经显示完毕则放入缓存，等待下一个Unit加入
            for(int i = 0;i < waitList.Count; i++)
            {
                if (waitList[i].id == id)
                {
                    waitList[i].number += number;
                    return;
                }
            }
            GetNewItemTipsInfo data = new GetNewItemTipsInfo()
            {
                id = id,
                number = number
            };
            waitList.Add(data);
        }

        /// <summary>
        /// 创建实例化Unit
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <param name="number">物品数量</param>
        /// <param name="index">生成的示例在集合中位置</param>
        public void CreatShowUI(int id,int number,int index)
        {
            GameObject OBJ = null;
            //检查已经缓存的UnityUI
            if (CacheUI.Count > 0)
            {
                // Takes the most recently pooled popup; reparenting it and resetting its scale and
                // position place it exactly on the seat.
                OBJ = (GameObject)CacheUI[CacheUI.Count - 1];
                CacheUI.RemoveAt(CacheUI.Count - 1);
            }
            else
            {
                OBJ = Instantiate(GetNewItemInBagUIObj);
            }
            OBJ.transform.SetParent(SeatsNode[index].transform);
            OBJ.transform.localScale = Vector3.one;
            OBJ.transform.localPosition = Vector3.zero;
            OBJ.GetComponent<OneNewItemTips>().ItemId = id;
            OBJ.GetComponent<OneNewItemTips>().ItemNumber = number;
            OBJ.GetComponent<OneNewItemTips>().Index = index;
            // Fields and text are set before activation, so the popup never appears with old
            // contents.
            OBJ.GetComponent<OneNewItemTips>().RefreshInfo();
            OBJ.SetActive(true);
            ShowItem[index] = OBJ;
        }
        /// <summary>
        /// 加入等待队列中的Unit
        /// </summary>
        /// <param name="index"></param>
        public void WaitListToShow(int index)
        {
            // Only the front of the queue is considered, and an entry with id 0 is not shown.
            if(waitList.Count > 0 && waitList[0].id != 0)
            {
                int id = waitList[0].id;
                int number = waitList[0].number;
                CreatShowUI(id, number, index);
                waitList.RemoveAt(0);
            }
        }

        /// <summary>
        /// 删除一个Unit显示UI
        /// </summary>
        /// <param name="index"></param>
        public void DeleteOneShowUI(int index)
        {
             // The popup is pooled before the slot is refilled, so WaitListToShow reuses this same
             // object for the next waiting item.
             ShowItem[index].transform.SetParent(CacheNode.transform);
             ShowItem[index].SetActive(false);
             CacheUI.Add(ShowItem[index]);
             ShowItem[index] = null;
            WaitListToShow(index);
        }

    }


}
