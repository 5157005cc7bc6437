// Stand-in for Unity's particle system: nothing is drawn; the main module's settings are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float lifetime = 5f;
        public MainModule main => new MainModule(this);

        /// <summary>A handle on the system's main settings, as in the engine (a struct whose setters change the system).</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float startLifetime { get => system.lifetime; set => system.lifetime = value; }
        }
    }
}
