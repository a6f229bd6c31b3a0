/*
 * Shows a choice between two accounts, each with a nickname, a level and its own button, plus one
 * extra button handled by the base alert. In play mode, DoAwake makes both account buttons send
 * OnButton to this object. ShowAlert needs at least three button titles: the first two label the
 * account buttons and only the third reaches the base class as an extra button.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UISelectAccountAlertView : UIAlertViewControllerBase
{
	public UIButtonExt	chooseAccount1;
	public UIButtonExt	chooseAccount2;
	public UILabel		account1Nick;
	public UILabel		account2Nick;
	public UILabel		account1lvl;
	public UILabel		account2lvl;
	public UILabel      message;

	protected override void DoAwake()
	{
		base.DoAwake ();

		// The wiring is done only at play time, because ExecuteInEditMode also runs DoAwake in the
		// editor.
		if (Application.isPlaying)
		{
            UIButtonMessage buttonMessage = null;
            if (chooseAccount1 != null && chooseAccount2 != null)
			{
				buttonMessage = chooseAccount1.gameObject.GetComponent<UIButtonMessage>();
				// An existing UIButtonMessage is kept only if it calls OnButton and has no target
				// or targets this object; otherwise a new component is added alongside it rather
				// than replacing it.
				if (buttonMessage == null || buttonMessage.functionName != "OnButton" ||
				    (buttonMessage.target != null && buttonMessage.target != gameObject))
				{
					buttonMessage = chooseAccount1.gameObject.AddComponent<UIButtonMessage>();
					buttonMessage.functionName = "OnButton";
					buttonMessage.target = gameObject;
				}
				
				buttonMessage = chooseAccount2.gameObject.GetComponent<UIButtonMessage>();
				if (buttonMessage == null || buttonMessage.functionName != "OnButton" ||
				    (buttonMessage.target != null && buttonMessage.target != gameObject))
				{
					buttonMessage = chooseAccount2.gameObject.AddComponent<UIButtonMessage>();
					buttonMessage.functionName = "OnButton";
					buttonMessage.target = gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Needs at least two nicks and two levels and three button pairs, or the indexing throws. The
	/// first two titles go straight to the account buttons, and the array is cut down to the third
	/// pair before the base Show.
	/// </summary>
	public void Show( string alertTitleString_,
	                  string alertMessageString_,
	                  KeyValuePair<string, string> confirmationBtnTitleIconPair_,
	                  KeyValuePair<string, string>[] otherBtnTitleIconPairs_,
	                  string[] nicks,
	                  string[] lvls )
	{
		account1Nick.text = nicks[0];
		account2Nick.text = nicks[1];
		account1lvl.text = lvls[0];
		account2lvl.text = lvls[1];

		message.text = alertMessageString_;
		
		chooseAccount1.InitializeWidgetWithTitleSafely( otherBtnTitleIconPairs_[0].Key );
		chooseAccount2.InitializeWidgetWithTitleSafely( otherBtnTitleIconPairs_[1].Key );

		KeyValuePair<string, string> btn = otherBtnTitleIconPairs_[2];

		otherBtnTitleIconPairs_ = new[] { btn };
		
		base.Show( alertTitleString_,
		           confirmationBtnTitleIconPair_,
		           otherBtnTitleIconPairs_,
		           false);
	}

	public static void ShowAlert(string title_,
                               string message_,
                               string accNick1,
                               string accNick2,
                               string accLVL1,
                               string accLVL2,
	                             string[] btnsTitles_,
	                             GameObject alertEventsTarget_,
	                             string alertCallbackMethod_,
	                             string alertUpdateMethod_ = null )
	{
		string[] nicks = new[]{accNick1,accNick2};
		string[] lvls = new[]{accLVL1,accLVL2};

		// The confirmation button gets an empty title and an empty icon.
		KeyValuePair<string, string> emptyBtnTitleIcon = new KeyValuePair<string, string>(string.Empty, string.Empty);

		List<KeyValuePair<string, string>> otherBtnTitleIcons = new List<KeyValuePair<string, string>> ();
		// All three titles get empty icons; btnsTitles_ must hold at least three entries.
		otherBtnTitleIcons.Add(new KeyValuePair<string, string>(btnsTitles_[0], string.Empty));
		otherBtnTitleIcons.Add(new KeyValuePair<string, string>(btnsTitles_[1], string.Empty));
		otherBtnTitleIcons.Add(new KeyValuePair<string, string>(btnsTitles_[2], string.Empty));

        UIAlertViewFactory.Instance.PrepareToShow();
        // The order must match Show's parameters.
        object[] args = new object[]
        {
            title_, message_, emptyBtnTitleIcon, otherBtnTitleIcons.ToArray(), nicks, lvls
        };
        UIAlertViewFactory.Instance.ShowAlertGeneric<UISelectAccountAlertView>(
            args, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
            "Prefabs/UI/AlertViews/UISelectAccountAlertView");
	}

	/// <summary>
	/// Left empty so no buttons are repositioned by this class.
	/// </summary>
	protected override void RepositionOfButtons()
	{
	}
}
