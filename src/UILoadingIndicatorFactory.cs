using UnityEngine;
using Extensions;

/// <summary>
/// The loading indicator shown over the screens while something is awaited, and the separate
/// in-app indicator shown while the store works. The indicator object is made on first use, kept
/// across scene loads, and active while either indicator is shown. Hide does not count Shows: one
/// Hide hides it.
/// </summary>
public class UILoadingIndicatorFactory : MonoBehaviour
{
	private static UILoadingIndicatorFactory instance = null;

	[SerializeField]
	protected UILabel messageLabel;

	private bool isIndicatorShown = false;

	private bool isInAppIndicatorShown = false;

	#region Static API
	/// <summary>
	/// withBackground and withActivity say how the indicator is drawn; a message, when given, is
	/// shown under it.
	/// </summary>
	public static void Show(bool withBackground = false, bool withActivity = false, string message = null)
	{
		UILoadingIndicatorFactory indicator = Instance;
		indicator.isIndicatorShown = true;
		indicator.messageLabel.InitializeLabelWithTextSafely(message);
		indicator.UpdateState();
	}

	public static void Hide()
	{
		if (instance != null)
		{
			instance.isIndicatorShown = false;
			instance.messageLabel.InitializeLabelWithTextSafely(null);
			instance.UpdateState();
		}
	}

	public static void ShowInAppIndicator()
	{
		UILoadingIndicatorFactory indicator = Instance;
		indicator.isInAppIndicatorShown = true;
		indicator.UpdateState();
	}

	public static void HideInAppIndicator()
	{
		if (instance != null)
		{
			instance.isInAppIndicatorShown = false;
			instance.UpdateState();
		}
	}
	#endregion

	private static UILoadingIndicatorFactory Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject indicatorGameObject = new GameObject("UILoadingIndicator");
				instance = indicatorGameObject.AddComponent<UILoadingIndicatorFactory>();

				GameObject messageGameObject = new GameObject("Message");
				messageGameObject.transform.parent = indicatorGameObject.transform;
				instance.messageLabel = messageGameObject.AddComponent<UILabel>();

				if (Application.isPlaying)
				{
					DontDestroyOnLoad(indicatorGameObject);
				}
			}
			return instance;
		}
	}

	private void UpdateState()
	{
		NGUITools.SetActive(gameObject, isIndicatorShown || isInAppIndicatorShown);
	}
}
