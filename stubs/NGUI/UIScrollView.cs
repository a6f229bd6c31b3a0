// Replaces NGUI: UIScrollView, a dragged view over its content, with scroll bars that show the drag amount.
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	#region Fields

	public Movement movement = Movement.Horizontal;

	/// <summary>
	/// Shows (and sets) the horizontal drag amount, 0 at the left .. 1 at the right.
	/// </summary>
	public UIProgressBar horizontalScrollBar;

	/// <summary>
	/// Shows (and sets) the vertical drag amount, 0 at the top .. 1 at the bottom.
	/// </summary>
	public UIProgressBar verticalScrollBar;

	/// <summary>
	/// Movement left by the last drag, fading out after the touch is released.
	/// </summary>
	[NonSerialized] public Vector3 currentMomentum = Vector3.zero;

	[NonSerialized] protected Vector2 mDragAmount = Vector2.zero;
	[NonSerialized] protected bool mPressed = false;
	[NonSerialized] protected bool mDragStarted = false;

	#endregion

	#region Properties

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	/// <summary>
	/// Bounds of the content in the scroll view's space.
	/// </summary>
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	/// <summary>
	/// A touch is down on the view and has moved.
	/// </summary>
	public bool isDragging
	{
		get { return mPressed && mDragStarted; }
	}

	bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	#endregion

	#region Position

	/// <summary>
	/// Back to the start (top-left) and the scroll bars with it.
	/// </summary>
	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		SetDragAmount(0f, 0f, true);
	}

	/// <summary>
	/// Scrolls to the drag amounts (0..1 on each axis); updateScrollbars shows them on the bars.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDragAmount = new Vector2(x, y);
		if (updateScrollbars)
		{
			UpdateScrollbars();
		}
	}

	public void UpdateScrollbars()
	{
		if (horizontalScrollBar != null)
		{
			horizontalScrollBar.value = mDragAmount.x;
		}
		if (verticalScrollBar != null)
		{
			verticalScrollBar.value = mDragAmount.y;
		}
	}

	#endregion

	#region Dragging

	/// <summary>
	/// A touch going down on (or coming up from) the view or an object that drags it.
	/// </summary>
	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed)
		{
			mDragStarted = false;
			currentMomentum = Vector3.zero;
		}
	}

	/// <summary>
	/// Moves the view by the current touch's delta: the content follows the finger, so the drag
	/// amount moves against it, in proportion to how much content lies outside the view.
	/// </summary>
	public void Drag()
	{
		if (!mPressed || UICamera.currentTouch == null)
		{
			return;
		}
		mDragStarted = true;
		Vector2 delta = UICamera.currentTouch.delta;
		Vector2 view = panel != null ? panel.GetViewSize() : Vector2.zero;
		Vector3 content = bounds.size;
		if (horizontalScrollBar != null)
		{
			mDragAmount.x = horizontalScrollBar.value;
		}
		if (verticalScrollBar != null)
		{
			mDragAmount.y = verticalScrollBar.value;
		}
		if (canMoveHorizontally && content.x > view.x)
		{
			mDragAmount.x = Mathf.Clamp01(mDragAmount.x - delta.x / (content.x - view.x));
		}
		if (canMoveVertically && content.y > view.y)
		{
			mDragAmount.y = Mathf.Clamp01(mDragAmount.y + delta.y / (content.y - view.y));
		}
		currentMomentum = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f) * 0.01f;
		UpdateScrollbars();
	}

	/// <summary>
	/// The momentum fades out once the touch is released.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (mPressed)
		{
			return;
		}
		currentMomentum *= Mathf.Exp(-9f * Time.unscaledDeltaTime);
		if (currentMomentum.sqrMagnitude < 0.0000001f)
		{
			currentMomentum = Vector3.zero;
		}
	}

	#endregion
}
