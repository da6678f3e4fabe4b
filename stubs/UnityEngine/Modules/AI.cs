// Stand-in for Unity's navigation (UnityEngine.AI, and NavMeshLink of its AI Navigation package): NavMesh, NavMeshHit, NavMeshPath, NavMeshObstacle(+Shape), OffMeshLink, NavMeshLink; no navigation mesh is baked here: the ground (the colliders of layer Ground) stands for it, and a path goes straight.
namespace UnityEngine.AI
{
    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1,
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public class NavMeshPath
    {
        internal Vector3[] corners = new Vector3[0];

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = System.Math.Min(results.Length, corners.Length);
            System.Array.Copy(corners, results, n);
            return n;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // the point dropped onto the ground within maxDistance of it
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            RaycastHit ground;
            bool found = Physics.Raycast(sourcePosition + Vector3.up * maxDistance, Vector3.down, out ground, maxDistance * 2f, 1 << LayerMask.NameToLayer("Ground"));
            hit = new NavMeshHit { position = found ? ground.point : new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity) };
            return found;
        }

        // the straight way from source to target
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new Vector3[] { sourcePosition, targetPosition };
            return true;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public bool carving { get; set; }
        public float carvingMoveThreshold { get; set; } = 0.1f;
    }

    public class NavMeshLink : Behaviour
    {
        public Vector3 startPoint { get; set; } = new Vector3(0f, 0f, -2.5f);
        public Vector3 endPoint { get; set; } = new Vector3(0f, 0f, 2.5f);
        public float width { get; set; }
        public bool bidirectional { get; set; } = true;
    }

    public class OffMeshLink : Behaviour
    {
        public Transform startTransform { get; set; }
        public Transform endTransform { get; set; }
        public bool biDirectional { get; set; } = true;
    }
}
