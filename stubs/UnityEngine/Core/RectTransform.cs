// Part of the stand-in for the Unity engine: RectTransform, a Transform with a rectangle placed against the centre of its parent's
// rectangle (the anchors stay at the middle: nothing sets them).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		// The point of the parent's rectangle that anchoredPosition is measured from.
		Vector2 AnchorReference { get { return parentT is RectTransform p ? p.rect.center : Vector2.zero; } }

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set { Vector2 p = AnchorReference + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { Vector2 p = AnchorReference + (Vector2)value; localPosition = new Vector3(p.x, p.y, value.z); }
		}

		// The rectangle in local space: sizeDelta big, the pivot at the origin.
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
			else sizeDelta = new Vector2(sizeDelta.x, size);
		}

		// Bottom left, top left, top right, bottom right, in world space.
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
