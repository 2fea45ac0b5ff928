/*
 * Fills a dropdown with the display's supported sizes as W X H strings, one per distinct size, and
 * keeps the chosen width and height in SelectResolution. Start builds the list, selects the index
 * saved under ResolutionValue or else the last entry, then calls OnClick. OnClick parses the
 * caption back into two integers, while GetCurResolution copies the current screen size instead.
 */
using System.Collections.Generic;/////添加集合
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class UIResolutionSetDropdown : MonoBehaviour
    {
        Resolution[] reso = null;      //无可用分辨率情况
        public Dropdown mDropdown;     //菜单
        List<string> resolutionsValueList = new List<string>();      //设置分辨率列表值
        /// <summary>
        /// Index 0 holds the width and index 1 the height.
        /// </summary>
        public int[] SelectResolution = new int[2];  //设置分辨率更改值
        List<Dropdown.OptionData> odList = new List<Dropdown.OptionData>();//选项集合

        void Start()
        {
            reso = null;    //无可用分辨率情况
            reso = Screen.resolutions;             //  获取当前显示设备支持的分辨率数组
            mDropdown.options.Clear();                   //清除下拉列表
            for (int i = 0; i < reso.Length; i++)   //遍历分辨率数组
            {
                // Screen.resolutions lists a size once per refresh rate, so the same string can
                // repeat; the Contains check keeps only the first.
                string v_resolving = ShowResolving(reso[i]);                  //拼接分辨率字符串

                //检查分辨率值列表
                if (!resolutionsValueList.Contains(v_resolving))
                {
                    //分辨率列表没有则：向分辨率值列表加入分辨率  注：数组的分辨率有可能重复
                    resolutionsValueList.Add(v_resolving);
                }
            }

            for (int i = 0; i < resolutionsValueList.Count; i++)
            {
                //创建buttion.optionData                
                odList.Add(new Dropdown.OptionData());
                //将下拉Item的文字设置为分辨率
                odList[i].text = resolutionsValueList[i];
                mDropdown.value = i;

                //添加进菜单
                mDropdown.options.Add(odList[i]);
                //初始化选中
                mDropdown.captionText.text = Screen.width + " X " + Screen.height;
            }
            // With no saved key, the last option is selected.
            var defValue = resolutionsValueList.Count - 1;
            mDropdown.value = PlayerPrefs.GetInt("ResolutionValue", defValue);
            OnClick();
        }

        //拼接字符串
        string ShowResolving(Resolution res)
        {
            return res.width + " X " + res.height;
        }

        //挂载方法
        public void OnClick()
        {
            string s = mDropdown.captionText.text;
            //取出菜单上的字符串，以“X”分割成数组结构

            //将数组第一个字符串赋给SelectResolution[0]
            SelectResolution[0] = int.Parse(s.Split('X')[0].Trim());
            //第二个是SelectResolution[1]    转化成int类型
            SelectResolution[1] = int.Parse(s.Split('X')[1].Trim());
        }
        public void GetCurResolution()
        {
            // Takes the live screen size rather than the caption, so the result can differ from
            // the dropdown's selection.
            SelectResolution[0] = Screen.width;
            SelectResolution[1] = Screen.height;
            Debug.Log("延迟设置当前分辨率：" + SelectResolution[0] + "," + SelectResolution[1]);
        }
    }
}
