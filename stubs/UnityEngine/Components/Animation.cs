// Stand-in for the Unity engine: Animator (parameters hold what is set), legacy Animation, StateMachineBehaviour and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	#region Animator

	public struct AnimatorStateInfo
	{
	}

	/// <summary>No state machine runs: parameters hold what was set.</summary>
	public class Animator : Behaviour
	{
		/// <summary>
		/// Any parameter name is stored when it is first set, while Unity only sets parameters that
		/// the controller declares and logs a warning for any other name.
		/// </summary>
		readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

		public float speed { get; set; } = 1f;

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

		public bool GetBool(string name)
		{
			return Get<bool>(StringToHash(name));
		}

		public void SetFloat(string name, float value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		public void SetInteger(string name, int value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		/// <summary>A trigger stays set (no transition consumes it).</summary>
		public void SetTrigger(string name)
		{
			m_Parameters[StringToHash(name)] = true;
		}

		#endregion

		#region Layers and states

		/// <summary>
		/// The body is empty, so no weight is stored, while Unity sets the blend weight of the
		/// layer.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight)
		{
		}

		#endregion
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	#endregion

	#region Legacy animation

	public class AnimationClip : Object
	{
		public AnimationClip()
		{
			name = string.Empty;
		}
	}

	/// <summary>Legacy animation: moves nothing.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }

		public bool Play()
		{
			return clip != null;
		}

		public void Stop()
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
	}

	#endregion
}
