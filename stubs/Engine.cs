// Stand-in for the game engine: the two types the mod names.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    public struct Vector3
    {
    }
}
