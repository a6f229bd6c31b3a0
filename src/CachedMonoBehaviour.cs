using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
	#region - Cached -

	private Transform cachedTransform;
	private GameObject cachedGameObject;
	private BoxCollider cachedCollider;
	private Animator cachedAnimator;

	#endregion

	#region - Awake -

	/// <summary>
	/// Метод Awake, доступный в дочерних классах
	/// </summary>
	protected virtual void DoAwake()
	{
		// Должен вызываться в методах Awake детей, если они есть
		ResetCachedComponents();
	}

	/// <summary>
	/// В момент вызова этого метода, происходит сброс и повторное присвоение всех закешированных в системе компонентов.
	/// </summary>
	public void ResetCachedComponents()
	{
		// Setting the field to null first forces the getter below to query again instead of
		// returning the old value.
		cachedTransform = null;
		cachedTransform = CachedTransform;

		cachedGameObject = null;
		cachedGameObject = CachedGameObject;

		cachedCollider = null;
		cachedCollider = CachedCollider;

		cachedAnimator = null;
		cachedAnimator = CachedAnimator;
	}

	#endregion

	#region - Properties-

	public Transform CachedTransform
	{
		get
		{
			// A destroyed component compares equal to null, so it is looked up again. A missing
			// one is searched for on every access.
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}

			return cachedTransform;
		}
	}

	public GameObject CachedGameObject
	{
		get
		{
			if (cachedGameObject == null)
			{
				cachedGameObject = gameObject;
			}

			return cachedGameObject;
		}
	}

	public BoxCollider CachedCollider
	{
		get
		{
			if (cachedCollider == null)
			{
				// Only a BoxCollider on this same GameObject is found. Other collider types give
				// null.
				cachedCollider = GetComponent<BoxCollider>();
			}

			return cachedCollider;
		}
	}

	public Animator CachedAnimator
	{
		get
		{
			if (cachedAnimator == null)
			{
				// This searches this GameObject first, then its active children.
				cachedAnimator = GetComponentInChildren<Animator>();
			}

			return cachedAnimator;
		}
	}

	#endregion

	#region - System -

	/// <summary>
	/// Кеширует все возможные компоненты. Метод следует использовать с крайней осторожностью, так как он может замедлить игру при неправильном использовании.
	/// </summary>
	private void Awake()
	{
		// A subclass that declares its own Awake hides this one and must call DoAwake itself.
		DoAwake();
	}

	#endregion
}
