using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Runs one State at a time. SetState ends the old state before it begins the new one, and
    /// Update runs the current state's update callback. Any callback may call SetState.
    /// </summary>
    public class StateMachine : MonoBehaviour
    {
        private readonly List<State> states = new List<State>();
        private State lastState;

        public State currentState { get; private set; }

        /// <summary>
        /// Any callback may be null.
        /// </summary>
        public State AddState(Enum id, Action<State, State> onBegin, Action<State, State> onUpdate, Action<State, State> onEnd = null)
        {
            State state = new State(id, onBegin, onUpdate, onEnd);
            states.Add(state);
            return state;
        }

        public void SetState(Enum id)
        {
            SetState(states.Find(s => s.id.Equals(id)));
        }

        /// <summary>
        /// Setting the current state again does nothing.
        /// </summary>
        public void SetState(State newState)
        {
            if (newState == currentState)
                return;

            State oldState = currentState;
            lastState = oldState;
            currentState = newState;
            if (oldState != null && oldState.onEnd != null)
                oldState.onEnd(oldState, newState);
            if (newState.onBegin != null)
                newState.onBegin(oldState, newState);
        }

        protected void Update()
        {
            if (currentState != null && currentState.onUpdate != null)
                currentState.onUpdate(lastState, currentState);
        }
    }
}
