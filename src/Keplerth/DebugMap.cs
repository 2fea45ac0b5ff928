/*
 * Debug input-field handlers that move the player using a number typed into itemIdText. EndEdit
 * treats the number as an area id and teleports the player there from the current position.
 * EndTempAreaEdit maps -1 to -8 to dungeon and space commands at the player's position and floor.
 * Any other value is loaded as an extra structure before the player is teleported. index counts
 * white and challenge dungeon entries across calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Keplerth
{
	public class DebugMap : MonoBehaviour
	{
        public InputField itemIdText;
        /// <summary>
        /// Incremented before each white or challenge dungeon entry, so the first entry passes 1;
        /// this component never resets it.
        /// </summary>
        private int index = 0;
        private void Start()
        {
            
        }
        private void Update()
        {
        }
        public void EndEdit()
        {
          
            if (itemIdText.text != null)
            { 
                // The field must hold an integer, since int.Parse throws FormatException on any
                // other text, including an empty field.
                int areaId = int.Parse(itemIdText.text);
                
                Config.PlayerCharacter.GetComponent<PlayerController>().SetPlayerPosFar(Config.PlayerCharacter.transform.position, areaId);
            }
           
        }


	public void EndTempAreaEdit()
    {
        if (itemIdText.text != null)
        {
            int tempAreaId = int.Parse(itemIdText.text);
            //读取额外地图并存档
            int baseX = (int)Config.PlayerCharacter.CurPosX*2;
            int baseY = (int)Config.PlayerCharacter.CurPosY*2;
            int floor = Config.PlayerCharacter.CurFloor;

            if (tempAreaId == -1)
            {
                Config.DungeonManager.EnterBlackDungeon(baseX, baseY, floor);
            }
            else if (tempAreaId == -2)
            {
                Config.DungeonManager.ExitBlackDungeon(baseX, baseY, floor);
            }
            else if (tempAreaId == -3)
            {
                Config.DungeonManager.EnterWhiteDungeon(baseX, baseY, floor, ++index);
            }
            else if (tempAreaId == -4)
            {
                Config.DungeonManager.ExitWhiteDungeon(baseX, baseY, floor);
            }
            else if (tempAreaId == -5)
            {
                Config.DungeonManager.ForwardWhiteDungeon(baseX, baseY, floor);
            }
            else if (tempAreaId == -6)
            {
                Config.DungeonManager.BackWhiteDungeon(baseX, baseY, floor);
            }
            else if (tempAreaId == -7)
            {
                Config.DungeonManager.EnterChallengeDungeon(baseX, baseY, floor, ++index);
            }
            else if (tempAreaId == -8)
            {
                PlayerSpace.DebugEnterSpace();
            }
            else
            {
                // Any value that is not a command is taken as a structure id. The floor index
                // becomes -1, the structure is set as the extra structure at (0, 0) with -2, and
                // the player is moved to (-1, -1) in area -2.
                Config.FloorIndex = -1;
                Config.Structure.SetExStructureByStructureId(0, 0, tempAreaId, -2);
                Config.PlayerObj.GetComponent<PlayerController>().SetPlayerPosFar(new Vector3(-1, -1), -2);
            }
        }
        }

        IEnumerator SetTo000()
        {
            yield return new WaitForSeconds(3);
        }
        public void OnClickGoUp()
        {
        }

        public void OnClickGoDowm()
        {
        }
    }
}
