using UnityEngine;

/// <summary>
/// Расширяет CachedMonoBehaviour добавляя переопределяемые методы жизненного цикла для инициализации под сетевую логигу.
/// </summary>
public class GameObjectController : CachedMonoBehaviour
{
	/// <summary>
	/// Start.
	/// </summary>
	void Start()
	{
		// Start only forwards to DoStart, so subclasses hook initialisation there and listeners
		// are set up once, on the first frame the object is active.
		DoStart();
	}

	/// <summary>
	/// Do Start.
	/// </summary>
	protected virtual void DoStart()
	{
		SetupAllEventsListeners();
	}

	/// <summary>
	/// OnEnable.
	/// </summary>
	void OnEnable()
	{
		DoOnEnable();
	}

	/// <summary>
	/// Do On Enable.
	/// </summary>
	protected virtual void DoOnEnable()
	{
	}

	/// <summary>
	/// On Disable.
	/// </summary>
	void OnDisable()
	{
		DoOnDisable();
	}

	/// <summary>
	/// Do Disable.
	/// </summary>
	protected virtual void DoOnDisable()
	{
	}

	/// <summary>
	/// On Destroy.
	/// </summary>
	void OnDestroy()
	{
		// Listeners are removed on destroy, not on disable, so a disabled object keeps receiving
		// events until it is destroyed.
		RemoveAllEventsListeners();
	}

	/// <summary>
	/// Setup All Events Listeners.
	/// </summary>
	protected virtual void SetupAllEventsListeners()
	{
	}

	/// <summary>
	/// Remove All Events Listeners.
	/// </summary>
	protected virtual void RemoveAllEventsListeners()
	{
	}

	/// <summary>
	/// Подготовка игрового объекта к удалению из игрового мира.
	/// </summary>
	/// <param name="onFinished">По окончанию подготовки.</param>
	public virtual void PrepareForRemoveFromWorld(EventDelegate onFinished)
	{
		// The base version finishes at once; overrides that need time must call onFinished
		// themselves when done.
		if (null != onFinished)
			onFinished.Execute();
	}
}
