// Stand-in for Unity's engine (NavMeshAgent, UnityEngine.AI.NavMesh): keep state, path-find nothing.
namespace UnityEngine
{
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        public Vector3 destination { get => dest; set => SetDestination(value); }
        public bool SetDestination(Vector3 target) { dest = target; return true; }
        public float speed { get; set; } = 3.5f;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// Always false here; Unity searches the NavMesh for the nearest point.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            return false;
        }
    }
}
