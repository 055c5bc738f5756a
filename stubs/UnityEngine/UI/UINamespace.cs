// Stand-in for the Unity engine's UnityEngine.UI namespace: three scripts import it but use none of
// its types, so it holds nothing but this marker for the namespace to exist.
namespace UnityEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}
