// Stand-in for the Unity engine API (not the engine): Material (name, shader, color; nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        Shader m_Shader;
        Color m_Color = Color.white;

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
