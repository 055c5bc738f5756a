// Stand-in for the NASWCOAT plugin's namespaces: the game imports NASWCOAT and NASWCOAT.Enum but
// uses nothing from them, so this only gives the two `using` lines namespaces to find.
namespace NASWCOAT
{
    internal static class ImportedNamespace
    {
    }
}

namespace NASWCOAT.Enum
{
    internal static class ImportedNamespace
    {
    }
}
