// Stand-in for the Unity engine: renderers, materials, shaders, textures, meshes and lights (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	#region Renderers

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;

		#region Materials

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
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	#endregion

	#region Materials and shaders

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		internal Shader()
		{
		}

		/// <summary>A shader named so (the same object for the same name).</summary>
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader shader;
			// Any non-null name yields a shader here, made on first request and cached by name;
			// Unity's Shader.Find gives null for a name it cannot find.
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		/// <summary>The renderer whose own instance this is (null for a shared material).</summary>
		internal Renderer m_Owner;

		internal Material()
		{
			name = string.Empty;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (KeyValuePair<string, object> property in source.m_Properties)
			{
				m_Properties[property.Key] = property.Value;
			}
		}

		public Shader shader { get; set; }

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

		#region Properties

		public void SetColor(string name, Color value)
		{
			m_Properties[name] = value;
		}

		public Color GetColor(string name)
		{
			return Get(name, new Color(0f, 0f, 0f, 0f));
		}

		public void SetTexture(string name, Texture value)
		{
			m_Properties[name] = value;
		}

		public Texture GetTexture(string name)
		{
			return Get<Texture>(name, null);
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
	}

	public class Texture2D : Texture
	{
		internal Texture2D()
		{
		}
	}

	public class Sprite : Object
	{
		internal Sprite()
		{
			name = string.Empty;
		}
	}

	public class Mesh : Object
	{
		public Mesh()
		{
			name = string.Empty;
		}
	}

	#endregion

	#region Lights

	public enum LightShadows
	{
		None,
		Hard
	}

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	#endregion
}
