/*
 * Drives the new-world form. It localizes its labels on enable and keeps the create button
 * disabled until a name is entered. On create it passes the name, the seed and the Difficult value
 * to WorldStates.NewState. An empty seed field is replaced by a random nine-digit number, and
 * control then returns to SystemUI's map list, which is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class MapCreator : MonoBehaviour
    {
        public InputField Name;
        public InputField SeedField;
        public Text DifficulyInfo;
        public int Difficult;
        public SystemUI SystemUIScript;
        public GameObject EasyBtn;
        public GameObject BasicBtn;
        public GameObject ExpertBtn;
        public Button CreateBtn;
        public Text TitleText;
        public Text EasyBtnText;
        public Text BasicBtnText;
        public Text ExpertBtnText;
        public Text MapNamePlaceholderText;
        public Text MapSeedPlaceholderText;
        public Text CreateBtnText;
        public Text BackBtnText;
        // Start is called before the first frame update
        void Start()
        {
            // The button starts disabled; only CheckName turns it back on, and only when Name is
            // not empty.
            CreateBtn.interactable = false;
        }

        /// <summary>
        /// Texts are reloaded on every enable, so a language change shows up the next time the form
        /// opens.
        /// </summary>
        void OnEnable()
        {
            TitleText.text = Config.GetLangText("UIStartGame123");
            EasyBtnText.text = Config.GetLangText("UIStartGame118");
            BasicBtnText.text = Config.GetLangText("UIStartGame119");
            ExpertBtnText.text = Config.GetLangText("UIStartGame120");
            MapNamePlaceholderText.text = Config.GetLangText("UIStartGame121");
            MapSeedPlaceholderText.text = Config.GetLangText("UIStartGame122");
            CreateBtnText.text = Config.GetLangText("UIStartGame117");
            BackBtnText.text = Config.GetLangText("UIStartGame8");
        }

        public void InitMapCreatorUi()
        {
            Name.text = null;
            // Resets the form for a new world: the name is cleared and the Basic toggle is
            // switched on.
            BasicBtn.GetComponent<Toggle>().isOn = true;

        }
        public void CreateMapOnClick()
        {
            // The world is created before the map list is shown and refreshed, so the new entry
            // appears in the list.
            CreateMap();
            SystemUIScript.CreatMapUi.SetActive(false);
            SystemUIScript.ReadMapsUi.SetActive(true);
            SystemUIScript.ReadMapsUi.GetComponent<MapSelectList>().ReFreshList();

        }
        public void CreateMapBackOnClick()
        {
            SystemUIScript.CreatMapUi.SetActive(false);
            SystemUIScript.ReadMapsUi.SetActive(true);
            SystemUIScript.ReadMapsUi.GetComponent<MapSelectList>().ReFreshList();
        }
        void CreateMap()
        {
            string seed = SeedField.text;
            if (seed == "")
            {
                // Random.Range with int arguments excludes the upper bound, so the seed falls
                // between 100000001 and 999999998 and always has nine digits.
                seed = UnityEngine.Random.Range(100000001, 999999999).ToString();
            }
            WorldStates.NewState(seed, Name.text, Difficult);
        }

        public void RandomSeedOnClick()
        {

            string seed = UnityEngine.Random.Range(100000001, 999999999).ToString();
            // This uses the same range as CreateMap. Once the field is filled, CreateMap uses this
            // seed instead of drawing a new one.
            SeedField.text = seed;
        }

        public void CheckName()
        {
            if (Name.text == "")
            {
                CreateBtn.interactable = false;
            }
            else
            {

                CreateBtn.interactable = true;
            }

        }
    }
}
