// Stand-in for the Unity engine API (not the engine): Material (name, shader, color; nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        Shader m_Shader;
        Color m_Color = Color.white;

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
        }
    }
}
