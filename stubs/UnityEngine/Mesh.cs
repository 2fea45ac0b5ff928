// Stand-in for the Unity engine's Mesh: vertices, triangles and UVs kept as state.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private int[] tris = new int[0];
        private Vector2[] uvs = new Vector2[0];

        /// <summary>Copies in and out, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        /// <summary>Indexes into vertices, three per triangle; a wrong count or index is refused as in Unity.</summary>
        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set
            {
                var t = value ?? new int[0];
                if (t.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int i in t)
                {
                    if (i < 0 || i >= verts.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                tris = (int[])t.Clone();
            }
        }

        /// <summary>One per vertex; another count is refused as in Unity.</summary>
        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set
            {
                var u = value ?? new Vector2[0];
                if (u.Length != 0 && u.Length != verts.Length)
                {
                    Debug.LogError("Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                    return;
                }
                uvs = (Vector2[])u.Clone();
            }
        }

        public void Clear()
        {
            verts = new Vector3[0];
            tris = new int[0];
            uvs = new Vector2[0];
        }
    }
}
