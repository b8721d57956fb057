using System.Collections.Generic;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One ring of bubbles around an impact: the bubbles at the same number of neighbour steps
    /// (Depth) from the bubble that was hit.
    /// </summary>
    public class HexLayer
    {
        public List<Bubble> Holders = new List<Bubble>();
        public int Depth;

        /// <summary>
        /// Walks outward from origin through the grid's neighbouring bubbles, one ring per layer,
        /// for at most `depth` layers (the first one holds only origin). Each bubble is put in the
        /// first ring that reaches it, and parents records the bubble of the ring before through
        /// which it was reached.
        /// </summary>
        public static List<HexLayer> BuildLayers(StructureProvider sp, HexGrid hg, Bubble origin, Parents parents, int depth)
        {
            List<HexLayer> layers = new List<HexLayer>();
            HashSet<Bubble> reached = new HashSet<Bubble>();
            List<Bubble> neighbours = sp.bubbleListPool.GetList();
            HexLayer layer = new HexLayer();
            layer.Holders.Add(origin);
            reached.Add(origin);
            while (layer.Holders.Count > 0 && layer.Depth < depth)
            {
                layers.Add(layer);
                HexLayer next = new HexLayer();
                next.Depth = layer.Depth + 1;
                foreach (Bubble b in layer.Holders)
                {
                    neighbours.Clear();
                    hg.nhc.PopulateWithNeighbourgBubbles(neighbours, b.newHexCoord);
                    foreach (Bubble n in neighbours)
                    {
                        if (reached.Add(n))
                        {
                            next.Holders.Add(n);
                            parents.dictionary[n] = b;
                        }
                    }
                }
                layer = next;
            }
            sp.bubbleListPool.PutList(neighbours);
            return layers;
        }
    }
}
