// Stand-in for the Unity engine: Instantiate, a deep copy of a GameObject with its children and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceObject = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null)
			{
				sourceObject = sourceComponent.m_GameObject;
			}
			if (sourceObject == null)
			{
				Object copy = original.CloneRaw();
				Serialization.CopyState(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			EngineLoop.s_SuspendDepth++;
			try
			{
				int serial = EngineLoop.Serial;
				clone = CloneTree(sourceObject, map);
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					Component source = pair.Key as Component;
					if (source != null && !(source is Transform))
					{
						Serialization.CopyState(source, (Component)pair.Value, map);
					}
				}
				clone.name = sourceObject.name + "(Clone)";
				if (parent != null)
				{
					clone.m_Transform.SetParent(parent, worldSpace);
				}
				if (setPose)
				{
					clone.m_Transform.position = position;
					clone.m_Transform.rotation = rotation;
				}
				if (sourceObject.m_IsAsset)
				{
					Serialization.FillPlaceholders(EngineLoop.ObjectsSince(serial));
				}
			}
			finally
			{
				EngineLoop.s_SuspendDepth--;
			}
			EngineLoop.RefreshHierarchy(clone);
			return sourceComponent != null ? map[sourceComponent] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_ActiveSelf = source.m_ActiveSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.isStatic = source.isStatic;
			map[source] = clone;
			Transform from = source.m_Transform;
			Transform to = clone.m_Transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[from] = to;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component copy = (Component)Serialization.CreateInstance(c.GetType());
				copy.m_GameObject = clone;
				Behaviour behaviour = c as Behaviour;
				if (behaviour != null)
				{
					((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
				}
				clone.m_Components.Add(copy);
				EngineLoop.AddBehaviour(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				GameObject childClone = CloneTree(child.m_GameObject, map);
				childClone.m_Transform.m_Parent = to;
				to.m_Children.Add(childClone.m_Transform);
			}
			return clone;
		}
	}
}
