/*
 * Builds two four-vertex square meshes at startup, gives the second a fixed UV set, and draws both
 * with one material every frame, at the origin and at (2,2,0).
 */
using UnityEngine;
using Keplerth;

public class MeshDemo : MonoBehaviour
{
    public Material material;
    public Mesh mesh;
    public Mesh mesh2;

    // Start is called before the first frame update
    void Start()
    {
        // GetTriangle replaces whatever mesh the field held with a newly built one through ref.
        GetTriangle(ref mesh);
        GetTriangle(ref mesh2);
        var uvs = new Vector2[] {
                new Vector2 (0.200f, 0.200f),
                new Vector2 (0.000f, 0.100f),
                new Vector2 (0.100f, 0.000f),
                new Vector2 (0.000f, 0.000f),
        };
        mesh2.uv = uvs;
    }

    // Update is called once per frame
    void Update()
    {
        // DrawMesh draws only for the current frame, so both calls have to be repeated in every
        // Update.
        Graphics.DrawMesh(mesh, new Vector3(0,0,0), Quaternion.identity, material, 0);
        Graphics.DrawMesh(mesh2, new Vector3(2,2,0), Quaternion.identity, material, 0);
    }

    public GameObject GetTriangle(ref Mesh m)
    {
        m = new Mesh();
        
        var verts = new Vector3[4] {
                new Vector3 (+0.25f, +0.25f, 0),
                new Vector3 (-0.25f, +0.25f, 0),
                new Vector3 (+0.25f, -0.25f, 0),
                new Vector3 (-0.25f, -0.25f, 0),
        };
        m.vertices = verts;


        // Two triangles, 0-3-1 and 0-2-3, share the 0-3 diagonal to cover the square; the vertices
        // are assigned first so these indices have vertices to refer to.
        var tris = new int[6] {
                0, 3, 1, 0, 2, 3                              
            };

        m.triangles = tris;

        var attackUV = new Vector2(5,5);
        var allUVUnit = 14;
        // With attackUV (5,5) and 14 units, unit_x and unit_y are both 5/14, about 0.357.
        var unit_x = attackUV.x/allUVUnit;
        var unit_y = attackUV.y/allUVUnit;
        

        var uvs = new Vector2[] {
                new Vector2 (unit_x + 0.071428575f, unit_y + 0.071428575f),
                new Vector2 (0.000f, unit_y),
                new Vector2 (unit_y, 0.000f),
                new Vector2 (0.000f, 0.000f),
        };
        m.uv = uvs;

        return null;
        
    }

}
