// Stand-in for Unity's engine (ParticleSystem, TrailRenderer): keep state, emit and draw nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
        /// <summary>
        /// Empty, since this stub keeps no particles; Unity's Clear removes live ones.
        /// </summary>
        public void Clear() { }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
