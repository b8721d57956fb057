using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One grid of a level file: which prefab, where, and the cells, holders and walls it starts
    /// with.
    /// </summary>
    [Serializable]
    public class HexGridData
    {
        public int prefabIdx;
        public Vector2 pos;
        public float rotation;
        public List<WallData> walls = new List<WallData>();
        public List<int> availableBubbles = new List<int>();
        public List<HexData> bubblePositions = new List<HexData>();
        public List<HexHolderData> specialHoldersPositions = new List<HexHolderData>();
        public HexGridDisplacementMode displacementMode;
        /// <summary>
        /// A grid fixed to the main one follows it at OffsetFromMainPixel (whole world units).
        /// </summary>
        public bool isOffsetFixedToMain;
        public Vector2Int OffsetFromMainPixel;
    }
}
