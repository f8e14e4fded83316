// Stand-in for the namespace EvleVex: src names it in a `using` but uses no type from it, so it is declared bare.
namespace EvleVex
{
    internal static class NamespaceMarker { }
}
