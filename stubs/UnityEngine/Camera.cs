// Stand-in for the Unity engine's Camera: keeps its settings; Render draws nothing but fills a
// target RenderTexture with Unity's default background colour; screen/world conversions use an
// orthographic projection of orthographicSize around the camera's position, over a Screen-sized
// view.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return (object)targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return (object)targetTexture != null ? targetTexture.height : Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindLive(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public void Render()
        {
            RenderTexture rt = targetTexture;
            if ((object)rt != null) rt.Fill(new Color(0.19f, 0.3f, 0.47f, 0f));
        }

        float UnitsPerPixel { get { return pixelHeight == 0 ? 0f : orthographicSize * 2f / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float u = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - pixelWidth / 2f) * u, (position.y - pixelHeight / 2f) * u, position.z);
            return transform.TransformPoint(local);
        }
    }
}
