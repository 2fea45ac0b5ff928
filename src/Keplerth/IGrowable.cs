/*
 * Anything that can grow implements the single method Grow.
 */
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public interface IGrowable
    {
        void Grow();
    }
}
