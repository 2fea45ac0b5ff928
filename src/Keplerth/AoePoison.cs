/*
 * Attaches a configured buff to any Character entering its 2D trigger; SetLayer moves the object
 * to another physics layer, changing what it collides with.
 */
using UnityEngine;

namespace Keplerth
{
    public class AoePoison : MonoBehaviour
    {

        public int BuffId;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character character = collision.GetComponent<Character>();
            if(character != null)
            {
                character.BuffCtrl.AttachBuff(BuffId, BuffTypeIndex.None);
            }
        }
        public void SetLayer(int layer)
        {
            gameObject.layer = layer;
        }
    }
}
