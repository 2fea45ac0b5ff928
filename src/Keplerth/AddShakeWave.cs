/*
 * Spawns a fixed particle prefab at this object's position with a fixed tilt through the shared
 * particle manager.
 */
using UnityEngine;

namespace Keplerth
{
    public class AddShakeWave : MonoBehaviour 
    {
        public void AddWavePrefab()
        {
            string prefabName = "Particle/Perferb/FlatBlast";
            Quaternion pRota = new Quaternion(0.220f, 0, 0, 1);
            Config.ParticleManagerScript.LoadParticleSysWithPath(prefabName, transform.position, pRota);
        }
    }
}
