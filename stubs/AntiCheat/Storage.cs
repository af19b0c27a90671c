// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.Storage namespace: our files only import it
// (ObscuredPrefs is reached through CodeStage.AntiCheat.ObscuredTypes), so it holds no public type.
namespace CodeStage.AntiCheat.Storage
{
    internal static class NamespaceMarker { }
}
