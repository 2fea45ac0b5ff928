/*
 * Keeps the placement object given in SetState and spawns effects at it. PlacementHit, which
 * Trap11Effect calls, creates AnimPrefeb there with the tile's placement id and coordinates, picks
 * an animation trigger by tile direction, and plays the placement's trigger sound. ExploedHit does
 * the same setup but calls CreatExploed at once. Both need SetState to have run, or placement is
 * null.
 */
using UnityEngine;

namespace Keplerth
{
    public class Trap11Base : MonoBehaviour
    {
        /// <summary>
        /// Null until SetState runs.
        /// </summary>
        GameObject placement;
        public GameObject AnimPrefeb;
        public Trap11Effect TrapEffect;
        public void SetState(GameObject g, bool isPlayerSet)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            placement = g;
        }

        public void PlacementHit()
        {
            // Trap11CreatExploed uses this id to look up its ConfigExplosive row.
            int placementId = placement.GetComponent<TilePlacement>().TiledObject.Tile.PlacementId;
            GameObject effect = Instantiate(AnimPrefeb);
            effect.transform.position = placement.transform.position;
            effect.GetComponent<Trap11CreatExploed>().PlacementId = placementId;
            effect.GetComponent<Trap11CreatExploed>().X = placement.GetComponent<TilePlacement>().TiledObject.X;
            effect.GetComponent<Trap11CreatExploed>().Y = placement.GetComponent<TilePlacement>().TiledObject.Y;
            // Direction 1 uses trigger Ani1; any other direction uses Ani2.
            if (placement.GetComponent<TilePlacement>().TiledObject.Tile.Direction == 1)
                effect.GetComponent<Animator>().SetTrigger("Ani1");
            else
            {
                effect.GetComponent<Animator>().SetTrigger("Ani2");
            }
            // The sound clip comes from the placement's SoundsController and plays at this
            // object's position.
            SoundsPublic.PlaySound(placement.GetComponent<SoundsController>().TriggerSoundOn, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        /// <summary>
        /// This effect takes the trap's tile coordinates, so CreatExploed clears the trap's own placement.
        /// </summary>
        public void ExploedHit()
        {
            int placementId = placement.GetComponent<TilePlacement>().TiledObject.Tile.PlacementId;
            GameObject effect = Instantiate(AnimPrefeb);
            effect.transform.position = placement.transform.position;
            effect.GetComponent<Trap11CreatExploed>().PlacementId = placementId;
            effect.GetComponent<Trap11CreatExploed>().X = placement.GetComponent<TilePlacement>().TiledObject.X;
            effect.GetComponent<Trap11CreatExploed>().Y = placement.GetComponent<TilePlacement>().TiledObject.Y;
            effect.GetComponent<Trap11CreatExploed>().CreatExploed();
        }
    } 
}
