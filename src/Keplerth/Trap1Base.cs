/*
 * SetState sets the owner flag on every laser and reads the tile direction. After 1 s,
 * SetEffectTime starts the "Trap1" animation at the shared clock's phase within a 50-second cycle
 * and starts every laser's line updates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class Trap1Base : MonoBehaviour
    {
        private float aniTime = 50;
        public GameObject AniNode;
        public GameObject[] Effcts;

        private TrapDirect curDirect;

        public List<Trap1Effect> TrapEffect;

        public void SetState(GameObject g, bool isPlayerSet)
        {
            foreach (var item in TrapEffect)
            {
                item.IsPlayerSet = isPlayerSet;
            }
            curDirect = (TrapDirect)g.GetComponent<TiledObject>().Tile.Direction;
            Invoke(nameof(SetEffectTime), 1f);
        }
        public void SetEffectTime()
        {
            float time = Trap.GetCurDuringTime(aniTime) / aniTime;
            if (curDirect == TrapDirect.Botton || curDirect == TrapDirect.Top)
            {
                // Bottom and Top are offset by 1/8 of a cycle, wrapping at 1. For example, a phase
                // of 0.95 becomes 0.075.
                time = (time + 0.125f) % 1f;
            }
            AniNode.SetActive(true);
            if (curDirect == TrapDirect.Top || curDirect == TrapDirect.Right)
            {
                // Top and Right play the clip backward through a Speed parameter of -1.
                AniNode.GetComponent<Animator>().SetFloat("Speed", -1f);
            }
            AniNode.GetComponent<Animator>().Play("Trap1", 0, time);

            for (int i = 0; i < Effcts.Length; i++)
            {
                Effcts[i].GetComponent<Trap1Effect>().SetLaser();
            }
        }
    }
}
