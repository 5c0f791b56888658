// Stand-in for the Unity engine API (not the engine): ParticleSystemRenderer (draws nothing; sorting and material from Renderer).
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
