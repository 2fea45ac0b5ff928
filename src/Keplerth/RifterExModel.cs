/*
 * Textures and orients an extra model for grouped creature ids. Start gets the master Character
 * from the sibling MonsterExModel, picks a texture by the group holding the master's CreatureId
 * and applies it to every facing model. Each frame, only the model for the master's facing index
 * stays shown.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Keplerth
{
    public class RifterExModel : MonoBehaviour
    {
        public GameObject OpenDoor;
        public Texture2D[] Textures;
        public GameObject[] FacedModel;
        int type;

        MonsterExModel exmodel;
        Character master;
        void Start()
        {
            exmodel = transform.GetComponent<MonsterExModel>();
            master = exmodel.Master;
            SetSprite();
        }

        void Update()
        {
            ShowEffectBasedFaceIndex();
        }

        int[] FruitRifter = new int[]{2401,2402,2403,2404,2405};
        int[] MineRifter = new int[]{2411,2412,2413,2414,2415};
        int[] SundriesRifter = new int[]{2421,2422,2423,2424,2425};
        int[] MeatRifter = new int[]{2431,2432,2433,2434,2435};
        int[] MoneyRifter = new int[]{2441,2442,2443,2444,2445};
        public void ShowEffectBasedFaceIndex()
        {
            // Returns early while the right model is already shown, so models are toggled only
            // when facing changes; CurFaceIndex must index into FacedModel.
            if (FacedModel[master.CurFaceIndex].activeSelf == true)
                return;
            foreach (var item in FacedModel)
            {
                item.SetActive(false);
            }
            FacedModel[master.CurFaceIndex].SetActive(true);


        }
       

        public void SetSprite()
        {
            if (FruitRifter.Contains(master.CreatureId))
            {
                type = 0;
            }else if (MineRifter.Contains(master.CreatureId))
            {
                type = 1;
            }else if (SundriesRifter.Contains(master.CreatureId))
            {
                type = 2;
            }else if (MeatRifter.Contains(master.CreatureId))
            {
                type = 3;
            }
            else if (MoneyRifter.Contains(master.CreatureId))
            {
                type = 4;
            }
            // An id in no group leaves type at 0, so Textures[0] is used.
            foreach (var item in FacedModel)
            {
                item.GetComponent<Renderer>().material.mainTexture = Textures[type];
            }
        }
    }
}
