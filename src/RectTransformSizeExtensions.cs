using UnityEngine;

/// <summary>
/// Size setters in pixels that keep the other dimension (SignRewardUI sizes icons to their texture).
/// </summary>
public static class RectTransformSizeExtensions
{
	public static void SetWidth(this RectTransform rt, float width)
	{
		rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rt, float height)
	{
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
	}
}
