// Stand-in for UnityEngine.Assertions.Assert: the namespace the game imports; it calls no assertion.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
