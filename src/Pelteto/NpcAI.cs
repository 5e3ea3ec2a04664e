/*
 * Holds an npc's behaviour state as one of a fixed set of state objects, one per NpcAiState.Code,
 * built in Awake and starting at idle. trigger swaps the current state by mapping each trigger id
 * to a code. The target comes from the npc's skill component, so it is null when there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// An npc's behaviour state: triggers move it between idle, combat, returning home and dead.
    /// It aims at the npc's current skill target.
    /// </summary>
    public class NpcAI : MonoBehaviour
    {
        Dictionary<NpcAiState.Code, NpcAiState> _states = new Dictionary<NpcAiState.Code, NpcAiState>();

        protected Npc _npc;

        public NpcAiState currentState { get; private set; }

        public virtual BaseEntity currentTarget
        {
            get { return _npc.cachedSkill != null ? _npc.cachedSkill.currentTarget : null; }
        }

        protected virtual void Awake()
        {
            // Expects an Npc component on the same GameObject; currentTarget reads that
            // component's skill.
            _npc = GetComponent<Npc>();
            // Each code gets one state object, and the same object is reused every time that state
            // is entered again.
            foreach (NpcAiState.Code code in Enum.GetValues(typeof(NpcAiState.Code)))
            {
                _states.Add(code, new NpcAiState(code));
            }
            currentState = _states[NpcAiState.Code.idle];
        }

        /// <summary>
        /// A dead npc only reacts to revive; unknown triggers change nothing.
        /// </summary>
        public void trigger(NpcAiTriggerId triggerId)
        {
            // For example, a dead npc that is threatened stays dead, while revive moves it to
            // idle.
            if (currentState.isDead() && triggerId != NpcAiTriggerId.revive)
            {
                return;
            }
            switch (triggerId)
            {
                case NpcAiTriggerId.threatened:
                case NpcAiTriggerId.angried:
                    currentState = _states[NpcAiState.Code.combat];
                    break;
                case NpcAiTriggerId.returnTo:
                case NpcAiTriggerId.retreat:
                    currentState = _states[NpcAiState.Code.returnToHome];
                    break;
                case NpcAiTriggerId.rest:
                case NpcAiTriggerId.revive:
                    currentState = _states[NpcAiState.Code.idle];
                    break;
                case NpcAiTriggerId.die:
                    currentState = _states[NpcAiState.Code.dead];
                    break;
            }
        }
    }
}
