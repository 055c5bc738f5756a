// Stand-in for the MiniJSON library's namespace: the game imports MiniJSON but uses nothing from
// it, so this only gives the `using MiniJSON;` a namespace to find.
namespace MiniJSON
{
    internal static class ImportedNamespace
    {
    }
}
