// Stand-in for the namespace Telratec: src names it in a `using` but uses no type from it, so it is declared bare.
namespace Telratec
{
    internal static class NamespaceMarker { }
}
