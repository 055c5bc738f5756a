// Stand-in for the post-processing stack's UnityEngine.PostProcessing.GraphicsUtils: only
// Destroy, which destroys an engine object when there is one.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}
