/*
 * MonoBehaviour that only holds inspector references to body, hair, hat and armour objects and
 * their sprite renderers; its Start is empty.
 */
using UnityEngine;

namespace Keplerth
{
    public class CanyingModel : MonoBehaviour
    {
        public GameObject Body;
        public SpriteRenderer BodySp;
        public GameObject Hair;
        public SpriteRenderer HairSp;
        public GameObject Hat;
        public SpriteRenderer HatSp;
        public GameObject Armour;
        public SpriteRenderer ArmourSp;
        void Start()
        {

        }


    }
}
