// Part of the stand-in for the Unity engine: Transform, the place of a GameObject in the hierarchy and in the world.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return TransformPoint(Vector3.zero); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Local to world: scale, then rotate, then move, then the same for each parent.
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
			return parentT == null ? inParent : parentT.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(localRot) * (inParent - localPos), localScl);
		}
		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 inParent = localRot * Vector3.Scale(localScl, v);
			return parentT == null ? inParent : parentT.TransformVector(inParent);
		}
		public Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 inParent = parentT == null ? v : parentT.InverseTransformVector(v);
			return Divide(Quaternion.Inverse(localRot) * inParent, localScl);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		static Vector3 Divide(Vector3 a, Vector3 s) { return new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z); }

		public Matrix4x4 localToWorldMatrix
		{
			get { return Columns(TransformVector(Vector3.right), TransformVector(Vector3.up), TransformVector(Vector3.forward), position); }
		}
		public Matrix4x4 worldToLocalMatrix
		{
			get { return Columns(InverseTransformVector(Vector3.right), InverseTransformVector(Vector3.up), InverseTransformVector(Vector3.forward), InverseTransformPoint(Vector3.zero)); }
		}
		static Matrix4x4 Columns(Vector3 x, Vector3 y, Vector3 z, Vector3 p)
		{
			return new Matrix4x4(new Vector4(x.x, x.y, x.z, 0f), new Vector4(y.x, y.y, y.z, 0f), new Vector4(z.x, z.y, z.z, 0f), new Vector4(p.x, p.y, p.z, 1f));
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
		/// throws a UnityException (child out of bounds).
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			for (Transform t = p; t != null; t = t.parentT)
				if (t == this) { Debug.LogError("A game object can't be its own parent."); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScl = p == null ? scale : Divide(scale, p.lossyScale);
			}
			if (p != null && p.go.asset) World.MarkAsset(go);
			World.RefreshTree(go);
		}

		/// <summary>
		/// A root object always gives 0 in this stub, while Unity returns its index among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			// Root objects are left where they are here, whereas Unity reorders them among the
			// scene's roots.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
		}

		// Find a child by name, or by a path "a/b" down through the children.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		[System.Obsolete("Use Find")]
		public Transform FindChild(string name) { return Find(name); }

		// In the object's own axes.
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		// The old form: turns about a world axis through the object's own position, the angle in radians.
		[System.Obsolete("Use Rotate")]
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Turns this plain Transform into a RectTransform in place (AddComponent<RectTransform>).
		internal RectTransform MakeRect()
		{
			if (this is RectTransform r) return r;
			r = new RectTransform { go = go, parentT = parentT, localPos = localPos, localRot = localRot, localScl = localScl };
			r.children.AddRange(children);
			foreach (Transform c in children) c.parentT = r;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
			go.components[0] = r;
			destroyed = true;
			return r;
		}
		internal void CopyLocal(Transform from) { localPos = from.localPos; localRot = from.localRot; localScl = from.localScl; }
	}
}
