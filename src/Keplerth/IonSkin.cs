using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Has empty Start and Update methods.
    /// </summary>
    public class IonSkin : MonoBehaviour
    {
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
