// Stand-in for the Unity engine's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer): what they would draw and with which material, kept as state; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared;
        // The copy that the material getter made for this renderer alone (a clone makes its own again).
        [NonSerialized] private Material own;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        /// <summary>The material as assigned, shared with every renderer that uses it.</summary>
        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                own = null;
            }
        }

        /// <summary>This renderer's own material: on first use a copy of the shared one replaces it (Unity's instancing).</summary>
        public Material material
        {
            get
            {
                if (shared != null && !ReferenceEquals(shared, own))
                {
                    own = new Material(shared);
                    own.name = shared.name + " (Instance)";
                    shared = own;
                }
                return shared;
            }
            set
            {
                shared = value;
                own = value;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private static Material defaultMaterial;

        public SpriteRenderer()
        {
            if (defaultMaterial == null)
            {
                defaultMaterial = new Material((Shader)null) { name = "Sprites-Default" };
            }
            sharedMaterial = defaultMaterial;
        }

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private static Material defaultMaterial;
        private Vector3[] positions = new Vector3[0];

        public LineRenderer()
        {
            if (defaultMaterial == null)
            {
                defaultMaterial = new Material((Shader)null) { name = "Default-Line" };
            }
            sharedMaterial = defaultMaterial;
        }

        public float widthMultiplier { get; set; } = 1f;

        /// <summary>Resizing keeps the existing points; new ones start at the origin.</summary>
        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }
    }
}
