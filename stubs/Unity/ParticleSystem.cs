// Stand-in for Unity's particle system: nothing is drawn; the main and emission modules' settings are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float lifetime = 5f;
        private bool emitting = true;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A handle on the system's main settings, as in the engine (a struct whose setters change the system).</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float startLifetime { get => system.lifetime; set => system.lifetime = value; }
        }

        /// <summary>A handle on the system's emission settings (a struct whose setters change the system).</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }
}
