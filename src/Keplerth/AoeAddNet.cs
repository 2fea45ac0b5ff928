/*
 * Trigger component whose 2D enter callback does nothing on contact.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Keplerth
{
    public class AoeAddNet : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
        }
    }
}
