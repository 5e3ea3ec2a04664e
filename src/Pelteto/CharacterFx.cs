/*
 * Plays particles and one-shot sounds for an entity. Effect and sound names are plain fields, and
 * a null, empty or "0" name means nothing plays. Particles come from the pool named by the effect,
 * and attached ones follow their transform. The loop and myth effects keep their particle, so the
 * next call can release it before replacing it. Awake must run before anything plays, since it
 * caches the transform and the BaseCharacter.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Effects and sounds of an entity. Particles come from the particle pools; sounds play at the
    /// entity through AudioManager. Subclasses take the names from their tables.
    /// </summary>
    public class CharacterFx : MonoBehaviour
    {
        public string spawnEffectName;
        public string despawnEffectName;
        public string dashEffectName;
        public string shoutSound;
        public string woundSound;
        public string knockUpSound;
        public string knockStandSound;
        public string dieSound;
        public string footstepSound;

        protected BaseCharacter _character;
        protected Transform _transform;

        /// <summary>
        /// One slot for each loop effect passed to attachLoopEffects.
        /// </summary>
        Particle[] _loopEffects = new Particle[3];
        Particle _mythEffect;

        /// <summary>
        /// The latest particle played with attach, whichever method attached it; loop and myth
        /// effects overwrite it too.
        /// </summary>
        public Particle mecanimEffect { get; private set; }

        protected virtual void Awake()
        {
            _character = GetComponent<BaseCharacter>();
            _transform = transform;
        }

        public void playSound(string soundName)
        {
            playSound(soundName, _transform);
        }

        public void playSound(string soundName, Transform at)
        {
            if (string.IsNullOrEmpty(soundName) || soundName == "0")
            {
                return;
            }
            // Nothing of the sound is kept here, so this class cannot stop it.
            AudioManager.instance.playSound3DAtTransformAndForget(soundName, at);
        }

        /// <summary>
        /// Plays a pooled particle at target; attached, it follows the target. Null when there is
        /// no such effect.
        /// </summary>
        public Particle playEffectAt(string effectName, Transform target, float delay = 0f, float scale = 1f, bool attach = false)
        {
            if (string.IsNullOrEmpty(effectName) || effectName == "0" || target == null)
            {
                return null;
            }
            ObjectPool pool = ObjectPoolManager.getParticlePool(effectName);
            if (pool == null)
            {
                // No pool for that name means there is no such effect, and the caller gets null.
                return null;
            }
            Particle particle = pool.acquire<Particle>();
            particle.setPosition(target.position);
            particle.setRotation(target.rotation);
            particle.setScale(scale);
            if (attach)
            {
                // A zero offset keeps the particle on the target's position as the target moves.
                particle.setTarget(target, Vector3.zero);
                mecanimEffect = particle;
            }
            particle.play();
            return particle;
        }

        protected void attachLoopEffects(string effect1, string effect2, string effect3, bool isForGui)
        {
            string[] names = { effect1, effect2, effect3 };
            for (int i = 0; i < names.Length; ++i)
            {
                if (_loopEffects[i] != null)
                {
                    // The previous particle goes back to its pool before the slot is replaced.
                    _loopEffects[i].release();
                }
                // A null or "0" name leaves the slot null, so passing null clears that slot.
                _loopEffects[i] = playEffectAt(names[i], _transform, 0f, 1f, true);
                if (_loopEffects[i] != null && isForGui)
                {
                    // Moves the particle to this object's layer.
                    NGUITools.SetLayer(_loopEffects[i].gameObject, gameObject.layer);
                }
            }
        }

        public void attachMythEffects(string effectName)
        {
            if (_mythEffect != null)
            {
                // Same release-then-replace as the loop slots; a null name only clears the myth
                // effect.
                _mythEffect.release();
            }
            _mythEffect = playEffectAt(effectName, _transform, 0f, 1f, true);
        }

        public void playCastingEffect(SkillTemplate skillTemplate, string effectName)
        {
            // Falls back to the object's own transform when there is no BaseCharacter.
            playEffectAt(effectName, _character != null ? _character.effectPosition : _transform);
        }

        // 기본 캐릭터에는 루프 이펙트가 없고, 테이블에 루프 이펙트가 있는 쪽(NpcFx)이 붙인다.
        public virtual void setLoopEffets()
        {
            // With every name null, this releases any loop effects and leaves all slots empty.
            attachLoopEffects(null, null, null, false);
        }

        public virtual void playSpawnEffect()
        {
            playEffectAt(spawnEffectName, _transform);
        }

        public virtual void playDespawnEffect()
        {
            playEffectAt(despawnEffectName, _transform);
        }

        public virtual void playDashEffect()
        {
            playEffectAt(dashEffectName, _transform);
        }

        public virtual void playShoutSound(float shoutRate)
        {
            // The shout plays only when RandomUtil.isHit succeeds for shoutRate.
            if (RandomUtil.isHit(shoutRate))
            {
                playSound(shoutSound);
            }
        }

        public virtual void playWoundSound(bool isCritical)
        {
            playSound(woundSound);
        }

        public virtual void playKnockUpSound()
        {
            playSound(knockUpSound);
        }

        public virtual void playKnockStandSound()
        {
            playSound(knockStandSound);
        }

        public virtual void playDieSound()
        {
            playSound(dieSound);
        }

        protected virtual void playFootstepSound()
        {
            playSound(footstepSound);
        }
    }
}
