/*
 * Applies a trap tile's state to its placed object. SetTrap reloads the sprite for the tile's
 * on/off state. When the tile is off, SetTrap destroys any effect. When it is on, SetTrap makes
 * sure a child effect from TrapEffects exists, registers it on TilePlacement, and configures it
 * through the matching type's SetState. ClickTrap flips the stored state and reapplies it. The
 * static helpers derive timing from global clocks, so every trap with the same period computes the
 * same phase at the same moment.
 */
using UnityEngine;
using DataBase;
using Mirror;
using System;
using Quavora;
using static UnityEngine.ParticleSystem;

namespace Keplerth
{
    public class Trap : MonoBehaviour
    {

        /// <summary>
        /// The live effect instance; null while the trap is off or after OnDisable.
        /// </summary>
        public GameObject TrapEffect;
        /// <summary>
        /// Indexed by tile.Type - TileType.TrapItem1, so the array order must match the TileType
        /// values from TrapItem1 onward. For example, TrapItem1 uses index 0.
        /// </summary>
        public GameObject[] TrapEffects;

        public Tile Tile;

        public void SetTrap(Tile tile)
        {
            // SetTrapTexture reads the tile from TiledObject, not from the tile parameter.
            SetTrapTexture();
            Tile = tile;
            if (!tile.StateSwtich)
            {
                if(TrapEffect != null)
                {
                    Destroy(TrapEffect);
                    TrapEffect = null;
                }

                return;
            }

            // An existing effect is reused and is only reconfigured below.
            if (TrapEffect == null)
            {
                GameObject g = TrapEffects[tile.Type - TileType.TrapItem1];
                TrapEffect = Instantiate(g);
                transform.GetComponent<TilePlacement>().CurTrap = TrapEffect;
                TrapEffect.transform.SetParent(transform);
                TrapEffect.transform.localPosition = new Vector3(0, 0, 2);
            }

            // Plain types pass isPlayerSet true and Ex types pass false. A type with no case here
            // still gets its effect created, but SetState is never called on it.
            switch (tile.Type)
            {
                case TileType.TrapItem1:
                    TrapEffect.GetComponent<Trap1Base>().SetState(gameObject, true);
                    break;

                case TileType.TrapItem2:
                    TrapEffect.GetComponent<Trap2Base>().SetState(gameObject, true);
                    break;

                // Spinning blades pass an extra number: 0 or 1 for the plain types, and 0 to 3 in
                // steps of 0.5 across the Ex types.
                case TileType.SpinningBlade0:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, true, 0);
                    break;

                case TileType.TrapItem4:
                    TrapEffect.GetComponent<Trap4Base>().SetState(gameObject, true);
                    break;

                case TileType.TrapItem5:
                    TrapEffect.GetComponent<Trap5Base>().SetState(gameObject, true);
                    break;

                case TileType.SpinningBlade1:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, true, 1);
                    break;

                case TileType.TrapItem7:
                    TrapEffect.GetComponent<Trap7Base>().SetState(gameObject, true);
                    break;

                case TileType.TrapItem1Ex:
                    TrapEffect.GetComponent<Trap1Base>().SetState(gameObject, false);
                    break;

                case TileType.TrapItem2Ex:
                    TrapEffect.GetComponent<Trap2Base>().SetState(gameObject, false);
                    break;

                case TileType.SpinningBlade0Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 0);
                    break;

                case TileType.TrapItem4Ex:
                    TrapEffect.GetComponent<Trap4Base>().SetState(gameObject, false);
                    break;

                case TileType.TrapItem5Ex:
                    TrapEffect.GetComponent<Trap5Base>().SetState(gameObject, false);
                    break;

                case TileType.SpinningBlade1Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 0.5f);
                    break;

                case TileType.TrapItem7Ex:
                    TrapEffect.GetComponent<Trap7Base>().SetState(gameObject, false);
                    break;

                case TileType.SpinningBlade2Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 1f);
                    break;

                case TileType.SpinningBlade3Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 1.5f);
                    break;

                case TileType.SpinningBlade4Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 2f);
                    break;

                case TileType.SpinningBlade5Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 2.5f);
                    break;

                case TileType.SpinningBlade6Ex:
                    TrapEffect.GetComponent<Trap3Base>().SetState(gameObject, false, 3f);
                    break;

                case TileType.TrapItem8:
                    TrapEffect.GetComponent<Trap8Base>().SetState(gameObject, true);
                    break;

                case TileType.TrapItem9:
                    TrapEffect.GetComponent<Trap9Base>().SetState(gameObject, true);
                    break;

                case TileType.TrapItem10:
                    TrapEffect.GetComponent<Trap10Base>().SetState(gameObject, true);
                    break;

                case TileType.TrapItem11:
                    TrapEffect.GetComponent<Trap11Base>().SetState(gameObject, true);
                    break;
                case TileType.TrapItem11Ex:
                    TrapEffect.GetComponent<Trap11Base>().SetState(gameObject, false);
                    break;
                case TileType.TrapSporeParasitism:
                    TrapEffect.GetComponent<TrapSporeParasitismBase>().SetState(gameObject, true);
                    break;
            }
        }

        void OnDisable()
        {
            // Because the effect is destroyed here, a re-enabled trap shows nothing until SetTrap
            // runs again.
            Destroy(TrapEffect);
            TrapEffect = null;
        }

        public void SetTrapTexture()
        {
            Tile tile = GetComponent<TiledObject>().Tile;
            Sprite sprite;
            // Builds the sprite path, adding "-1" when the trap is on. Multi-direction tiles use a
            // subfolder named by direction, so a path "P" with direction 2 that is on loads
            // "P/2-1".
            if (!tile.isMutipleDirector)
            {
                if (tile.StateSwtich)
                    sprite = CustomResources.Load<Sprite>(tile.ResourcePath + "-1");
                else
                    sprite = CustomResources.Load<Sprite>(tile.ResourcePath);
            }
            else
            {
                if (tile.StateSwtich)
                    sprite = CustomResources.Load<Sprite>(tile.ResourcePath + "/" + tile.Direction + "-1");
                else
                    sprite = CustomResources.Load<Sprite>(tile.ResourcePath + "/" + tile.Direction);
            }


            GetComponent<TiledObject>().Renderer.sprite = sprite;
        }

        public void ClickTrap()
        {
            // Needs SetTrap to have run first, since Tile is only assigned there.
            Tile.SetStateSwtich(GetComponent<TiledObject>(), !Tile.StateSwtich);
            SetTrap(Tile);
        }
        //获得等待时间（针对特殊陷阱等待的时间）
        public static float GetWaitTime(float duringTime)
        {
            //获得当前时间
            System.TimeSpan ts = new System.TimeSpan(Utility.GetTimeTicks());
            // Gives the time left in a cycle of 2 × duringTime, measured on the tick clock (100 ns
            // units). For example, duringTime 5 at 23 s gives 23 % 10 = 3 and returns 7.
            float timeScale = (float)(ts.TotalSeconds % (duringTime * 2));
            return duringTime * 2 - timeScale;
        }
        //获得当前播放的时刻
        public static float GetCurDuringTime(float duringTime)
        {
            // Gives the position inside a duringTime cycle on the game clock. For example,
            // duringTime 3 at 10 s returns 1.
            return (float)(Config.GameTimeSeconds % duringTime);
        }
    }
}
