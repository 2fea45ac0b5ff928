using UnityEngine;
using Keplerth;

namespace DataBase
{
    /// <summary>
    /// Holds only a Key value; its Unity callbacks do nothing.
    /// </summary>
    public class DebugInfo : MonoBehaviour
    {
        public int Key;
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
