using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Has no behaviour; Start and Update are empty.
    /// </summary>
    public class SingleAction : MonoBehaviour
    {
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
