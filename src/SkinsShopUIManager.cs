/*
 * Runs the skins shop, a horizontal scroll of skin cells, each paired with a cloned 3D model; the
 * cell under the scrollbar value is the selected one. Enabling the screen hides the content and
 * reloads the store product list, and the reload handler builds the grid from SkinData. It pads
 * the grid with NONE cells and gives each cell its own slice of the scrollbar range. While the
 * scroll moves, the selection is worked out again from those slices each frame, and when it stops
 * the scrollbar eases to the centre of the selected cell. The buttons show Play for unlocked skins
 * or a price for locked ones, and completed purchases refresh the cell, buttons and labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class SkinsShopUIManager : ScreenUIManager
{
    public UILabel skinTitleLabel;
    public UIScrollView skinsScroll;
    public UIGridExt skinsGrid;
    public GameObject skins3dGroup;
    public UILabel unlockedSkinsLabel;
    public UIButtonExt playButton;
    public UIButtonExt purchaseButton;
    
    [SerializeField]
    protected Transform noAdsGroupTransform;
    [SerializeField]
    protected UILabel noAdsTitleUILabel;
    
    /// <summary>
    /// Filled by SetupSkinsGrid in scroll order, so a cell's index matches its slice of the
    /// scrollbar range.
    /// </summary>
    List<UISkinShopProductCell> cells = new List<UISkinShopProductCell>();
    UISkinShopProductCell selectedCell;
    /// <summary>
    /// Velocity that Mathf.SmoothDamp carries from one frame to the next while easing the
    /// scrollbar.
    /// </summary>
    float currentScrollBouncingVelocity;

    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();
        AdvertiseManager.Instance.onUserConfirmiSmartNewsReview += OnUserConfirmiSmartNewsReview;
    }

    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        AdvertiseManager.Instance.onUserConfirmiSmartNewsReview -= OnUserConfirmiSmartNewsReview;
        // Also removed here in case the screen closes before the reload reply arrives, since the
        // handler only unsubscribes itself when it runs.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
    }

    protected override void DoOnEnable()
    {
        MoneyModalWindowUIManager.Instance.Show();
        MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
        UserStatsModalWindowUIManager.Instance.ShowExperienceData();
        TutorialUIManager.Instance.Hide();
        
        base.DoOnEnable();
        NGUITools.SetActive(playButton.gameObject, false);
        NGUITools.SetActive(purchaseButton.gameObject, false);
        NGUITools.SetActive(unlockedSkinsLabel.gameObject, false);
        // The grid, models, labels and buttons stay hidden until the product list reply triggers
        // SetupSkinsGrid.
        NGUITools.SetActive(skinsGrid.gameObject, false);
        NGUITools.SetActive(skins3dGroup, false);
        NGUITools.SetActive(unlockedSkinsLabel.gameObject, false);
        NGUITools.SetActive(skinTitleLabel.gameObject, false);
        
        noAdsTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Common_NoAds_Title));
        HideNoAdsUI();
        
        // Removing before adding means repeated enables never leave two subscriptions, so the
        // handler runs once per reload.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
        InAppPurchasesManager.Instance.productsListReloadedEvent += OnInAppPurchasesProductsListReloaded;
        InAppPurchasesManager.ReloadProductList();
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();
        
        // The class also runs in edit mode; this keeps the scroll and selection logic out of the
        // editor.
        if (Application.isPlaying)
        {
            // Movement counts as a horizontal momentum above 0.0025 in absolute value, or an
            // active drag. While moving, the selection follows the scrollbar, and the buttons and
            // title are only redrawn when the selected cell actually changes.
            if (skinsScroll.isDragging || Mathf.Abs(skinsScroll.currentMomentum.x) > 0.0025f)
            {
                if (UpdateSelection())
                {
                    UpdateButtons();
                    UpdateSkinTitle();
                }   
            }
            else if (skinsScroll.horizontalScrollBar.value > 0 && skinsScroll.horizontalScrollBar.value < 1)
            {
                var selectedCellIndex = cells.IndexOf(selectedCell);
                var selectedCellDragAmount = CalculateDragAmountForCellAtIndex(selectedCellIndex);
                skinsScroll.horizontalScrollBar.value = Mathf.SmoothDamp(skinsScroll.horizontalScrollBar.value, selectedCellDragAmount, ref currentScrollBouncingVelocity, Time.deltaTime * 20);
            }
        }        
    }

    /// <summary>
    /// Returns the midpoint of the cell's slice. For 4 cells, cell 0 covers -0.125 to 0.1875, so
    /// its midpoint is 0.03125. An index out of range, such as -1 from a failed search, returns the
    /// current scrollbar value, so callers leave the scroll where it is.
    /// </summary>
    private float CalculateDragAmountForCellAtIndex( int cellIndex )
    {
        if (cells != null && cellIndex < cells.Count && cellIndex >= 0)
        {
            var cell = cells[cellIndex];
            return cell.selectionRangeMin + (cell.selectionRangeMax - cell.selectionRangeMin) / 2f;
        }

        return skinsScroll.horizontalScrollBar.value;
    }

    /// <summary>
    /// Picks the first cell whose half-open slice [min, max) contains the scrollbar value. It
    /// clears the old cell's flag, marks the new one and plays the snap sound only on a real
    /// change, and returns whether the selection changed. With no cells, or a value outside every
    /// slice, the selection becomes null.
    /// </summary>
    bool UpdateSelection()
    {
        UISkinShopProductCell newSelectedCell = null;
        bool selectionChanged = false;

        if (cells.Count > 0)
        {
            foreach (var cell in cells)
            {
                if (skinsScroll.horizontalScrollBar.value >= cell.selectionRangeMin && skinsScroll.horizontalScrollBar.value < cell.selectionRangeMax)
                {
                    newSelectedCell = cell;
                    break;
                }
            }

            if (selectedCell != null && selectedCell != newSelectedCell)
            {
                selectedCell.IsSelected = false;
            }

            if (newSelectedCell != null && newSelectedCell != selectedCell)
            {
                newSelectedCell.IsSelected = true;
                AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_snap);
                // A new selection hides the no-ads group; UpdateButtons shows it again if the new
                // skin's store product qualifies.
                HideNoAdsUI();
            }
        }

        selectionChanged = selectedCell != newSelectedCell;
        selectedCell = newSelectedCell;

        return selectionChanged;
    }
    
    /// <summary>
    /// A reload error only produces an alert, shown through the active screen manager. The grid is
    /// built in every case, so skins priced in game currency still appear without the store.
    /// </summary>
    void OnInAppPurchasesProductsListReloaded(string error)
    {
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
        
        if (!string.IsNullOrEmpty(error))
        {
            var message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_GetProductsListErrorAV_Message);
            if (error == InAppPurchasesManager.INIT_ERROR)
            {
                message = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message);
            }
            var screen = ScreensManager.Instance.ActiveScreenManager;
            screen.ShowInAppPurchasesNotAvailableAlertView(message);
        }
        
        SetupSkinsGrid();
    }

    void SetupSkinsGrid()
    {
        NGUITools.SetActive(skinsGrid.gameObject, true);
        NGUITools.SetActive(skins3dGroup, true);

        // The grid can be rebuilt by later reloads, so the selection and the cell list are cleared
        // before new cells are added.
        selectedCell = null;
        cells.Clear();

        var skinsList = SkinData.Instance.SkinItems;
        if (skinsList != null)
        {
            List<SkinItem> skinItemsToRemove = new List<SkinItem>();
            for (int i = 0; i < skinsList.Count; i++)
            {
                var skinItem = skinsList[i];
                // A skin is dropped only when it is flagged to hide until obtained and is still
                // locked; unlocked ones stay.
                if (skinItem != null && skinItem.HideIfWasNotObtained && !SkinData.Instance.IsSkinUnlocked(skinItem.SkinType))
                {
                    skinItemsToRemove.Add(skinItem);
                }
            }

            // Skins marked hide-if-not-obtained are removed from the copy that SkinItems returns.
            // Removal is done after the loop so indexing is not upset while iterating.
            skinItemsToRemove.ForEach(si => skinsList.Remove(si));
        }

        // Fifteen NONE placeholders are inserted at indices 4, 8 and so on, clamped to the list
        // length. Each insert changes the count, so later positions count the placeholders already
        // added, and once the list runs out the placeholders gather at the end. This writes
        // only into the local copy.
        for (int i = 1; i <= 15; i++)
        {
            // For example, with 5 skins the first NONE lands at index 4, and the other 14 fall
            // past the end and are appended, giving 20 entries.
            var index = Mathf.Clamp(i * 4, 0, skinsList.Count);
            skinsList.Insert(index ,new SkinItem(ESkinType.NONE));
        }

        // Cloning runs with hideInactive off and repositioning runs with it on, so inactive clones
        // leave no gaps in the layout.
        skinsGrid.hideInactive = false;
        var cellObjects = UIManager.CloneChildrens(skinsGrid.transform, skinsList.Count);
        skinsGrid.hideInactive = true;
        skinsGrid.Reposition();
        NGUITools.AddWidgetCollider(skinsGrid.gameObject, true);

        // One 3D model is cloned per cell. Each is anchored to its cell and pointed at the icon
        // prefab for the skin, and touch-drag rotation is turned off so dragging moves the scroll
        // instead of the model.
        var group3dTransforms = UIManager.CloneChildrens(skins3dGroup.transform, cellObjects.Count);
        for (int i = 0; i < cellObjects.Count; i++)
        {
            var skin = skinsList[i].SkinType;
            var cell = cellObjects[i];
            var model3d = group3dTransforms[i];

            var uiSkinShopProductCell = cell.GetComponent<UISkinShopProductCell>();
                
            uiSkinShopProductCell.cell3dTransform = model3d.transform;
            var anchor = model3d.GetComponent<UIAnchor>();
            anchor.container = cell;
            
            uiSkinShopProductCell.cell3dModelPrefabInstance = model3d.GetComponentInChildren<PrefabInstance>();
            uiSkinShopProductCell.cell3dModelPrefabInstance.PrefabPath = ResourcesStrings.GetUnit3dIconPrefabPath(EPlayerRoleType.WOMAN, skin);
            var touchDragRotation = uiSkinShopProductCell.cell3dModelPrefabInstance.GetComponentInChildren<TouchDragRotation>(true);
            if (touchDragRotation != null)
            {
                touchDragRotation.IsEnabled = false;
            }
            // The n slices together run from -delta/2 to 1+delta/2, so the scrollbar values 0 and
            // 1 fall inside the first and last cells. With 4 cells, delta is 0.25 and each slice
            // is 0.3125 wide: cell 3 covers 0.8125 to 1.125.
            var delta = 1f / cellObjects.Count;
            uiSkinShopProductCell.selectionRangeMin = Mathf.Lerp(-delta / 2f, 1f + delta / 2f, i / (float)cellObjects.Count);
            uiSkinShopProductCell.selectionRangeMax = Mathf.Lerp(-delta / 2f, 1f + delta / 2f, (i + 1) / (float)cellObjects.Count);
            uiSkinShopProductCell.skin = skin;
            uiSkinShopProductCell.IsSelected = false;
            uiSkinShopProductCell.IsUnlocked = SkinData.Instance.IsSkinUnlocked(skin);

            this.cells.Add(uiSkinShopProductCell);
        }

        // The scroll is reset first; the scrollbar is then moved to the current skin's cell so
        // that it starts selected. If the current skin has no cell, the index is -1 and the value
        // stays at the reset position.
        skinsScroll.ResetPosition();
        var selectedCellIndex = cells.FindIndex(c => c.skin == SkinData.Instance.CurrentSkin);
        var selectedCellDragAmount = CalculateDragAmountForCellAtIndex(selectedCellIndex);
        skinsScroll.horizontalScrollBar.value = selectedCellDragAmount;
        
        UpdateSelection();
        UpdateButtons();
        UpdateUnlockedSkinsLabel();
        UpdateSkinTitle();
    }
    
    void UpdateUnlockedSkinsLabel()
    {
        // Counts unlocked skins from SkinData, but takes the total from the grid's sorted cells.
        var unlockedCount = SkinData.Instance.CurrentUnlockedSkins.Count;
        var totalCount = skinsGrid.GetSortedCells().Count;
        
        var text = string.Format("{0}/{1}", unlockedCount, totalCount);
        unlockedSkinsLabel.InitializeLabelWithTextSafely(text);
    }

    /// <summary>
    /// Does nothing when no cell is selected. For a locked skin, a game-currency shop item takes
    /// priority. Otherwise the store product's price label is used and the no-ads group updated,
    /// and if neither exists the purchase button is hidden. The GetActive checks avoid calling
    /// SetActive when the state already matches.
    /// </summary>
    void UpdateButtons()
    {
        if (selectedCell != null)
        {
            if (selectedCell.IsUnlocked)
            {
                if (NGUITools.GetActive(purchaseButton.gameObject))
                {
                    NGUITools.SetActive(purchaseButton.gameObject, false);
                }
                if (!NGUITools.GetActive(playButton.gameObject))
                {
                    NGUITools.SetActive(playButton.gameObject, true);
                }
            }
            else
            {
                if (NGUITools.GetActive(playButton.gameObject))
                {
                    NGUITools.SetActive(playButton.gameObject, false);
                }

                var shopItem = ShopData<SkinShopData>.Instance.GetSufficientShopItem((int)selectedCell.skin);
                if (shopItem != null)
                {
                    purchaseButton.InitializeWidgetWithIngameCurrencyPriceSafely((int)shopItem.price, ResourcesStrings.GetMoneyIconPrefabPath(shopItem.moneyType));   
                }
                else
                {
                    // The extra argument 0 is passed only here; TryPurchase looks up the same
                    // product without it.
                    var noAdsProduct = InAppPurchasesManager.GetSufficientProduct(ERewardType.SKIN, new List<int>{(int)selectedCell.skin}, 0);
                    if (noAdsProduct != null)
                    {
                        purchaseButton.InitializeWidgetWithTitleSafely(noAdsProduct.storePriceLabel);
                        UpdateNoAdsUI(noAdsProduct);
                    }
                    else if (NGUITools.GetActive(purchaseButton.gameObject))
                    {
                        NGUITools.SetActive(purchaseButton.gameObject, false);
                    }   
                }
            }
          
        }
    }

    /// <summary>
    /// The no-ads group is shown only while ads can still appear and this product is marked as
    /// disabling ads.
    /// </summary>
    void UpdateNoAdsUI(InAppPurchaseProduct inAppPurchaseProduct)
    {
        if (AdsData.Instance.CanShowInterstitialOrBanner && inAppPurchaseProduct.PurchaseCanDisableAD)
        {
            NGUITools.SetActive(noAdsGroupTransform.gameObject, true);
        }
        else
        {
            HideNoAdsUI();   
        }
    }

    void HideNoAdsUI()
    {
        NGUITools.SetActive(noAdsGroupTransform.gameObject, false);
    }

    void UpdateSkinTitle()
    {
        if (selectedCell != null)
        {
            skinTitleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedSkinTitle(selectedCell.skin));
        }
    }

    /// <summary>
    /// Saves the selected skin as current, if there is one, then leaves the screen the same way as
    /// the Back button.
    /// </summary>
    public void OnPlayButton()
    {
        if (selectedCell != null)
        {
            SkinData.Instance.CurrentSkin = selectedCell.skin;
        }
        OnBackButton();
    }

    public void OnBackButton()
    {
        ScreensManager.Instance.PopScreen();
    }

    public void OnPurchaseButton()
    {
        if (selectedCell != null)
        {
            TryPurchase(selectedCell.skin);
        }
    }

    /// <summary>
    /// Game-currency items are tried first. If money is short, a retry of this same purchase is
    /// stored in OnInAppPurchasedAction before a currency purchase is suggested. Without a shop
    /// item, the matching store product is bought by its store id, and its result returns through
    /// OnInAppPurchaseCompleted.
    /// </summary>
    public void TryPurchase(ESkinType skin)
    {
        var shopItem = ShopData<SkinShopData>.Instance.GetSufficientShopItem((int)skin);
        if (shopItem != null)
        {
            if (UserData.Instance.HasEnoughMoneyFor(shopItem))
            {
                UserData.Instance.Purchase(shopItem);
                ProcessSkinPurchaseCompleted();
            }
            else
            {
                OnInAppPurchasedAction = () => TryPurchase(skin);
                SuggestInAppPurchase((int)shopItem.price, shopItem.moneyType);   
            }    
        }
        else
        {
            var inAppPurchaseProduct = InAppPurchasesManager.GetSufficientProduct(ERewardType.SKIN, new List<int>{(int)skin});
            if (inAppPurchaseProduct != null)
            {
                InAppPurchasesManager.PurchaseProductById(inAppPurchaseProduct.StoreProductId);
            }
        }
    }

    /// <summary>
    /// Reads the unlock state again from SkinData instead of assuming success, then refreshes the
    /// money count, the buttons and the counter label, and plays the purchase sound.
    /// </summary>
    protected void ProcessSkinPurchaseCompleted()
    {
        if (selectedCell != null)
        {
            selectedCell.IsUnlocked = SkinData.Instance.IsSkinUnlocked(selectedCell.skin);
        }
        MoneyModalWindowUIManager.Instance.UpdateMoneyCount();
        UpdateButtons();
        UpdateUnlockedSkinsLabel();
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buySkin);
    }

    /// <summary>
    /// Only purchases whose rewards include a skin refresh the shop; other products are left to the
    /// base handler.
    /// </summary>
    protected override void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
    {
        base.OnInAppPurchaseCompleted(purchaseProduct);
        if (purchaseProduct.rewardsProfit.Any(r => r.rewardType == ERewardType.SKIN))
        {
            ProcessSkinPurchaseCompleted();
            UpdateNoAdsUI(purchaseProduct);
        }
        
    }

    /// <summary>
    /// For a skin reward, the refresh is invoked by method name one second later, so renaming the
    /// deferred method would break it without an error.
    /// </summary>
    protected void OnUserConfirmiSmartNewsReview()
    {
        if (AdsData.Instance.smartNewsReviewReward.rewardType == ERewardType.SKIN)
        {
            Invoke("OnUserConfirmiSmartNewsReviewDeferredAction", 1f);
        }
    }

    /// <summary>
    /// Scrolls to the rewarded skin's cell and selects it. If no cell matches, the index is -1 and
    /// the scroll stays at its reset position. The selected cell's unlock state is then read again,
    /// and the buttons and title redrawn.
    /// </summary>
    private void OnUserConfirmiSmartNewsReviewDeferredAction()
    {
        UpdateUnlockedSkinsLabel();
        skinsScroll.ResetPosition();
        var selectedCellIndex = cells.FindIndex(c => (int)c.skin == AdsData.Instance.smartNewsReviewReward.rewardEntityType);
        var selectedCellDragAmount = CalculateDragAmountForCellAtIndex(selectedCellIndex);
        skinsScroll.horizontalScrollBar.value = selectedCellDragAmount;
        
        UpdateSelection();
        
        if (selectedCell != null)
        {
            selectedCell.IsUnlocked = SkinData.Instance.IsSkinUnlocked(selectedCell.skin);
        }
        UpdateButtons();
        UpdateSkinTitle();
    }
}
