/*
 * Gives a damage-test placement a frozen creature that cannot be targeted and whose equipment
 * mirrors the placement's bag. The creature is created when this module is parented under a
 * placement and deleted when the module is disabled. The static helpers search the placement's
 * PlacementParticle ExMods for this component. They use it to read the creature's Defence or to
 * copy bag contents onto its equipment slots.
 */
using System.Collections.Generic;
using Quavora;
using UnityEngine;
using Keplerth;
using static Keplerth.Config;

namespace Quavora {

    public class DamageTestModel : MonoBehaviour {


        public Character TestModel;

        /// <summary>
        /// Fires when PlacementParticle calls SetParent on the new module, which is the point where
        /// transform.parent first exists. The null check in SetTestModel means reparenting it again
        /// does not spawn a second creature.
        /// </summary>
        void OnTransformParentChanged() {
            SetTestModel();
        }

        void SetTestModel() {
            if (TestModel != null) return;
            var id = 99998;
            // The creature spawns 0.07 units below the parent placement. It is then frozen in X, Y
            // and rotation with its AI stopped, so hits don't move it, and its model node is
            // hidden.
            Vector3 parentPos = transform.parent.position + Vector3.down * 0.07f;
            TestModel = Config.MonsterSpawn.CreateCreature(parentPos, id);
            TestModel.GetComponent<CreatureSync>().DoChangeFloor(Config.FloorIndex);
            TestModel.type = CharacterType.NoneTarget;
            TestModel.aiCon.IsStopAI = true;
            TestModel.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
            TestModel.CharacterModel.ModelNode.SetActive(false);
            TestModel.IsUnrecyclable = true;
            // Equips straight from the parent's bag, so a loaded model shows its gear without
            // waiting for a bag change.
            LoadDamageTestModelEquip(transform.parent.GetComponent<TiledObject>(), transform.parent.GetComponent<TiledObject>().Tile.ChestId);
        }

        void OnDisable() {
            if (TestModel != null) {
                // Deleting the creature through the spawner's active list and clearing the field
                // lets a later reparent create a fresh one.
                Config.MonsterSpawn.Actives.DoDelete(TestModel);
                TestModel = null;
            }
        }

        /// <summary>
        /// Returns the Defence of the first test creature found among the tile's extra modules.
        /// Returns 0 when the tile, its PlacementParticle or such a module is missing.
        /// </summary>
        public static int GetDefence(TiledObject tileObj) {
            List<GameObject> exMods = tileObj?.GetComponent<PlacementParticle>()?.ExMods;
            if (exMods != null) {
                foreach (GameObject mod in exMods) {
                    DamageTestModel obj = mod.GetComponent<DamageTestModel>();
                    if (obj != null) {
                        return obj.TestModel.Defence;
                    }
                }
            }
            return 0;
        }
        public static void LoadDamageTestModelEquip(TiledObject tileObj, int chestId) {
            if (chestId == 0) return;
            List<GameObject> exMods = tileObj.GetComponent<PlacementParticle>()?.ExMods;
            if (exMods != null) {
                foreach (GameObject mod in exMods) {
                    DamageTestModel obj = mod.GetComponent<DamageTestModel>();
                    if (obj != null) {
                        Character model = obj.TestModel;
                        // Bag keys 0 to 2 map one-to-one onto EquipTypeIndex values. An empty key
                        // clears that slot, so removed gear also disappears from the creature.
                        // Only the first test module found is updated.
                        for (int i = 0; i <= 2; i++) {
                            if (BaseBag.GetBagItems(chestId).TryGetValue(i, out var data)) {
                                model.SetEquip((EquipTypeIndex)i, data);
                            }
                            else {
                                model.SetEquip((EquipTypeIndex)i, null);
                            }
                        }
                        return;
                    }
                }
            }
        }
    }
}
