using UnityEngine;

/// <summary>
/// A countdown of a fixed length, advanced by UpdateTime from the real time passed since the
/// last update (time passes only while it runs). A timer of zero length reads as ended.
/// </summary>
public class Timer
{
	public enum ETimerState
	{
		Runned,
		Paused
	}

	#region Fields

	private float duration;
	private float elapsedTime;
	private ETimerState state;
	private float lastUpdateTime;
	private ITimer listener;

	#endregion

	/// <summary>
	/// The listener, if any, hears the start, each update and the end; id tells its timers apart.
	/// </summary>
	public Timer(float duration, ETimerState state = ETimerState.Runned, ITimer listener = null, int id = 0)
	{
		this.listener = listener;
		Id = id;
		Reset(duration, state);
	}

	#region Properties

	public int Id { get; private set; }

	public bool IsPaused
	{
		get
		{
			return state == ETimerState.Paused;
		}
	}

	#endregion

	#region Control

	/// <summary>
	/// Starts over with a new length, running or paused.
	/// </summary>
	public void Reset(float duration, ETimerState state)
	{
		this.duration = Mathf.Max(0f, duration);
		elapsedTime = 0f;
		this.state = state;
		lastUpdateTime = Time.realtimeSinceStartup;

		if (state == ETimerState.Runned && listener != null)
		{
			listener.OnTimerStart(this);
		}
	}

	/// <summary>
	/// Counts the time passed since the last update (or start) and stops counting from then on.
	/// </summary>
	public void Sleep()
	{
		UpdateTime();
		state = ETimerState.Paused;
	}

	/// <summary>
	/// Adds the time passed since the last update, when running and not yet ended.
	/// </summary>
	public void UpdateTime()
	{
		float now = Time.realtimeSinceStartup;

		if (state == ETimerState.Runned && !IsTimeEnd())
		{
			elapsedTime = Mathf.Min(duration, elapsedTime + (now - lastUpdateTime));

			if (listener != null)
			{
				listener.OnTimeUpdated(this);

				if (IsTimeEnd())
				{
					listener.OnTimeEnd(this);
				}
			}
		}

		lastUpdateTime = now;
	}

	#endregion

	#region Reading

	public bool IsTimeEnd()
	{
		return elapsedTime >= duration;
	}

	/// <summary>
	/// Seconds left, down to 0.
	/// </summary>
	public float GetLeftTime()
	{
		return duration - elapsedTime;
	}

	/// <summary>
	/// Whole seconds left, rounded up, so it reads 0 only once the timer has ended.
	/// </summary>
	public int GetLeftSecond()
	{
		return Mathf.CeilToInt(GetLeftTime());
	}

	/// <summary>
	/// The part that has passed, from 0 at the start to 1 at the end; 1 for a zero-length timer.
	/// </summary>
	public float GetNormalizeTime()
	{
		return duration > 0f ? elapsedTime / duration : 1f;
	}

	#endregion
}
