// Stand-in for the Unity engine: the object registry, the script life cycle and the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class EngineLoop
	{
		#region Fields

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static int s_Serial;

		/// <summary>While above zero, new objects become prefab assets (kept off the scene).</summary>
		internal static int s_AssetBuildDepth;

		/// <summary>While above zero, Awake/OnEnable/OnDisable wait (scene build, instantiation).</summary>
		internal static int s_SuspendDepth;

		internal static bool s_InFrame;

		#endregion

		#region Registry

		internal static void Register(GameObject go)
		{
			if (s_AssetBuildDepth > 0)
			{
				go.m_IsAsset = true;
				return;
			}
			go.m_Serial = ++s_Serial;
			s_Objects.Add(go);
		}

		internal static int Serial
		{
			get { return s_Serial; }
		}

		internal static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
				{
					roots.Add(go);
				}
			}
			return roots;
		}

		internal static List<GameObject> ObjectsSince(int serial)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.m_Destroyed && go.m_Serial > serial)
				{
					result.Add(go);
				}
			}
			return result;
		}

		internal static int RootIndex(GameObject go)
		{
			return Roots().IndexOf(go);
		}

		internal static Component AddComponent(GameObject go, Type type, bool honourRequirements)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform))
			{
				return go.m_Transform;
			}
			if (honourRequirements)
			{
				AddRequired(go, type);
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_GameObject = go;
			go.m_Components.Add(component);
			AddBehaviour(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !go.m_IsAsset)
			{
				RefreshBehaviour(behaviour);
			}
			return component;
		}

		/// <summary>Enters a new script of a scene object into the frame loop.</summary>
		internal static void AddBehaviour(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !component.m_GameObject.m_IsAsset)
			{
				s_Behaviours.Add(behaviour);
			}
		}

		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && !required.IsAbstract && go.GetComponent(required) == null)
					{
						AddComponent(go, required, true);
					}
				}
			}
		}

		#endregion

		#region Life cycle

		/// <summary>Brings a behaviour in line with its state: Awake once its object is active, OnEnable/OnDisable as it goes live or not.</summary>
		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (s_SuspendDepth > 0 || mb.m_Destroyed || go.m_IsAsset)
			{
				return;
			}
			if (!mb.m_Awoken && go.activeInHierarchy)
			{
				mb.m_Awoken = true;
				Messaging.CallLifeCycle(mb, "Awake");
			}
			bool active = go.activeInHierarchy;
			bool live = active && mb.m_Enabled && mb.m_Awoken && !mb.m_Destroyed;
			if (live && !mb.m_OnEnableSent)
			{
				mb.m_OnEnableSent = true;
				if (!mb.m_Started)
				{
					s_StartQueue.Add(mb);
				}
				Messaging.CallLifeCycle(mb, "OnEnable");
			}
			else if (!live && mb.m_OnEnableSent)
			{
				mb.m_OnEnableSent = false;
				Messaging.CallLifeCycle(mb, "OnDisable");
			}
			if (!go.activeInHierarchy)
			{
				CoroutineScheduler.StopAll(mb);
			}
		}

		/// <summary>Refreshes the behaviours of an object and of everything below it (parents first).</summary>
		internal static void RefreshHierarchy(GameObject go)
		{
			if (s_SuspendDepth > 0 || go.m_IsAsset || go.m_Destroyed)
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					RefreshBehaviour(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				RefreshHierarchy(child.m_GameObject);
			}
		}

		internal static void OnParentChanged(GameObject go)
		{
			RefreshHierarchy(go);
		}

		/// <summary>Runs Awake/OnEnable that waited while suspended, for all roots.</summary>
		internal static void RefreshAll()
		{
			foreach (GameObject root in Roots())
			{
				RefreshHierarchy(root);
			}
		}

		static void RunStarts()
		{
			while (s_StartQueue.Count > 0)
			{
				MonoBehaviour[] pending = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					if (!mb.m_Started && mb.m_OnEnableSent && !mb.m_Destroyed)
					{
						mb.m_Started = true;
						Messaging.CallLifeCycle(mb, "Start");
					}
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.m_OnEnableSent && !mb.m_Destroyed && Messaging.HasMethod(mb.GetType(), message))
				{
					Messaging.CallLifeCycle(mb, message);
				}
			}
		}

		/// <summary>Sends a message with one argument to every behaviour on an active object (OnApplicationPause...).</summary>
		internal static void SendToAll(string message, object argument, bool hasArgument)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					if (hasArgument)
					{
						Messaging.CallLifeCycle(mb, message, argument);
					}
					else
					{
						Messaging.CallLifeCycle(mb, message);
					}
				}
			}
		}

		#endregion

		#region Frame

		internal static void Frame(float deltaTime)
		{
			if (deltaTime < 0f)
			{
				deltaTime = 0f;
			}
			s_InFrame = true;
			try
			{
				Time.s_FrameCount++;
				Time.s_UnscaledDeltaTime = deltaTime;
				Time.s_UnscaledTimeClock += deltaTime;
				Time.s_UnscaledTime = (float)Time.s_UnscaledTimeClock;
				Time.s_DeltaTime = Math.Min(deltaTime, Time.maximumDeltaTime) * Time.timeScale;
				Time.s_TimeClock += Time.s_DeltaTime;
				Time.s_Time = (float)Time.s_TimeClock;

				RunStarts();
				float step = Time.fixedDeltaTime;
				while (step > 0f && Time.s_FixedTime + step <= Time.s_Time)
				{
					Time.s_FixedTime += step;
					Time.s_InFixedStep = true;
					try
					{
						CallAll("FixedUpdate");
					}
					finally
					{
						Time.s_InFixedStep = false;
					}
					RunStarts();
				}

				CallAll("Update");
				InvokeScheduler.Run();
				CoroutineScheduler.RunUpdatePhase();
				CallAll("LateUpdate");
				// Called once a frame here; Unity calls OnGUI once for each GUI event, usually
				// several times a frame.
				CallAll("OnGUI");
				CoroutineScheduler.RunEndOfFramePhase();
				ProcessDestroys();
			}
			finally
			{
				s_InFrame = false;
			}
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			SceneManager.RunPendingLoad();
		}

		internal static void Reset()
		{
			for (int pass = 0; pass < 3 && s_Objects.Count > 0; pass++)
			{
				foreach (GameObject root in Roots())
				{
					DestroyNow(root);
				}
				s_Objects.RemoveAll(go => go.m_Destroyed);
			}
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_StartQueue.Clear();
			s_PendingDestroy.Clear();
			s_SuspendDepth = 0;
			s_AssetBuildDepth = 0;
			CoroutineScheduler.Clear();
			InvokeScheduler.Clear();
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj == null)
			{
				return;
			}
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + Math.Max(0f, delay)));
		}

		static void ProcessDestroys()
		{
			if (s_PendingDestroy.Count == 0)
			{
				return;
			}
			KeyValuePair<Object, float>[] pending = s_PendingDestroy.ToArray();
			s_PendingDestroy.Clear();
			foreach (KeyValuePair<Object, float> entry in pending)
			{
				if (entry.Value <= Time.s_Time)
				{
					DestroyNow(entry.Key);
				}
				else if (!entry.Key.m_Destroyed)
				{
					s_PendingDestroy.Add(entry);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				DestroyComponent(component);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component component)
		{
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_OnEnableSent)
				{
					mb.m_OnEnableSent = false;
					Messaging.CallLifeCycle(mb, "OnDisable");
				}
				if (mb.m_Awoken)
				{
					Messaging.CallLifeCycle(mb, "OnDestroy");
				}
				CoroutineScheduler.StopAll(mb);
				InvokeScheduler.Cancel(mb, null);
			}
			component.m_Destroyed = true;
			if (component.m_GameObject != null)
			{
				component.m_GameObject.m_Components.Remove(component);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_BeingDestroyed)
			{
				return;
			}
			go.m_BeingDestroyed = true;
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			foreach (GameObject g in all)
			{
				g.m_BeingDestroyed = true;
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_OnEnableSent)
					{
						mb.m_OnEnableSent = false;
						Messaging.CallLifeCycle(mb, "OnDisable");
					}
				}
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						if (mb.m_Awoken && !mb.m_Destroyed)
						{
							Messaging.CallLifeCycle(mb, "OnDestroy");
						}
						CoroutineScheduler.StopAll(mb);
						InvokeScheduler.Cancel(mb, null);
					}
				}
			}
			Transform parent = go.m_Transform.m_Parent;
			if (parent != null)
			{
				parent.m_Children.Remove(go.m_Transform);
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components)
				{
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
			}
			s_Objects.RemoveAll(g => g.m_Destroyed);
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				Collect(child.m_GameObject, all);
			}
		}

		internal static void MarkDontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component component = target as Component;
			if (go == null && component != null)
			{
				go = component.m_GameObject;
			}
			if (go == null)
			{
				return;
			}
			if (go.m_Transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		/// <summary>Destroys the scene's objects, all but the DontDestroyOnLoad ones.</summary>
		internal static void UnloadScene()
		{
			foreach (GameObject root in Roots())
			{
				if (!root.m_DontDestroyOnLoad)
				{
					DestroyNow(root);
				}
			}
		}

		#endregion

		#region Find

		internal static List<Object> FindObjects(Type type)
		{
			List<Object> result = new List<Object>();
			bool wantsObjects = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (wantsObjects)
				{
					result.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			return result;
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name == null)
			{
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.m_Transform.m_Parent != null))
				{
					continue;
				}
				if (parts.Length == 1)
				{
					return go;
				}
				Transform found = go.m_Transform.Find(parts[1]);
				if (found != null && found.m_GameObject.activeInHierarchy)
				{
					return found.m_GameObject;
				}
			}
			return null;
		}

		#endregion
	}
}
