/*
 * Shows a purchase pop-up for a pack offer. ShowAlert merges the product's profit rewards with the
 * offer's consumable rewards and hands them, with the offer and product, to the alert factory, in
 * an object array that matches Show's parameter order. Show fills one reward cell per reward,
 * sizes the background for up to six cells, and starts a countdown when enough offer time remains.
 * Present then runs a chained appearance animation in which finished tweens reveal the next
 * elements, while DoUpdate ticks the countdown. Pressing buy dismisses the alert and starts a
 * single-unit purchase of the stored product.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UIBuyOfferAlertView : UIAlertViewControllerBase
{
    [SerializeField] protected UILabel timerLabel;
    [SerializeField] protected Transform redRibbonTransform;
    [SerializeField] protected UILabel offerNameLabel;
    [SerializeField] protected UISprite redRibbonCentralPartSprite;
    [SerializeField] protected GameObject saleGroup;
    [SerializeField] protected UILabel saleLabel;
    
    [SerializeField] protected UIButtonExt buyButton;
    
    /// <summary>
    /// Start position of the content group's pop-in tween in Present; that tween always ends at the
    /// local origin.
    /// </summary>
    [SerializeField] protected Vector3 contentDefaultPosition = Vector3.zero;
    [SerializeField] protected UIScrollView rewardsUIScrollView;
    [SerializeField] protected UIGridExt rewardsUIGridExt;
    
    /// <summary>
    /// Product passed to Show; OnBuyButtonClick reads its store id, so Show must run before the
    /// button is pressed.
    /// </summary>
    private InAppPurchaseProduct inAppProductItem;
    
    /// <summary>
    /// Reward cells filled by Show and animated in by Present; Show appends to this list without
    /// clearing it.
    /// </summary>
    private List<OfferRewardCellUIController> offerRewardsCellsUIControllers = new List<OfferRewardCellUIController>();
    
    /// <summary>
    /// Null when the offer ends too soon to count down, or once DoUpdate sees it run out.
    /// </summary>
    private Timer offerTimer;

    /// <summary>
    /// Returns the remaining seconds as clock text, or an empty string when no timer is running.
    /// </summary>
    private string OfferTimerString()
    {
        if (offerTimer != null)
        {
            return StringTools.FloatTimeTo24hClockFormat(offerTimer.GetLeftSecond());
        }

        return string.Empty;
    }
    
    public void OnBuyButtonClick()
    {
        // The alert is dismissed before the purchase starts. The product is then fetched again by
        // store id, and nothing is bought if that lookup returns null.
        Dismiss();
        InAppPurchaseProduct product = InAppPurchasesManager.GetProduct(inAppProductItem.StoreProductId);
        if (product != null)
        {
            InAppPurchasesManager.PurchaseProductById(product.StoreProductId,1);
        }
    }

    public void Show(string alertTitleString_, List<RewardItem> rewards, PackOfferItem offerItem, InAppPurchaseProduct product)
    {
        // The click handler is added on every call to Show.
        buyButton.onClick.Add( new EventDelegate(OnBuyButtonClick));

        inAppProductItem = product;
        
        // Asks for one cloned child per reward under the grid; the loop below also stops at
        // rewards.Count in case the returned list has a different length.
        List<GameObject> UIControllersGameObjects = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);

        for (int i = 0; i < UIControllersGameObjects.Count && i < rewards.Count; i++)
        {
            GameObject item = UIControllersGameObjects[i];
            // Entries that are missing or lack a reward cell component are skipped, so the cell
            // list can end up shorter than the rewards.
            if (item)
            {
                OfferRewardCellUIController offerRewardCellUIController = item.GetComponent<OfferRewardCellUIController>();
                if (offerRewardCellUIController)
                {
                    offerRewardCellUIController.Setup(rewards[i]);
                    offerRewardsCellsUIControllers.Add(offerRewardCellUIController);
                }
            }
        }
        
        // Seconds from now until the offer stops showing, less one. Example: 90.0 s left gives 89,
        // so an 89-second timer starts; 1.5 s left gives 0.5, which fails the check and hides the
        // timer label.
        double leftTime = (offerItem.GetEndShowOfferTime() - PackOfferData.Instance.Now()).TotalSeconds -1;
        if (leftTime > 1)
        {
            offerTimer = new Timer((float)leftTime);
        }
        else
        {
            NGUITools.SetActive(timerLabel.gameObject, false);
        }
        
        this.offerNameLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Offers_OfferName(offerItem.Type)));
        // Example: a SaleWithPack of 25 reads "-25%".
        this.saleLabel.InitializeLabelWithTextSafely(string.Format("-{0}%", offerItem.SaleWithPack));
        
        // The buy button shows the store's price text as its title.
        string title = product.storePriceLabel;
        
        this.buyButton.InitializeWidgetWithTitleSafely(title);
        
        // Width covers at most six cells; further rewards stay inside the scroll view. Example: 8
        // rewards with a cellWidth of 150 gives 6 × 150 plus both margins plus 50 pixels.
        int maxShowedRewards = rewards.Count <= 6 ? rewards.Count : 6;
        int backgroundWidth = (int)(rewardsUIGridExt.cellWidth * (maxShowedRewards) + LeftMargin + RightMargin)+50;
        this.backgroundSprite.width = backgroundWidth;
        
        // The grid is laid out and the scroll view reset before the base Show, which receives an
        // empty confirmation pair.
        rewardsUIGridExt.Reposition();
        rewardsUIScrollView.ResetPosition();
        base.Show(alertTitleString_, default(KeyValuePair<string, string>));
    }
    
    public static void ShowAlert(PackOfferItem offerItem, InAppPurchaseProduct product, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        // The factory is prepared before the alert is requested.
        UIAlertViewFactory.Instance.PrepareToShow();
        
        // Product rewards come first, then the offer's consumables, which sets their order in the
        // grid.
        List<RewardItem> rewards = new List<RewardItem>();
        rewards.AddRange(product.rewardsProfit);
        rewards.AddRange(offerItem.ConsumableRewards);
        
        var view_ = UIAlertViewFactory.Instance.ShowAlertGeneric<UIBuyOfferAlertView>(
            new object[]
            {
                GameStrings.GetLocalizedString(GameStrings.Offers_OfferAlertTitle),
                rewards,
                offerItem,
                product
            },
            alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, "Prefabs/UI/AlertViews/UIBuyOfferAlertView");
    }
    ////////////////////////////////////////////
    // Cutstom
    ////////////////////////////////////////////
    protected override void Present()
    {
        // The will-appear event is raised before any animation is set up.
        if (onAlertViewWillAppear != null)
        {
            onAlertViewWillAppear(this);
        }
        // A multi-alpha tween found in the children is rewound and disabled, leaving this method's
        // own tweens to drive the appearance.
        UIMultiAlphaTween tween = base.gameObject.GetComponentInChildren<UIMultiAlphaTween>();
        if(tween != null)
        {
            tween.ResetToBeginning();
            tween.enabled = false;
        }
        
        isDisappearAnimationPlaying = false;
        isAppearAnimationPlaying = true;
        
        // Everything but the title starts hidden; each part is shown again by the step of the
        // chain that animates it.
        NGUITools.SetActive(rewardsUIGridExt.gameObject, false);
        NGUITools.SetActive(redRibbonTransform.gameObject, false);
        NGUITools.SetActive(offerNameLabel.gameObject, false);
        NGUITools.SetActive(saleGroup.gameObject, false);
        NGUITools.SetActive(buyButton.gameObject, false);
        
        NGUITools.SetActive(titleLabel.gameObject, true);
        //Show with pop up
        TweenPosition tween_ = UITweener.Begin<TweenPosition>(contentGroupTransform.gameObject, 0.666f);
        tween_.delay = 0;
        // Content bounces in over 0.666 s from contentDefaultPosition to the origin.
        tween_.from = contentDefaultPosition;
        tween_.to = Vector3.zero;
        tween_.method = UITweener.Method.BounceIn;
        tween_.style = UITweener.Style.Once;
        // Runs when the content tween finishes: shows the ribbon and stretches its central sprite,
        // then reveals rewards and the buy button.
        EventDelegate tween_ed = new EventDelegate(()=>
                             {
                                 //Wait, when it ends, do next animation
                                 NGUITools.SetActive(redRibbonTransform.gameObject, true);
                                 //Stretch red ribbon
                                 TweenWidth tw = UITweener.Begin<TweenWidth>(redRibbonCentralPartSprite.cachedGameObject, 0.4f);
                                 tw.delay = 0.0f;
                                 // The ribbon centre widens from 100 to 818 over 0.4 s.
                                 tw.from = 100;
                                 tw.to = 818;
                                 tw.method = UITweener.Method.EaseOut;
                                 tw.style = UITweener.Style.Once;
                                 // OnFinishedDelegate with function
                                 EventDelegate tw_ed = new EventDelegate(() =>
                                                                         {
                                                                             // After the ribbon stretch ends, the offer name
                                                                             // scales in from zero; when that ends, the sale
                                                                             // group scales in the same way.
                                                                             NGUITools.SetActive(offerNameLabel.gameObject, true);

                                                                             TweenScale tw_child = UITweener.Begin<TweenScale>(offerNameLabel.gameObject, 0.5f);
                                                                             tw_child.delay = 0f;
                                                                             tw_child.from = Vector3.zero;
                                                                             tw_child.to = Vector3.one;
                                                                             tw_child.method = UITweener.Method.BounceIn;
                                                                             tw_child.style = UITweener.Style.Once;
                                                                             // OnFinishedDelegate with function
                                                                             EventDelegate tw_child_ed = new EventDelegate(() =>
                                                                                 {
                                                                                     NGUITools.SetActive(saleGroup.gameObject, true);
                                                                             
                                                                                     TweenScale tw_child_ = UITweener.Begin<TweenScale>(saleGroup.gameObject, 0.5f);
                                                                                     tw_child_.delay = 0f;
                                                                                     tw_child_.from = Vector3.zero;
                                                                                     tw_child_.to = Vector3.one;
                                                                                     tw_child_.method = UITweener.Method.BounceIn;
                                                                                     tw_child_.style = UITweener.Style.Once;
                                                                                     // Sample(0, false) applies the tween's start value
                                                                                     // at once, so the element does not flash at full
                                                                                     // scale for a frame.
                                                                                     tw_child_.Sample(0, false);
                                                                                 });

                                                                             tw_child.SetOnFinished(tw_child_ed);
                                                                             tw_child.Sample(0, false);
                                                                    });

                                 // oneShot lets this handler fire once and then be removed from
                                 // the tween's finished list.
                                 tw_ed.oneShot = true;
                                 tw.SetOnFinished(tw_ed);
                                 tw.Sample(0, false);
                                 
                                 // These steps run right after the ribbon tween starts, not after
                                 // it ends, so rewards and the buy button appear alongside the
                                 // ribbon.
                                 NGUITools.SetActive(rewardsUIGridExt.gameObject, true);
                                 rewardsUIScrollView.ResetPosition();
                                 // OnAppear is called once the content has settled, while the
                                 // remaining tweens are still running.
                                 OnAppear();
                                 
                                 // Rewards
                                 float appearTime = 0.35f;
                                 float appearDelay = 0f;
                                 // Every cell gets the same 0.35 s duration and zero delay, so all
                                 // rewards animate together.
                                 for(int i = 0; i < offerRewardsCellsUIControllers.Count; i++)
                                 {
                                     OfferRewardCellUIController item = offerRewardsCellsUIControllers[i];
                                     if(item)
                                     {
                                         item.ShowAppearanceAnimation(appearTime, appearDelay);
                                     }
                                 }
                                 
                                 NGUITools.SetActive(buyButton.gameObject, true);
                                 //Scale buy button
                                 TweenScale tw5 = UITweener.Begin<TweenScale>(buyButton.gameObject, 0.5f);
                                 tw5.delay = 0f;
                                 tw5.from = Vector3.zero;
                                 tw5.to = Vector3.one;
                                 tw5.method = UITweener.Method.BounceIn;
                                 tw5.style = UITweener.Style.Once;
                                 tw5.Sample(0, false);
                             });
        // The finish handler is attached first, then the start is sampled so the content jumps to
        // contentDefaultPosition before the first frame.
        tween_ed.oneShot = true;
        tween_.SetOnFinished(tween_ed);
        tween_.Sample(0, false);
        // The show sound plays as soon as the sequence begins.
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow, 0);
    }
    protected override void DoUpdate()
    {
        base.DoUpdate();
        // While time remains, the timer is advanced and the label refreshed on each update; at
        // zero the label is hidden and the timer dropped, so this branch stops running.
        if(offerTimer != null)
        {
            if(offerTimer.GetLeftSecond() > 0)
            {
                offerTimer.UpdateTime();
                timerLabel.text = OfferTimerString();
            }
            else
            {
                NGUITools.SetActive(timerLabel.gameObject,false);
                offerTimer = null;
            }
        }
    }
    protected override void Reposition()
    {
        // Only the 3D camera is set up; no content layout happens here.
        Setup3DCamera();
    }
    /// <summary>
    /// Left empty, so this alert applies no button layout of its own.
    /// </summary>
    protected override void RepositionOfButtons()
    {
    }
}
