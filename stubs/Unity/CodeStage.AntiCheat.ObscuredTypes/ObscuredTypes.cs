// Stand-in for the CodeStage.AntiCheat.ObscuredTypes namespace: the game imports it but uses none of its types.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredTypesNamespace
    {
    }
}
