/*
 * Debug toggles. NoCreature switches spawning of temporary and structure creatures on or off
 * together. CreateWall drops a stone wall instance near the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
	public class DebugNoCreature : MonoBehaviour
	{
        public GameObject wall;
        void Start()
        {
        }
        void Update()
        {
        }
        public void NoCreature()
        {
            // Both flags are set from IsCreateTempCreature alone, so if they ever differ this call
            // brings them back in step.
            if (Config.IsCreateTempCreature)
            {
                Config.IsCreateTempCreature = false;
                Config.IsCreateStrutureCreature = false;
            }
            else
            {
                Config.IsCreateTempCreature = true;
                Config.IsCreateStrutureCreature = true;
            }
        }
        public GameObject CreateWall()
        {
            GameObject wallObj = Instantiate(wall);
            // Random.Range with int arguments excludes the maximum, so each axis offset is between
            // -5 and 4.
            wallObj.transform.position = Config.PlayerObj.transform.position + new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), 0);
            wallObj.GetComponent<TiledObject>().Renderer.sprite = CustomResources.Load<Sprite>("Wall/Stone/1");
            return wallObj;
        }
        }
}
