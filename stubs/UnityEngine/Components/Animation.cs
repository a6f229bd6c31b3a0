// Stand-in for the Unity engine: Animator (parameters hold what is set), legacy Animation, StateMachineBehaviour and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	#region Animator

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;

		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool loop { get; internal set; }

		public bool IsName(string name)
		{
			return m_Name != null && (m_Name == name || m_Name.EndsWith("." + name, StringComparison.Ordinal));
		}

		public bool IsTag(string tag)
		{
			return false;
		}
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	/// <summary>No state machine runs: parameters, layer weights and the played state hold what was set.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool isInitialized { get { return true; } }
		public int layerCount { get { return Math.Max(1, m_LayerWeights.Count); } }

		#region Parameters

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (char ch in name ?? string.Empty)
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return (int)~crc;
		}

		T Get<T>(int id)
		{
			object value;
			if (m_Parameters.TryGetValue(id, out value) && value is T)
			{
				return (T)value;
			}
			return default(T);
		}

		public void SetBool(string name, bool value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		public void SetBool(int id, bool value)
		{
			m_Parameters[id] = value;
		}

		public bool GetBool(string name)
		{
			return Get<bool>(StringToHash(name));
		}

		public bool GetBool(int id)
		{
			return Get<bool>(id);
		}

		public void SetFloat(string name, float value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		public void SetFloat(int id, float value)
		{
			m_Parameters[id] = value;
		}

		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			SetFloat(name, value);
		}

		public float GetFloat(string name)
		{
			return Get<float>(StringToHash(name));
		}

		public float GetFloat(int id)
		{
			return Get<float>(id);
		}

		public void SetInteger(string name, int value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		public void SetInteger(int id, int value)
		{
			m_Parameters[id] = value;
		}

		public int GetInteger(string name)
		{
			return Get<int>(StringToHash(name));
		}

		public int GetInteger(int id)
		{
			return Get<int>(id);
		}

		/// <summary>A trigger stays set until reset (no transition consumes it).</summary>
		public void SetTrigger(string name)
		{
			m_Parameters[StringToHash(name)] = true;
		}

		public void SetTrigger(int id)
		{
			m_Parameters[id] = true;
		}

		public void ResetTrigger(string name)
		{
			m_Parameters[StringToHash(name)] = false;
		}

		public void ResetTrigger(int id)
		{
			m_Parameters[id] = false;
		}

		#endregion

		#region Layers and states

		public void SetLayerWeight(int layerIndex, float weight)
		{
			m_LayerWeights[layerIndex] = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			float weight;
			if (m_LayerWeights.TryGetValue(layerIndex, out weight))
			{
				return weight;
			}
			return layerIndex == 0 ? 1f : 0f;
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = stateName;
			info.shortNameHash = StringToHash(stateName);
			info.fullPathHash = info.shortNameHash;
			info.normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
			info.speed = 1f;
			m_States[layer < 0 ? 0 : layer] = info;
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			Play(stateName, -1, 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			m_States.TryGetValue(layerIndex, out info);
			return info;
		}

		public void Rebind()
		{
		}

		public void Update(float deltaTime)
		{
		}

		#endregion
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	#endregion

	#region Legacy animation

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public class AnimationClip : Object
	{
		public AnimationClip()
		{
			name = string.Empty;
		}

		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// <summary>Legacy animation: plays until stopped, moves nothing.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in m_States.Values)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				m_States.TryGetValue(name, out state);
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States[newName] = new AnimationState { name = newName, clip = clip };
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state;
			if (!m_States.TryGetValue(animation, out state))
			{
				if (clip == null || clip.name != animation)
				{
					return false;
				}
				state = new AnimationState { name = animation, clip = clip };
				m_States[animation] = state;
			}
			foreach (AnimationState other in m_States.Values)
			{
				other.enabled = false;
			}
			state.enabled = true;
			state.time = 0f;
			return true;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public void Stop()
		{
			foreach (AnimationState state in m_States.Values)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Sample()
		{
		}
	}

	#endregion

	#region Curves

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		Keyframe[] m_Curve;

		public AnimationCurve()
		{
			m_Curve = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Curve = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
			Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Curve.Clone(); }
			set
			{
				m_Curve = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Curve.Length; } }

		public Keyframe this[int index] { get { return m_Curve[index]; } }

		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(m_Curve);
			int index = 0;
			while (index < list.Count && list[index].time < key.time)
			{
				index++;
			}
			if (index < list.Count && list[index].time == key.time)
			{
				return -1;
			}
			list.Insert(index, key);
			m_Curve = list.ToArray();
			return index;
		}

		/// <summary>Hermite interpolation between the keys; clamped outside them.</summary>
		public float Evaluate(float time)
		{
			int count = m_Curve.Length;
			if (count == 0)
			{
				return 0f;
			}
			if (count == 1 || time <= m_Curve[0].time)
			{
				return m_Curve[0].value;
			}
			if (time >= m_Curve[count - 1].time)
			{
				return m_Curve[count - 1].value;
			}
			int i = 0;
			while (i < count - 2 && time >= m_Curve[i + 1].time)
			{
				i++;
			}
			Keyframe k0 = m_Curve[i];
			Keyframe k1 = m_Curve[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}

	#endregion
}
