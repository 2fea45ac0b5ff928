/*
 * Evaluates linear, quadratic and cubic Bézier curves at parameter t using Bernstein weights. Each
 * overload is a static pure function with no shared state.
 */
using System.Collections.Concurrent;
using UnityEngine;

namespace Keplerth
{
    [System.Serializable]
    public class Bezier
    {
        public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, float t)
        {
            Vector3 B = Vector3.zero;
            B = (1 - t) * P0 + P1 * t;
            return B;
        }

        public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, float t)
        {
            Vector3 B = Vector3.zero;
            // Quadratic weights at t = 0.5 are t0 = 0.25, t1 = 0.25 (doubled to 0.5 in the sum)
            // and t2 = 0.25, so B = 0.25·P0 + 0.5·P1 + 0.25·P2.
            float t0 = (1 - t) * (1 - t);
            float t1 = t * (1 - t);
            float t2 = t * t;
            B = P0 * t0 + 2 * t1 * P1 + t2 * P2;
            return B;
        }

        public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, float t)
        {
            Vector3 B = Vector3.zero;
            float t0 = (1 - t) * (1 - t) * (1 - t);
            float t1 = (1 - t) * (1 - t) * t;
            float t2 = t * t * (1 - t);
            float t3 = t * t * t;
            // The factor 3 makes t1 and t2 cubic Bernstein weights, so only P0 counts at t = 0 and
            // only P3 at t = 1. t is not clamped, so values outside 0–1 extrapolate.
            B = P0 * t0 + 3 * t1 * P1 + 3 * t2 * P2 + P3 * t3;
            return B;
        }
    }
}
