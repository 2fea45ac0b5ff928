/*
 * Unity component that exposes its most recently awakened instance through This and invokes any
 * OnRenderTerriaMeshs handlers in every LateUpdate.
 */
using UnityEngine;

namespace Keplerth
{
    public class TiledTerriaMeshs : MonoBehaviour
    {
        public delegate void OnRenderTerrias();
        public OnRenderTerrias OnRenderTerriaMeshs;
        public static TiledTerriaMeshs This;
        private void Awake()
        {
            This = this;
        }
        private void LateUpdate()
        {
            OnRenderTerriaMeshs?.Invoke();
        }
    }
}
