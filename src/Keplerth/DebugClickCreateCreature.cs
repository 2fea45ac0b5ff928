/*
 * Spawns the creature picked in the debug list at the player's position. One path creates it as a
 * structure animal and records it in its tile's data; the other hands it to CreateCreature.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DebugClickCreateCreature : MonoBehaviour
    {
        private int itemID;
        public int ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                itemID = value;
            }
        }
        public void OnClick()
        {
            Vector3 v3 = Config.PlayerObj.transform.position;
            // The player's world position becomes absolute tile coordinates. GetCurData takes
            // these by ref, so AnimalData and TileData below use whatever values it leaves in
            // them.
            int posX = Structure.WorldPosToAbsPos(v3.x);
            int posY = Structure.WorldPosToAbsPos(v3.y);
            StructureArea sa = Structure.GetCurData(ref posX, ref posY, int.MaxValue, null, int.MaxValue);
            // When getIsHumanModel returns 2, the animal is built and recorded in its tile. Any
            // other value goes to MonsterSpawn.CreateCreature.
            if (DataBase.ConfigCreature.getIsHumanModel(ItemID) == 2)
            {
                AnimalData animalData = new AnimalData()
                {
                    X = posX,
                    Y = posY,

                    TransPosX = v3.x,
                    TransPosY = v3.y,

                    DataFloor = sa.FloorIndex,
                    CreatureId = ItemID,
                    BronTime = Config.GetCreatureIndex(),
                    BodyId = 0
                };

                // IsCreateStrutureCreature is true during DoCreateAnimal on both branches. It is
                // set and reset here only when it was false, so a true value set by an outer
                // caller is kept.
                if(!Config.IsCreateStrutureCreature)
                {
                    Config.IsCreateStrutureCreature = true;
                    Config.MonsterSpawn.DoCreateAnimal(animalData, true, false);
                    Config.IsCreateStrutureCreature = false;
                }
                else
                {
                    Config.MonsterSpawn.DoCreateAnimal(animalData, true, false);
                }
                // Stores the spawned animal in the Animals list of the tile in the area returned
                // by GetCurData.
                sa.TileData(posX, posY).Animals.Add(animalData);
            }
            else
            {
                Config.MonsterSpawn.CreateCreature(v3, ItemID, false);
            }
        }
    }
}
