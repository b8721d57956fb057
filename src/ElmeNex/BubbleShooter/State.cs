using System;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A state of a StateMachine: its id and the callbacks run on begin, on every update and on
    /// end. Each callback receives the old and the new state.
    /// </summary>
    public class State
    {
        public readonly Enum id;
        public readonly Action<State, State> onBegin;
        public readonly Action<State, State> onUpdate;
        public readonly Action<State, State> onEnd;

        public State(Enum id, Action<State, State> onBegin, Action<State, State> onUpdate, Action<State, State> onEnd)
        {
            this.id = id;
            this.onBegin = onBegin;
            this.onUpdate = onUpdate;
            this.onEnd = onEnd;
        }
    }
}
