using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// This is an empty component; it may serve as a marker to tag building objects.
    /// </summary>
    public class Building : MonoBehaviour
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
