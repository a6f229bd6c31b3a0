// Replaces NGUI: UIDragScrollView, which hands the presses and drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>
	/// The dragged view (the nearest one above this object when not set).
	/// </summary>
	[NoPlaceholder]
	public UIScrollView scrollView;

	protected virtual void Start()
	{
		if (scrollView == null)
		{
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}

	protected virtual void OnPress(bool pressed)
	{
		if (enabled && scrollView != null && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);
		}
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (enabled && scrollView != null && NGUITools.GetActive(gameObject))
		{
			scrollView.Drag();
		}
	}
}
