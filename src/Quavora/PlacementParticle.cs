/*
 * Creates and tracks the extra modules a placement shows, as listed by ConfigPlacement. ExMods
 * holds the created instances, and DamageTestModel searches it to find its creature. The instances
 * are destroyed when the config lists no modules and when this component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Keplerth;

namespace Quavora {
    public class PlacementParticle : MonoBehaviour {
        public List<GameObject> ExMods = new List<GameObject>();
        public GameObject[] ParticleObjs;

        public void LoadPlacementExMods(Tile tile) {
            var id = ConfigPlacement.getExMods(tile.PlacementId);
            // A first id of 0 means no modules. Otherwise ids are 1-based indexes into
            // ParticleObjs, so id 3 instantiates ParticleObjs[2].
            if (id[0] != 0) {
                for (int i = 0; i < id.Length; i++) {
                    var p0 = id[i] - 1;
                    // Each new module is set up through its own reference, so entries already in
                    // the list are left as they are.
                    GameObject particle = Instantiate(ParticleObjs[p0]);
                    ExMods.Add(particle);
                    // Parenting fires OnTransformParentChanged on the module, which is how
                    // DamageTestModel spawns its creature.
                    particle.transform.SetParent(transform);
                    particle.transform.localPosition = new Vector3(0, 0, 2);
                    // Modules at indexes 9 and 10 are given a link back to this placement's
                    // TilePlacement.
                    if (p0 == 9) {
                        particle.GetComponent<BossVControlCenter>().MasterPlacement = transform.GetComponent<TilePlacement>();
                    }
                    else if(p0 == 10) {
                        particle.GetComponent<MecoMedBed>().Master = transform.GetComponent<TilePlacement>();
                    }
                }
            }
            else {
                if (ExMods != null && ExMods.Count > 0) {
                    // Walks the list backwards while destroying, then clears it. Destroy does not
                    // remove entries from the list itself.
                    for (int i = ExMods.Count - 1; i >= 0; i--) {
                        Destroy(ExMods[i]);
                    }
                    ExMods.Clear();
                }
            }
        }
        void OnDisable() {
            if (ExMods != null && ExMods.Count > 0) {
                for (int i = ExMods.Count - 1; i >= 0; i--) {
                    Destroy(ExMods[i]);
                }
                ExMods.Clear();
            }
        }

    }
}
