// Plain stand-in for Unity's AI Navigation package: baking only records that it happened.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public int bakes;
        public void BuildNavMesh() => bakes++;
    }
}
