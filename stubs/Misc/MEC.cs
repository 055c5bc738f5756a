// Stand-in for the MEC coroutine library's namespace: the game imports MEC but uses nothing from
// it, so this only gives the `using MEC;` a namespace to find.
namespace MEC
{
    internal static class ImportedNamespace
    {
    }
}
