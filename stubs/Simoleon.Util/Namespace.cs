// Stand-in for the namespace Simoleon.Util: src names it in a `using` but uses no type from it, so it is declared bare.
namespace Simoleon.Util
{
    internal static class NamespaceMarker { }
}
