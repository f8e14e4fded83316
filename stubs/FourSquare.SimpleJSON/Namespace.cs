// Stand-in for the namespace FourSquare.SimpleJSON: src names it in a `using` but uses no type from it, so it is declared bare.
namespace FourSquare.SimpleJSON
{
    internal static class NamespaceMarker { }
}
