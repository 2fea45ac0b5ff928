// Stand-in for Mirror's NetworkTransform (with the game's additions): keeps a transform in step with its owner's updates.
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkTransformBase : NetworkBehaviour
    {
        /// <summary>Whether remote updates are smoothed by estimating motion between them.</summary>
        public bool IsEstimateInterpolate = true;

        /// <summary>
        /// Jumps to the last position received from the remote owner instead of interpolating.
        /// Such updates arrive only over a connection from another machine, and none reaches this
        /// process, so there is never a pending goal and the transform already stands where it
        /// should.
        /// </summary>
        public void ApplyGoalPosition()
        {
        }

        /// <summary>Moves straight to position, dropping any interpolation in progress.</summary>
        public void Teleport(Vector3 position)
        {
            transform.position = position;
        }
    }

    public class NetworkTransform : NetworkTransformBase
    {
    }
}
