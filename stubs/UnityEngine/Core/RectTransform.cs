// Part of the stand-in for the Unity engine: RectTransform, a Transform with a rectangle laid out against its parent's rectangle.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		Vector2 ParentSize { get { return parentT is RectTransform p ? p.rect.size : Vector2.zero; } }

		// The point of the parent's rectangle that anchoredPosition is measured from (the anchors, blended by the pivot).
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = parentT is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
				Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
				return pr.position + Vector2.Scale(a, pr.size);
			}
		}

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

		// The rectangle in local space: its size follows the anchors' span of the parent plus sizeDelta; the pivot sits at the origin.
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 span = Vector2.Scale(anchorMax - anchorMin, ParentSize);
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - span.x, sizeDelta.y);
			else sizeDelta = new Vector2(sizeDelta.x, size - span.y);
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
