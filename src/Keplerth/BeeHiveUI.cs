/*
 * Drives the bee hive panel. InitBag fills the bag and, when the hive sits on the current floor,
 * finds its placement from the map coordinates and passes it to InitUIInfo, which fills the
 * nectar, flower and speed texts, the progress bar, the button animation and the hive image. Once
 * a hive is selected, Update redraws the progress bar every frame. Disabling the panel, including
 * through CloseUI, sends the bag data to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class BeeHiveUI : BaseBag
    {
        public Text MaxCountText, AroundFlowerText, SpeedText;
        public Slider BeeHiveProgress;
        public Text ProgressText;
        public Text PlacementName;
        public TilePlacement SelectBeeHive;
        public Image BeeHiveImage;
        public GameObject GetNewNectarAniNode;

        /// <summary>
        /// Set by UpdateNectarCountText and read by SetButtonAni, so the button state reflects the
        /// last nectar refresh.
        /// </summary>
        private int nectarCount;

        private void Update()
        {
            // SelectBeeHive stays null until InitUIInfo runs, so the bar is not read before a hive
            // is chosen.
            if (SelectBeeHive != null)
            {
                UpdateProgress();
            }
        }

        public override void InitInfo(int placementId = 0)
        {
            AddItemToBag(resultButton.index);
        }

        public void CloseUI()
        {
            MouseManager.UiState = UIState.BigBagUIOpen;
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            SendDataToServer();
        }

        public override void InitBag(int floor, int x, int y, int chestId, int placementId)
        {
            Id = chestId;
            InitInfo();
            // On another floor only Id and bag contents are set, and SelectBeeHive keeps its
            // previous value.
            if (Config.FloorIndex == floor)
            {
                TilePlacement target = Config.TiledMap.GetPlacementGameObject(x, y).GetComponent<TilePlacement>();
                InitUIInfo(target);
            }
        }

        public void InitUIInfo(TilePlacement target)
        {
            PlacementName.text = Config.GetLangText(DataBase.ConfigItem.getName(3911));
            SelectBeeHive = target;

            UpdateNectarCountText();
            // This runs FindFlowerAround before the speed text below reads FlowerCount, so the
            // speed uses the refreshed flower count.
            UpdateFlowerAroundText();

            string neighbourText = "";
            // The speed is 1440 × FlowerCount / CreatNectarTime, rounded to 2 places. For example,
            // 24 flowers with a time of 720 gives 48, shown green. Fewer than 24 flowers shows
            // red.
            if (target.FlowerCount >= 24)
            {
                neighbourText = "<color=#00FF00>" + System.Math.Round((1440f * target.FlowerCount / target.CreatNectarTime), 2) + "</color>";
            }
            else
            {
                neighbourText = "<color=#FF0000>" + System.Math.Round((1440f * target.FlowerCount / target.CreatNectarTime), 2)  + "</color>";
            }
            // The coloured value fills slot {0} of the localized template, and Regex.Unescape then
            // turns escape sequences such as \n into real characters.
            SpeedText.text = System.Text.RegularExpressions.Regex.Unescape(string.Format(Config.GetLangText("UIBeeHive3"), neighbourText));

            UpdateProgress();
            SetButtonAni();
            SetBeeHiveImageInUI();
        }

        private void UpdateFlowerAroundText()
        {
            SelectBeeHive.FindFlowerAround();
            string neighbourText = "";
            if (SelectBeeHive.FlowerCount >= 24)
            {
                neighbourText = "<color=#00FF00>" + SelectBeeHive.FlowerCount + "/24</color>";
            }
            else
            {
                neighbourText = "<color=#FF0000>" + SelectBeeHive.FlowerCount + "/24</color>";
            }
            AroundFlowerText.text = System.Text.RegularExpressions.Regex.Unescape(string.Format(Config.GetLangText("UIBeeHive2"), neighbourText));
        }

        public void UpdateProgress()
        {
            BeeHiveProgress.maxValue = SelectBeeHive.CreatNectarTime;
            // Tile.Default2 is used as progress toward CreatNectarTime. For example, 360 of 720
            // shows "50%".
            BeeHiveProgress.value = SelectBeeHive.TiledObject.Tile.Default2;
            ProgressText.text = System.Math.Round(((BeeHiveProgress.value * 100) / BeeHiveProgress.maxValue), 2).ToString() + "%";
        }

        public void UpdateNectarCountText()
        {
            // Key 100 of BeeHiveChest holds the nectar stack, and a missing key counts as zero.
            if (!SelectBeeHive.BeeHiveChest.ContainsKey(100))
            {
                nectarCount = 0;
            }
            else
            {
                nectarCount = SelectBeeHive.BeeHiveChest[100].count;
            }

            string numText = "";

            // Red only when the count equals MaxNectarCount, green otherwise.
            if (nectarCount == SelectBeeHive.MaxNectarCount)
            {
                numText = "<color=#FF0000>" + nectarCount + "/" + SelectBeeHive.MaxNectarCount + "</color>";
            }
            else
            {
                numText = "<color=#00FF00>" + nectarCount + "/" + SelectBeeHive.MaxNectarCount + "</color>";
            }

            MaxCountText.text = System.Text.RegularExpressions.Regex.Unescape(string.Format(Config.GetLangText("UIBeeHive1"), numText));

            // The button animation is re-evaluated after the count changes, and the hive then
            // checks whether it is full.
            SetButtonAni();

            SelectBeeHive.JudgeBeeHiveFull();
        }

        public void SetButtonAni()
        {
            // The work animation needs both spare capacity and at least one flower. For example,
            // 5/10 nectar with 0 flowers plays Stop.
            if (nectarCount < SelectBeeHive.MaxNectarCount && SelectBeeHive.FlowerCount > 0)
            {
                resultButton.GetComponent<Animator>().Play("BeeHiveButton_work");
            }
            else
            {
                resultButton.GetComponent<Animator>().Play("BeeHiveButton_Stop");
            }
        }

        public void PlayGetNewNectar()
        {
            // Playing with normalized time 0 restarts the clip even if it is already running.
            GetNewNectarAniNode.GetComponent<Animator>().Play("GetNectar", 0, 0);
        }

        public void SetBeeHiveImageInUI()
        {
            BeeHiveImage.sprite = SelectBeeHive.TiledObject.Renderer.sprite;
        }
    }
}
