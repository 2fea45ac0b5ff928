/*
 * CreateBall spawns the Ball prefab at this position and plays the AppearSound child's audio
 * there, then destroys the spawner. Ball must contain a child named AppearSound.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class SeldarioBallAppear : MonoBehaviour
    {
        public GameObject Ball;

        public void CreateBall()
        {
            GameObject go = GameObject.Instantiate(Ball);
            go.transform.position = transform.position;
            SoundsPublic.PlaySound(go.transform.Find("AppearSound").GetComponent<AudioSource>(), transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, true, false);
            Destroy(gameObject);
        }        

    }
}
