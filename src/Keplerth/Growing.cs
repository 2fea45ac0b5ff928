/*
 * Spreads plant growth over frames: each Update advances UpdateIndex and calls Grow on one
 * registered plant, cycling through the list. With 4 plants, each grows once every 4 frames; an
 * empty list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class Growing : MonoBehaviour
    {
        public int UpdateIndex;

        // 存储种植物和树木
        public List<IGrowable> Plants = new List<IGrowable>();

        void Update()
        {
            UpdateIndex++;
            if (Plants.Count > 0)
            {
                // Adding or removing plants shifts which entry the modulo lands on, but cycling
                // continues over the current list.
                Plants[UpdateIndex % Plants.Count].Grow();
            }
        }

        public void Add(IGrowable growable)
        {
            Plants.Add(growable);
        }

        public void Remove(IGrowable growable)
        {
            Plants.Remove(growable);
        }
    }
}
