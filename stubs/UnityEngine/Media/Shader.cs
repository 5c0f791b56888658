// Stand-in for the Unity engine API (not the engine): Shader (a name only), so a Material can be made as in Unity.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
