using System;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One bubble entry in an editor list; a click (its button calls OnClick) reports the id of the
    /// bubble it shows to whoever subscribed.
    /// </summary>
    public class BubbleElement : MonoBehaviour
    {
        public event Action<int> OnClickCallback;
        public BubbleData bData;

        public int bubbleId
        {
            get { return bData.id; }
        }

        public virtual void OnClick()
        {
            if (OnClickCallback != null)
            {
                OnClickCallback(bubbleId);
            }
        }
    }
}
