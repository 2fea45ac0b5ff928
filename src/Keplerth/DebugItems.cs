/*
 * Builds a debug item catalogue. On Start, Init walks the whole item config table and instantiates
 * one itemObj entry for each item that has a drop texture. It sorts each entry into one of eight
 * category containers by the item's Type and ItemType. Each entry gets the item's sprite, a label
 * with the item id, and that id stored on its DebugClickGetItem component. The Show methods act as
 * tabs: each calls CloseAll to hide all eight containers and then shows just one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quavora;

namespace Keplerth
{
    public class DebugItems : MonoBehaviour
    {
        public GameObject itemObj;

        public GameObject Materials;//材料
        public GameObject Food;//食物
        public GameObject Weapon;//武器
        public GameObject Armor;//服装
        public GameObject Workbench;//工作台
        public GameObject Placement;//摆放物
        public GameObject Floor;//地板
        public GameObject HandUse;//手持物
        void Start()
        {
            Init();
        }

        void Update()
        {

        }

        void Init()
        {
            foreach (var item in DataBase.ConfigItem.Table)
            {
                string image = item.Value.DropTexture;
                // Items whose DropTexture is the string "0" are left out of the catalogue
                // entirely.
                if (image == "0")
                {
                    continue;
                }
                int type = item.Value.Type;//类型
                int itemType = item.Value.ItemType;//细分类
                // The entry is created before its container is chosen; it is parented only after
                // the switch has picked one.
                GameObject tempItem = Instantiate(itemObj);
                //先创建放到主栏
                GameObject tempThis = Materials;
                switch (type)
                {
                    case 0://材料（数量上限大于1）
                        tempThis = Materials;
                        break;
                    case 1://食物（数量上限大于1，物品类型也有食物和药剂之分）
                        tempThis = Food;
                        break;
                    case 2://武器（只能装备，一次能给全部）
                        tempThis = Weapon;
                        break;
                    case 4://摆放物（数量上限大于1 有的能装备有的不能）
                        // The type 4 checks run in this order, so ItemType 50 or 53 goes to Weapon
                        // before the item-id test. For example, a type 4 item with ItemType 45
                        // ends up under Floor.
                        if (itemType == 50 || itemType == 53)
                        {
                            tempThis = Weapon;
                        }
                        else if (item.Key == 9001)//测试用的奥特曼飞雷神
                        {
                            tempThis = Materials;
                        }
                        else if (itemType == 49)//工作台，需要放在单独的地方
                        {
                            tempThis = Workbench;
                        }
                        else if (itemType == 40 || itemType == 45)//地板
                        {
                            tempThis = Floor;
                        }
                        else
                        {
                            tempThis = Placement;
                        }
                        break;
                    case 5://装备（数量上限等于1，物品类型有上装下装鞋子等）
                        // Type 5 items with ItemType 102 or 103 are listed under Weapon; all other
                        // equipment goes under Armor.
                        if (itemType == 102 || itemType == 103)
                        {
                            tempThis = Weapon;
                        }
                        else
                        {
                            tempThis = Armor;
                        }

                        break;
                    // Types 6, 7 and 8 all share the HandUse container.
                    case 6://手持物（数量上限等于1，只能手持直接使用）
                        tempThis = HandUse;
                        break;
                    case 7://消耗品（数量上限等于1，被装备后可使用）
                        tempThis = HandUse;
                        break;
                    case 8://坐骑（数量上限等于1，手持状态下右键可以召唤坐骑）
                        tempThis = HandUse;
                        break;
                    default:
                        tempThis = Materials;
                        break;
                }
                tempItem.transform.SetParent(tempThis.transform);
                // Position and scale are reset after SetParent so the entry sits at the
                // container's origin at unit scale.
                tempItem.transform.localPosition = Vector3.zero;
                tempItem.transform.localScale = Vector3.one;
                tempItem.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(image);
                tempItem.GetComponentInChildren<Text>().text = item.Key.ToString();
                // Storing the key on DebugClickGetItem ties each clickable entry back to its item
                // id.
                tempItem.GetComponent<DebugClickGetItem>().ItemID = item.Key;
            }
        }
        /// <summary>
        /// 点击显示材料物品
        /// </summary>
        public void ShowItem()
        {
            // Behaves exactly like ShowMaterials.
            ShowMaterials();
        }

        /// <summary>
        /// 点击显示材料物品
        /// </summary>
        public void ShowMaterials()
        {
            // Calling CloseAll first keeps only one category visible at a time.
            CloseAll();
            this.Materials.SetActive(true);
        }
        /// <summary>
        /// 点击显示食物
        /// </summary>
        public void ShowFood()
        {
            CloseAll();
            this.Food.SetActive(true);
        }
        /// <summary>
        /// 点击显示武器
        /// </summary>
        public void ShowWeapon()
        {
            CloseAll();
            this.Weapon.SetActive(true);
        }
        /// <summary>
        /// 点击显示服装
        /// </summary>
        public void ShowArmor()
        {
            CloseAll();
            this.Armor.SetActive(true);
        }
        /// <summary>
        /// 点击显示摆放物
        /// </summary>
        public void ShowPlacement()
        {
            CloseAll();
            this.Placement.SetActive(true);
        }
        /// <summary>
        /// 点击显示手持物
        /// </summary>
        public void ShowHandUse()
        {
            CloseAll();
            this.HandUse.SetActive(true);
        }
        /// <summary>
        /// 点击显示工作台
        /// </summary>
        public void ShowWorkbench()
        {
            CloseAll();
            this.Workbench.SetActive(true);
        }
        /// <summary>
        /// 点击显示地板
        /// </summary>
        public void ShowFloor()
        {
            CloseAll();
            this.Floor.SetActive(true);
        }
        /// <summary>
        /// 点击关闭所有
        /// </summary>
        public void CloseAll()
        {
            // Hides all eight containers. A new category container has to be added here as well as
            // in Init and in its own Show method.
            this.Materials.SetActive(false);
            this.Food.SetActive(false);
            this.Weapon.SetActive(false);
            this.Armor.SetActive(false);
            this.Placement.SetActive(false);
            this.HandUse.SetActive(false);
            this.Workbench.SetActive(false);
            this.Floor.SetActive(false);
        }
    }
}
