/*
 * Debug handler that spawns a creature at the player's position and makes it the player's pet.
 * AddPetToHero parses the id from the input field and falls back to 2204. Create builds AnimalData
 * at the player's tile and spawns the creature. It then gives it AI 11 and the player's faction,
 * registers it in the tile data, and links pet and owner both ways.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBase;
using Quavora;
namespace Keplerth
{
    public class DebugPet : MonoBehaviour
    {
        public InputField PetId;
        public void AddPetToHero()
        {
            int itemId = 2203;
            if (!int.TryParse(PetId.text, out itemId))
            {
                itemId = 2204;
            }
            Create(itemId);
        }
        private static void Create(int ItemID)//设置主角的召唤物
        {
            Vector3 PlayerPosition = Config.PlayerObj.transform.position;
            int absPosX = Structure.WorldPosToAbsPos(PlayerPosition.x);
            int absPosY = Structure.WorldPosToAbsPos(PlayerPosition.y);
            // GetCurData may adjust the ref coordinates; the adjusted values feed AnimalData and
            // the tile lookup below.
            StructureArea data = Structure.GetCurData(ref absPosX, ref absPosY, int.MaxValue);
            AnimalData animalData = new AnimalData //动物数据
            {
                X = absPosX,
                Y = absPosY,
                TransPosX = PlayerPosition.x,
                TransPosY = PlayerPosition.y,
                DataFloor = data.FloorIndex,
                CreatureId = ItemID,
                BronTime = Config.GetCreatureIndex(),
                BodyId = 0
            };
            Character creature = Config.MonsterSpawn.DoCreateAnimal(animalData, true);
            if (creature == null)
                return;
            // AI id 11 is written to aiId and also used to build a fresh Ai instance for this
            // controller.
            creature.aiCon.aiId = 11;
            creature.aiCon.ai = Ai.Create(11, creature.aiCon);
            data.TileData(absPosX, absPosY).Animals.Add(animalData);
            //生物阵营设置
            creature.Force = 1;
            creature.FriendlyForce = new[] { 1, 2, 101 };
            creature.Weapon.WeaponForce = 1;
            creature.gameObject.layer = 14;
            creature.Warn.gameObject.layer = 15;
            creature.SameForceRange.layer = 16;
            creature.AttackRange.gameObject.layer = 15;
            // Unlike the mount in DebugHorse, the pet's own body and walk boxes are disabled, and
            // the player's boxes are left untouched.
            creature.BodyMutexBox.SetActive(false);
            creature.WalkBox.SetActive(false);
            creature.PetOnwer = Config.PlayerCharacter;
            Config.PlayerCharacter.Pet = creature;
        }
    }
}
