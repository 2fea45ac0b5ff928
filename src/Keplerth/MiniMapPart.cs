/*
 * Attaches a MiniMapData record to a minimap piece; SetMiniMapData is equivalent to assigning
 * Data.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class MiniMapPart : MonoBehaviour
    {
        private MiniMapData data;

        public MiniMapData Data
        {
            get => data;
            set => data = value;
        }

        public void SetMiniMapData(MiniMapData _data)
        {
            Data = _data;
        }
    }
}
