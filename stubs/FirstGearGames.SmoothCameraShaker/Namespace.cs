// Stand-in for the namespace FirstGearGames.SmoothCameraShaker: src names it in a `using` but uses no type from it, so it is declared bare.
namespace FirstGearGames.SmoothCameraShaker
{
    internal static class NamespaceMarker { }
}
