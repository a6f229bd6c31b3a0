using UnityEngine;

/// <summary>
/// Shows an int on the UILabel of its own object through stringFormat, counting from the shown
/// value to the target over a given time after a delay.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UICounter : CachedMonoBehaviour
{
	/// <summary>
	/// The label on this object, found on first use.
	/// </summary>
	[System.NonSerialized]
	public UILabel mLabel;

	public string stringFormat = "{0}";

	/// <summary>
	/// The value the counter is heading to or shows.
	/// </summary>
	public int targetValue = 0;

	private int shownValue = 0;

	private int startValue = 0;

	private float countDuration = 0f;

	private float countDelay = 0f;

	private float countTime = 0f;

	private bool isCounting = false;

	protected override void DoAwake()
	{
		base.DoAwake();
		FindLabel();
	}

	/// <summary>
	/// With no duration and no delay, or while the object is inactive, the value is shown at once.
	/// </summary>
	public void SetCount(int value, float duration = 0f, float delay = 0f)
	{
		targetValue = value;

		if ((duration <= 0f && delay <= 0f) || !gameObject.activeInHierarchy)
		{
			isCounting = false;
			ShowValue(value);
			return;
		}

		startValue = shownValue;
		countDuration = duration;
		countDelay = delay;
		countTime = 0f;
		isCounting = true;
	}

	private void Update()
	{
		if (!isCounting)
		{
			return;
		}

		countTime += Time.deltaTime;

		if (countTime < countDelay)
		{
			return;
		}

		float factor = countDuration > 0f ? Mathf.Clamp01((countTime - countDelay) / countDuration) : 1f;
		// Example: from 100 to 200 over 1 s shows 150 after half a second.
		ShowValue(Mathf.RoundToInt(Mathf.Lerp(startValue, targetValue, factor)));

		if (factor >= 1f)
		{
			isCounting = false;
		}
	}

	private void OnDisable()
	{
		// A counter hidden mid-count shows its target when it comes back.
		if (isCounting)
		{
			isCounting = false;
			ShowValue(targetValue);
		}
	}

	private void ShowValue(int value)
	{
		shownValue = value;
		FindLabel();
		if (mLabel != null)
		{
			mLabel.text = string.Format(stringFormat, value);
		}
	}

	private void FindLabel()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
		}
	}
}
