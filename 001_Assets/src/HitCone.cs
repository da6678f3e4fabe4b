/*
 * Builds a cone mesh of 24 side triangles and 24 base triangles and attaches it to this object
 * with a material. createCone computes the vertex list, with the apex at centerPosition and the
 * base circle at length along the axis, then turns the cone to point along +Z. createRenderer
 * feeds those vertices into a new Mesh and adds a MeshRenderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitCone : MonoBehaviour
{
    public Material prefabMaterial;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Adds a new MeshFilter and MeshRenderer on each call; the triangle list is simply 0, 1, 2 …
    /// because createCone emits each triangle's three vertices separately, 144 in all.
    /// </summary>
    public void createRenderer(Vector3 centerPosition, float length, float angle)
    {
        gameObject.AddComponent<MeshFilter>();

        MeshFilter mesh_filter = gameObject.GetComponent<MeshFilter>();
        mesh_filter.mesh = new Mesh();

        Vector3[] vertexs = createCone(centerPosition, length, angle).ToArray();

        mesh_filter.mesh.vertices = vertexs;
        int[] triangles = new int[vertexs.Length];
        for (int i = 0; i < triangles.Length; i++)
            triangles[i] = i;

        mesh_filter.mesh.triangles = triangles;

        gameObject.AddComponent<MeshRenderer>();
        MeshRenderer mesh_render = gameObject.GetComponent<MeshRenderer>();
        mesh_render.sharedMaterial = prefabMaterial;
    }

    public static List<Vector3> createCone(Vector3 centerPosition, float length, float centerAngle)
    {
        float angular = centerAngle * Mathf.Deg2Rad;

        var triangle_vertexs = new List<Vector3>();

        // 360 / 24 is integer division giving 15, so step is 15° in radians and 24 steps close the
        // circle.
        float step = 360 / 24 * Mathf.PI / 180; ; // 可視エリアを円形にするときに、いくつの三角面をつくるか
        // Base radius from the full opening angle: 90° with length 2 gives tan 45° × 2 = 2.
        float apothem = Mathf.Tan(angular / 2) * length; // 内接円の半径
        Vector3 top = centerPosition;
        top.y += length;
        // 円形の三角を重ねて描く
        for (int i = 0; i < 24; i++)
        {
            Vector3[] c_pos = new Vector3[3];
            c_pos[0] = Vector3.zero;
            c_pos[1] = new Vector3(Mathf.Cos(step * i) * apothem, length, Mathf.Sin(step * i) * apothem);
            c_pos[2] = new Vector3(Mathf.Cos(step * (i + 1)) * apothem, length, Mathf.Sin(step * (i + 1)) * apothem);

            c_pos[0] = c_pos[0] + centerPosition;
            c_pos[1] = c_pos[1] + centerPosition;
            c_pos[2] = c_pos[2] + centerPosition;

            triangle_vertexs.AddRange(c_pos);

            // The second triangle joins the base centre to the same rim edge with the two rim
            // points swapped, so it faces the other way from the side triangle.
            c_pos[0] = top;
            triangle_vertexs.Add(c_pos[0]);
            triangle_vertexs.Add(c_pos[2]);
            triangle_vertexs.Add(c_pos[1]);
        }

        // 回転処理
        Matrix4x4 matrix = Matrix4x4.identity;
        // Turns the cone 90° about X, carrying its axis from +Y to +Z; MultiplyVector ignores
        // translation and rotates about the world origin, so centerPosition is rotated too.
        matrix.SetTRS(new Vector3(0f, 0f, 0f), Quaternion.Euler(new Vector3(90f, 0f, 0f)), new Vector3(1f, 1f, 1f));

        int count = triangle_vertexs.Count;
        for (int i = 0; i < count; i++)
        {
            triangle_vertexs[i] = matrix.MultiplyVector(triangle_vertexs[i]);
        }
        return triangle_vertexs;
    }
}
