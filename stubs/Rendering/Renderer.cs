// Stand-in for Unity's renderers (Renderer, MeshRenderer, SpriteRenderer, LineRenderer,
// TrailRenderer), Material, Sprite and Light: they keep what is set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		[SerializeField]
		private Material m_tMaterial;
		private bool m_bOwnMaterial;

		public Material sharedMaterial
		{
			get { return m_tMaterial; }
			set { m_tMaterial = value; m_bOwnMaterial = false; }
		}

		// as Unity: the first use makes this renderer its own copy of the shared material
		public Material material
		{
			get
			{
				if (!m_bOwnMaterial)
				{
					m_tMaterial = new Material(m_tMaterial);
					m_bOwnMaterial = true;
				}
				return m_tMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// the sprite's box in the world: its local bounds, placed and scaled by the transform
		public Bounds bounds
		{
			get
			{
				if (sprite == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Vector3 tSize = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(sprite.bounds.center), new Vector3(Mathf.Abs(tSize.x), Mathf.Abs(tSize.y), Mathf.Abs(tSize.z)));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		private readonly Vector3[] m_tPositions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { m_tPositions[index] = position; }
	}

	public class TrailRenderer : Renderer
	{
		// no trail points are kept, so there are none to clear
		public void Clear() { }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_tColors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name + " (Instance)";
				m_tColors = new Dictionary<string, Color>(source.m_tColors);
			}
		}

		public void SetColor(string name, Color value) { m_tColors[name] = value; }
	}

	public class Sprite : Object
	{
		// its size in world units, set by the scene (the art is a blank placeholder)
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}

	public class Light : Behaviour
	{
	}
}
