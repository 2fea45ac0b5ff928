/*
 * Shows the single item held in slot 0 of a shop table's bag, with its icon, count, localized name
 * and discounted price, and lets the player buy it. Init stores the placement last under the mouse
 * and fills the widgets from the bag selected by Id. OnClickBuy recomputes the same price, takes
 * the money, drops the item at the player's position, empties slot 0 and reloads the placement's
 * image before closing the UI. Init must run before a purchase, because OnClickBuy reuses
 * CurPlacement.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class BuyShop : BaseBag
    {
        public ShopBuyItem ItemBtn;
        public Image Icon;
        public Text Count;
        public Text Price;
        public Text Name;
        public Text BuyText;
        public GameObject BuyBtn;

        /// <summary>
        /// Set by Init from the placement last under the mouse; OnClickBuy uses it after the sale
        /// to reload the table or model image.
        /// </summary>
        public TilePlacement CurPlacement;

        public override void InitInfo(int placementId = 0)
        {
            // Delegates to Init with 0, so the passed placementId is ignored.
            Init(0);
        }

        public override void Init(int placementId = 0)
        {
            CurPlacement = MouseManager.LastMouseInPlacement;

            // The shop bag keeps its goods in slot 0. If that slot is empty, the method logs an
            // error and returns, leaving the widgets as they were.
            if (!GetBagItems(Id, int.MaxValue).ContainsKey(0))
            {
                Debug.LogError("获取售卖桌子物品错误");
                return;
            }
            ItemData item = GetBagItems(Id, int.MaxValue)[0];
            ItemBtn.SetItemData(item);
            Icon.sprite = item.Icon();
            Count.text = item.count.ToString();
            string itemName = Config.GetLangText(DataBase.ConfigItem.getName(item.id));
            // An affix name goes before the item name, joined without a space for Chinese and with
            // a space otherwise. A caged creature's name goes in brackets after the item name.
            if (item.affixId != 0)
            {
                string affixName = Config.GetLangText(DataBase.ConfigAffix.getName(item.affixId));
                if (Config.SelectLanguage == LanguageType.Chinese)
                {
                    Name.text = affixName + itemName;
                }
                else
                {
                    Name.text = affixName + " " + itemName;
                }
            }
            else if (item.cageData != null)
            {
                string petName = Config.GetLangText(DataBase.ConfigCreature.getName(item.cageData.CreatureId));
                Name.text = itemName + "(" + petName + ")";
            }
            else
            {
                Name.text = itemName;
            }

            // The config price is scaled by one minus the player's discount, then truncated by the
            // int cast. For example, 250 with 0.1 gives 225, and 99 with 0.25 gives 74.25, shown
            // as 74.
            int priceRet = (int)(DataBase.ConfigShop.getPrice(item.shopId) * (1 - Config.PlayerCharacter.ShoppingDiscount));
            Price.text = priceRet.ToString();

            // The buy button is interactable only when current money is at least the price.
            SetBtnState(PlayerStates.CurrentState().Money, priceRet);
        }

        private void OnEnable()
        {
            BuyText.text = Config.GetLangText("UIStartGame49");
        }

        void OnDisable()
        {
            // Closing the window pushes the bag contents to the server through the base class.
            SendDataToServer();
        }

        void SetBtnState(int sumCount, int price)
        {
            if (sumCount >= price)
            {
                BuyBtn.GetComponent<Button>().interactable = true;
            }
            else
            {
                BuyBtn.GetComponent<Button>().interactable = false;
            }
        }

        public void OnClickBuy()
        {
            // The price is rebuilt from slot 0 with the same formula as Init, so the amount
            // charged follows the current discount rather than the shown text.
            int price = (int)(DataBase.ConfigShop.getPrice(GetBagItems(Id, int.MaxValue)[0].shopId) * (1 - Config.PlayerCharacter.ShoppingDiscount));
            SetBtnState(PlayerStates.CurrentState().Money, price);
            // The money check is repeated after the button refresh, so a click while funds are
            // short changes nothing.
            if (PlayerStates.CurrentState().Money >= price)
            {
                PlayerStates.CurrentState().Money -= price;
                Achievement.SetAchievement(0, AchievementType.CostMoneyByBuy, price);

                ItemData item = GetBagItems(Id, int.MaxValue)[0];

                Config.DropItems.DropItem(item, Config.PlayerObj.transform.position, DropType.None);
                // Emptying slot 0 lets the image reload below draw the table without the sold
                // item.
                GetBagItems(Id, int.MaxValue).Remove(0);
                // Shop model tiles reload through the model image loader; any other tile type
                // passes its type to the table image loader.
                if (CurPlacement.TiledObject.Tile.Type == TileType.ShopModel)
                {
                    CurPlacement.GetComponent<ChangeImage>().LoadModelImage(Id);
                }
                else
                {
                    CurPlacement.GetComponent<ChangeImage>().LoadTableImg(CurPlacement.TiledObject.Tile.Type, Id);
                }
                Config.MouseManagerScript.CloseBigUI();
                Config.MouseManagerScript.ClickCloseBuyShopUI();
                SoundsPublic.PlaySound(Config.SoundsPublicScript.BuySound, transform.position,
                    Config.SoundEffectEnable, Config.SoundEffectVolume, true);
            }
        }

        // Mirror Component
        void MirrorProcessed()
        { }
#pragma warning restore 1591
    }
}
