/*
 * Debug UI handler that spawns a creature next to the player, makes it the player's mount, and can
 * later release that mount. AddHorse reads an id from the input field and passes it to
 * AddHorseToHero. AddHorseToHero builds AnimalData at the player's tile and asks the spawner for a
 * Character. It then switches that creature to AI 10 and the player's faction, links creature and
 * player both ways, and points the camera at the mount. DeleteHorse takes the current mount from
 * the player and restores its AI and factions from its creature config. It then clears both links
 * and returns the camera to the player.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBase;
using Quavora;
namespace Keplerth
{
    public class DebugHorse : MonoBehaviour
    {
        public InputField PetId;
        public void AddHorse()
        {
            // The 2203 start value never survives, because TryParse writes 0 on failure and the
            // branch then sets 2204. So any non-numeric text spawns id 2204.
            int itemId = 2203;
            if (!int.TryParse(PetId.text, out itemId))
            {
                itemId = 2204;
            }
            AddHorseToHero(itemId);
        }
        public  void AddHorseToHero(int ItemID)//设置主角的召唤物
        {
            UnityEngine.Vector3 PlayerPosition = Config.PlayerObj.transform.position;
            int absPosX = Structure.WorldPosToAbsPos(PlayerPosition.x);
            int absPosY = Structure.WorldPosToAbsPos(PlayerPosition.y);
            // GetCurData receives the coordinates by ref and may rewrite them. The adjusted
            // absPosX/absPosY feed the AnimalData and the tile lookup further down.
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
            // If the spawner returns null, the method stops before any tile record, faction change
            // or mount link is made.
            if (creature == null)
                return;
            // AI id 10 is written to aiId and also used to build a fresh Ai instance for this
            // controller.
            creature.aiCon.aiId = 10;
            creature.aiCon.ai = Ai.Create(10, creature.aiCon);
            // Registers the animal in the tile's Animals list of the structure area data.
            data.TileData(absPosX, absPosY).Animals.Add(animalData);
            //生物阵营设置
            creature.Force = 1;
            creature.FriendlyForce = new[] { 1, 2, 101 };
            creature.Weapon.WeaponForce = 1;
            creature.gameObject.layer = 14;
            creature.Warn.gameObject.layer = 15;
            creature.SameForceRange.layer = 16;
            creature.AttackRange.gameObject.layer = 15;
            creature.BodyMutexBox.SetActive(true);
            creature.MaxHp = 100000;
            creature.Hp = 100000;
            ConfigCreature.getRidePos(ItemID);
            // The player's own body and walk boxes are switched off while mounted; DeleteHorse
            // switches them back on.
            Config.PlayerCharacter.BodyMutexBox.SetActive(false);
            Config.PlayerCharacter.WalkBox.SetActive(false);
            Config.PlayerCharacter.Horse = creature;
            creature.HorseOnwer = Config.PlayerCharacter;
            Camera.main.GetComponent <CameraManager>().SetFollowCharacter(creature);//重置相机观察对象
        }
        public void DeleteHorse()
        {
            // Precondition: the player currently has a Horse, as set by AddHorseToHero.
            Character creature = Config.PlayerCharacter.Horse;
            ConfigCreature CreatureConfig = ConfigCreature.get(creature.CreatureId);
            // AI and factions come back from the creature's config, while layers, body box and the
            // 100000 HP are set to the same values as when mounted.
            creature.aiCon.aiId = CreatureConfig.Ai;
            creature.aiCon.ai = Ai.Create(CreatureConfig.Ai, creature.aiCon);
            creature.Force = CreatureConfig.Force;
            creature.FriendlyForce = CreatureConfig.FriendlyForce;
            creature.Weapon.WeaponForce = 1;
            creature.gameObject.layer = 14;
            creature.Warn.gameObject.layer = 15;
            creature.SameForceRange.layer = 16;
            creature.AttackRange.gameObject.layer = 15;
            creature.BodyMutexBox.SetActive(true);
            creature.MaxHp = 100000;
            creature.Hp = 100000;
            // HorseOnwer is cleared through the player's Horse reference, so it must run before
            // Horse is set to null on the next line.
            Config.PlayerCharacter.Horse.HorseOnwer = null;
            Config.PlayerCharacter.Horse = null;
            Config.PlayerCharacter.BodyMutexBox.SetActive(true);
            Config.PlayerCharacter.WalkBox.SetActive(true);
            Camera.main.GetComponent<CameraManager>().SetFollowCharacter(Config.PlayerCharacter);//重置相机观察对象
        }
    }
}
