/*
 * Moves a trap object back and forth between its placement position and a point a given distance
 * away in the tile's facing direction. SetState records both ends. After 0.2 seconds it schedules
 * ChangeDirect to repeat every duringTime seconds, with the first delay taken from
 * Trap.GetWaitTime. Update does nothing until the first ChangeDirect call sets isDegin. After that
 * it steps toward whichever end isFlyAway selects, at Speed units per second.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap3Base : MonoBehaviour
    {
        public float Speed = 2;
        Vector3 targetPos;
        Vector3 startPos;
        private float duringTime = 2;
        /// <summary>
        /// The first ChangeDirect call flips this before any movement happens, so the first trip
        /// heads toward startPos, not targetPos.
        /// </summary>
        private bool isFlyAway = true;

        private bool isDegin;

        public Trap3Effect TrapEffect;

        public void SetState(GameObject g, bool isPlayerSet,float distance)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            InitPos(g, distance);
            Invoke("SetEffectTime",0.2f);
        }

        private void SetEffectTime()
        {
            float startTime = Trap.GetWaitTime(duringTime);
            InvokeRepeating("ChangeDirect", startTime, duringTime);
        }

        void InitPos(GameObject g,float distance)
        {
            startPos = g.transform.position;
            // The tile's Direction number is cast to TrapDirect. Any value not matched below
            // leaves the target equal to the start point, so there is no travel between the two
            // ends.
            TrapDirect direct = (TrapDirect)g.GetComponent<TiledObject>().Tile.Direction;
            switch (direct)
            {
                case TrapDirect.Botton:
                    // Example: with distance 3 and Botton, a start at (5, 5) gives a target at (5,
                    // 2).
                    targetPos = g.transform.position + new Vector3(0, -distance);
                    break;
                case TrapDirect.Left:
                    targetPos = g.transform.position + new Vector3(-distance, 0);
                    break;
                case TrapDirect.Top:
                    targetPos = g.transform.position + new Vector3(0, distance);
                    break;
                case TrapDirect.Right:
                    targetPos = g.transform.position + new Vector3(distance, 0);
                    break;
                default:

                    targetPos = g.transform.position;
                    break;
            }
        }

        void Update()
        {
            if (!isDegin)
            {
                return;
            }
            if (isFlyAway)
            {
                // MoveTowards never overshoots, so the object rests at the end it reached until
                // the next flip.
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * Speed);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, startPos, Time.deltaTime * Speed);
            }

        }

        public void ChangeDirect()
        {
            if (!isDegin)
            {
                isDegin = true;
            }
            isFlyAway = !isFlyAway;
        }
    }
}
