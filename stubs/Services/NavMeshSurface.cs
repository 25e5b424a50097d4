// Stand-in for Unity's NavMeshSurface (NavMeshComponents): the maze only holds a field of this type.
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour { }
}
