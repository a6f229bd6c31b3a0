// Stand-in for the Unity engine: builds a prefab asset from its description (Resources/<path>.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabBuilder
	{
		/// <summary>Builds the described hierarchy as an asset kept off the scene: never updated, copied by Instantiate.</summary>
		internal static GameObject Build(string path, string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root;
				EngineLoop.s_AssetBuildDepth++;
				try
				{
					root = BuildObject(document.RootElement, null, fields);
					if (!document.RootElement.TryGetProperty("name", out JsonElement _))
					{
						root.name = Path.GetFileName(path);
					}
					Func<JsonElement, Type, Object> resolve = (value, type) => Resolve(root, value, type);
					foreach (KeyValuePair<Component, JsonElement> entry in fields)
					{
						try
						{
							Serialization.Overwrite(entry.Value, entry.Key, resolve);
						}
						catch (Exception e)
						{
							Debug.LogError("Prefab " + path + ": fields of " + entry.Key.GetType().Name + ": " + e.Message);
						}
					}
					foreach (KeyValuePair<Component, JsonElement> entry in fields)
					{
						EngineLoop.AddRequired(entry.Key.m_GameObject, entry.Key.GetType());
					}
				}
				finally
				{
					EngineLoop.s_AssetBuildDepth--;
				}
				return root;
			}
		}

		static GameObject BuildObject(JsonElement description, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			GameObject go = new GameObject(Text(description, "name", "GameObject"));
			JsonElement value;
			if (description.TryGetProperty("active", out value))
			{
				go.m_ActiveSelf = value.GetBoolean();
			}
			go.tag = Text(description, "tag", "Untagged");
			if (description.TryGetProperty("layer", out value))
			{
				go.layer = value.GetInt32();
			}
			Transform t = go.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (description.TryGetProperty("position", out value))
			{
				t.localPosition = (Vector3)Serialization.FromJson(value, typeof(Vector3), null, null);
			}
			if (description.TryGetProperty("rotation", out value))
			{
				t.localEulerAngles = (Vector3)Serialization.FromJson(value, typeof(Vector3), null, null);
			}
			if (description.TryGetProperty("scale", out value))
			{
				t.localScale = (Vector3)Serialization.FromJson(value, typeof(Vector3), null, null);
			}
			if (description.TryGetProperty("components", out value))
			{
				foreach (JsonElement entry in value.EnumerateArray())
				{
					AddComponent(go, entry, fields);
				}
			}
			if (description.TryGetProperty("children", out value))
			{
				foreach (JsonElement child in value.EnumerateArray())
				{
					BuildObject(child, t, fields);
				}
			}
			return go;
		}

		static void AddComponent(GameObject go, JsonElement entry, List<KeyValuePair<Component, JsonElement>> fields)
		{
			string typeName = Text(entry, "type", null);
			Type type = TypeLookup.Find(typeName) ?? TypeLookup.Find("UnityEngine." + typeName);
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("Prefab component type not found: " + typeName + " (on " + go.name + ")");
				return;
			}
			Component component = type == typeof(Transform) ? go.m_Transform : EngineLoop.AddComponent(go, type, false);
			JsonElement value;
			if (component is Behaviour && entry.TryGetProperty("enabled", out value))
			{
				((Behaviour)component).m_Enabled = value.GetBoolean();
			}
			if (entry.TryGetProperty("fields", out value) && value.ValueKind == JsonValueKind.Object)
			{
				fields.Add(new KeyValuePair<Component, JsonElement>(component, value.Clone()));
			}
		}

		/// <summary>A reference: a path below the prefab root ("" = the root), or {"asset": "Resources/path"}.</summary>
		static Object Resolve(GameObject root, JsonElement value, Type type)
		{
			if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("asset", out JsonElement asset))
			{
				return Resources.Load(asset.GetString(), type);
			}
			if (value.ValueKind != JsonValueKind.String)
			{
				return null;
			}
			string path = value.GetString();
			Transform target = path.Length == 0 ? root.m_Transform : root.m_Transform.Find(path);
			if (target == null)
			{
				Debug.LogError("Prefab " + root.name + ": no object at path '" + path + "'");
				return null;
			}
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				return target.m_GameObject;
			}
			return target.m_GameObject.GetComponent(type);
		}

		static string Text(JsonElement element, string property, string fallback)
		{
			JsonElement value;
			return element.TryGetProperty(property, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : fallback;
		}
	}
}
