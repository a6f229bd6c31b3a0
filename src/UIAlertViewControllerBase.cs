using System.Collections.Generic;
using UnityEngine;
using Extensions;

/// <summary>
/// Base of the alert views that UIAlertViewFactory loads from Resources. Show fills the title and
/// the buttons, lays them out and presents the view; a pressed button is answered by its index
/// and the view is dismissed.
/// Answer indices: the confirmation button is 0 (also while it is hidden) and the other buttons
/// follow in the order of their pairs. An alert whose own buttons answer through OnButton (they
/// carry a UIButtonMessage sending "OnButton" to the alert, as the account choices of
/// UISelectAccountAlertView do) gives those buttons the first indices in hierarchy order, in place
/// of the confirmation button, and the other buttons follow them.
/// </summary>
[ExecuteInEditMode]
public class UIAlertViewControllerBase : UIManager
{
	public delegate void OnAlertViewEventDelegate(UIAlertViewControllerBase alertView);

	public delegate void OnAlertViewButtonDelegate(UIAlertViewControllerBase alertView, int buttonIndex);

	#region Inspector parameters
	public UILabel titleLabel;

	public UISprite titleIconSprite;

	public UISprite backgroundSprite;

	public Transform contentGroupTransform;

	/// <summary>
	/// Answer index 0. The other buttons are copies of it, made next to it.
	/// </summary>
	public UIButtonExt confirmationButton;

	[SerializeField]
	protected float leftMargin = 20f;

	[SerializeField]
	protected float rightMargin = 20f;
	#endregion

	public OnAlertViewEventDelegate onAlertViewWillAppear;

	/// <summary>
	/// Set by UIAlertViewFactory; called with the answer index before the view is dismissed.
	/// </summary>
	public OnAlertViewButtonDelegate onButtonPressed;

	/// <summary>
	/// The answering buttons, in answer index order.
	/// </summary>
	protected List<UIButton> activeButtons = new List<UIButton>();

	protected bool isAppearAnimationPlaying = false;

	protected bool isDisappearAnimationPlaying = false;

	private KeyValuePair<string, string> confirmationBtnTitleIconPair;

	private KeyValuePair<string, string>[] otherBtnTitleIconPairs = new KeyValuePair<string, string>[0];

	/// <summary>
	/// Copies of the confirmation button made for the other pairs; kept so SetupButtons can run
	/// again without making new ones.
	/// </summary>
	private List<UIButtonExt> otherButtons = new List<UIButtonExt>();

	private bool isButtonsRowPositionKept = false;

	private Vector3 buttonsRowPosition = Vector3.zero;

	private bool isDismissed = false;

	#region Properties
	protected virtual float ButtonsIndentPx
	{
		get
		{
			return 20f;
		}
	}

	protected float LeftMargin
	{
		get
		{
			return leftMargin;
		}
	}

	protected float RightMargin
	{
		get
		{
			return rightMargin;
		}
	}
	#endregion

	#region API
	/// <summary>
	/// An empty pair hides its button. A null others array means no other buttons.
	/// </summary>
	public void Show(string alertTitleString_, KeyValuePair<string, string> confirmationBtnTitleIconPair_,
	                 KeyValuePair<string, string>[] otherBtnTitleIconPairs_ = null, bool showTitleIcon_ = true)
	{
		titleLabel.InitializeLabelWithTextSafely(alertTitleString_);

		if (titleIconSprite != null)
		{
			NGUITools.SetActive(titleIconSprite.gameObject, showTitleIcon_);
		}

		confirmationBtnTitleIconPair = confirmationBtnTitleIconPair_;
		otherBtnTitleIconPairs = otherBtnTitleIconPairs_ != null ? otherBtnTitleIconPairs_ : new KeyValuePair<string, string>[0];

		SetupButtons();
		Reposition();
		Present();
	}

	/// <summary>
	/// Closes the view without an answer. A view closed by a button has already answered.
	/// </summary>
	public void Dismiss()
	{
		if (isDismissed)
		{
			return;
		}

		isDismissed = true;
		isAppearAnimationPlaying = false;
		isDisappearAnimationPlaying = true;

		UIAlertViewFactory.AlertViewDismissed(this);

		NGUITools.SetActive(gameObject, false);
		Destroy(gameObject);
	}
	#endregion

	#region Buttons
	/// <summary>
	/// Titles the confirmation button, makes or reuses one copy of it per other pair, wires their
	/// clicks to OnButton and rebuilds activeButtons. Safe to run more than once.
	/// </summary>
	protected void SetupButtons()
	{
		if (confirmationButton == null)
		{
			return;
		}

		confirmationButton.InitializeWidgetWithTitleAndIconSafely(confirmationBtnTitleIconPair);
		SetButtonAnswer(confirmationButton);

		GameObject buttonsParent = confirmationButton.transform.parent != null ? confirmationButton.transform.parent.gameObject : gameObject;

		for (int i = otherButtons.Count; i < otherBtnTitleIconPairs.Length; i++)
		{
			GameObject buttonGameObject = NGUITools.AddChild(buttonsParent, confirmationButton.gameObject);
			buttonGameObject.transform.localPosition = confirmationButton.transform.localPosition;
			buttonGameObject.transform.localScale = confirmationButton.transform.localScale;
			otherButtons.Add(buttonGameObject.GetComponent<UIButtonExt>());
		}

		for (int i = 0; i < otherButtons.Count; i++)
		{
			UIButtonExt button = otherButtons[i];
			if (i < otherBtnTitleIconPairs.Length)
			{
				// A copy starts from the confirmation button's state, so it is enabled here.
				button.isEnabled = true;
				button.InitializeWidgetWithTitleAndIconSafely(otherBtnTitleIconPairs[i]);
				SetButtonAnswer(button);
			}
			else
			{
				NGUITools.SetActive(button.gameObject, false);
			}
		}

		activeButtons.Clear();

		// Buttons of the view's own that answer through OnButton come first.
		UIButtonMessage[] buttonMessages = GetComponentsInChildren<UIButtonMessage>(true);
		for (int i = 0; i < buttonMessages.Length; i++)
		{
			UIButtonMessage buttonMessage = buttonMessages[i];
			if (buttonMessage.functionName == "OnButton" &&
			    (buttonMessage.target == null || buttonMessage.target == gameObject))
			{
				UIButton ownButton = buttonMessage.GetComponent<UIButton>();
				if (ownButton != null && ownButton != confirmationButton &&
				    !otherButtons.Contains(ownButton as UIButtonExt) && !activeButtons.Contains(ownButton))
				{
					activeButtons.Add(ownButton);
				}
			}
		}

		if (activeButtons.Count == 0)
		{
			activeButtons.Add(confirmationButton);
		}

		for (int i = 0; i < otherBtnTitleIconPairs.Length && i < otherButtons.Count; i++)
		{
			activeButtons.Add(otherButtons[i]);
			// Named after its answer index, e.g. "Button2" for the cancel of the account choice.
			otherButtons[i].name = "Button" + (activeButtons.Count - 1).ToString();
		}
	}

	private void SetButtonAnswer(UIButton button)
	{
		GameObject buttonGameObject = button.gameObject;
		EventDelegate.Set(button.onClick, new EventDelegate(() => OnButton(buttonGameObject)));
	}

	/// <summary>
	/// Answers with the sender's index in activeButtons (-1 for a button that is not one of them)
	/// and dismisses the view.
	/// </summary>
	protected virtual void OnButton(GameObject sender)
	{
		if (isDismissed || sender == null)
		{
			return;
		}

		int buttonIndex = activeButtons.IndexOf(sender.GetComponent<UIButton>());

		if (onButtonPressed != null)
		{
			onButtonPressed(this, buttonIndex);
		}

		Dismiss();
	}
	#endregion

	#region Layout and appearance
	/// <summary>
	/// Lays out the buttons and fits the 3D camera to the content.
	/// </summary>
	protected virtual void Reposition()
	{
		RepositionOfButtons();
		Setup3DCamera();
	}

	/// <summary>
	/// Puts the shown buttons in one row, centred where the confirmation button was placed, with
	/// ButtonsIndentPx between them.
	/// </summary>
	protected virtual void RepositionOfButtons()
	{
		if (confirmationButton == null)
		{
			return;
		}

		if (!isButtonsRowPositionKept)
		{
			buttonsRowPosition = confirmationButton.transform.localPosition;
			isButtonsRowPositionKept = true;
		}

		List<UIButton> shownButtons = new List<UIButton>();
		List<float> widths = new List<float>();
		float rowWidth = 0f;
		List<UIButton> rowButtons = new List<UIButton>();
		rowButtons.Add(confirmationButton);
		rowButtons.AddRange(otherButtons.ConvertAll<UIButton>(b => b));

		for (int i = 0; i < rowButtons.Count; i++)
		{
			UIButton button = rowButtons[i];
			if (button != null && NGUITools.GetActive(button.gameObject))
			{
				float width = NGUIMath.CalculateRelativeWidgetBounds(button.transform).size.x;
				shownButtons.Add(button);
				widths.Add(width);
				rowWidth += width;
			}
		}

		if (shownButtons.Count == 0)
		{
			return;
		}

		rowWidth += ButtonsIndentPx * (shownButtons.Count - 1);

		// Example: two buttons 200 wide with a 20 indent span 420, so their centres are at -110
		// and 110.
		float x = buttonsRowPosition.x - rowWidth / 2f;
		for (int i = 0; i < shownButtons.Count; i++)
		{
			shownButtons[i].transform.localPosition = new Vector3(x + widths[i] / 2f, buttonsRowPosition.y, buttonsRowPosition.z);
			x += widths[i] + ButtonsIndentPx;
		}
	}

	/// <summary>
	/// Fits the 3D camera (if any) to the content group.
	/// </summary>
	protected void Setup3DCamera()
	{
		if (mCamera3D != null && contentGroupTransform != null)
		{
			Setup3DCamera(NGUIMath.CalculateRelativeWidgetBounds(transform, contentGroupTransform));
		}
	}

	/// <summary>
	/// Fades the view in with its UIMultiAlphaTween when it has one, then calls OnAppear.
	/// </summary>
	protected virtual void Present()
	{
		if (onAlertViewWillAppear != null)
		{
			onAlertViewWillAppear(this);
		}

		isDisappearAnimationPlaying = false;
		isAppearAnimationPlaying = true;

		UIMultiAlphaTween tween = gameObject.GetComponentInChildren<UIMultiAlphaTween>();
		if (tween != null)
		{
			tween.ResetToBeginning();
			EventDelegate.Set(tween.onFinished, new EventDelegate(OnAppear) { oneShot = true });
			tween.PlayForward();
		}
		else
		{
			OnAppear();
		}

		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow);
	}

	protected void OnAppear()
	{
		isAppearAnimationPlaying = false;
	}
	#endregion
}
