// Stand-in for UnityEngine's renderers, materials, shaders, meshes, textures, sprites, screen capture and particles (engine not available).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials;

		public bool enabled { get; set; } = true;

		// Like Unity, reading material(s) gives this renderer its own copy of a shared material.
		public Material[] materials
		{
			get
			{
				if (m_Materials == null || m_Materials.Length == 0)
					m_Materials = new Material[] { new Material() };
				for (int i = 0; i < m_Materials.Length; i++)
				{
					if (m_Materials[i] != null && m_Materials[i].owner != this)
						m_Materials[i] = new Material(m_Materials[i]);
					if (m_Materials[i] != null)
						m_Materials[i].owner = this;
				}
				return m_Materials;
			}
			set { m_Materials = value; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { m_Materials = new Material[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		/// <summary>
		/// Empty here, whereas Unity removes every point of the trail.
		/// </summary>
		public void Clear()
		{
		}
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int numPositions
		{
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<int, float>(source.floats);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string name, Color value) { colors[name] = value; }

		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : Color.white;
		}

		public void SetFloat(int nameID, float value) { floats[nameID] = value; }

		public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0; }

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
	}

	public sealed class Shader : Object
	{
		static Dictionary<string, int> ids = new Dictionary<string, int>();
		static Dictionary<string, float> globalFloats = new Dictionary<string, float>();
		static HashSet<string> keywords = new HashSet<string>();

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
				ids[name] = id = ids.Count + 1;
			return id;
		}

		public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }
		public static float GetGlobalFloat(string name) { float f; return globalFloats.TryGetValue(name, out f) ? f : 0; }
		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		/// <summary>
		/// Empty here, whereas Unity recomputes the mesh bounds from its vertices.
		/// </summary>
		public void RecalculateBounds()
		{
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	// No renderer: a capture is a blank texture of the screen's size.
	public sealed class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height) { name = "Screenshot" }; }
	}

	public sealed class Sprite : Object
	{
		/// <summary>
		/// Keeps only the texture's name. The rect, pivot and pixelsPerUnit are ignored and no
		/// texture is held, unlike Unity's sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = texture.name };
		}
	}
}
