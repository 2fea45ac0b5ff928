// Stand-in for the Unity engine's Physics2D and RaycastHit2D: ray and circle queries against the scene's enabled colliders by plain geometry, and a step that moves bodies by their velocity and sends trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RaycastHit2D also exposes point, normal, fraction and distance publicly; this stub
    /// gives only collider and transform, and distance stays internal, so only the ordering inside
    /// RaycastAll uses it.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        // How far along the ray the hit lies (orders RaycastAll).
        internal float distance;

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The nearest hit along the ray; a ray starting inside a collider hits it at distance 0 (Unity's queriesStartInColliders).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }

        /// <summary>Every collider the ray crosses within the distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var result = new List<RaycastHit2D>();
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = len > 1e-12f ? new Vector2(direction.x / len, direction.y / len) : new Vector2(0f, 0f);
            if (distance < 0f)
            {
                distance = 0f;
            }
            foreach (var c in Colliders(layerMask))
            {
                float t;
                if (c.CastRay(origin, dir, distance, out t))
                {
                    result.Add(new RaycastHit2D { collider = c, distance = t });
                }
            }
            result.Sort((a, b) => a.distance.CompareTo(b.distance));
            return result.ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var result = new List<Collider2D>();
            foreach (var c in Colliders(layerMask))
            {
                if (c.OverlapsCircle(point, radius))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        /// <summary>Fills results with up to its length of overlapping colliders and returns how many were written.</summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int n = 0;
            if (results == null)
            {
                return 0;
            }
            foreach (var c in Colliders(layerMask))
            {
                if (n >= results.Length)
                {
                    break;
                }
                if (c.OverlapsCircle(point, radius))
                {
                    results[n++] = c;
                }
            }
            return n;
        }

        /// <summary>Enabled colliders on active objects whose layer is in the mask.</summary>
        internal static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (var c in EngineLoop.FindAllActive<Collider2D>())
            {
                if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // ---- the step (the frame loop calls Simulate once per fixed step) ----

        private const float ContactSkin = 0.01f;

        private static HashSet<(Collider2D, Collider2D)> touching = NewPairSet();

        /// <summary>
        /// One physics step: forces change velocities, bodies move by velocity (constraints respected), the circle
        /// colliders of dynamic bodies are pushed out of solid colliders, then OnTrigger*2D and OnCollision*2D are
        /// sent for pairs that start, keep or stop touching (stop includes a side that was disabled or destroyed).
        /// Pairs need a non-static Rigidbody2D on one side; solid (collision) pairs a dynamic one.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var bodies = EngineLoop.FindAllActive<Rigidbody2D>();
            foreach (var body in bodies)
            {
                body.Integrate(dt);
            }
            var colliders = Colliders(~0);
            int n = colliders.Count;
            var owners = new Rigidbody2D[n];
            var movers = new List<int>();
            for (int i = 0; i < n; i++)
            {
                owners[i] = colliders[i].attachedRigidbody;
                if (owners[i] != null && owners[i].IsMoving)
                {
                    movers.Add(i);
                }
            }
            var min = new Vector2[n];
            var max = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                colliders[i].WorldBox(out min[i], out max[i]);
            }
            foreach (int i in movers)
            {
                // Only the circle colliders of dynamic bodies are pushed out of overlaps here.
                // Unity's Box2D-based solver separates solid colliders of every shape, so boxes
                // and polygons on dynamic bodies can sink into each other in this stub where they
                // would not in Unity.
                if (owners[i].bodyType == RigidbodyType2D.Dynamic && !colliders[i].isTrigger && colliders[i] is CircleCollider2D)
                {
                    ResolvePenetration(i, colliders, owners, min, max);
                }
            }
            foreach (int i in movers)
            {
                colliders[i].WorldBox(out min[i], out max[i]);
            }
            var now = NewPairSet();
            var isMover = new bool[n];
            foreach (int i in movers)
            {
                isMover[i] = true;
            }
            foreach (int i in movers)
            {
                for (int j = 0; j < n; j++)
                {
                    if (j == i || isMover[j] && j < i || owners[j] != null && owners[j] == owners[i])
                    {
                        continue;
                    }
                    var a = colliders[i];
                    var b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && owners[i].bodyType != RigidbodyType2D.Dynamic && (owners[j] == null || owners[j].bodyType != RigidbodyType2D.Dynamic))
                    {
                        continue;
                    }
                    float skin = trigger ? 0f : ContactSkin;
                    if (max[i].x + skin < min[j].x || max[j].x + skin < min[i].x || max[i].y + skin < min[j].y || max[j].y + skin < min[i].y)
                    {
                        continue;
                    }
                    if (a.Overlaps(b, skin))
                    {
                        now.Add(Key(a, b));
                    }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                Send(pair.Item1, pair.Item2, before.Contains(pair) ? "Stay" : "Enter");
            }
            foreach (var pair in before)
            {
                if (!now.Contains(pair))
                {
                    Send(pair.Item1, pair.Item2, "Exit");
                }
            }
        }

        /// <summary>Forgets who touches whom (a new scene starts without contacts).</summary>
        internal static void ResetContacts()
        {
            touching = NewPairSet();
        }

        // Pairs compare by reference, so a destroyed collider (equal to null) still matches only itself.
        private static HashSet<(Collider2D, Collider2D)> NewPairSet()
        {
            return new HashSet<(Collider2D, Collider2D)>(new PairComparer());
        }

        private sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y)
            {
                return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            }

            public int GetHashCode((Collider2D, Collider2D) p)
            {
                return p.Item1.GetInstanceID() * 397 ^ p.Item2.GetInstanceID();
            }
        }

        private static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        private static void Send(Collider2D a, Collider2D b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Dispatch(a, "OnTrigger" + phase + "2D", b);
                Dispatch(b, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Dispatch(a, "OnCollision" + phase + "2D", new Collision2D(b));
                Dispatch(b, "OnCollision" + phase + "2D", new Collision2D(a));
            }
        }

        /// <summary>Calls the message on the collider's object and, when different, on its rigidbody's object (disabled scripts too, as in Unity).</summary>
        private static void Dispatch(Collider2D self, string message, object arg)
        {
            if (self == null || self.gameObject == null)
            {
                return;
            }
            var body = self.attachedRigidbody;
            CallOn(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject)
            {
                CallOn(body.gameObject, message, arg);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        private static void CallOn(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                {
                    continue;
                }
                var m = FindMethod(c.GetType(), message, arg.GetType());
                if (m == null)
                {
                    continue;
                }
                EngineLoop.Call(c, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            MethodInfo found;
            if (methodCache.TryGetValue((type, name), out found))
            {
                return found;
            }
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    var ps = m.GetParameters();
                    if (m.Name == name && (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType) || ps.Length == 0))
                    {
                        found = m;
                        if (ps.Length == 1)
                        {
                            break;
                        }
                    }
                }
            }
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Moves a dynamic body's circle collider out of the solid colliders of other bodies and of static ones.</summary>
        private static void ResolvePenetration(int i, List<Collider2D> colliders, Rigidbody2D[] owners, Vector2[] min, Vector2[] max)
        {
            var circle = (CircleCollider2D)colliders[i];
            var body = owners[i];
            for (int j = 0; j < colliders.Count; j++)
            {
                var other = colliders[j];
                if (j == i || other.isTrigger || owners[j] == body)
                {
                    continue;
                }
                var c = circle.WorldCenter;
                float r = circle.WorldRadius;
                if (c.x + r < min[j].x || c.x - r > max[j].x || c.y + r < min[j].y || c.y - r > max[j].y)
                {
                    continue;
                }
                Vector2 push;
                if (other.CirclePenetration(c, r, out push))
                {
                    body.PushOut(push);
                }
            }
        }
    }

    /// <summary>Plain 2D geometry used by the colliders.</summary>
    internal static class Geometry2D
    {
        internal static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        internal static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        internal static bool PointInPolygon(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                var a = poly[i];
                var b = poly[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        internal static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float len2 = Dot(ab, ab);
            float t = len2 > 0f ? Math.Max(0f, Math.Min(1f, Dot(p - a, ab) / len2)) : 0f;
            return new Vector2(a.x + ab.x * t, a.y + ab.y * t);
        }

        /// <summary>Nearest point on the polygon's outline.</summary>
        internal static Vector2 ClosestOnOutline(Vector2 p, Vector2[] poly, out float distSq)
        {
            Vector2 best = p;
            distSq = float.MaxValue;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                var q = ClosestOnSegment(p, poly[j], poly[i]);
                var d = p - q;
                float d2 = Dot(d, d);
                if (d2 < distSq)
                {
                    distSq = d2;
                    best = q;
                }
            }
            return best;
        }

        /// <summary>Distance along the unit ray to the segment, or -1.</summary>
        internal static float RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
        {
            var e = b - a;
            float denom = Cross(d, e);
            if (Math.Abs(denom) < 1e-12f)
            {
                return -1f;
            }
            var ao = a - o;
            float t = Cross(ao, e) / denom;
            float u = Cross(ao, d) / denom;
            return t >= 0f && u >= 0f && u <= 1f ? t : -1f;
        }

        /// <summary>Distance along the unit ray to the circle's edge, or -1.</summary>
        internal static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            var m = o - c;
            float b = Dot(m, d);
            float cc = Dot(m, m) - r * r;
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return -1f;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : -1f;
        }

        internal static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a);
            float d2 = Cross(b - a, d - a);
            float d3 = Cross(d - c, a - c);
            float d4 = Cross(d - c, b - c);
            return (d1 > 0f) != (d2 > 0f) && (d3 > 0f) != (d4 > 0f);
        }

        internal static bool PolygonsOverlap(Vector2[] p, Vector2[] q)
        {
            foreach (var v in p)
            {
                if (PointInPolygon(v, q))
                {
                    return true;
                }
            }
            foreach (var v in q)
            {
                if (PointInPolygon(v, p))
                {
                    return true;
                }
            }
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                for (int k = 0, l = q.Length - 1; k < q.Length; l = k++)
                {
                    if (SegmentsIntersect(p[j], p[i], q[l], q[k]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
