/*
 * ShowMasterBody creates creature 132 with BodyId at this effect's position, then destroys the
 * effect object.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class SeldarioApperaAni : MonoBehaviour
    {
        public int BodyId;
        
        public Sprite Sp;

        public void ShowMasterBody()
        {
            BagInfo.DoCreateCreature(132, transform.position, true, BodyId);
            DestroySelf();
        }    
        public void DestroySelf()
        {
            Destroy(transform.gameObject);
        }
    }
}
