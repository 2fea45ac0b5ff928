/*
 * Destroys the object and turns off its particle system's looping after configured delays,
 * restarting both timers on enable or when Show sets a new lifetime. A delay of 0 disables that
 * timer.
 */
using UnityEngine;

namespace Keplerth
{
    public class InvokeDestroySelf : MonoBehaviour
    {
        public float deleteTime;
        public float ParticalStopLoopTime;

        private void OnEnable()
        {
            if (deleteTime != 0)
            {
                Invoke("DestroySelf", deleteTime);
            }
            if (ParticalStopLoopTime != 0)
            {
                Invoke("ParticalStopLoop", ParticalStopLoopTime);
            }
        }
        /// <summary>
        /// 重复使用时更新删除时间
        /// </summary>
        public void Show(float time)
        {
            deleteTime = time;
            // Cancels every pending Invoke on this component, so a reused object is not destroyed
            // by its earlier timer.
            CancelInvoke();
            if (deleteTime != 0)
            {
                Invoke("DestroySelf", deleteTime);
            }
            if (ParticalStopLoopTime != 0)
            {
                Invoke("ParticalStopLoop", ParticalStopLoopTime);
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void ParticalStopLoop()
        {
            // Requires a ParticleSystem on this same object, and existing particles finish instead
            // of being cut off.
            var main = transform.GetComponent<ParticleSystem>().main;
            main.loop = false;
        }
    }
}
