/*
 * Shows a message alert with a title, text, a confirmation button and optional other buttons, each
 * described by a title/icon pair. ShowTextButtonsAlert and ShowIconButtonsAlert build those pairs
 * from plain titles or icon names and go through ShowAlert. ShowAlert has UIAlertViewFactory load
 * the default alert prefab and call Show with its argument array. Show fills in the message, turns
 * the semi background on or off, and records whether clicking it closes the alert. DoAwake routes
 * clicks on that background to OnSemiBackgroundClick, which then acts as a press of the
 * confirmation button.
 */
using System.Collections.Generic;


using UnityEngine;
using Extensions;


[ExecuteInEditMode]
public class UIMessageAlertViewController : UIAlertViewControllerBase 
{
	//Inspector parameters
	public UILabel messageLabel;
	// Dims what lies behind the alert when an alert asks for a semi background.
	public UIWidget semiBackgroundWidget;

	/// <summary>
	/// True only when the last Show received both semiBackground_ and semiBackgroundClosePopup_. It
	/// is checked on each background click.
	/// </summary>
	private bool closeOnSemiBackgroundClick;
	
	override protected void DoAwake()
	{
		base.DoAwake();

		// A click on the semi background comes here, as the buttons' clicks go to OnButton.
		if (Application.isPlaying && semiBackgroundWidget != null)
		{
			// Done only in play mode, because the class also runs in edit mode and would otherwise
			// add the component to the edited object. UIButtonMessage sends OnSemiBackgroundClick
			// to this object by name.
			UIButtonMessage buttonMessage = semiBackgroundWidget.gameObject.AddComponent<UIButtonMessage>();
			buttonMessage.functionName = "OnSemiBackgroundClick";
			buttonMessage.target = gameObject;
		}
	}
	
	override protected void DoUpdate()
	{
		base.DoUpdate();
	}

	public static void ShowAlert(
									string title_, string message_,  
									KeyValuePair<string,string> confirmationBtnTitleIconPair_, KeyValuePair<string,string>[] otherBtnTitleIconPairs_, 
									GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null, 
                                    bool showTitleIcon_ = true, bool destroyAfterScreenSwitchOff = false,
                                    bool semiBackground = false, bool semiBackgroundClosePopup = false)
	{
		//prepare and show alert using Factory
		UIAlertViewFactory.Instance.PrepareToShow();
		// The order must match Show's parameters: title, message, confirmation pair, other pairs,
		// showTitleIcon_, semiBackground, semiBackgroundClosePopup.
		object[] showDataParams = new object[] { title_, message_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, showTitleIcon_, semiBackground, semiBackgroundClosePopup};
        UIAlertViewFactory.Instance.ShowAlertGeneric<UIMessageAlertViewController>(
			showDataParams, 
			alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
			"Prefabs/UI/AlertViews/UIDefaultAlertView", false, destroyAfterScreenSwitchOff
		);
	}
	
	/// <summary>
	/// Every button gets its title and an empty icon name. A null otherBtnsTitles_ gives an empty
	/// array rather than null.
	/// </summary>
	public static void ShowTextButtonsAlert(
											string title_, string message_, 
											string confirmationBtnTitle_, string[] otherBtnsTitles_ = null, 
											GameObject alertEventsTarget_ = null, string alertCallbackMethod_ = null, string alertUpdateMethod_ = null, bool showTitleIcon_ = true, bool destroyAfterScreenSwitchOff = false,
											bool semiBackground = false, bool semiBackgroundClosePopup = false)
	{
		//prepare params to required type - Pair<btnTitle,btnIconSpriteName>
		//								  - Pair<btnTitle,btnIconSpriteName>[]
		KeyValuePair<string,string> confirmationBtnTitleIconPair = new KeyValuePair<string,string>(confirmationBtnTitle_, string.Empty);
		
		List<KeyValuePair<string,string>> otherBtnTitleIconPairsTmpList = new List<KeyValuePair<string,string>>();
		if (otherBtnsTitles_ != null)
		{
			foreach (string btnTitle in otherBtnsTitles_)
			{
				otherBtnTitleIconPairsTmpList.Add(new KeyValuePair<string, string>(btnTitle, string.Empty));
			}
		}
		
		KeyValuePair<string,string>[] otherBtnTitleIconPairs = otherBtnTitleIconPairsTmpList.ToArray();
        ShowAlert(
					title_, message_, 
					confirmationBtnTitleIconPair, otherBtnTitleIconPairs, 
					alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
                    showTitleIcon_, destroyAfterScreenSwitchOff, semiBackground, semiBackgroundClosePopup
		);
	}
	
	/// <summary>
	/// The reverse of ShowTextButtonsAlert: empty titles with icon sprite names. The semi
	/// background options are not passed, so they keep their false defaults.
	/// </summary>
	public static void ShowIconButtonsAlert(
		                                    string title_, string message_, 
											string confirmationBtnIconSpriteName_, string[] otherBtnsIcnsSpriteNames_, 
											GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null, bool showTitleIcon_ = true, bool destroyAfterScreenSwitchOff = false)
	{
		//prepare params to required type - Pair<btnTitle,btnIconSpriteName>
		//								  - List<Pair<btnTitle,btnIconSpriteName>>[]
		KeyValuePair<string,string> confirmationBtnTitleIconPair = new KeyValuePair<string,string>(string.Empty, confirmationBtnIconSpriteName_);
		
		List<KeyValuePair<string,string>> otherBtnTitleIconPairsTmpList = new List<KeyValuePair<string,string>>();
		if (otherBtnsIcnsSpriteNames_ != null)
		{
			foreach (string btnIconSpriteName in otherBtnsIcnsSpriteNames_)
			{
				otherBtnTitleIconPairsTmpList.Add(new KeyValuePair<string, string>(string.Empty, btnIconSpriteName));
			}
		}
		
		KeyValuePair<string,string>[] otherBtnTitleIconPairs = otherBtnTitleIconPairsTmpList.ToArray();
		
        ShowAlert(
					title_, message_, 
					confirmationBtnTitleIconPair, otherBtnTitleIconPairs, 
					alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
                    showTitleIcon_, destroyAfterScreenSwitchOff
		);
	}
	
	
	public void Show(string title_, string message_, 
		KeyValuePair<string,string> confirmationBtnTitleIconPair_, KeyValuePair<string,string>[] otherBtnTitleIconPairs_,
        bool showTitleIcon_, bool semiBackground_ = false, bool semiBackgroundClosePopup_ = false)
	{
		// In the editor outside play mode, this logs a warning and changes nothing.
		if (Application.isEditor && !Application.isPlaying)
		{
            SyvaNix.Common.LogWraper.LogWarning(("Show can only be called in play mode"));
			return;
		}
		
		messageLabel.InitializeLabelWithTextSafely(message_);

		if (semiBackgroundWidget != null)
		{
			NGUITools.SetActive(semiBackgroundWidget.gameObject, semiBackground_);
		}
		// Reset on every Show. Example: semiBackground_ false with semiBackgroundClosePopup_ true
		// gives false, since the background is then inactive.
		closeOnSemiBackgroundClick = semiBackground_ && semiBackgroundClosePopup_;

        base.Show(title_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, showTitleIcon_);
    }
    
	
	protected override void Reposition()
	{
		base.Reposition();
	}

	/// <summary>
	/// With semiBackgroundClosePopup a click on the semi background closes the alert and answers
	/// as the confirmation button does.
	/// </summary>
	private void OnSemiBackgroundClick(GameObject sender)
	{
		// Passing the button's GameObject makes OnButton handle the click as that button's own.
		if (closeOnSemiBackgroundClick && confirmationButton != null)
		{
			OnButton(confirmationButton.gameObject);
		}
	}
}
