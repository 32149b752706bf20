// Stand-in for Unity's ParticleSystem and the legacy ParticleEmitter/ParticleAnimator: settings only; no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        /// <summary>
        /// Turning enableEmission on emits nothing here, unlike Unity, which spawns particles.
        /// </summary>
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float gravityModifier { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }

    public class ParticleAnimator : Component
    {
        public bool doesAnimateColor { get; set; }
    }
}
