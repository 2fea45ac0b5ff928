// Stand-in for the Unity engine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D) and Collision2D: shapes placed by their transform, with the geometry Physics2D asks of them.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody2D>() : null;

        internal bool IsLive => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;

        // A collider is either one world circle or a set of world polygons.
        internal virtual bool IsCircle => false;
        internal virtual Vector2 WorldCenter => transform.TransformPoint(offset);
        internal virtual float WorldRadius => 0f;
        internal virtual Vector2[][] WorldPolygons() => new Vector2[0][];

        internal Vector2 WorldPoint(Vector2 local) => transform.TransformPoint(new Vector2(local.x + offset.x, local.y + offset.y));

        internal float ScaleFactor
        {
            get
            {
                var s = transform.LossyScale;
                return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        /// <summary>The world-space box around the shape.</summary>
        internal void WorldBox(out Vector2 min, out Vector2 max)
        {
            if (IsCircle)
            {
                var c = WorldCenter;
                float r = WorldRadius;
                min = new Vector2(c.x - r, c.y - r);
                max = new Vector2(c.x + r, c.y + r);
                return;
            }
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (var poly in WorldPolygons())
            {
                foreach (var v in poly)
                {
                    min = new Vector2(Math.Min(min.x, v.x), Math.Min(min.y, v.y));
                    max = new Vector2(Math.Max(max.x, v.x), Math.Max(max.y, v.y));
                }
            }
        }

        internal bool ContainsPoint(Vector2 p)
        {
            if (IsCircle)
            {
                var d = p - WorldCenter;
                return Geometry2D.Dot(d, d) <= WorldRadius * WorldRadius;
            }
            foreach (var poly in WorldPolygons())
            {
                if (Geometry2D.PointInPolygon(p, poly))
                {
                    return true;
                }
            }
            return false;
        }

        internal bool OverlapsCircle(Vector2 c, float r)
        {
            if (IsCircle)
            {
                var d = c - WorldCenter;
                float rr = r + WorldRadius;
                return Geometry2D.Dot(d, d) <= rr * rr;
            }
            foreach (var poly in WorldPolygons())
            {
                if (poly.Length == 0)
                {
                    continue;
                }
                float d2;
                Geometry2D.ClosestOnOutline(c, poly, out d2);
                if (d2 <= r * r || Geometry2D.PointInPolygon(c, poly))
                {
                    return true;
                }
            }
            return false;
        }

        internal bool Overlaps(Collider2D other, float skin)
        {
            if (other.IsCircle)
            {
                return OverlapsCircle(other.WorldCenter, other.WorldRadius + skin);
            }
            if (IsCircle)
            {
                return other.OverlapsCircle(WorldCenter, WorldRadius + skin);
            }
            var mine = WorldPolygons();
            foreach (var q in other.WorldPolygons())
            {
                foreach (var p in mine)
                {
                    if (p.Length > 0 && q.Length > 0 && Geometry2D.PolygonsOverlap(p, q))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Distance along the unit ray to this shape within max; 0 when the origin is inside.</summary>
        internal bool CastRay(Vector2 o, Vector2 d, float max, out float t)
        {
            t = -1f;
            if (ContainsPoint(o))
            {
                t = 0f;
                return true;
            }
            if (IsCircle)
            {
                t = Geometry2D.RayCircle(o, d, WorldCenter, WorldRadius);
                return t >= 0f && t <= max;
            }
            foreach (var poly in WorldPolygons())
            {
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    float hit = Geometry2D.RaySegment(o, d, poly[j], poly[i]);
                    if (hit >= 0f && hit <= max && (t < 0f || hit < t))
                    {
                        t = hit;
                    }
                }
            }
            return t >= 0f;
        }

        /// <summary>The move that takes a circle out of this shape, if they overlap.</summary>
        internal bool CirclePenetration(Vector2 c, float r, out Vector2 push)
        {
            push = new Vector2(0f, 0f);
            if (IsCircle)
            {
                var d = c - WorldCenter;
                float dist = (float)Math.Sqrt(Geometry2D.Dot(d, d));
                float depth = r + WorldRadius - dist;
                if (depth <= 0f)
                {
                    return false;
                }
                push = dist > 1e-6f ? d / dist * depth : new Vector2(0f, depth);
                return true;
            }
            foreach (var poly in WorldPolygons())
            {
                if (poly.Length < 2)
                {
                    continue;
                }
                float d2;
                var q = Geometry2D.ClosestOnOutline(c, poly, out d2);
                float dist = (float)Math.Sqrt(d2);
                var toEdge = q - c;
                if (Geometry2D.PointInPolygon(c, poly))
                {
                    push = push + (dist > 1e-6f ? toEdge / dist * (dist + r) : new Vector2(0f, r));
                }
                else if (dist < r)
                {
                    push = push + (dist > 1e-6f ? -toEdge / dist * (r - dist) : new Vector2(0f, r));
                }
            }
            return push.x != 0f || push.y != 0f;
        }
    }

    /// <summary>
    /// Unity's BoxCollider2D also has edgeRadius and autoTiling. Here the shape comes only from
    /// size and offset, always as a sharp-cornered rectangle.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        // The world shape, kept while no transform, size or offset changes (physics asks for it many times a step).
        [NonSerialized] private Vector2[][] polygons;
        [NonSerialized] private int polygonsAt;
        [NonSerialized] private Vector2 polygonsSize, polygonsOffset;

        internal override Vector2[][] WorldPolygons()
        {
            if (polygons != null && polygonsAt == Transform.changes && polygonsSize == size && polygonsOffset == offset)
            {
                return polygons;
            }
            float hx = size.x / 2f;
            float hy = size.y / 2f;
            polygons = new[]
            {
                new[] { WorldPoint(new Vector2(-hx, -hy)), WorldPoint(new Vector2(hx, -hy)), WorldPoint(new Vector2(hx, hy)), WorldPoint(new Vector2(-hx, hy)) }
            };
            polygonsAt = Transform.changes;
            polygonsSize = size;
            polygonsOffset = offset;
            return polygons;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool IsCircle => true;
        internal override float WorldRadius => radius * ScaleFactor;
    }

    public class PolygonCollider2D : Collider2D
    {
        // Unity's default shape for a collider added without a sprite: a pentagon.
        private Vector2[][] paths =
        {
            new[] { new Vector2(0f, 0.5f), new Vector2(-0.4755f, 0.1545f), new Vector2(-0.2939f, -0.4045f), new Vector2(0.2939f, -0.4045f), new Vector2(0.4755f, 0.1545f) }
        };

        /// <summary>The first path (a copy); setting it makes the collider a single path.</summary>
        public Vector2[] points
        {
            get { return paths.Length > 0 ? (Vector2[])paths[0].Clone() : new Vector2[0]; }
            set { paths = new[] { value != null ? (Vector2[])value.Clone() : new Vector2[0] }; }
        }

        /// <summary>
        /// Only index 0 succeeds here, because the stub never holds more than one path. Unity's
        /// pathCount and SetPath, which can add more paths, are not offered.
        /// </summary>
        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= paths.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Path " + index + " does not exist.");
            }
            return (Vector2[])paths[index].Clone();
        }

        internal override Vector2[][] WorldPolygons()
        {
            var result = new Vector2[paths.Length][];
            for (int i = 0; i < paths.Length; i++)
            {
                result[i] = new Vector2[paths[i].Length];
                for (int k = 0; k < paths[i].Length; k++)
                {
                    result[i][k] = WorldPoint(paths[i][k]);
                }
            }
            return result;
        }
    }

    /// <summary>What OnCollision*2D receives: the other collider of the contact.</summary>
    public class Collision2D
    {
        /// <summary>
        /// Unity's Collision2D also exposes both colliders, the rigidbody, the gameObject, the
        /// contact points and the relative velocity. This stub keeps only the other collider, which
        /// it uses for transform.
        /// </summary>
        private readonly Collider2D collider;

        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        /// <summary>The incoming object's transform: the other side's rigidbody object, or its collider's when it has none.</summary>
        public Transform transform
        {
            get
            {
                var body = collider != null ? collider.attachedRigidbody : null;
                return body != null ? body.transform : collider != null ? collider.transform : null;
            }
        }
    }
}
