/*
 * Shows an alert with a sprite, a message, a title and buttons. Two helpers turn plain string
 * arrays into title and icon pairs, either text-only or icon-only, and pass them to ShowAlert,
 * which packs them with the sprite name and layout flag for the alert factory. Show sets the
 * message and the sprite, then chains the anchors so the image and the message stack under the
 * title in one of two orders, with the buttons under whichever comes last, and ends with the base
 * Show.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;
using SyvaNix.Common;

[ExecuteInEditMode]
public class UISpriteAlertViewController : UIMessageAlertViewController
{
	public UISprite			sprite;

	public UIAnchor2D		imageAnchor;

	public UIAnchor2D		messageAnchor;

	public UIAnchor2D		buttonsAnchor;

	public Transform		titleGroupTransform;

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
	/// The argument array order must match Show's parameters. showTitleIcon_ defaults to false here
	/// but to true in both helpers below.
	/// </summary>
	public static void ShowAlert(string spriteName_,
	                      string title_,
	                      string message_,
	                      KeyValuePair<string, string> confirmationBtnTitleIconPair_,
	                      KeyValuePair<string, string>[] otherBtnTitleIconPairs_,
	                      GameObject alertEventsTarget_,
	                      string alertCallbackMethod_,
	                             string alertUpdateMethod_ = null,
	                      bool showTitleIcon_ = false,
                          bool isMessageFirst = false)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		object[] args = new object[]
		{
			spriteName_, title_, message_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, showTitleIcon_, isMessageFirst
		};
		UIAlertViewFactory.Instance.ShowAlertGeneric<UISpriteAlertViewController>(
			args, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
			"Prefabs/UI/AlertViews/UISpriteAlertView");
	}

    public static void ShowTextButtonsAlert( string spriteName_,
                                             string title_,
                                             string message_,
                                             string confirmationBtnTitle_,
                                             string[] otherBtnsTitles_,
                                             GameObject alertEventsTarget_,
                                             string alertCallbackMethod_,
                                             string alertUpdateMethod_ = null,
                                             bool showTitleIcon_ = true,
                                             bool isMessageFirst = false)
    {
        // Text buttons carry the title in the key and an empty icon.
        KeyValuePair<string, string> confirmationPair = new KeyValuePair<string, string>(confirmationBtnTitle_, string.Empty );

        List<KeyValuePair<string, string>> otherPairs = new List<KeyValuePair<string, string>>();
        
        // A null array gives no extra buttons.
        if ( otherBtnsTitles_ != null )
        {
            foreach ( string item in otherBtnsTitles_)
            {
                otherPairs.Add( new KeyValuePair<string, string>( item, string.Empty ) );
            }
        }

        ShowAlert(spriteName_, title_, message_, confirmationPair, otherPairs.ToArray(), alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, showTitleIcon_, isMessageFirst);
    }
    
    public static void ShowIconButtonsAlert( string spriteName_,
                                             string title_,
                                             string message_,
                                             string confirmationBtnIconSpriteName_,
                                             string[] otherBtnsIcnsSpriteNames_,
                                             GameObject alertEventsTarget_,
                                             string alertCallbackMethod_,
                                             string alertUpdateMethod_ = null,
                                             bool showTitleIcon_ = true,
                                             bool isMessageFirst = false)
    {
        // Icon buttons carry an empty title and the sprite name in the value.
        KeyValuePair<string, string> confirmationPair = new KeyValuePair<string, string>(string.Empty, confirmationBtnIconSpriteName_ );

        List<KeyValuePair<string, string>> otherPairs = new List<KeyValuePair<string, string>>();
        
        if ( otherBtnsIcnsSpriteNames_ != null )
        {
            foreach ( string item in otherBtnsIcnsSpriteNames_)
            {
                otherPairs.Add( new KeyValuePair<string, string>( string.Empty, item ) );
            }
        }

        ShowAlert(spriteName_, title_, message_, confirmationPair, otherPairs.ToArray(), alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, showTitleIcon_, isMessageFirst);
    }

	public void Show(string spriteName_, string title_, string message_, KeyValuePair<string, string> confirmationBtnTitleIconPair_, KeyValuePair<string, string>[] otherBtnTitleIconPairs_,  bool showTitleIcon_, bool isMessageFirst)
	{
		// In the editor outside play mode nothing is shown; only a warning is logged.
		if (Application.isEditor && !Application.isPlaying)
		{
			LogWraper.LogWarning("Show can only be called in play mode");
			return;
		}
		
		messageLabel.InitializeLabelWithTextSafely(message_);

		if (sprite != null)
		{
			sprite.spriteName = spriteName_;
			// MakePixelPerfect resizes the sprite to the pixel size of the newly set sprite.
			sprite.MakePixelPerfect();
		}

        // Each anchor's container is the element above it, and each Update runs before the next
        // container is set, so every anchor follows an element that has already moved. Message
        // first gives title, message, image, buttons; otherwise the order is title, image,
        // message, buttons.
        if ( isMessageFirst )
        {
		    messageAnchor.container = titleGroupTransform.gameObject;
		    messageAnchor.Update();
    
		    imageAnchor.container = messageAnchor.transform.gameObject;
		    imageAnchor.Update();
    
		    buttonsAnchor.container = sprite.transform.gameObject;
		    buttonsAnchor.Update();
        }
        else
        {
            imageAnchor.container = titleGroupTransform.gameObject;
            imageAnchor.Update();
    
            messageAnchor.container = imageAnchor.transform.gameObject;
            messageAnchor.Update();
    
            buttonsAnchor.container = messageLabel.transform.gameObject;
            buttonsAnchor.Update();
        }

		// This base overload receives the message again and sets up the title and the buttons.
		Show (title_, message_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, showTitleIcon_);
	}

	/// <summary>
	/// Left empty so button positions are not changed here.
	/// </summary>
	protected override void RepositionOfButtons()
	{
	}
}
