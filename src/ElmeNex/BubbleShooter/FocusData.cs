using System.Collections.Generic;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One clearing wave started by a shot or by game code on a cell. It holds the cells to match,
    /// the ones already matched or processed, and its pending turns keyed by turn number; it ends
    /// when no turn is pending.
    /// </summary>
    public class FocusData
    {
        /// <summary>
        /// Cell sets compare by grid and q, r.
        /// </summary>
        public static IEqualityComparer<BubblePosData> bcomparer = EqualityComparer<BubblePosData>.Default;

        public struct Result
        {
            public int matched;
            public int orphaned;
        }

        public string focusName;
        public FocusDataType dataType;
        public int originTurn;
        public BubblePosData originFocus;
        public BubblePosData directHit;
        public bool hasDirectHiBubble;
        public bool checkReferences;
        /// <summary>
        /// The shot bubble and its id; the id stays -1 for a focus not started by a shot.
        /// </summary>
        public Bubble bubbleOrigin;
        public int bubbleOriginId = -1;
        public BubbleAdvancedTriggeredResult bulletResult;
        public Bubble collisionBubble;
        public BSMatchConditionBase condition;

        public HashSet<BubblePosData> toMatch = new HashSet<BubblePosData>(bcomparer);
        public HashSet<BubblePosData> alreadyMatched = new HashSet<BubblePosData>(bcomparer);
        public HashSet<BubblePosData> proccessed = new HashSet<BubblePosData>(bcomparer);
        public Dictionary<Bubble, BubblePosData> bubblesToMatch = new Dictionary<Bubble, BubblePosData>();
        public List<int> BubbleIdDestroyExceptions = new List<int>();
        public bool ignoreDestruction;

        public float orphanDistance;
        public Result fdResult;
        public int matchedObjectivePivots;
        /// <summary>
        /// The turn removed last, null until the focus has run a turn.
        /// </summary>
        public TurnData lastTurn;

        protected Dictionary<int, TurnData> turns = new Dictionary<int, TurnData>();

        public int turnCount
        {
            get { return turns.Count; }
        }

        public TurnData AddTurn(int turn)
        {
            TurnData td = new TurnData(turn);
            turns[turn] = td;
            return td;
        }

        public TurnData GetOrCreateTurn(int turn)
        {
            return GetTurnDataForTurn(turn) ?? AddTurn(turn);
        }

        public TurnData GetTurnDataForTurn(int turn)
        {
            TurnData td;
            turns.TryGetValue(turn, out td);
            return td;
        }

        public void RemoveTurn(TurnData td)
        {
            turns.Remove(td.turn);
            lastTurn = td;
        }

        /// <summary>
        /// The cell is cleared in turn td and counts as a target of this focus; the bubble on it
        /// is pending until then.
        /// </summary>
        public void AddMatch(TurnData td, HexGrid hg, BSHexCoord hc)
        {
            AddMatch(td, new BubblePosData(hg, hc), hg.nhc.GetBubbleFromHexCoord(hc));
        }

        public void AddMatch(TurnData td, Bubble b)
        {
            AddMatch(td, new BubblePosData(b.hexGrid, b.newHexCoord), b);
        }

        protected void AddMatch(TurnData td, BubblePosData bpd, Bubble b)
        {
            td.matched.Add(bpd);
            toMatch.Add(bpd);
            if (b != null)
            {
                bubblesToMatch[b] = bpd;
            }
        }
    }
}
