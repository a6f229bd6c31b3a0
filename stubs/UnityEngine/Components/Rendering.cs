// Stand-in for the Unity engine: renderers, materials, shaders, textures, meshes and lights (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	#region Renderers

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public int sortingOrder { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public bool receiveShadows { get; set; } = true;

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		#region Materials

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		/// <summary>A copied array of this renderer's own material instances (made from the shared ones on first use).</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Material shared = m_Materials[i];
					if (shared != null && shared.m_Owner != this)
					{
						Material instance = new Material(shared);
						instance.name = shared.name + " (Instance)";
						instance.m_Owner = this;
						m_Materials[i] = instance;
					}
				}
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				foreach (Material m in m_Materials)
				{
					if (m != null)
					{
						m.m_Owner = this;
					}
				}
			}
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set
			{
				sharedMaterial = value;
				if (value != null)
				{
					value.m_Owner = this;
				}
			}
		}

		#endregion
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool emitting { get; set; } = true;
		public bool autodestruct { get; set; }

		public void Clear()
		{
		}
	}

	#endregion

	#region Materials and shaders

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		static readonly List<string> s_PropertyNames = new List<string>();

		internal Shader()
		{
		}

		public bool isSupported { get { return true; } }

		public int renderQueue { get; internal set; } = 2000;

		/// <summary>A shader named so (the same object for the same name).</summary>
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_PropertyIds.TryGetValue(name, out id))
			{
				id = s_PropertyNames.Count;
				s_PropertyIds[name] = id;
				s_PropertyNames.Add(name);
			}
			return id;
		}

		internal static string IDToProperty(int id)
		{
			return id >= 0 && id < s_PropertyNames.Count ? s_PropertyNames[id] : string.Empty;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		int m_RenderQueue = -1;

		/// <summary>The renderer whose own instance this is (null for a shared material).</summary>
		internal Renderer m_Owner;

		internal Material()
		{
			name = string.Empty;
		}

		public Material(Shader shader)
		{
			name = string.Empty;
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_RenderQueue = source.m_RenderQueue;
			foreach (KeyValuePair<string, object> property in source.m_Properties)
			{
				m_Properties[property.Key] = property.Value;
			}
		}

		public Shader shader { get; set; }

		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		public Color color
		{
			get { return m_Properties.ContainsKey("_Color") ? GetColor("_Color") : Color.white; }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_Properties.ContainsKey("_MainTex_ST_Offset") ? (Vector2)m_Properties["_MainTex_ST_Offset"] : Vector2.zero; }
			set { m_Properties["_MainTex_ST_Offset"] = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return m_Properties.ContainsKey("_MainTex_ST_Scale") ? (Vector2)m_Properties["_MainTex_ST_Scale"] : Vector2.one; }
			set { m_Properties["_MainTex_ST_Scale"] = value; }
		}

		#region Properties

		public bool HasProperty(string name)
		{
			return m_Properties.ContainsKey(name);
		}

		public void SetFloat(string name, float value)
		{
			m_Properties[name] = value;
		}

		public void SetFloat(int nameID, float value)
		{
			SetFloat(Shader.IDToProperty(nameID), value);
		}

		public float GetFloat(string name)
		{
			return Get(name, 0f);
		}

		public float GetFloat(int nameID)
		{
			return GetFloat(Shader.IDToProperty(nameID));
		}

		public void SetInt(string name, int value)
		{
			m_Properties[name] = (float)value;
		}

		public int GetInt(string name)
		{
			return (int)Get(name, 0f);
		}

		public void SetColor(string name, Color value)
		{
			m_Properties[name] = value;
		}

		public void SetColor(int nameID, Color value)
		{
			SetColor(Shader.IDToProperty(nameID), value);
		}

		public Color GetColor(string name)
		{
			return Get(name, new Color(0f, 0f, 0f, 0f));
		}

		public Color GetColor(int nameID)
		{
			return GetColor(Shader.IDToProperty(nameID));
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Properties[name] = value;
		}

		public Vector4 GetVector(string name)
		{
			return Get(name, Vector4.zero);
		}

		public void SetTexture(string name, Texture value)
		{
			m_Properties[name] = value;
		}

		public void SetTexture(int nameID, Texture value)
		{
			SetTexture(Shader.IDToProperty(nameID), value);
		}

		public Texture GetTexture(string name)
		{
			return Get<Texture>(name, null);
		}

		public Texture GetTexture(int nameID)
		{
			return GetTexture(Shader.IDToProperty(nameID));
		}

		public void EnableKeyword(string keyword)
		{
		}

		public void DisableKeyword(string keyword)
		{
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (KeyValuePair<string, object> property in mat.m_Properties)
			{
				m_Properties[property.Key] = property.Value;
			}
		}

		T Get<T>(string name, T fallback)
		{
			object value;
			if (name != null && m_Properties.TryGetValue(name, out value) && value is T)
			{
				return (T)value;
			}
			return fallback;
		}

		#endregion
	}

	#endregion

	#region Textures, sprites and meshes

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		internal Texture()
		{
			name = string.Empty;
		}

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		internal Sprite()
		{
			name = string.Empty;
		}

		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		public Vector2 pivot { get; internal set; }
		public Bounds bounds { get; internal set; }
	}

	public class Mesh : Object
	{
		public Mesh()
		{
			name = string.Empty;
		}

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }

		public int vertexCount { get { return vertices.Length; } }

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	#endregion

	#region Lights

	public enum LightType
	{
		Spot,
		Directional,
		Point,
		Area
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightShadows shadows { get; set; }
		public int cullingMask { get; set; } = -1;
	}

	#endregion
}
