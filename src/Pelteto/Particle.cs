/*
 * Wraps a pooled effect made of child particle systems and an optional trail. When pooled, Awake
 * and OnDisable keep the systems stopped and cleared so each reuse starts fresh. play optionally
 * snaps to the ground and plays the particles after one hidden frame. It enables the trail two
 * frames later, and releases or destroys the object once lifeTime has passed. setTarget either
 * places the effect once or starts a per-frame follow coroutine. A second effect named by
 * extraParticleName is spawned through the pool manager's coroutine, so its delay still runs after
 * this object is disabled.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto {
	public class Particle : PoolableObject {

		private const float offsetY = 0.02f;

		public float lifeTime;
		public bool shouldPlaceToGround;
		public bool shouldFollowTarget;
		public bool shouldFollowRotation = true;
		public bool shouldFollowRotationOnce;
		public bool shouldReleaseWhenTargetIsDead;

		public string extraParticleName;
		public float extraParticleDelay;

		ParticleSystem[] _particles;
		TrailRenderer _trailRenderer;
		
		public bool hasTrail {
			get { return _trailRenderer != null; }
		}
		
		ParticleScaler _scaler;
		/// <summary>
		/// Added to the followed target's position each frame while following.
		/// </summary>
		Vector3 _targetOffset = Vector.zero3;
		/// <summary>
		/// Scale rounded to two decimals, kept only to pass on to the extra particle.
		/// </summary>
		float _scale;
		Transform _followingTarget;
		
		protected override void Awake() {
			base.Awake();
			
			_particles = GetComponentsInChildren<ParticleSystem>();
			// Only pooled instances are silenced here; an unpooled one keeps its authored
			// playOnAwake behaviour.
			if(_particles != null && isPooling()) {
				for(int i = 0; i < _particles.Length; ++i) {
					ParticleSystem particle = _particles[i];
					
					particle.playOnAwake = false;
					particle.Clear();
					particle.Stop();
				}
			}
			
			_trailRenderer = GetComponentInChildren<TrailRenderer>();
			if(_trailRenderer != null && isPooling()) {
				_trailRenderer.enabled = false;
			}
		}
		
		/// <summary>
		/// Runs when the pool deactivates this object, which also stops its coroutines; clearing
		/// here keeps leftover particles from showing on the next acquire.
		/// </summary>
		protected virtual void OnDisable() {
			if(_trailRenderer != null) {
				_trailRenderer.enabled = false;
			}
			
			if(_particles != null) {
				for(int i = 0; i < _particles.Length; ++i) {
					ParticleSystem particle = _particles[i];
					particle.Clear();
					particle.Stop();
				}
			}
			
			_followingTarget = null;
		}
		
		public override void initialize(ObjectPool pool) {
			base.initialize(pool);
		}
		
		public void play() {
			if(shouldPlaceToGround) {
				// The mask has only bit 11 set, so the ground ray tests that one layer.
				Vector3 pos = Position.raycastToGround(cachedTransform.position, 1 << 11, 2, 100);
				pos.y += offsetY;	// offset above the ground
				cachedTransform.position = pos;
			}
			
			if(_trailRenderer != null) {
				StartCoroutine(enableTrailLater());
			}
			
			StartCoroutine(doPlayParticle());

			if(!string.IsNullOrEmpty(extraParticleName)) {
				// Started on the manager rather than this object so the delay keeps running even
				// if this object is released and its coroutines stop.
				ObjectPoolManager.instance.StartCoroutine(doPlayExtraParticle());
			}
		}
		
		public void setTarget(Transform target, Vector3 offset, bool shouldRotate = true) {
			if(target == null) {
				return;
			}

			if(shouldFollowTarget) {
				_followingTarget = target;
				_targetOffset = offset;
				// Per-frame rotation happens only when both the caller and the
				// shouldFollowRotation field allow it.
				shouldRotate &= shouldFollowRotation;
				StartCoroutine(doFollowTarget(shouldRotate));
			} else {
				setPosition(target.position + offset);
				setRotation(target.rotation);
			}
		}
		
		public void setLifeTime(float lifeTime) {
			this.lifeTime = lifeTime;
		}
		
		public void setScale(float scale) {
			// For example, 1.234 becomes 1.23; the scaler below still gets the unrounded value.
			_scale = Mathf.Round(scale * 100) / 100;
			
			if(_scaler == null) {
				// No scaler is added for a scale of about 1, but an existing one is always
				// updated, so resetting to 1 later still takes effect.
				if(Mathf.Approximately(scale, 1.0f)) {
					return;
				}
				
				_scaler = gameObject.AddComponent<ParticleScaler>();
			}
			
			_scaler.particleScale = scale;
			_scaler.alsoScaleGameobject = true;
		}
		
		/// <summary>
		/// Only renderers are toggled; the simulations keep running while hidden.
		/// </summary>
		public void show(bool isVisible) {
			if(_particles != null) {
				for(int i = 0; i < _particles.Length; ++i) {
					ParticleSystem particle = _particles[i];
					if(particle == null) {
						continue;
					}

					Renderer renderer = particle.GetComponent<Renderer>();
					if(renderer != null) {
						renderer.enabled = isVisible;
					}
				}
			}
			
			if(_trailRenderer != null) {
				_trailRenderer.enabled = isVisible;
			}
		}
		
		IEnumerator doPlayParticle() {
			if(_particles == null) {
				yield break;
			}

			// bug fix, prewarm를 사용해서 첫 프레임에 등장함을 방지
			// NOTE: prewarm가 완벽하게 처리가 되지 않으면 이펙트위치가 튈 수가 잇어서 한프레임 스킵후 첫프레임 위치로 이동시킴
			show(false);
			yield return null;
			show(true);
			
			for(int i = 0; i < _particles.Length; ++i) {
				ParticleSystem particle = _particles[i];
				
				particle.Clear();
				particle.Stop();
				particle.Play();
			}
			
			// A lifeTime of zero or less means the effect never ends by itself. Otherwise a
			// pooled, still-active object returns to its pool, and any other object is destroyed.
			if(lifeTime > 0) {
				yield return new WaitForSeconds(lifeTime);
				if(isPooling() && !isReleased()) {
					release();
				} else {
					Object.Destroy(gameObject);
				}
			}
		}

		IEnumerator doPlayExtraParticle() {
			if(extraParticleDelay > 0 ) {
				yield return new WaitForSeconds(extraParticleDelay);
			}

			// 파티클 생성후 딜레이 시간에 오브젝트가 release 되었을 가능성이 있으니까 체크.
			if( cachedTransform == null ) yield break;

			ObjectPool pool = ObjectPoolManager.getParticlePool(extraParticleName);
			if( pool == null )
				yield break;
			
			// The extra effect takes only this effect's position and rounded scale, not its target
			// or rotation.
			Particle p  = pool.acquire<Particle>();
			if( p != null ) {
				p.setPosition( cachedTransform.position );
				p.setScale(_scale);
				p.play();
			}
		}
		
		/// <summary>
		/// The trail is hidden with a negative time for two frames, then its saved time is restored
		/// and it is shown.
		/// </summary>
		IEnumerator enableTrailLater() {
			// apply time very small value because of the render bugs on ipod4
			float savedTime = _trailRenderer.time;
			_trailRenderer.time = -1;
			_trailRenderer.enabled = false;
			yield return null;
			yield return null;
			_trailRenderer.time = savedTime;
			_trailRenderer.enabled = true;
		}
		
		/// <summary>
		/// The parameter hides the shouldFollowRotation field; it already holds the combined value
		/// from setTarget.
		/// </summary>
		IEnumerator doFollowTarget(bool shouldFollowRotation) {
			BaseEntity targetEntity = null;
			if(shouldReleaseWhenTargetIsDead) {
				// The entity is looked up once, so a target without a BaseEntity is never checked
				// for death.
				targetEntity = _followingTarget.GetComponent<BaseEntity>();
			}

			// Without per-frame rotation, shouldFollowRotationOnce copies the target's rotation a
			// single time at the start.
			if(!shouldFollowRotation && this.shouldFollowRotationOnce) {
				cachedTransform.rotation = _followingTarget.rotation;
			}
			
			while(true) {
				// Covers a destroyed target and the reference cleared by OnDisable.
				if(_followingTarget == null) {
					release();
					break;
				}
				
				cachedTransform.position = _followingTarget.position + _targetOffset;
				if(shouldFollowRotation) {
					cachedTransform.rotation = _followingTarget.rotation;
				}
				yield return null;
				
				// Death is checked after the yield, so the effect is still positioned on the frame
				// the target dies; GUI entities never end it this way.
				if(shouldReleaseWhenTargetIsDead &&
				   targetEntity != null &&
				   targetEntity.isDead() && !targetEntity.isForGui) {
					release();
					break;
				}
			}
		}
	}
}
