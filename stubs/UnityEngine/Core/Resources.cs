// Stand-in for the Unity engine: Resources, reading prefab descriptions (.json) and text assets (.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static string Root
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string file = Path.Combine(Root, path);
			if (File.Exists(file + ".json"))
			{
				if (type == typeof(TextAsset))
				{
					return LoadText(path, file + ".json");
				}
				GameObject prefab = (GameObject)Cached(path + "#prefab", () => PrefabBuilder.Build(path, File.ReadAllText(file + ".json")));
				return Pick(prefab, type);
			}
			if (File.Exists(file + ".txt"))
			{
				return type.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path, file + ".txt") : null;
			}
			// A path with no .json or .txt file gives a blank placeholder here when the requested
			// type is Object, GameObject, a component or a concrete UnityEngine asset type;
			// Unity's Resources.Load returns null for any asset that is not found.
			return Placeholder(path, type);
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> result = new List<Object>();
			string folder = Path.Combine(Root, path);
			if (Directory.Exists(folder))
			{
				List<string> files = new List<string>(Directory.GetFiles(folder));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					string extension = Path.GetExtension(file);
					// Only .json and .txt files count in this stub; Unity's LoadAll returns assets
					// of every kind in the folder that match the requested type.
					if (extension != ".json" && extension != ".txt")
					{
						continue;
					}
					string assetPath = path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file);
					Object asset = Load(assetPath.TrimStart('/'), systemTypeInstance);
					if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
					{
						result.Add(asset);
					}
				}
			}
			return result.ToArray();
		}

		internal static void Clear()
		{
			s_Cache.Clear();
		}

		static Object Cached(string key, Func<Object> create)
		{
			Object asset;
			if (!s_Cache.TryGetValue(key, out asset) || asset == null)
			{
				asset = create();
				s_Cache[key] = asset;
			}
			return asset;
		}

		static Object LoadText(string path, string file)
		{
			return Cached(path + "#text", () =>
			{
				TextAsset text = new TextAsset(File.ReadAllBytes(file));
				text.name = Path.GetFileName(path);
				return text;
			});
		}

		static Object Pick(GameObject prefab, Type type)
		{
			if (type.IsInstanceOfType(prefab))
			{
				return prefab;
			}
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
			{
				return prefab.GetComponent(type);
			}
			return null;
		}

		/// <summary>Missing art is a blank asset named after the path; a missing text or data asset is null.</summary>
		static Object Placeholder(string path, Type type)
		{
			bool isObject = type == typeof(Object) || type == typeof(GameObject);
			bool isEngineArt = type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && !type.IsAbstract && type != typeof(TextAsset) && typeof(Object).IsAssignableFrom(type);
			if (!isObject && !isEngineArt)
			{
				return null;
			}
			string name = Path.GetFileName(path);
			if (isObject || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = (GameObject)Cached(path + "#prefab", () =>
				{
					EngineLoop.s_AssetBuildDepth++;
					try
					{
						return new GameObject(name);
					}
					finally
					{
						EngineLoop.s_AssetBuildDepth--;
					}
				});
				if (!isObject && prefab.GetComponent(type) == null)
				{
					prefab.AddComponent(type);
				}
				return Pick(prefab, type);
			}
			return Cached(path + "#" + type.FullName, () => Serialization.CreateAsset(type, name));
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
