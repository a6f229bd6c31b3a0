using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start boost suggestion: the boost weapon's picture under the title, a "no" button (answer 0)
/// and a watch-video button with the ads icon (answer 1).
/// </summary>
[ExecuteInEditMode]
public class UISuggestBoostAlertViewController : UISpriteAlertViewController
{
	public static void ShowSugestVideoAlert(string title_,
	                                        string spriteName_,
	                                        string adsIconSpriteName_,
	                                        string noBtnTitle_,
	                                        GameObject alertEventsTarget_,
	                                        string alertCallbackMethod_,
	                                        string alertUpdateMethod_ = null)
	{
		KeyValuePair<string, string> noBtnTitleIconPair = new KeyValuePair<string, string>(noBtnTitle_, string.Empty);
		KeyValuePair<string, string>[] otherBtnTitleIconPairs = new[]
		{
			new KeyValuePair<string, string>(string.Empty, adsIconSpriteName_)
		};

		UIAlertViewFactory.Instance.PrepareToShow();
		// The order must match the parameters of UISpriteAlertViewController.Show; there is no
		// message.
		object[] args = new object[]
		{
			spriteName_, title_, string.Empty, noBtnTitleIconPair, otherBtnTitleIconPairs, false, false
		};
		UIAlertViewFactory.Instance.ShowAlertGeneric<UISuggestBoostAlertViewController>(
			args, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
			"Prefabs/UI/AlertViews/UISuggestBoostAlertView");
	}
}
