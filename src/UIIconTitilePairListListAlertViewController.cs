/*
 * Shows an alert with two messages around a list of rows, each a title with an optional icon
 * sprite, built from a template row in a grid. Show grows or hides the grid's children to match
 * the pairs, fills them, then passes the title and buttons to the base Show. ShowAlert turns plain
 * button titles into icon-less pairs before asking the factory for the alert prefab.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UIIconTitilePairListListAlertViewController : UIAlertViewControllerBase
{
    public UILabel topMessage;
    public UILabel botMessage;
    public UIIconTitleWidget iconTittleItem;
    
    public void Show(string alertTitleString_, string alertTopMessageString_, string alertBotMessageString_, KeyValuePair<string, string>[] iconTitlePairs_, KeyValuePair<string, string> confirmationBtnTitleIconPair_, KeyValuePair<string, string>[] otherBtnTitleIconPairs_)
    {
        topMessage.InitializeLabelWithTextSafely(alertTopMessageString_);
        botMessage.InitializeLabelWithTextSafely(alertBotMessageString_);
        
        // A null list is treated as empty, which hides every row, the template included.
        if(iconTitlePairs_ == null)
        {
            iconTitlePairs_ = new KeyValuePair<string, string>[0];
        }
        GameObject itemGameObject = iconTittleItem.gameObject;

        // The template's parent is the grid, and the template itself counts as one of its
        // children.
        Transform gridTransform = itemGameObject.transform.parent;
        if (gridTransform.childCount > iconTitlePairs_.Length)
        {
            // Rows past the needed count are hidden, not destroyed, so a later call can reuse
            // them.
            for (int i = iconTitlePairs_.Length; i < gridTransform.childCount; i++)
            {
                NGUITools.SetActive(gridTransform.GetChild(i).gameObject, false);
            }
        }

        // Example: 5 pairs and 2 existing children give 3 clones; a negative result clones
        // nothing. Passing false keeps the template's local transform under the grid.
        int cloneChildrenCount = iconTitlePairs_.Length - gridTransform.childCount;
        for (int i = 0; i < cloneChildrenCount; i++)
        {
            GameObject sub = UnityEngine.Object.Instantiate(itemGameObject) as GameObject;
            sub.transform.SetParent(gridTransform, false);
        }

        gridTransform.GetComponent<UIGridExt>().Reposition();
        
        // Row i takes pair i: Key is the title and Value names an icon sprite; an empty or null
        // Value hides the icon.
        for (int i = 0; i < iconTitlePairs_.Length; i++)
        {
            NGUITools.SetActive(gridTransform.GetChild(i).gameObject, true);
            UIIconTitleWidget iconTitleWidget =
                gridTransform.GetChild(i).GetComponent<UIIconTitleWidget>();

            iconTitleWidget.SetTitleText(iconTitlePairs_[i].Key);
            if (string.IsNullOrEmpty(iconTitlePairs_[i].Value))
            {
                iconTitleWidget.SetActiveIcon(false);
            }
            else
            {
                iconTitleWidget.SetIconSprite(iconTitlePairs_[i].Value);
                iconTitleWidget.SetActiveIcon(true);
            }
        }
        
        base.Show(alertTitleString_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_);
    }
    
    public static void ShowAlert(string title_, string topMessage_, string botMessage_, KeyValuePair<string, string>[] iconTitlePairs_, string confirmationBtnTitle_, string[] otherBtnsTitles_, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        // Buttons get empty icon names, and a null array of other titles yields no extra buttons.
        KeyValuePair<string, string> confirmationBtnTitleIconPair = new KeyValuePair<string,string>(confirmationBtnTitle_, string.Empty);
        List<KeyValuePair<string, string>> otherBtnTitleIconPairs = new List<KeyValuePair<string,string>>();
        if(otherBtnsTitles_ != null)
        {
            for(int i = 0; i < otherBtnsTitles_.Length; i++)
            {
                otherBtnTitleIconPairs.Add(new KeyValuePair<string, string>(otherBtnsTitles_[i], string.Empty));
            }
        }
        
        UIAlertViewFactory.Instance.PrepareToShow();
        var view_ = UIAlertViewFactory.Instance.ShowAlertGeneric<UIIconTitilePairListListAlertViewController>(
            new object[]
            {
                title_, topMessage_, botMessage_, iconTitlePairs_, confirmationBtnTitleIconPair, otherBtnTitleIconPairs.ToArray()
            },
            alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, "Prefabs/UI/AlertViews/UIIIconTitlePairListAlertView");
    }
}
