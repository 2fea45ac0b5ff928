using UnityEngine;

namespace Keplerth
{
    public class TwoItems : MonoBehaviour
    {
        /// <summary>
        /// This is assigned in the Inspector and is not read by this class.
        /// </summary>
        public GameObject Ornaments;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }

}
