using System.Collections.Generic;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Filled by HexLayer.BuildLayers: for each bubble reached from an impact, the bubble it was
    /// reached through (child to parent). The bubble that was hit has no entry.
    /// </summary>
    public class Parents
    {
        public Dictionary<Bubble, Bubble> dictionary = new Dictionary<Bubble, Bubble>();
    }
}
