/*
 * Attaches buff 7 to each player character that enters this trigger; all other colliders are
 * ignored.
 */
using UnityEngine;
namespace Keplerth
{
    public class StunWaveSkill : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character chara = collision.gameObject.GetComponent<Character>();
            if (chara != null && chara.IsPlayer == true)
            {
                chara.transform.GetComponent<BuffControl>().AttachBuff(7, BuffTypeIndex.None, false, 0f);
            }
        }

    }
}
