/*
 * Backs the debug panel: it shows or hides the panel on an X+V+N key chord and opens the item or
 * creature list one at a time. It also toggles damage display and the global UI, reveals the
 * minimap around the player, unlocks all DNA and forces timeout disconnects in multiplayer.
 * ShowMap fills the minimap by passing every tile through ShowTerrialMap, which combines
 * procedural ecology and plant generation with Structure's stored map data.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using DataBase;
using Quavora;
namespace Keplerth
{
    public class DebugFunc : MonoBehaviour
    {
        public GameObject DebugUI;
        public GameObject ItemNode;
        public GameObject CreatureNode;

        public Toggle ShowDamageToggle;

        public GameObject GlobalUI;

        /// <summary>
        /// Static, so the setting is shared by every DebugFunc and outlasts this component; Start
        /// copies it into the toggle.
        /// </summary>
        public static bool IsShowDamage = true;
        // Start is called before the first frame update
        void Start()
        {
            ShowDamageToggle.isOn = IsShowDamage;
        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// Acts only while X, V and N are all held at the moment of the call; the panel then flips
        /// between shown and hidden.
        /// </summary>
        public void SwichDebugUIShow()
        {
            if (Input.GetKey(KeyCode.X) && Input.GetKey(KeyCode.V) && Input.GetKey(KeyCode.N))
            {
                if (DebugUI.activeSelf)
                {
                    DebugUI.SetActive(false);
                    return;
                }
                DebugUI.SetActive(true);
            }
        }

        public void AddHelpInfo()
        {
        }

        /// <summary>
        /// Half-width of the revealed grid, counted in areas; ShowMap covers 2 × ShowMapSize areas
        /// along each axis.
        /// </summary>
        public int ShowMapSize = 3;

        public void ShowMap()
        {
            Vector3 v3 = Config.PlayerObj.transform.position;
            int offestX = Structure.WorldPosToAbsPos(v3.x);
            int offestY = Structure.WorldPosToAbsPos(v3.y);

            // With ShowMapSize 3, i and j run from -3 to 2. That gives 6 × 6 = 36 areas, looked up
            // at points from 600 tiles before to 400 tiles after the player, in steps of 200.
            for (int i = -ShowMapSize; i < ShowMapSize; i++)
            {
                for (int j = -ShowMapSize; j < ShowMapSize; j++)
                {
                    StructureArea s = Structure.StructureData(
                        i * 200 + offestX,
                        j * 200 + offestY,
                        Config.FloorIndex, null, int.MaxValue);

                    // Each area is walked as 200 by 200 tiles, with k counting along x from s.left
                    // and l counting along y from s.botton.
                    for (int k = 0; k < 200; k++)
                        for (int l = 0; l < 200; l++)
                        {
                            s.MiniMapData.NeedApply = true;
                            s.MiniMapData.NeedWrite = true;
                            int sda = 0, sd = 0, sdaa = 0;
                            ShowTerrialMap(s.left + k,
                                s.botton + l,
                                s.Version,
                                s.FloorIndex, ref sda, ref sd, ref sdaa);

                            // The three ids computed for this tile become its minimap entry at
                            // local position k, l.
                            Config.MiniMapManagerScript.SetMiniMap(s.MiniMapData, k, l, sda,sd,sdaa);
                        }
                }
            }

            // Second pass, run after every area has been filled: it sets alpha to 1 on each pixel,
            // so the whole grid ends up opaque whatever SetMiniMap wrote. Pixels are stored in
            // rows of 200 per l, so k 5, l 2 is index 405.
            for (int i = -ShowMapSize; i < ShowMapSize; i++)
            {
                for (int j = -ShowMapSize; j < ShowMapSize; j++)
                {
                    StructureArea s = Structure.StructureData(
                        i * 200 + offestX,
                        j * 200 + offestY,
                        Config.FloorIndex, null, int.MaxValue);

                    for (int k = 0; k < 200; k++)
                        for (int l = 0; l < 200; l++)
                        {
                            s.MiniMapData.colors[k + l * 200].a = 1;
                        }
                }
            }
        }

        /// <summary>
        /// The result goes back through the refs. terrain, placement and floor are set from the
        /// looked-up structure, placement and floor ids (GetMapData writes the tile's floor into
        /// wallId; floorId is the ecology id).
        /// </summary>
        public void ShowTerrialMap(int x, int y, int version,int floorIndex, ref int terrain, ref int placement, ref int floor)
        {
            TiledMapCreate tiledMapCreate = Config.GetTiledMapCreate(999);
            TiledCreateMap tiledCreateMap = tiledMapCreate.Map(floorIndex, tiledMapCreate.GetCurType(floorIndex));
            uint structureId = 0;
  
            uint placementId = 0;
            uint floorId = 0;
            uint wallId = 0;
            float ffff, ssss, aaaa;

            // GetEco returns the ecology id and three values, and GetPlant needs all four to
            // choose the generated structure and placement ids.
            tiledCreateMap.GetEco(x, y, out floorId, out ffff, out ssss, out aaaa);
            tiledCreateMap.GetPlant(x, y, ref structureId, ref placementId, floorId, ffff, ssss, aaaa);

            int dataFloor = 0, roomX = 0, roomY = 0, departSide = 0, lightTop = 0;
            long timer = 0, runtimer = 0;

            // GetMapData receives the generated ids by ref, so any id it leaves unchanged keeps
            // its generated value.
            Structure.GetMapData(
                x, y,
                ref structureId,
                ref placementId,
                ref wallId,
                ref dataFloor,
                ref roomX,
                ref roomY,
                ref timer,
                ref runtimer,
                ref departSide,
                ref lightTop);

            terrain = (int)structureId;
            placement = (int)placementId;
            floor = (int)wallId;
        }

        /// <summary>
        /// Clicking the node that is already open closes it. Otherwise every second-level node is
        /// closed before this one opens, so at most one is shown at a time.
        /// </summary>
        public void ClickItem()
        {
            if (ItemNode.activeSelf)
            {
                CloseAllSecondNode();
                return;
            }
            CloseAllSecondNode();
            ItemNode.SetActive(true);
            ItemNode.GetComponent<DebugItems>().ShowItem();
        }

        /// <summary>
        /// Same toggle pattern as ClickItem, applied to the creature list.
        /// </summary>
        public void ClickCreature()
        {
            if (CreatureNode.activeSelf)
            {
                CloseAllSecondNode();
                return;
            }
            CloseAllSecondNode();
            CreatureNode.SetActive(true);
            CreatureNode.GetComponent<DebugCreateCharacter>().ShowItem();
        }

        public void CloseAllSecondNode()
        {
            ItemNode.SetActive(false);
            CreatureNode.SetActive(false);
        }

        public void SwichShowDamage()
        {
            IsShowDamage = ShowDamageToggle.isOn;
        }

        public void SwichShowUI()
        {
            GlobalUI.SetActive(!GlobalUI.activeSelf);
        }

        public void GreatAmountMessage()
        {
            KNetworkTest.This.TestMessage();
        }

        public void UnlockAllDNA()
        {
            DNAManager.UnlockAllDNA();
        }

        /// <summary>
        /// Does nothing outside multiplayer. On the server, ServerTimeOutDisconnect is called on
        /// the Messages component of each player except the local one. On a client,
        /// ClientTimeOutDisconnect is called on Config.Messages.
        /// </summary>
        public void Disconnect()
        {
            if (!KNetworkManager.IsMultiple())
            {
                return;
            }
            // In Mirror, NetworkServer.active is true on a server or a host.
            if (NetworkServer.active)
            {
                foreach (var p in PlayerSync.playerDict)
                {
                    if (!p.Value.isLocalPlayer) p.Value.GetComponent<Messages>().ServerTimeOutDisconnect();
                }
            }
            else
            {
                Config.Messages.ClientTimeOutDisconnect();
            }
        }
    }
}
