// Stand-in for the Unity engine's Renderer and Animator: the renderer keeps what the code sets;
// nothing is drawn or animated (Animator.Rebind has nothing to reset).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        [SerializeField] Material[] m_Materials = new Material[0];

        /// <summary>The renderer's own material (made on first use, as Unity instantiates it).</summary>
        public Material material
        {
            get
            {
                if ((object)m_Material == null)
                {
                    m_Material = (object)sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }
    }

    public class Animator : Behaviour
    {
        public void Rebind() { }
    }
}
