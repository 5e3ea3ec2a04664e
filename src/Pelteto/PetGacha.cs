/*
 * Restarts the summon effect's animation from its first frame, or jumps it to its clip's final
 * pose and stops it.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The pet summon effect. skip leaves the effect at its last frame.
    /// </summary>
    public class PetGacha : MonoBehaviour
    {
        [SerializeField] Animation effect;

        public void play()
        {
            if (effect != null)
            {
                // Rewind first, so that a replay starts from the beginning.
                effect.Rewind();
                effect.Play();
            }
        }

        public void skip()
        {
            if (effect == null || effect.clip == null)
            {
                return;
            }

            var state = effect[effect.clip.name];
            if (state != null)
            {
                state.normalizedTime = 1f;
            }
            // Sample applies the end pose now, so the effect shows its last frame once stopped.
            effect.Sample();
            effect.Stop();
        }
    }
}
