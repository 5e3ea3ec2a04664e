/*
 * Moves a projectile from startPosition to endPosition, either in a straight line or along a
 * lobbed arc, one step per frame from the doFlying coroutine. Trigger contacts go to hitted, which
 * asks callback.projectileHit whether something was struck. Depending on the piercing, bounce and
 * damage-over-time modes, a hit then ends the flight, picks a new leg, or waits for the next tick.
 * handleImpact ends the flight and notifies the callback only when nothing was hit. impacted then
 * stops the particles, releases the attached effect and returns the object to the pool. Positions,
 * target, owner and skill templates must be set before start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Debug = Prototype.Debug;

namespace Pelteto {
	public class Projectile : PoolableObject {

		public enum FireMode {
			straight,
			lob,
		}

		public FireMode flyMode;	
		public float lobHeight;
		public float speed;
		public float timeToLast;
		public bool piercing;
		/// <summary>
		/// Seconds between repeated hits on the same object; a positive value turns on
		/// damage-over-time mode.
		/// </summary>
		[System.NonSerialized]
		public float dotTick;
		public Vector3 startPosition {
			get; set;
		}
		public Vector3 endPosition {
			get; set;
		}
		[SerializeField]
		private bool shouldRotate = true;
		public float zAngle;
		public LayerMask collisionLayers;
		public Transform effectNode;
		public BaseEntity target {
			get; set;
		}
		public BaseEntity owner;
		public bool followTarget {
			get; set;
		}
		public bool shouldBounce {
			get; set;
		}
		public IProjectileCallback callback;
		public SkillTemplate skillTemplate {
			get; set;
		}
		public SkillStepTemplate skillStepTemplate {
			get; set;
		}
		
		float _lobTimeFactor;
		bool _isImpacted;
		/// <summary>
		/// Holds the result of the latest projectileHit call.
		/// </summary>
		bool _isHitted;
		float _startTime;
		/// <summary>
		/// Time of the last hit on each object, used only in damage-over-time mode.
		/// </summary>
		Dictionary<GameObject, float> _dotDamageTimeMap;
		public bool isDot {
			get { return dotTick > 0; }
		}
		BaseEntity _prevTarget;
		ParticleSystem[] _particles;
		Particle _attachedParticle;

		protected override void Awake() {
			base.Awake();

			_particles = GetComponentsInChildren<ParticleSystem>();
			if(isPooling() && _particles != null) {
				for(int i = 0; i < _particles.Length; ++i) {
					ParticleSystem particle = _particles[i];
					
					particle.playOnAwake = false;
					particle.Clear();
					particle.Stop();
				}
			}
		}
		
		#region trigger callbacks
		void OnTriggerEnter(Collider collider) {
			hitted(collider);
		}
		
		/// <summary>
		/// Lingering contact counts again only in damage-over-time mode, where canApplyDotDamage
		/// spaces the hits.
		/// </summary>
		void OnTriggerStay(Collider collider) {
			if(isDot) {
				hitted(collider);
			}
		}
		#endregion
		
		public virtual void start(int layer) {
			// Basis for isTimeout.
			_startTime = Time.timeSinceLevelLoad;

			_prevTarget = null;

			attachEffect();
			cachedTransform.position = startPosition;
			gameObject.layer = layer;

			int layerMask = Layers.getCollisionLayerMaskOfWeapon(layer);
			collisionLayers.value = layerMask;
			
			// A non-homing shot aims at where the target stands now, at the launch height.
			if(target && !followTarget) {
				Vector3 targetPos = target.cachedTransform.position;
				targetPos.y = startPosition.y;	// forwarding으로 날리기 위해 y값은 고정
				endPosition = targetPos;
			}
			
			Vector3 lookAt = endPosition;
			if(!shouldRotate) {
				lookAt.y = startPosition.y;
			}
			cachedTransform.LookAt(lookAt);

			if(zAngle != 0.0f) {
				Vector3 angles = cachedTransform.eulerAngles;
				// Gives each launch a random roll between -zAngle and zAngle degrees.
				angles.z = Random.Range(-zAngle, zAngle);
				cachedTransform.eulerAngles = angles;
			}
			
			if(_attachedParticle != null) {
				TrailRenderer trail = GetComponentInChildren<TrailRenderer>();
				if(trail != null) {
					trail.enabled = false;
				}
			}

			if(_particles != null) {
				for(int i = 0; i < _particles.Length; ++i) {
					ParticleSystem particle = _particles[i];
					
					particle.Clear();
					particle.Play();
				}
			}

			// Created on first use and cleared on each launch, since pooled instances are reused.
			if(isDot) {
				if(_dotDamageTimeMap == null) {
					_dotDamageTimeMap = new Dictionary<GameObject, float>();
				} else {
					_dotDamageTimeMap.Clear();
				}
			}

			StartCoroutine(doFlying());
		}
		
		protected virtual void impacted() {
			if(_particles != null) {
				for(int i = 0; i < _particles.Length; ++i) {
					ParticleSystem particle = _particles[i];
					
					particle.Stop();
				}
			}

			if(_attachedParticle != null) {
				_attachedParticle.release();
				_attachedParticle = null;
			}

			// impacted can run more than once, so this stops a second release.
			if(!isReleased()) {
				release();
			}
		}
		
		IEnumerator doFlying() {
			_isImpacted = false;
			_isHitted = false;
			_lobTimeFactor = 0;
			
			// Ends only through handleImpact; deactivating the object also stops this coroutine.
			while(!_isImpacted) {
				if(flyMode == FireMode.straight) {
					straight();
				} else if(flyMode == FireMode.lob) {
					lob();
				}
				
				yield return null;
				
				#region setup target

				// Once the followed target dies, the projectile stops homing and finishes against
				// its last endPosition.
				if(followTarget && target != null && target.isDead()) {
					followTarget = false;
					target = null;
				}

				#endregion
			}
		}

		void straight() {
			if(followTarget && target) {
				// Homing aims at the target's effect point rather than its root transform.
				endPosition = target.effectPosition.position;
				if(shouldRotate) {
					cachedTransform.LookAt(endPosition);
				}
			}
			
			// Moves speed × 10 units per second along the local forward axis; a speed of 2 gives
			// 20 units per second.
			cachedTransform.Translate(Vector.forward3 * speed * 10.0f * Time.deltaTime);

			if(isTimeout()) {
				handleImpact();
				return;
			}

			#region handle impact

			// Untargeted shots end by distance: squared XZ distance travelled is compared with the
			// start-to-end distance.
			if(target == null) {
				float sqrDisFromStartToCurrent = Vector.getSqrDistanceXZ(cachedTransform.position, startPosition);
				float sqrDisFromStartToEnd = Vector.getSqrDistanceXZ(startPosition, endPosition);
				
				if(sqrDisFromStartToCurrent > sqrDisFromStartToEnd) {
					if(shouldBounce) {
						// A bouncing shot looks for its next target within three times the skill's
						// effective distance.
						float distance = skillTemplate.entry.effective_distance * 3;
						target = callback.selectNextTarget(this, _prevTarget, distance);
					} else if(isDot == false ||
							  timeToLast <= 0) {
						handleImpact();
					}
				}
			}

			#endregion
		}
		
		void lob() {
			if(followTarget && target != null) {
				Vector3 pos = target.cachedTransform.position;
				pos.y = startPosition.y;
				endPosition = pos;
			}

			#region move
			
			_lobTimeFactor += Time.deltaTime;

			// Vector3.Lerp clamps t, so a full flight takes 1 / speed seconds, for example 2
			// seconds at speed 0.5. The sine adds lobHeight at the middle of the arc and nothing
			// at either end.
			float t = _lobTimeFactor * speed;
			Vector3 position = Vector3.Lerp(startPosition, endPosition, t);
			position.y += lobHeight * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
			
			if(shouldRotate && position != cachedTransform.position) {
				Quaternion newRot = Quaternion.LookRotation(position - cachedTransform.position);
				// Turns only part of the way each frame, so the nose bends smoothly along the arc.
				cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, newRot, Time.deltaTime * 6);
			}
			cachedTransform.position = position;
			
			#endregion
			
			if(isTimeout()) {
				handleImpact();
				return;
			}
			
			#region handle impact
			
			if(target == null) {
				float sqrDist = Vector.getSqrDistanceXZ(cachedTransform.position, endPosition);
				// Arrival means being within 0.1 units of the end in the XZ plane.
				if(sqrDist < 0.1f * 0.1f) {
					if(shouldBounce) {
						// end position has been updated in next target
					} else if(isDot == false ||
							  timeToLast <= 0) {
						handleImpact();
					}
				}
			}
			
			#endregion
		}

		void handleImpact() {
			// The impact callback fires only on the first call, for a non-piercing projectile that
			// has hit nothing and whose owner is still active.
			if(!_isImpacted) {
				if(callback != null &&
				   !piercing &&
				   !_isHitted &&
				   owner != null &&
				   owner.isActiveAndEnabled) {
					callback.projectileImpacted(this);
				}
			}
			_isImpacted = true;
			impacted();
		}

		bool canApplyDotDamage(GameObject hittee) {
			float lastDotDamageTime = 0;
			if(_dotDamageTimeMap.ContainsKey(hittee)) {
				lastDotDamageTime = _dotDamageTimeMap[hittee];
			}

			// An object not yet hit uses a last time of 0. For example, with dotTick 0.5 and a hit
			// at 3.0, the next hit is allowed at 3.5 or later.
			return Time.timeSinceLevelLoad - lastDotDamageTime >= dotTick;
		}

		void hitted(Collider collider) {
			if(_isImpacted) {
				return;
			}

			// A plain projectile delivers at most one hit.
			if(_isHitted && !piercing && !isDot) {
				// fire at the one time only
				return;
			}

			GameObject hittee = collider.gameObject;
			if(! Layers.hasLayer(collisionLayers, hittee.layer)) {
				return;
			}
			
			if(isDot) {
				if(!canApplyDotDamage(hittee)) {
					return;
				}
			}

			if(callback != null) {
				if(owner != null &&
				   owner.isActiveAndEnabled) {
					// The callback is asked only while the owner is active; otherwise _isHitted
					// keeps its earlier value.
					_isHitted = callback.projectileHit(this, hittee);
				}

				if(_isHitted) {
					if(isDot == true)  {
						updateDotDamageTime(hittee);
					}
					
					// A bounce starts a new leg from the struck object, level with the projectile,
					// and runs ahead along the flattened forward direction. With speed 2, the leg
					// is 2 units long, or 3.6 when the previous target's radius exceeds 5. With
					// target null, straight then picks the next target once the leg is passed.
					if(shouldBounce) {
						_prevTarget = target;
						target = null;

						Vector3 pos = hittee.transform.position;
						pos.y = cachedTransform.position.y;
						startPosition = pos;

						Vector3 For = cachedTransform.forward;
						For.y = 0;

						float timeFactor = 0.1f;
						if(_prevTarget != null && _prevTarget.getRadius() > 5) {
							timeFactor = 0.18f;
						}

						this.endPosition = startPosition + For * this.speed * 10.0f * timeFactor;
					} else {
						if(isDot == false) {
							// A piercing projectile keeps flying through hits and ends early only
							// on the target it was homing on.
							if(piercing) {
								bool is_target = target != null && target.gameObject == hittee;
								if(followTarget && is_target) {
									handleImpact();	// hitted to location target
								}
							} else {
								handleImpact();
							}
						}
					}
				}
			}
		}
		
		void updateDotDamageTime(GameObject go) {
			if(_dotDamageTimeMap.ContainsKey(go)) {
				_dotDamageTimeMap[go] = Time.timeSinceLevelLoad;
			} else {
				_dotDamageTimeMap.Add(go, Time.timeSinceLevelLoad);
			}
		}

		/// <summary>
		/// Without an owner, no effect or sound is attached and _attachedParticle keeps its earlier
		/// value.
		/// </summary>
		void attachEffect() {
			if(owner == null) {
				return;
			}

			_attachedParticle = owner.cachedFx.playEffectAt(skillStepTemplate.entry.projectile_effect, effectNode, 0f, 1f, true);

			owner.cachedFx.playSound(skillStepTemplate.entry.projectile_sound, cachedTransform);
		}

		bool isTimeout() {
			// A timeToLast of zero or less disables the timeout.
			if(timeToLast <= 0) {
				return false;
			}
			
			if(Time.timeSinceLevelLoad < _startTime + timeToLast) {
				return false;
			}

			return true;
		}
	}
}
