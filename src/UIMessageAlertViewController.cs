using System.Collections.Generic;


using UnityEngine;


/// <summary>
/// Plain alert with a title, a message label and buttons described by title/icon pairs.
/// </summary>
[ExecuteInEditMode]
public class UIMessageAlertViewController : UIAlertViewControllerBase 
{
	//Inspector parameters
	public UILabel messageLabel;
	
	override protected void DoAwake()
	{
		base.DoAwake();
	}
	
	override protected void DoUpdate()
	{
		base.DoUpdate();
	}

	public static void ShowAlert(
									string title_, string message_,  
									KeyValuePair<string,string> confirmationBtnTitleIconPair_, KeyValuePair<string,string>[] otherBtnTitleIconPairs_, 
									GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null, 
                                    bool showTitleIcon_ = true, bool destroyAfterScreenSwitchOff = false)
	{
		//prepare and show alert using Factory
		UIAlertViewFactory.Instance.PrepareToShow();
		// The order must match the parameters of Show. destroyAfterScreenSwitchOff goes to the
		// factory only.
		object[] showDataParams = new object[] { title_, message_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, showTitleIcon_};
        UIAlertViewFactory.Instance.ShowAlertGeneric<UIMessageAlertViewController>(
			showDataParams, 
			alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
			"Prefabs/UI/AlertViews/UIDefaultAlertView", false, destroyAfterScreenSwitchOff
		);
	}
	
	/// <summary>
	/// Text-only buttons: each pair gets an empty icon sprite name. A null otherBtnsTitles_ gives
	/// an empty array.
	/// </summary>
	public static void ShowTextButtonsAlert(
											string title_, string message_, 
											string confirmationBtnTitle_, string[] otherBtnsTitles_, 
											GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null, bool showTitleIcon_ = true, bool destroyAfterScreenSwitchOff = false)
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
                    showTitleIcon_, destroyAfterScreenSwitchOff
		);
	}
	
	/// <summary>
	/// Icon-only buttons: each pair gets an empty title. A null otherBtnsIcnsSpriteNames_ gives an
	/// empty array.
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
        bool showTitleIcon_)
	{
		// With ExecuteInEditMode the component also runs in the editor. Outside play mode, Show
		// logs a warning and returns without touching the label or the base alert.
		if (Application.isEditor && !Application.isPlaying)
		{
            SyvaNix.Common.LogWraper.LogWarning(("Show can only be called in play mode"));
			return;
		}
		
		messageLabel.InitializeLabelWithTextSafely(message_);

        base.Show(title_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, showTitleIcon_);
    }
    
	
	protected override void Reposition()
	{
		base.Reposition();
	}
}
