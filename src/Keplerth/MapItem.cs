/*
 * Fills one entry of the world-select list from a WorldState: difficulty sprites, the color of the
 * day count, seed, name and days survived. A click records the entry's StateIndex as
 * SystemUI.WorldIndex while its toggle is on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class MapItem : MonoBehaviour
    {
        public Text Name;
        public Image DifficultImage;
        public Image DayDifficultImage;
        public GameObject AliveDayNode;
        public Text MapSeed;
        public Text AliveDay;
        private int stateIndex = 0;
        public Sprite DiffcultEasy;
        public Sprite DiffcultBasic;
        public Sprite DiffcultExpert;

        public Sprite DayDiffcultEasy;
        public Sprite DayDiffcultBasic;
        public Sprite DayDiffcultExpert;

        private Color CasualColor = new Color(0, 0.8f, 0);
        private Color ClassicColor = new Color(1, 0.6f, 0);
        private Color HardcoreColor = new Color(1, 0, 0.4f);

        public int StateIndex
        {
            get
            {
                return stateIndex;
            }
            set
            {
                stateIndex = value;
            }
        }
        // Use this for initialization
        void Start()
        {

        }

        public void InitUI()
        {
            // Needs an active object named MapSelectList, so that only one world entry in the
            // group is on at a time.
            GetComponent<Toggle>().group = GameObject.Find("MapSelectList").GetComponent<ToggleGroup>();
            this.transform.localScale = Vector3.one;
            this.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }

        public void SetInfo(WorldState worldState)
        {
            // A null state, or one with zero ticks, returns before StateIndex is set, so the entry
            // keeps its earlier index, which starts at 0.
            if (worldState == null || worldState.WorldTicks == 0) return;
            StateIndex = worldState.Index;
            // There is no default case, so difficulty values other than 1 to 3 leave the previous
            // sprites and color.
            switch (worldState.DifficultyLevel)
            {
                case 1:
                    DifficultImage.sprite = DiffcultEasy;
                    DayDifficultImage.sprite = DayDiffcultEasy;
                    AliveDay.color = CasualColor;
                    break;
                case 2:
                    DifficultImage.sprite = DiffcultBasic;
                    DayDifficultImage.sprite = DayDiffcultBasic;
                    AliveDay.color = ClassicColor;
                    break;
                case 3:
                    DifficultImage.sprite = DiffcultExpert;
                    DayDifficultImage.sprite = DayDiffcultExpert;
                    AliveDay.color = HardcoreColor;
                    break;
            }
            MapSeed.text = "Seed:" + worldState.Seed;
            Name.text = worldState.MapName;
            // Days are rounded up from blocks of 72000 ticks. For example, 1 tick and 72000 ticks
            // both show Day1, while 72001 ticks shows Day2.
            int alive = Mathf.CeilToInt(worldState.WorldTicks / 72000f);
            AliveDay.text = "Day" + alive.ToString();
        }

        public void OnLeftClickItem()
        {
            if (GetComponent<Toggle>().isOn)
            {
                SystemUI.WorldIndex = StateIndex;

            }
        }
    }

}
