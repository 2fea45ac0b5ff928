/*
 * Shows one of the Effcts objects, picked by the placement tile's direction, and hides the others.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap4Base : MonoBehaviour
    {
        public GameObject[] Effcts;
        public void SetState(GameObject g, bool isPlayerSet)
        {

            InitPos(g);
        }


        void InitPos(GameObject g)
        {

            TrapDirect direct = (TrapDirect)g.GetComponent<TiledObject>().Tile.Direction;
     
            for (int i = 0; i < Effcts.Length; i++)
            {
                // The index is the direction value minus one, so direction 2 activates Effcts[1].
                // A value of 0, or one above Effcts.Length, leaves every effect hidden.
                if (i==(int)direct-1)
                {
                    Effcts[i].SetActive(true);
                }
                else
                {
                    Effcts[i].SetActive(false);
                }
            }
        }
    }
}
