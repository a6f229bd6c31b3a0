/*
 * Shows an alert with a message and a grid of item images built from one template item in the
 * prefab. ShowAlert turns plain button titles into title/icon pairs and hands UIAlertViewFactory
 * an argument array for Show. Show resizes the grid to match the sprite names and sets each item's
 * sprite before passing the title and buttons to the base class.
 */
using System.Collections.Generic;


using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UIImageListAlertViewController : UIAlertViewControllerBase 
{
	//Inspector parameters
	public UILabel message;

    public UISprite itemSprite;


	/// <summary>
	/// A null itemsSpriteNames leaves the grid as it is. An empty array destroys every child, the
	/// template included.
	/// </summary>
	public void Show(string alertTitleString_, string alertMessageString_,
                     string[] itemsSpriteNames, 
					KeyValuePair<string,string> confirmationBtnTitleIconPair_, KeyValuePair<string,string>[] otherBtnTitleIconPairs_)
	{
        message.InitializeLabelWithTextSafely(alertMessageString_);

        if (itemsSpriteNames != null) {
            // The item sprite's parent is the template item, and that item's parent is the grid,
            // so the prefab must keep this two-level nesting.
            GameObject itemRoot = itemSprite.transform.parent.gameObject;
            Transform gridTransform = itemRoot.transform.parent;
            if(gridTransform.childCount  > itemsSpriteNames.Length) {
                for(int i = itemsSpriteNames.Length; i < gridTransform.childCount; i++) {
                    Destroy(gridTransform.GetChild(i).gameObject);
                }
            }
            // Example: with only the template in the grid and four names, requiredCount is 4 - 1 =
            // 3, so three clones are added. A zero or negative value adds none.
            int requiredCount = itemsSpriteNames.Length - gridTransform.childCount;
            for (int i = 0; i < requiredCount; i++) {
                // SetParent with false keeps the clone's local position, rotation and scale rather
                // than its world placement.
                GameObject cloneItemRoot = Instantiate(itemRoot); ;
                cloneItemRoot.transform.SetParent(gridTransform, false);
            }

            gridTransform.GetComponent<UIGridExt>().Reposition();

            // Both bounds are checked so no name is read past the array. Each item's first child
            // is taken as its sprite.
            for (int i = 0; i < gridTransform.childCount && i < itemsSpriteNames.Length; i++) {
                UISprite usedItemSprite = gridTransform.GetChild(i).GetChild(0).GetComponent<UISprite>();
                // The size is read before the sprite name changes, so ScaleToFit gets the size the
                // slot had.
                Vector2 baseSize = usedItemSprite.localSize;

                usedItemSprite.spriteName = itemsSpriteNames[i];

                usedItemSprite.ScaleToFit(baseSize);
            }
        }       


        base.Show(alertTitleString_ , confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, false);
	}

    /// <summary>
    /// Icons are left as empty strings, so buttons carry titles only. A null otherBtnsTitles_ gives
    /// an empty array.
    /// </summary>
    public static void ShowAlert(
                                    string title_, 
                                    string message_,
                                    string[] itemsSpriteNames_,
                                    string confirmationBtnTitle_, string[] otherBtnsTitles_, 
                                    GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        //prepare params to required type - Pair<btnTitle,btnIconSpriteName>
        //                                - Pair<btnTitle,btnIconSpriteName>[]
        KeyValuePair<string, string> confirmationBtnTitleIconPair = new KeyValuePair<string, string>(confirmationBtnTitle_, string.Empty);

        List<KeyValuePair<string, string>> otherBtnTitleIconPairsTmpList = new List<KeyValuePair<string, string>>();
        if (otherBtnsTitles_ != null)
        {
            foreach (string btnTitle in otherBtnsTitles_)
            {
                otherBtnTitleIconPairsTmpList.Add(new KeyValuePair<string, string>(btnTitle, string.Empty));
            }
        }

        KeyValuePair<string, string>[] otherBtnTitleIconPairs = otherBtnTitleIconPairsTmpList.ToArray();

        //prepare and show alert using Factory
        UIAlertViewFactory.Instance.PrepareToShow();
        // The order must match Show's parameters: title, message, sprite names, confirmation pair,
        // other pairs.
        object[] showDataParams = new object[] { title_, message_, itemsSpriteNames_, confirmationBtnTitleIconPair, otherBtnTitleIconPairs };
        UIAlertViewFactory.Instance.ShowAlertGeneric<UIImageListAlertViewController>(
            showDataParams,
            alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
            "Prefabs/UI/AlertViews/UISuggestItemsAlertView", false, false
        );
    }

    /// <summary>
    /// The body is empty, so this view keeps its buttons where the prefab lays them out.
    /// </summary>
    protected override void RepositionOfButtons() { }
}
