// Part of the stand-in for the Unity engine: renderers (hold what they would draw: material, sprite, colour, sorting).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_SharedMaterial;
		[System.NonSerialized] Material instance;
		public bool enabled = true;
		public int sortingOrder;

		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; instance = null; } }

		/// <summary>The renderer's own copy of its shared material, made on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (instance == null && m_SharedMaterial != null)
				{
					instance = new Material(m_SharedMaterial);
					m_SharedMaterial = instance;
				}
				return instance;
			}
			set { m_SharedMaterial = value; instance = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}
}
