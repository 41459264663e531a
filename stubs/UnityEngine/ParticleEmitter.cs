// Stand-in for UnityEngine.ParticleEmitter (legacy particles): the emit switch (no particles drawn).
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;

        public void ClearParticles()
        {
        }
    }
}
