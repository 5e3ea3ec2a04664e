/*
 * Spawns a critter model under this object, makes it wander around that anchor while the local
 * player is within activateDistance, and hides it again when the player leaves. Awake polls every
 * 0.5 s for the play or lobby manager singleton, chosen by useInLobby, and then polls each second
 * for the player. activateCritter builds the model on first use, starts the random movement and
 * animation timers, and runs updateCoroutine every frame. Vigilance critters also check each
 * second for a nearby character. When one is found, the critter flees until it is past
 * runAwayRange from the anchor, then the whole object is disabled. The steering value _lendulet,
 * the speeds, _animState and the coroutine handles are shared by all these coroutines.
 */
namespace Pelteto {

	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class CritterController : MonoBehaviour {
		[SerializeField, Header("Info")]          private string        prefabName;
		[SerializeField]                          private CritterType   critterType;
		[SerializeField]                          private int           critterTextureIndex;
		[SerializeField]                          private Texture[]     critterTextures;
		[SerializeField, Range(0.0f, 5.0f)]       private float         critterScale    = 1.0f;
		[SerializeField, Range(0.0f, 100.0f)]     private float         activateDistance = 15.0f;

		[SerializeField, Header("Movement"), Range(0.0f, 30.0f), Space(10)]
												 private float         movableDistance = 3.0f;
		[SerializeField]                         private float         minMovSpeed;
		[SerializeField]                         private float         maxMovSpeed     = 2.0f;
		[SerializeField]                         private float         runAwaySpeed    = 2.5f;
		[SerializeField]                         private float         minRotSpeed;
		[SerializeField]                         private float         maxRotSpeed     = 2.0f;
		[SerializeField]                         private float         minChangeTime   = 0.1f;
		[SerializeField]                         private float         maxChangeTime   = 5.0f;
		[SerializeField]                         private float         rotateThreshold = 30.0f;
		[SerializeField]                         private bool          useNavMash      = false;
		[SerializeField, Range(0.0f, 50.0f)]     private float         sightRange      = 5.0f;
		[SerializeField, Range(0.0f, 100.0f)]    private float         runAwayRange    = 10.0f;

		[SerializeField, Space(10), Header("Sight")] private bool      runAwayFromEnemies;

		[SerializeField, Header("Animation"), Space(10)]
												 private float         animSpeed            = 1.0f;
		[SerializeField]                         private float         minAnimChangeTime    = 1.0f;
		[SerializeField]                         private float         maxAnimChangeTime    = 4.0f;

		[SerializeField, Space(10), Header("For Lobby")] private bool  useInLobby = false;

		private float                           _movSpeed;
		private float                           _rotSpeed;
		/// <summary>
		/// Yaw-rate term in degrees, written by setDirection and setDirectionAgainstPlayer and
		/// applied in updateCoroutine. While wandering it stays within ±rotateThreshold.
		/// </summary>
		private float                           _lendulet;

		/// <summary>
		/// The anchor object that owns this controller; wandering and flee distances are measured
		/// from it.
		/// </summary>
		private Transform                       _cachedTransform;
		/// <summary>
		/// The spawned model; it stays null until initialize runs, and activateCritter uses that
		/// null to build it only once.
		/// </summary>
		private Transform                       _critterTransform;
		private Transform                       _characterTransform;
		private Transform                       _playerTransform;

		private Animation                       _critterAnimation;
		private bool                            _isCurrentDirectionRight = false;
		private bool                            _isRunAway = false;

		/// <summary>
		/// Handles are kept so stopUsedCoroutines can cancel pending timers on deactivation or when
		/// fleeing starts.
		/// </summary>
		private Coroutine                       _changeMovementNextTimeCoroutine;
		private Coroutine                       _changeAnimationNextTimeCoroutine;
		private Coroutine                       _startCheckCharacterIsInsightCoroutine;

		[SerializeField]
		private CritterAnimState                _animState = CritterAnimState.Move;
		/// <summary>
		/// True only when the model has both "idle" and "move" clips; without them the animation
		/// timer is never started.
		/// </summary>
		private bool                            _canChangeClip;
		private bool                            _canMove2;

		private IEnumerable<BaseEntity>         _entities;
		private PlayManager                     _playManager;
		private SquareManager                   _squareManager;
	
		private void Awake() {
			_cachedTransform = transform;
			StartCoroutine( waitAndFindPlayManager() );
		}

		/// <summary>
		/// Must run before any animation call, because _critterAnimation is only assigned here. The
		/// model is left inactive, and activateCritter shows it after its timers are set.
		/// </summary>
		private void initialize() {
			GameObject		loadObject	= MonoSingleton<ResourceManager>.instance.loadCritterPrefab( prefabName );
			GameObject		gameObject	= Unity.instantiate( loadObject, _cachedTransform );
			_critterTransform			= gameObject.transform;
			// Scale is applied to the instantiated child, not the anchor, so distance checks
			// against the anchor are unaffected.
			_critterTransform.localScale = Vector.one3 * critterScale;

			_critterAnimation = _critterTransform.GetComponent<Animation>();
			_canChangeClip    = _critterAnimation.GetClip( "idle" ) != null && _critterAnimation.GetClip( "move" ) != null;
			_canMove2         = _critterAnimation.GetClip( "move2" ) != null;

			Renderer        renderer    = _critterTransform.GetComponentInChildren<Renderer>();
			renderer.material.mainTexture = critterTextures[critterTextureIndex];

			_critterTransform.gameObject.SetActive( false );
		}

		/// <summary>
		/// Runs from the distance poll each time the player comes into range. Stopped timers are
		/// restarted here because deactivateCritter cancels them.
		/// </summary>
		private void activateCritter() {
			if( _critterTransform == null ) { initialize(); }
			if( _canChangeClip ) { changeAnimation(); }
			changeMovement();
			if( critterType == CritterType.Vigilance ) {
				_startCheckCharacterIsInsightCoroutine = StartCoroutine( startCheckCharacterIsInsight() );
			}
			_critterTransform.gameObject.SetActive( true );
			StartCoroutine( updateCoroutine() );
		}

		/// <summary>
		/// Called from inside updateCoroutine, which breaks right after. Polling restarts so the
		/// critter can wake again.
		/// </summary>
		private void deactivateCritter() {
			stopUsedCoroutines();
			_critterTransform.gameObject.SetActive( false );
			StartCoroutine( startCheckPlayerIsInActivateDistance() );
		}

		/// <summary>
		/// Re-rolls speeds and flips the sway direction, then schedules itself again, so it keeps
		/// repeating until stopUsedCoroutines runs.
		/// </summary>
		private void changeMovement() {
			_movSpeed = Random.Range(minMovSpeed, maxMovSpeed);
			_rotSpeed = Random.Range(minRotSpeed, maxRotSpeed);
			float		waitTime = Random.Range(minChangeTime, maxChangeTime);
			_isCurrentDirectionRight = !_isCurrentDirectionRight;

			_changeMovementNextTimeCoroutine = StartCoroutine( changeMovementNextTime( waitTime ) );
		}

		private void changeAnimation() {
			float        waitTime  = Random.Range(minAnimChangeTime, maxAnimChangeTime);
			// Random.Range with ints excludes the upper bound, so animIndex is 0 to 99 and each
			// comparison maps directly to a percentage.
			int          animIndex = Random.Range(0, 100);
			CritterAnimState nextAnimState;

			if( _animState == CritterAnimState.Move || _animState == CritterAnimState.Move2 ) {
				// From a moving state the odds are: 10% Idle, 10% Idle2, 40% Move, and 40% Move2
				// with a short 0.5 s hold. If no move2 clip exists, that last 40% keeps the
				// current state.
				if     ( animIndex <  10 ) { nextAnimState = CritterAnimState.Idle; }
				else if( animIndex <  20 ) { nextAnimState = CritterAnimState.Idle2; }
				else if( animIndex <  60 ) { nextAnimState = CritterAnimState.Move; }
				else if( _canMove2       ) { nextAnimState = CritterAnimState.Move2; waitTime = 0.5f; }
				else                       { nextAnimState = _animState; }
			} else if( _animState == CritterAnimState.Idle ) {
				// From Idle: 0 to 49 goes to Move (50%), 76 to 99 to Idle2 (24%), and the
				// remaining 26% stays put. Idle2 below mirrors this.
				if     ( animIndex <  50 ) { nextAnimState = CritterAnimState.Move; }
				else if( animIndex >  75 ) { nextAnimState = CritterAnimState.Idle2; }
				else                       { nextAnimState = _animState; }
			} else if( _animState == CritterAnimState.Idle2 ) {
				if     ( animIndex <  50 ) { nextAnimState = CritterAnimState.Move; }
				else if( animIndex >  75 ) { nextAnimState = CritterAnimState.Idle; }
				else                       { nextAnimState = _animState; }
			} else                         { nextAnimState = _animState; }

			changeAnimationClip( nextAnimState );

			_changeAnimationNextTimeCoroutine = StartCoroutine( changeAnimationNextTime(waitTime) );
		}


		private void changeAnimationClip( CritterAnimState animState ) {
			_animState = animState;
			string		clipName = string.Empty;
			float		crossTime = 0.5f;
			if     ( _animState == CritterAnimState.Idle )  { clipName = "idle"; crossTime = 0.3f; }
			else if( _animState == CritterAnimState.Idle2 ) { clipName = "idle2"; crossTime = 0.5f; }
			else if( _animState == CritterAnimState.Move )  { clipName = "move"; crossTime = 0.3f; }
			else if( _animState == CritterAnimState.Move2 ) { clipName = "move2"; crossTime = 0.5f; }

			// Playback speed is set on the target clip before the crossfade, so the clip blends in
			// at animSpeed.
			_critterAnimation[clipName].speed = animSpeed;
			_critterAnimation.CrossFade( clipName, crossTime );
		}

		/// <summary>
		/// Returns the squared distance on the XZ plane, ignoring height. Callers compare it with a
		/// squared range.
		/// </summary>
		private float getDistance(Transform targetTransform) {
			return new Vector2( targetTransform.position.x - _cachedTransform.position.x, targetTransform.position.z - _cachedTransform.position.z ).sqrMagnitude;
		}

		private bool isOutOfRange(Transform targetTransform, float distance) {
			// Example: dx 3 and dz 4 give 25, which exceeds 4 squared (16), so a range of 4 counts
			// as out of range.
			if (getDistance( targetTransform ) > distance * distance) { return true; }
			return false;
		}

		/// <summary>
		/// Gives the signed angle in degrees between the model's forward and the direction from the
		/// target to the model, wrapped into -180 to 180. For example, 170° minus -170° gives 340,
		/// which wraps to -20. A null target yields 0.
		/// </summary>
		private float getAngle( Transform target ) {
			if( target == null ) { return 0.0f; }

			Vector3 pos = _critterTransform.position;
			Vector3 targetPos = target.position;
			float angle = Mathf.Atan2( pos.z - targetPos.z, pos.x - targetPos.x );

			Vector3 forward = _critterTransform.forward;
			float myAngle = Mathf.Atan2( forward.z, forward.x );

			float deltaAngle = ( angle - myAngle ) * Mathf.Rad2Deg;
			if( 180.0f < deltaAngle ) {
				deltaAngle -= 360.0f;
			}
			if( deltaAngle < -180.0f ) {
				deltaAngle += 360.0f;
			}

			return deltaAngle;
		}

		private void setDirection() {
			// When the model has strayed past movableDistance from the anchor, it turns at the
			// full threshold rate, with the sign taken from getAngle toward the anchor. Returning
			// early skips the sway so the turn is not overridden.
			if ( isOutOfRange( _critterTransform, movableDistance ) ) {
				if ( getAngle( _cachedTransform ) > 0.0f ) {
					_lendulet = rotateThreshold;
				} else {
					_lendulet = -rotateThreshold;
				}
				return;
			}

			// Sway: _lendulet moves 10 × deltaTime × _rotSpeed per frame and reverses at
			// ±rotateThreshold. With rotSpeed 1 and deltaTime 0.02 it moves 0.2 per frame, so
			// going from 0 to 30 takes 150 frames.
			if ( _isCurrentDirectionRight ) {
				_lendulet -= 10.0f * Time.deltaTime * _rotSpeed;
			} else {
				_lendulet += 10.0f * Time.deltaTime * _rotSpeed;
			}
			if ( _lendulet > rotateThreshold ) {
				_lendulet = rotateThreshold;
				_isCurrentDirectionRight = true;
			}
			if ( _lendulet < -rotateThreshold ) {
				_lendulet = -rotateThreshold;
				_isCurrentDirectionRight = false;
			}
		}

		private void setDirectionAgainstPlayer() {
			// Negating getAngle steers the model toward the heading that points away from the
			// character. Within ±10° it stops turning, so it does not jitter around the target
			// heading.
			float		turn = -getAngle( _characterTransform );
			if ( turn < 10.0f && turn > -10.0f ) {
				_lendulet = 0.0f;
			} else {
				_lendulet = turn;
			}
		}

		/// <summary>
		/// Picks the nearest qualifying entity by squared distance and caches it in
		/// _characterTransform. If even that one is beyond range, or no entity qualifies, the cache
		/// is cleared and the method returns false.
		/// </summary>
		private bool isClosestCharacterExist(float range) {
			float		closestSqrDist	= float.MaxValue;

			foreach( BaseEntity entity in _entities ) {
				if( entity == null || !entity.isCharacter ) { continue; }
				// Unless runAwayFromEnemies is set, only entities on layer 9 are considered.
				if( !runAwayFromEnemies && entity.gameObject.layer != 9 ) { continue; }
				Transform targetTransform = entity.cachedTransform;
				float sqrDist = getDistance( targetTransform );
				if ( sqrDist < closestSqrDist ) {
					closestSqrDist = sqrDist;
					_characterTransform = targetTransform;
				}
			}

			if( closestSqrDist > range * range ) {
				_characterTransform = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Once a character is cached, it is kept while active even if a closer one appears. The
		/// method searches again only after that character becomes null or inactive.
		/// </summary>
		private bool isCharacterInRange(float range) {
			if( null == _characterTransform ) { return isClosestCharacterExist(range); }
			if( !_characterTransform.gameObject.activeInHierarchy ) {
				_characterTransform = null;
				return isClosestCharacterExist(range);
			}
			return !isOutOfRange(_characterTransform, range);
		}

		/// <summary>
		/// Lazily caches the local player's transform from the manager chosen by useInLobby. It
		/// returns false while no local player exists yet.
		/// </summary>
		private bool isPlayerInRange( float range ) {
			if( null == _playerTransform ) {
				if( useInLobby ) {
					if( _squareManager.localPlayer != null ) {
						_playerTransform = _squareManager.localPlayer.cachedTransform;
						return !isOutOfRange( _playerTransform, range );
					}
				} else {
					if( _playManager.localPlayer != null ) {
						_playerTransform = _playManager.localPlayer.cachedTransform;
						return !isOutOfRange( _playerTransform, range );
					}
				}
				return false;
			}
			return !isOutOfRange( _playerTransform, range );
		}

		/// <summary>
		/// Flee mode is one-way. The speed is fixed at runAwaySpeed, and the timers are stopped so
		/// changeMovement cannot re-roll _movSpeed or flip the sway. Gravity and the collider on
		/// the model are turned off if present.
		/// </summary>
		private void runAwayFromPlayer() {
			_isRunAway = true;
			_movSpeed = runAwaySpeed;

			Rigidbody   rigidbody = _critterTransform.GetComponent<Rigidbody>();
			if( null != rigidbody ) {
				rigidbody.useGravity = false;
			}

			Collider    collider = _critterTransform.GetComponent<Collider>();
			if( null != collider ) {
				collider.enabled = false;
			}

			if( _canChangeClip ) {
				// Forcing the Move clip keeps _animState in a moving state, because
				// updateCoroutine only moves the model in Move or Move2.
				changeAnimationClip( CritterAnimState.Move );
			}
			stopUsedCoroutines();
		}

		private void stopUsedCoroutines() {
			if( _changeMovementNextTimeCoroutine != null ) {
				StopCoroutine( _changeMovementNextTimeCoroutine );
				_changeMovementNextTimeCoroutine = null;
			}
			if( _changeAnimationNextTimeCoroutine != null ) {
				StopCoroutine( _changeAnimationNextTimeCoroutine );
				_changeAnimationNextTimeCoroutine = null;
			}
			if( _startCheckCharacterIsInsightCoroutine != null ) {
				StopCoroutine( _startCheckCharacterIsInsightCoroutine );
				_startCheckCharacterIsInsightCoroutine = null;
			}
		}

		private IEnumerator changeMovementNextTime( float waitTime ) {
			yield return new WaitForSeconds( waitTime );
			changeMovement();
		}

		private IEnumerator changeAnimationNextTime(float waitTime) {
			yield return new WaitForSeconds( waitTime );
			changeAnimation();
		}

		/// <summary>
		/// Only started for Vigilance critters. It checks once per second and exits after
		/// triggering the flee.
		/// </summary>
		private IEnumerator startCheckCharacterIsInsight() {
			WaitForSeconds		waiting = new WaitForSeconds(1.0f);
			while( true ) {
				if( isCharacterInRange( sightRange ) ) {
					runAwayFromPlayer();
					break;
				}
				yield return waiting;
			}
		}

		private IEnumerator startCheckPlayerIsInActivateDistance() {
			WaitForSeconds		waiting = new WaitForSeconds(1.0f);
			while( true ) {
				if( isPlayerInRange(activateDistance) ) {
					activateCritter();
					break;
				}
				yield return waiting;
			}
		}

		/// <summary>
		/// Per-frame driver. It deactivates and exits once the player is past activateDistance.
		/// Rotation and translation only happen in moving animation states.
		/// </summary>
		private IEnumerator updateCoroutine() {
			while( true ) {
				if( _critterTransform == null ) { break; }
				if( !isPlayerInRange( activateDistance ) ) {
					deactivateCritter();
					break;
				}

				if( _animState == CritterAnimState.Move || _animState == CritterAnimState.Move2 ) {
					if(!_isRunAway) {
						setDirection();
					} else {
						// The flee ends once the model is beyond runAwayRange from the anchor.
						// Disabling this object also stops its coroutines.
						if( isOutOfRange( _critterTransform, runAwayRange ) ) {
							gameObject.SetActive( false );
							break;
						}
						setDirectionAgainstPlayer();
					}

					// Yaw per frame is _lendulet × deltaTime × _rotSpeed degrees. For example, 30
					// × 0.02 × 2 turns the model 1.2° in one frame.
					_critterTransform.Rotate(0, _lendulet * Time.deltaTime * _rotSpeed, 0);
					if ( !useNavMash ) {
						_critterTransform.Translate(Vector.forward3 * Time.deltaTime * _movSpeed);
					} else {
						Vector3 delta = _critterTransform.forward * Time.deltaTime * _movSpeed;
						Vector3 nextPos = _critterTransform.position + delta;
						// The stepped position goes through Position.navigatablePosition with 2.0f
						// before it is assigned.
						nextPos = Position.navigatablePosition( nextPos, 2.0f );
						_critterTransform.position = nextPos;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Polls every 0.5 s because the manager singleton may not exist yet when Awake runs.
		/// _entities is taken from the same manager that isPlayerInRange reads.
		/// </summary>
		private IEnumerator waitAndFindPlayManager() {
			WaitForSeconds		waitForSeconds = new WaitForSeconds( 0.5f );
			while( true ) {
				if( useInLobby ) {
					if( MonoSingleton<SquareManager>.hasInstance() ) {
						break;
					}
				} else {
					if( MonoSingleton<PlayManager>.hasInstance() ) {
						break;
					}
				}
				yield return waitForSeconds;
			}
			if( useInLobby ) {
				_squareManager = MonoSingleton<SquareManager>.instance;
				_entities = _squareManager.entities;
			} else {
				_playManager = MonoSingleton<PlayManager>.instance;
				_entities = _playManager.entities.Values;
			}

			StartCoroutine( startCheckPlayerIsInActivateDistance() );
		}
	}
}
