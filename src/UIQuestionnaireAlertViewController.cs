/*
 * Shows a single-choice questionnaire: one toggle item per answer string, cloned from a template
 * item that sits in a grid. The confirmation button stays disabled until an item is picked.
 * Clicking an item stores its sibling index and moves the selection mark to it. When the first
 * active button is pressed, the 1-based index of the picked item is sent to the events target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SyvaNix.Common;

[ExecuteInEditMode]
public class UIQuestionnaireAlertViewController : UIMessageAlertViewController
{
	public UIQuestionnaireToggleItem questionnaireItem;

	private UIQuestionnaireToggleItem lastSelectedItem;

	private GameObject eventsTarget;

	private string alertGotAnswerMethod;

	private int currentSelectedItem = -1;
	#region MonoBehaviour
	protected override void DoAwake()
	{
		base.DoAwake ();
	}

	protected override void DoUpdate()
	{
		base.DoUpdate ();
	}
	#endregion

    /// <summary>
    /// The argument order must match the instance Show below.
    /// </summary>
    public static void ShowAlert(string title_, string message_, string[] fields_,
        KeyValuePair<string, string> confirmationBtnTitleIconPair_, GameObject alertEventsTarget_,
        string alertCallbackMethod_, string alertGotAnswerMethod_ = null, bool showTitleIcon_ = false)
    {
		UIAlertViewFactory.Instance.PrepareToShow();
		object[] args = new object[]
		{
				title_,
				message_,
				fields_,
				confirmationBtnTitleIconPair_,
				showTitleIcon_,
				alertEventsTarget_,
				alertGotAnswerMethod_
		};
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIQuestionnaireAlertViewController>(
			args, alertEventsTarget_,alertCallbackMethod_, null,
			"Prefabs/UI/AlertViews/UIQuestionnaireAlertView");
    }

    public void Show(string title_, string message_, string[] fields_,
        KeyValuePair<string, string> confirmationBtnTitleIconPair_, bool showTitleIcon_,
        GameObject alertEventsTarget_, string alertGotAnswerMethod_ = null)
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            LogWraper.LogWarning("Show can only be called in play mode");
            return;
        }
        eventsTarget = alertEventsTarget_;
        alertGotAnswerMethod = alertGotAnswerMethod_;

		if (fields_ != null && questionnaireItem != null)
		{
			GameObject prefab = questionnaireItem.gameObject;
			Transform parent = prefab.transform.parent;
			// Extra rows are destroyed, but Destroy takes effect only at the end of the frame, so
			// childCount below still counts them. Example: 5 children and 3 fields gives a
			// creationCount of -2 and no clones; 2 children and 4 fields clones 2.
			if (parent.childCount > fields_.Length)
				for (int i = fields_.Length; i < parent.childCount; i++)
				{
					Destroy(parent.GetChild(i).gameObject);
				}
			int creationCount = fields_.Length - parent.childCount;
			for (int i = 0; i < creationCount; i++)
			{
				GameObject itemGO = Instantiate(prefab) as GameObject;
				itemGO.transform.SetParent(parent, false);
			}
			parent.GetComponent<UIGridExt>().Reposition();
			// Both bounds are needed because rows destroyed above still count as children during
			// this frame.
			for (int i = 0; i < parent.childCount && i < fields_.Length; i++)
			{
				var item = parent.GetChild(i).GetComponent<UIQuestionnaireToggleItem>();
				NGUITools.SetActive(item.gameObject, true);
				item.Initialize(fields_[i], () => OnToggleClick(item));
			}
		}
        Show(title_, message_, confirmationBtnTitleIconPair_, new KeyValuePair<string, string>[0], showTitleIcon_);
		// After the base Show, the button is disabled and half transparent so no answer can be
		// sent before a choice is made.
		confirmationButton.isEnabled = false;
		confirmationButton.gameObject.GetComponent<UIWidget>().alpha = 0.5f;
		lastSelectedItem = null;
    }

	private void OnToggleClick(UIQuestionnaireToggleItem item)
	{
		// The sibling index is the 0-based answer index; OnButton adds 1 to it.
		currentSelectedItem = item.transform.GetSiblingIndex();
		if (!confirmationButton.isEnabled)
		{
			confirmationButton.isEnabled = true;
			confirmationButton.gameObject.GetComponent<UIWidget>().alpha = 1;
		}
		// Clicking the item that is already selected changes nothing.
		if (!item.Equals(lastSelectedItem))
		{
			if (lastSelectedItem != null)
			{
				lastSelectedItem.SetSelected(false);
			}
			if (item != null)
			{
				item.SetSelected(true);
				lastSelectedItem = item;
			}
		}
	}

	protected override void OnButton(GameObject sender)
	{
		base.OnButton(sender);
		// Only the first active button sends the answer; for example, picking the third row sends
		// 3.
		if (activeButtons.IndexOf(sender.GetComponent<UIButton>()) == 0 &&
		    !string.IsNullOrEmpty(alertGotAnswerMethod) &&
		    eventsTarget != null)
			eventsTarget.SendMessage(alertGotAnswerMethod, currentSelectedItem + 1);
	}

	/// <summary>
	/// Left empty so this class does no button repositioning.
	/// </summary>
	protected override void RepositionOfButtons()
	{
	}
}
