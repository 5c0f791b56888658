// Stand-in for the Unity engine API (not the engine): Material (a name; nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Material source)
        {
            name = source.name;
        }
    }
}
