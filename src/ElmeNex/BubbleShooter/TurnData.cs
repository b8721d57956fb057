using System.Collections.Generic;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// What one turn of a focus works on: the cells the wave reached (affected), the ones it
    /// clears (matched) and the neighbours that are only told about it (toCheck).
    /// </summary>
    public class TurnData
    {
        public int turn;
        public HashSet<BubblePosData> affected = new HashSet<BubblePosData>(FocusData.bcomparer);
        public HashSet<BubblePosData> matched = new HashSet<BubblePosData>(FocusData.bcomparer);
        public HashSet<BubblePosData> toCheck = new HashSet<BubblePosData>(FocusData.bcomparer);
        /// <summary>
        /// Keeps the focus going for another turn even if nothing was matched.
        /// </summary>
        public bool forceNextTurn;

        public TurnData(int turn)
        {
            this.turn = turn;
        }
    }
}
