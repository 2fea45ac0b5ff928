/*
 * Attaches buff 181 to any collider on the "Player" layer that enters the trigger and has a
 * BuffControl on its own object; colliders on other layers are ignored.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class TrapSporeParasitismEffect : MonoBehaviour
    {

 void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                if (collision.transform.GetComponent<BuffControl>() != null)
                {

                    collision.transform.GetComponent<BuffControl>().AttachBuff(181, BuffTypeIndex.None, false, 0);
                }
            }

        }
    }
}
