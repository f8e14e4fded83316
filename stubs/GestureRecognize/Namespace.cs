// Stand-in for the namespace GestureRecognize: src names it in a `using` but uses no type from it, so it is declared bare.
namespace GestureRecognize
{
    internal static class NamespaceMarker { }
}
