using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Play direction option.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signs: -1 reverse, 1 forward, and 0 flips the current direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,	
		Forward = 1,
	}

	/// <summary>
	/// What should the tween do when the 'enable' condition fails?
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// If target is disabled, nothing will happen.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enable the target object before performing the tween action.
		/// </summary>

		EnableThenPlay = 1,

		/// <summary>
		/// Tween action will happen even if the target object is disabled.
		/// </summary>

		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// What should the tween do when the tweening finishes
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Do not disable the target object when the animation finishes.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable only when tweening forward.
		/// </summary>

		DisableAfterForward = 1,

		/// <summary>
		/// Disable only when tweening in reverse.
		/// </summary>

		DisableAfterReverse = -1,
	}

	/// <summary>
	/// Which event will trigger the tween?
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Only OnClick is explicit. The rest count up from it, so inserting a member shifts later
		/// values and breaks enums already serialized as ints.
		/// </summary>
		OnClick = 0,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

} // namespace AnimationOrTween
