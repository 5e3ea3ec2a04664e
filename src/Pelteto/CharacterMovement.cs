/*
 * Moves a character on this client. moveTo and follow set a goal, either a fixed destination or a
 * target whose position is read each frame. Update walks toward that goal in a straight line on
 * the horizontal plane, turning the character and putting it into run, until it is within
 * stoppingDistance; stop clears the goal and returns the character to idle. Update moves the
 * character only while it is alive and shouldControl holds, while evade and moveByAnimator place
 * it directly.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Pelteto
{
    /// <summary>
    /// Moves a character: toward a destination or a target at moveSpeed times speedRate, by the
    /// animator's root motion, or by an evade jump. Navigation itself only keeps the destination.
    /// </summary>
    public class CharacterMovement : MonoBehaviour
    {
        public float baseMoveSpeed = 3.5f;
        public float stoppingDistance = 0.5f;

        BaseCharacter _character;
        CharacterAnimation _animation;
        Transform _target;
        Vector3 _destination;
        /// <summary>
        /// True while moveTo or a non-null follow has set a goal; Update does nothing without one.
        /// </summary>
        bool _hasDestination;

        public NavMeshAgent navMeshAgent { get; private set; }
        public float moveSpeed { get; private set; }
        public float speedRate { get; set; }

        protected virtual void Awake()
        {
            _character = GetComponent<BaseCharacter>();
            _animation = GetComponent<CharacterAnimation>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            // A rate of 1 moves at exactly baseMoveSpeed.
            speedRate = 1f;
        }

        public void enableNavMeshAgent(bool on)
        {
            if (navMeshAgent != null)
            {
                navMeshAgent.enabled = on;
            }
        }

        public void moveTo(Vector3 destination)
        {
            _target = null;
            _destination = destination;
            _hasDestination = true;
            if (navMeshAgent != null && navMeshAgent.enabled)
            {
                // The agent gets the destination only when enabled, but Update moves the character
                // by itself either way.
                navMeshAgent.SetDestination(destination);
            }
        }

        public void follow(Transform target)
        {
            _target = target;
            // Following null clears the goal.
            _hasDestination = target != null;
        }

        public void stop()
        {
            _target = null;
            _hasDestination = false;
            moveSpeed = 0f;
            if (_character != null && _character.currentState != null && _character.currentState.isRunning())
            {
                _character.transitState(CharacterState.Code.idle);
            }
        }

        /// <summary>
        /// A short jump to position, sent to other clients when this one controls the character.
        /// </summary>
        public void evade(Vector3 position)
        {
            // Stopping first keeps Update from pulling the character back toward an old
            // destination.
            stop();
            _character.setPosition(position);
            if (_animation != null)
            {
                _animation.evade();
            }
            if (_character.cachedCharacterNetwork != null && _character.shouldSynchronize())
            {
                _character.cachedCharacterNetwork.reqSyncEvade(position);
            }
        }

        public void moveByAnimator()
        {
            if (_animation == null)
            {
                return;
            }
            _character.setPosition(_character.cachedTransform.position + _animation.animatorDeltaPosition);
            _character.setRotation(_animation.animatorRotation);
        }

        void Update()
        {
            if (!_hasDestination || _character == null || _character.isDead() || !_character.shouldControl())
            {
                return;
            }
            Vector3 destination = _target != null ? _target.position : _destination;
            Vector3 toDestination = destination - _character.cachedTransform.position;
            // Height is ignored, so only horizontal distance counts toward reaching the goal.
            toDestination.y = 0f;
            float distance = toDestination.magnitude;
            // Near enough it stops, but a followed target is kept: it may move on (a pet behind its player).
            if (distance <= stoppingDistance)
            {
                // The target is saved before stop clears it and restored afterwards, so the
                // character idles until a followed target moves out of reach again.
                Transform target = _target;
                stop();
                follow(target);
                return;
            }
            moveSpeed = baseMoveSpeed;
            // The cap keeps the step from crossing into the stopping circle. Example:
            // stoppingDistance 0.5, speed 3.5, rate 1, deltaTime 0.02 and distance 0.55 give
            // min(0.07, 0.05) = 0.05. On the next frame the distance is about 0.5 and the
            // character stops.
            float step = Mathf.Min(moveSpeed * speedRate * Time.deltaTime, distance - stoppingDistance);
            // distance is above stoppingDistance here, so it is not zero as long as
            // stoppingDistance is not negative.
            Vector3 direction = toDestination / distance;
            _character.setPosition(_character.cachedTransform.position + direction * step);
            _character.setRotation(direction);
            _character.transitState(CharacterState.Code.run);
        }
    }
}
