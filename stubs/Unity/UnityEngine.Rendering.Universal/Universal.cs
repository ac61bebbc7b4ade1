// Stand-in for the UnityEngine.Rendering.Universal namespace: the game imports it but uses none of its types.
namespace UnityEngine.Rendering.Universal
{
    internal static class UniversalNamespace
    {
    }
}
