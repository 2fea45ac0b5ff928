/*
 * Builds the debug creature list on Start, one button per ConfigCreature entry, and switches
 * between the normal tab and the pet tab. Each button passes its creature id to
 * DebugClickCreateCreature.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBase;

namespace Keplerth
{
    public class DebugCreateCharacter : MonoBehaviour
    {

        public GameObject itemObj;

        public GameObject NormalCreatureNode;
        public GameObject PetCreatureNode;
        // Start is called before the first frame update
        void Start()
        {
            Init();

        }

        // Update is called once per frame
        void Update()
        {

        }

        void Init()
        {
            foreach (var item in ConfigCreature.Table)
            {
                GameObject g = Instantiate(itemObj);

                // Ids strictly between 20000 and 40000 go to the pet tab. For example, 25000 is
                // placed there, while 20000 and 40000 land in the normal tab.
                if (item.Key > 20000 && item.Key<40000)
                {
                    g.transform.SetParent(PetCreatureNode.transform);
                }
                else {
                    g.transform.SetParent(NormalCreatureNode.transform);
                }

                g.transform.localPosition = Vector3.zero;

                // The button label is the localized creature name.
                g.GetComponentInChildren<Text>().text = Config.GetLangText(item.Value.Name);

                // The table key is the id that this button's click will spawn.
                g.GetComponent<DebugClickCreateCreature>().ItemID = item.Key;
            }
        }

        /// <summary>
        /// The list always opens on the normal tab.
        /// </summary>
        public void ShowItem()
        {
            ShowNormalCreature();
        }


        public void ShowNormalCreature()
        {
            NormalCreatureNode.SetActive(true);
            PetCreatureNode.SetActive(false);
        }
        public void ShowPetCreature()
        {
            NormalCreatureNode.SetActive(false);
            PetCreatureNode.SetActive(true);
        }
    }
}
