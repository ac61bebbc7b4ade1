// Stand-in for UnityEngine.ScriptableObject: a plain data object (the game's assets of this kind are data only).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
