// Replaces NGUI: UIInput, a text field with its value, selection, typing (validated) and submit.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>
	/// The input that has the focus, null when none.
	/// </summary>
	public static UIInput selection;

	#region Fields

	/// <summary>
	/// The label that shows the value (or the default text when the value is empty and the input
	/// is not selected).
	/// </summary>
	public UILabel label;

	/// <summary>
	/// Maximum number of characters typed, 0 for no limit.
	/// </summary>
	public int characterLimit = 0;

	/// <summary>
	/// Typing replaces the whole text after the input gets the focus.
	/// </summary>
	public bool selectAllTextOnFocus = true;

	/// <summary>
	/// Checks each typed character; returning '\0' rejects it.
	/// </summary>
	public OnValidate onValidate;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	[NonSerialized] protected string mDefaultText = "";
	[NonSerialized] protected bool mSelectAll = false;
	[NonSerialized] protected bool mDoInit = true;

	#endregion

	#region Properties

	public string value
	{
		get { return mValue; }
		set
		{
			Init();
			if (value == null)
			{
				value = string.Empty;
			}
			if (mValue == value)
			{
				return;
			}
			mValue = value;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	/// <summary>
	/// The text shown while the value is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			Init();
			mDefaultText = value ?? string.Empty;
			UpdateLabel();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = gameObject;
				if (selection != this)
				{
					// The object was inactive and could not take the message: select directly.
					OnSelect(true);
				}
			}
			else if (isSelected)
			{
				UICamera.selectedObject = null;
				if (selection == this)
				{
					OnSelect(false);
				}
			}
		}
	}

	#endregion

	#region Life cycle

	protected virtual void Start()
	{
		Init();
		UpdateLabel();
	}

	/// <summary>
	/// Once: the label's text at start is the default text.
	/// </summary>
	protected void Init()
	{
		if (!mDoInit)
		{
			return;
		}
		mDoInit = false;
		if (label != null && string.IsNullOrEmpty(mDefaultText))
		{
			mDefaultText = label.text;
		}
	}

	#endregion

	#region Events

	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected)
		{
			selection = this;
			mSelectAll = selectAllTextOnFocus;
		}
		else if (selection == this)
		{
			selection = null;
			mSelectAll = false;
		}
		UpdateLabel();
	}

	#endregion

	#region Typing and submitting

	/// <summary>
	/// Types the text: each character goes through onValidate and the character limit; after the
	/// focus was taken with selectAllTextOnFocus, the typed text replaces the old one.
	/// </summary>
	public void Insert(string text)
	{
		string result = mSelectAll ? string.Empty : mValue;
		mSelectAll = false;
		if (text != null)
		{
			foreach (char ch in text)
			{
				if (characterLimit > 0 && result.Length >= characterLimit)
				{
					break;
				}
				char c = ch;
				if (onValidate != null)
				{
					c = onValidate(result, result.Length, c);
				}
				if (c != 0)
				{
					result += c;
				}
			}
		}
		value = result;
	}

	protected void ExecuteOnChange()
	{
		EventDelegate.Execute(onChange);
	}

	/// <summary>
	/// Shows the value on the label, or the default text when the value is empty and the input
	/// is not selected.
	/// </summary>
	public void UpdateLabel()
	{
		if (label == null)
		{
			return;
		}
		label.text = (string.IsNullOrEmpty(mValue) && !isSelected) ? mDefaultText : mValue;
	}

	#endregion
}
