/*
 * Plays the assigned buff sound at the object's position each time it is enabled, using the global
 * sound-effect settings.
 */
using UnityEngine;

namespace Keplerth
{
    public class BuffSound : MonoBehaviour
    {
        public AudioSource CurBuffSound;

        private void OnEnable()
        {
            SoundsPublic.PlaySound(CurBuffSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);
        }
    }
}
