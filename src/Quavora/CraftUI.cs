/*
 * Fills the crafting panel's labels in the current language each time it is enabled, and picks the
 * title from what the player is working at. A selected table takes priority and its tile type
 * picks the title. Otherwise the operating target is checked for the miner function, then the
 * farmer function, and a generic title is used when neither applies. The button and materials
 * labels do not depend on that choice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class CraftUI : MonoBehaviour
    {
        public Text Title;
        public Text MaterialsTitle;
        public Text CraftButton;
        public GameObject TitleNode;
        public Scrollbar sliderObj;

        /// <summary>
        /// Waits one frame, then turns TitleNode off and on so its components go through their
        /// disable and enable handlers again.
        /// </summary>
        IEnumerator ReActiveInfo() 
        {
            yield return null;
            TitleNode.SetActive(false);
            TitleNode.SetActive(true);
        }

        private void OnEnable() 
        {
            // Sets the scrollbar back to 1 on every open, so the list does not keep its last
            // scroll position.
            sliderObj.value = 1;

            if (Config.GlobalDataMgr.CurTable != null) 
            {
                switch (Config.GlobalDataMgr.CurTable.TiledObject.Tile.Type)
                {
                    case TileType.CraftTable:
                        Title.text = Config.GetLangText("UIStartGame23");
                        break;
                    case TileType.Anvil:
                        Title.text = Config.GetLangText("UIStartGame35");
                        break;
                    case TileType.ExplosiveTable:
                        Title.text = Config.GetLangText("UIStartGame36");
                        break;
                    case TileType.FurnitureBench:
                        Title.text = Config.GetLangText("UIStartGame106");
                        break;
                    // A tile type not listed here leaves Title with whatever text it last held.
                    default:
                        break;
                }
            }
            else if (MouseManager.CheckOperatingTargetFunctionType(CreatureFunctionType.Miner))
            {
                Title.text = Config.GetLangText("UIStartGame107");
            }
            else if (MouseManager.CheckOperatingTargetFunctionType(CreatureFunctionType.Farmer))
            {
                Title.text = Config.GetLangText("UIStartGame109");
            }
            else 
            {
                Title.text = Config.GetLangText("UIStartGame37");
            }
            
            CraftButton.text = Config.GetLangText("UIStartGame25");
            MaterialsTitle.text = Config.GetLangText("UIStartGame24");
        }
    }
}
