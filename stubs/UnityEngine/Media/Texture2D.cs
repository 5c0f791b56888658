// Stand-in for the Unity engine API (not the engine): Texture2D (no pixels).
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }
}
