// Stand-in for Unity's Mesh, MeshFilter and CombineInstance (UnityEngine): vertex data kept, combined and measured for real; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[][] subMeshes = { new int[0] };

        public Vector3[] vertices
        {
            get { return Copy(verts); }
            set { verts = Copy(value); }
        }
        public int vertexCount { get { return verts.Length; } }
        Vector3[] norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] colors = new Color32[0];
        Matrix4x4[] poses = new Matrix4x4[0];

        // Arrays are handed out and taken in as copies, so a copy of the mesh never shares them.
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public Color32[] colors32 { get { return Copy(colors); } set { colors = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(poses); } set { poses = Copy(value); } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public Bounds bounds { get; set; }

        public int subMeshCount { get { return subMeshes.Length; } }

        // All sub-meshes' triangles; setting makes one sub-mesh.
        public int[] triangles
        {
            get { return subMeshes.SelectMany(t => t).ToArray(); }
            set { subMeshes = new[] { (int[])(value ?? new int[0]).Clone() }; }
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex's normal is the sum of its triangles' area-weighted normals, normalized.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]);
                n[t[i]] += f;
                n[t[i + 1]] += f;
                n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        // Appends the meshes' data; each instance stays its own sub-mesh unless merged. Matrices are not applied here.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>(), nrm = new List<Vector3>();
            List<Vector4> tan = new List<Vector4>();
            List<Vector2> tex = new List<Vector2>();
            List<Color32> col = new List<Color32>();
            List<int[]> subs = new List<int[]>();
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int offset = v.Count;
                v.AddRange(m.verts);
                nrm.AddRange(Fit(m.norms, m.vertexCount));
                tan.AddRange(Fit(m.tans, m.vertexCount));
                tex.AddRange(Fit(m.uvs, m.vertexCount));
                col.AddRange(Fit(m.colors, m.vertexCount));
                int[] sub = ci.subMeshIndex < m.subMeshes.Length ? m.subMeshes[ci.subMeshIndex] : new int[0];
                subs.Add(sub.Select(i => i + offset).ToArray());
            }
            verts = v.ToArray();
            norms = nrm.ToArray();
            tans = tan.ToArray();
            uvs = tex.ToArray();
            colors = col.ToArray();
            subMeshes = mergeSubMeshes || subs.Count == 0 ? new[] { subs.SelectMany(s => s).ToArray() } : subs.ToArray();
            RecalculateBounds();
        }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name, verts = verts, subMeshes = subMeshes, norms = norms, tans = tans,
                uvs = uvs, colors = colors, poses = poses, bounds = bounds,
            };
        }

        static T[] Fit<T>(T[] a, int n)
        {
            T[] r = new T[n];
            if (a != null) System.Array.Copy(a, r, System.Math.Min(a.Length, n));
            return r;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        // Reading gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && !owned)
                {
                    sharedMesh = sharedMesh.Copy();
                    owned = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; owned = value != null; }
        }
        bool owned;
    }
}
