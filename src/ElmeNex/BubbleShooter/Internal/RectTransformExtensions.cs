using UnityEngine;

namespace ElmeNex.BubbleShooter.Internal
{
    /// <summary>
    /// Size and corner placement of a RectTransform. Positions are in the parent's local space.
    /// </summary>
    public static class RectTransformExtensions
    {
        public static Vector2 GetSize(this RectTransform rt)
        {
            return rt.rect.size;
        }

        /// <summary>
        /// Resizes around the pivot, which stays where it is.
        /// </summary>
        public static void SetSize(this RectTransform rt, Vector2 size)
        {
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }

        /// <summary>
        /// Moves the rect so that its top-left corner is at pos.
        /// </summary>
        public static void SetLeftTopPosition(this RectTransform rt, Vector2 pos)
        {
            Vector2 size = rt.rect.size;
            rt.localPosition = new Vector3(pos.x + rt.pivot.x * size.x, pos.y - (1f - rt.pivot.y) * size.y, rt.localPosition.z);
        }

        /// <summary>
        /// Moves the rect so that its bottom-right corner is at pos.
        /// </summary>
        public static void SetRightBottomPosition(this RectTransform rt, Vector2 pos)
        {
            Vector2 size = rt.rect.size;
            rt.localPosition = new Vector3(pos.x - (1f - rt.pivot.x) * size.x, pos.y + rt.pivot.y * size.y, rt.localPosition.z);
        }
    }
}
