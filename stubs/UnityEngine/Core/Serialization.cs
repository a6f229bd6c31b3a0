// Stand-in for the Unity engine: the serializer's rules (which fields, deep copies, JSON values, placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Serialization
	{
		/// <summary>
		/// Nested serializable classes stop at depth 7 here; Unity's serializer goes down to depth
		/// 10 before it stops and warns.
		/// </summary>
		const int k_MaxDepth = 7;
		const int k_PlaceholderDepth = 3;
		const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();

		#region Field rules

		/// <summary>The fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> result = new List<FieldInfo>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				List<FieldInfo> level = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(k_Flags))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
					{
						continue;
					}
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
					{
						continue;
					}
					if (IsSerializableType(f.FieldType))
					{
						level.Add(f);
					}
				}
				result.InsertRange(0, level);
			}
			fields = result.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		/// <summary>Every instance field below the engine's base classes (the state of engine components).</summary>
		static FieldInfo[] AllFields(Type type)
		{
			FieldInfo[] fields;
			if (s_AllFields.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> result = new List<FieldInfo>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(k_Flags))
				{
					if (!f.IsLiteral)
					{
						result.Add(f);
					}
				}
			}
			fields = result.ToArray();
			s_AllFields[type] = fields;
			return fields;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		static bool IsPlain(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string);
		}

		static bool IsEngineStruct(Type t)
		{
			return t.IsValueType && t.Namespace == "UnityEngine";
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
		}

		internal static bool IsSerializableType(Type t)
		{
			if (IsPlain(t) || typeof(Object).IsAssignableFrom(t) || IsEngineStruct(t))
			{
				return true;
			}
			if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
			{
				Type element = ElementType(t);
				return !element.IsArray && !IsList(element) && IsSerializableType(element);
			}
			return IsSerializableClass(t);
		}

		static bool IsSerializableClass(Type t)
		{
			// Requiring the class to live in the same assembly as Object leaves [Serializable]
			// classes from any other assembly unserialized here; Unity serializes them from any
			// loaded script assembly.
			return t.Assembly == typeof(Object).Assembly && !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		internal static object CreateInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		#endregion

		#region Defaults

		/// <summary>What Unity's serializer leaves in a null field: "" for strings, empty arrays and lists, new serializable objects.</summary>
		static object DefaultFor(Type type, int depth)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (IsList(type))
			{
				return Activator.CreateInstance(type);
			}
			if (depth < k_MaxDepth && !type.IsValueType && IsSerializableClass(type))
			{
				object instance = CreateInstance(type);
				FillDefaults(instance, depth + 1);
				return instance;
			}
			return null;
		}

		internal static void FillDefaults(object target, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (typeof(Object).IsAssignableFrom(f.FieldType) || IsPlain(f.FieldType) && f.FieldType != typeof(string))
				{
					continue;
				}
				object value = f.GetValue(target);
				if (value == null)
				{
					f.SetValue(target, DefaultFor(f.FieldType, depth));
				}
				else if (depth < k_MaxDepth && !f.FieldType.IsValueType && IsSerializableClass(f.FieldType))
				{
					FillDefaults(value, depth + 1);
				}
			}
		}

		#endregion

		#region Copy

		/// <summary>Copies an object's state onto its clone: the serialized fields of scripts, every field of engine objects.</summary>
		internal static void CopyState(Object source, Object target, Dictionary<Object, Object> map)
		{
			if (source is MonoBehaviour || source is ScriptableObject)
			{
				CopyFields(source, target, map, 0);
				return;
			}
			foreach (FieldInfo f in AllFields(source.GetType()))
			{
				f.SetValue(target, CopyEngineValue(f.GetValue(source), map));
			}
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, depth));
			}
		}

		static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return DefaultFor(type, depth);
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			if (IsPlain(type) || IsEngineStruct(type))
			{
				return value;
			}
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(Copy(source.GetValue(i), type.GetElementType(), map, depth), i);
				}
				return copy;
			}
			if (IsList(type))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(Copy(item, ElementType(type), map, depth));
				}
				return copy;
			}
			if (depth >= k_MaxDepth)
			{
				return null;
			}
			object instance = CreateInstance(type);
			CopyFields(value, instance, map, depth + 1);
			return instance;
		}

		static object CopyEngineValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyEngineValue(copy.GetValue(i), map), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.Namespace == "System.Collections.Generic" && value is ICollection && !type.IsValueType)
			{
				ConstructorInfo ctor = type.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : typeof(KeyValuePair<,>).MakeGenericType(type.GetGenericArguments())) });
				if (ctor != null)
				{
					return ctor.Invoke(new[] { value });
				}
			}
			return value;
		}

		#endregion

		#region JSON values

		static readonly Dictionary<string, string[]> s_ArrayFields = new Dictionary<string, string[]>
		{
			{ "Vector2", new[] { "x", "y" } },
			{ "Vector3", new[] { "x", "y", "z" } },
			{ "Vector4", new[] { "x", "y", "z", "w" } },
			{ "Quaternion", new[] { "x", "y", "z", "w" } },
			{ "Color", new[] { "r", "g", "b", "a" } },
			{ "Color32", new[] { "r", "g", "b", "a" } }
		};

		/// <summary>Maps a JSON value onto a field's type (prefab descriptions and JsonUtility share it).</summary>
		internal static object FromJson(JsonElement json, Type type, object existing, Func<JsonElement, Type, Object> objectReference)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				return objectReference != null ? objectReference(json, type) : null;
			}
			if (json.ValueKind == JsonValueKind.Null || json.ValueKind == JsonValueKind.Undefined)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string))
			{
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			}
			if (type.IsEnum)
			{
				if (json.ValueKind == JsonValueKind.String)
				{
					return Enum.Parse(type, json.GetString());
				}
				return Enum.ToObject(type, json.GetInt64());
			}
			if (type == typeof(bool))
			{
				return json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0;
			}
			if (type.IsPrimitive)
			{
				return ToPrimitive(json, type);
			}
			if (type.IsArray || IsList(type))
			{
				Type element = ElementType(type);
				List<object> items = new List<object>();
				if (json.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement item in json.EnumerateArray())
					{
						items.Add(FromJson(item, element, null, objectReference));
					}
				}
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++)
					{
						array.SetValue(items[i], i);
					}
					return array;
				}
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in items)
				{
					list.Add(item);
				}
				return list;
			}
			if (json.ValueKind != JsonValueKind.Object && json.ValueKind != JsonValueKind.Array)
			{
				MethodInfo conversion = FindImplicit(type, json);
				if (conversion != null)
				{
					Type from = conversion.GetParameters()[0].ParameterType;
					return conversion.Invoke(null, new[] { FromJson(json, from, null, null) });
				}
				return existing;
			}
			object instance = existing ?? CreateInstance(type);
			string[] order;
			if (json.ValueKind == JsonValueKind.Array && s_ArrayFields.TryGetValue(type.Name, out order))
			{
				if (type.Name == "Color")
				{
					type.GetField("a").SetValue(instance, 1f);
				}
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray())
				{
					FieldInfo f = i < order.Length ? type.GetField(order[i]) : null;
					if (f != null)
					{
						f.SetValue(instance, FromJson(item, f.FieldType, null, null));
					}
					i++;
				}
				return instance;
			}
			if (json.ValueKind == JsonValueKind.Object)
			{
				Overwrite(json, instance, objectReference);
			}
			return instance;
		}

		/// <summary>Sets the serialized fields named in a JSON object; omitted fields keep their values.</summary>
		internal static void Overwrite(JsonElement json, object target, Func<JsonElement, Type, Object> objectReference)
		{
			FieldInfo[] fields = SerializedFields(target.GetType());
			foreach (JsonProperty property in json.EnumerateObject())
			{
				foreach (FieldInfo f in fields)
				{
					if (f.Name == property.Name)
					{
						object current = f.GetValue(target);
						bool nested = current != null && !IsPlain(f.FieldType) && !(current is Object) && !f.FieldType.IsArray && !IsList(f.FieldType);
						f.SetValue(target, FromJson(property.Value, f.FieldType, nested ? current : null, objectReference));
						break;
					}
				}
			}
		}

		static object ToPrimitive(JsonElement json, Type type)
		{
			if (json.ValueKind == JsonValueKind.String)
			{
				return Convert.ChangeType(json.GetString(), type, CultureInfo.InvariantCulture);
			}
			if (type != typeof(float) && type != typeof(double))
			{
				long whole;
				if (json.TryGetInt64(out whole))
				{
					return Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(Math.Truncate(json.GetDouble()), type, CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
		}

		static MethodInfo FindImplicit(Type type, JsonElement json)
		{
			Type[] wanted;
			switch (json.ValueKind)
			{
				case JsonValueKind.String:
					wanted = new[] { typeof(string) };
					break;
				case JsonValueKind.True:
				case JsonValueKind.False:
					wanted = new[] { typeof(bool) };
					break;
				default:
					wanted = new[] { typeof(int), typeof(long), typeof(float), typeof(double), typeof(short), typeof(byte), typeof(uint), typeof(ulong) };
					break;
			}
			foreach (Type from in wanted)
			{
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if (m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == from)
					{
						return m;
					}
				}
			}
			return null;
		}

		#endregion

		#region Placeholders

		/// <summary>Fills the null serialized reference fields of the scripts on these objects with blank placeholders (before Awake).</summary>
		internal static void FillPlaceholders(IEnumerable<GameObject> objects)
		{
			// Unity leaves an unassigned reference field null; filling it with a new
			// ScriptableObject, a blank asset, or a new child GameObject or component is stub
			// behaviour, run by SceneManager's Load on the objects its builder created.
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						FillPlaceholders(mb, go, 0);
					}
				}
			}
		}

		static void FillPlaceholders(object target, GameObject owner, int depth)
		{
			FillDefaults(target, 0);
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (typeof(Object).IsAssignableFrom(f.FieldType))
				{
					if ((Object)f.GetValue(target) == null && !f.IsDefined(typeof(NoPlaceholderAttribute), true))
					{
						Object placeholder = MakePlaceholder(owner, f.Name, f.FieldType, depth);
						if (placeholder != null)
						{
							f.SetValue(target, placeholder);
						}
					}
				}
				else if (!f.FieldType.IsValueType && IsSerializableClass(f.FieldType))
				{
					object nested = f.GetValue(target);
					if (nested != null)
					{
						FillPlaceholders(nested, owner, depth);
					}
				}
			}
		}

		static Object MakePlaceholder(GameObject owner, string name, Type type, int depth)
		{
			if (type.IsAbstract || type.IsInterface || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(type);
				asset.name = name;
				return asset;
			}
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				return CreateAsset(type, name);
			}
			// Each placeholder GameObject or component becomes a child of the owner and takes the
			// owner's layer. Scripts on it are filled in turn only while depth + 1 is below 3.
			// Starting from a scene script at depth 0, placeholders are made at depths 0, 1 and 2,
			// and the scripts on a depth-2 placeholder keep their null references.
			GameObject child = new GameObject(name);
			child.layer = owner.layer;
			child.m_Transform.SetParent(owner.m_Transform, false);
			if (type == typeof(GameObject))
			{
				return child;
			}
			Component component = child.AddComponent(type);
			if (depth + 1 < k_PlaceholderDepth)
			{
				foreach (Component c in child.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						FillPlaceholders(mb, child, depth + 1);
					}
				}
			}
			return component;
		}

		/// <summary>A blank engine asset (material, texture, clip...) with the given name.</summary>
		internal static Object CreateAsset(Type type, string name)
		{
			Object asset = (Object)CreateInstance(type);
			asset.name = name;
			return asset;
		}

		#endregion
	}
}
