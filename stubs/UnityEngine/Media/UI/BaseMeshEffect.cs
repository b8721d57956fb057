// Part of the stand-in for the Unity engine: the UI mesh-effect base and the vertex data it edits (nothing is drawn; Engine.Mesh
// builds a graphic's quad and runs its effects on it).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public class VertexHelper
	{
		internal readonly List<UIVertex> verts = new List<UIVertex>();
		public int currentVertCount { get { return verts.Count; } }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
