/*
 * Small components for the help scene. HelpItems hides its wall, table and stair objects whenever
 * the current floor index is not 0. PaperInfo shows a paper panel whose body and title come from
 * two help-text ids. ShowHelpRange stores an id and an image reference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Keplerth
{
    public class HelpItems : MonoBehaviour
    {
        public GameObject Wall;
        public GameObject Table;
        public GameObject Stair;
        void Start()
        {
        }
        void Update()
        {
            // Objects hidden here are not shown again by this component when the floor index
            // returns to 0, and unassigned fields are skipped.
            if (Config.FloorIndex != 0)
            {
                if (Wall != null)
                {
                    Wall.SetActive(false);
                }
                if (Table != null)
                {
                    Table.SetActive(false);
                }
                if (Stair != null)
                {
                    Stair.SetActive(false);
                }
            }
        }
    }

    public class PaperInfo : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last PaperInfo to awake is the one reached through it.
        /// </summary>
        public static PaperInfo This;
        public Text Content;
        public Text Name;
        public GameObject Paper;
        public GameObject HelpImage;
        void Awake()
        {
            This = this;
        }
        public void ShowPaper(int id, int subId)
        {
            // id supplies the body text and subId the title, both translated through the language
            // table.
            Content.text = Config.GetLangText(DataBase.ConfigHelpInfos.getText(id));
            Name.text = Config.GetLangText(DataBase.ConfigHelpInfos.getText(subId));
            Paper.SetActive(true);
        }
        public void OnClose()
        {
            // Closing shows HelpImage again when one is assigned.
            if (HelpImage != null)
            {
                HelpImage.SetActive(true);
            }
            Paper.SetActive(false);
        }
    }

    public class ShowHelpRange : MonoBehaviour
    {
        public int id;
        public GameObject HelpImage;
        void Start()
        {
        }

        void Update()
        {
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
        }
    }
}
