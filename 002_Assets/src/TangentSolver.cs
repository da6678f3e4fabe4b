/*
 * Computes per-vertex tangents for a mesh from its positions, UVs and normals and writes them back
 * to mesh.tangents. Each triangle adds UV-aligned directions to its three vertices. Each vertex's
 * summed direction is then orthogonalized against its normal and given a handedness sign in w.
 */
using UnityEngine;

public class TangentSolver
{
    public static void calculateMeshTangents(Mesh mesh)
    {
        int[] triangles = mesh.triangles;
        Vector3[] vertices = mesh.vertices;
        Vector2[] uv = mesh.uv;
        Vector3[] normals = mesh.normals;

        int triangleCount = triangles.Length;
        int vertexCount = vertices.Length;

        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];
        Vector4[] tangents = new Vector4[vertexCount];

        // The triangles array holds three indices per triangle, so the loop steps by 3. The uv and
        // normals arrays are indexed per vertex.
        for (long tri = 0; tri < triangleCount; tri += 3)
        {
            long i1 = triangles[tri];
            long i2 = triangles[tri + 1];
            long i3 = triangles[tri + 2];

            Vector3 v1 = vertices[i1];
            Vector3 v2 = vertices[i2];
            Vector3 v3 = vertices[i3];

            Vector2 w1 = uv[i1];
            Vector2 w2 = uv[i2];
            Vector2 w3 = uv[i3];

            float x1 = v2.x - v1.x;
            float x2 = v3.x - v1.x;
            float y1 = v2.y - v1.y;
            float y2 = v3.y - v1.y;
            float z1 = v2.z - v1.z;
            float z2 = v3.z - v1.z;

            float s1 = w2.x - w1.x;
            float s2 = w3.x - w1.x;
            float t1 = w2.y - w1.y;
            float t2 = w3.y - w1.y;

            float div = s1 * t2 - s2 * t1;
            // A triangle whose UVs are collinear gives a div of 0, so r is 0 and the triangle adds
            // nothing rather than dividing by zero.
            float r = div == 0.0f ? 0.0f : 1.0f / div;

            // With s1=1, t1=0, s2=0 and t2=1, div is 1, sdir is the edge from v1 to v2, and tdir
            // is the edge from v1 to v3.
            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }

        for (long vert = 0; vert < vertexCount; vert++)
        {
            Vector3 normal = normals[vert];
            Vector3 tangent = tan1[vert];

            Vector3.OrthoNormalize(ref normal, ref tangent);

            tangents[vert].x = tangent.x;
            tangents[vert].y = tangent.y;
            tangents[vert].z = tangent.z;
            // w is -1 when the cross product of normal and tangent points away from the summed
            // tdir, which marks mirrored UVs.
            tangents[vert].w = (Vector3.Dot(Vector3.Cross(normal, tangent), tan2[vert]) < 0.0f) ? -1.0f : 1.0f;
        }

        mesh.tangents = tangents;
    }
}
