// Stand-in for the Unity engine's Sprite and SpriteMeshType: a rectangle of a texture with its pivot and pixels-per-unit, from which the world bounds follow.
using System;

namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public class Sprite : Object
    {
        private Texture2D tex;
        private Rect area;
        private Vector2 pivotPixels;
        private float ppu;

        // A blank placeholder (Resources): a clear 100x100 texture, one world unit, pivot in the centre.
        internal Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            tex = texture;
            area = rect;
            pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            ppu = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
        }

        /// <summary>The pivot is normalised (0..1 over the rect); 100 pixels per unit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            if (ReferenceEquals(texture, null) || texture == null)
            {
                throw new ArgumentNullException(nameof(texture));
            }
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Texture2D texture => tex;

        /// <summary>The sprite's area of the texture, in pixels.</summary>
        public Rect rect => area;

        /// <summary>Unpacked sprites take their whole rect from the texture.</summary>
        public Rect textureRect => area;

        /// <summary>World-space box around the pivot: rect size / pixelsPerUnit (depth 0.2, as Unity gives).</summary>
        public Bounds bounds
        {
            get
            {
                var center = new Vector3((area.width / 2f - pivotPixels.x) / ppu, (area.height / 2f - pivotPixels.y) / ppu, 0f);
                return new Bounds(center, new Vector3(area.width / ppu, area.height / ppu, 0.2f));
            }
        }
    }
}
