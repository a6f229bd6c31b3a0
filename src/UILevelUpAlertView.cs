/*
 * Plays a staged level-up alert that lists money, weapon, perk and health rewards. ShowAlert
 * gathers the rewards for the new level, sorts them and passes them through UIAlertViewFactory to
 * Show. Show fills one cell per reward in a scroll view grid and keeps each cell controller in a
 * list. Present hides the decorative parts and reveals them one after another by chaining NGUI
 * tweeners through their finished callbacks: ribbon, then skull, weapons and title, then chain,
 * then the level number, then the content group. When the last tween ends, it shows the rewards,
 * animates every stored cell and schedules the confirmation button.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using Extensions;


[ExecuteInEditMode]
public class UILevelUpAlertView : UIAlertViewControllerBase 
{
    #region Inspector paraeters
    [SerializeField]
    protected Transform  redRibbonTransform;

    [SerializeField]
    protected Transform skullTransform;
    [SerializeField]
    protected WeaponAnimationData[] weaponsAnimationData;

    [SerializeField]
    protected Transform chainTransform;

    [SerializeField]
    protected UILabel levelUILabel;

    [SerializeField]
    protected UIScrollView rewardsUIScrollView;
    [SerializeField]
    protected UIGridExt rewardsUIGridExt;


    [SerializeField]
    protected Vector3 skullDefaultPosition = Vector3.zero;

    [SerializeField]
    protected Vector3 chainDefaultPosition = Vector3.zero;

    [SerializeField]
    protected Vector3 contentDefaultPosition = Vector3.zero;

    [SerializeField]
    protected Vector3 levelDefaultPosition = Vector3.zero;
    #endregion

    #region Private members

    /// <summary>
    /// Filled by Show and read by the last step of Present to play each cell's appearance
    /// animation.
    /// </summary>
    private List<LevelUpRewardCellUIController> levelUpRewardsCellsUIControllers = new List<LevelUpRewardCellUIController>();

    /// <summary>
    /// Base duration in seconds. Most tweens use it once or doubled (0.666 s).
    /// </summary>
    private const float ANIMATION_TIME = 0.333f;
    #endregion


    /// <summary>
    /// Called by the factory with the array built in ShowAlert. The level number is written as
    /// plain text.
    /// </summary>
    public void Show(string alertTitleString_, int newLevel,
                     List<RewardItem> rewards, 
                    KeyValuePair<string,string> confirmationBtnTitleIconPair_)
    {
        levelUILabel.InitializeLabelWithTextSafely(newLevel.ToString());

        //clone required rewards cells
        List<GameObject> clonedCells = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);


        // The loop stops at the shorter of the cloned cells and the rewards. Null cells and cells
        // without a LevelUpRewardCellUIController are skipped and not stored.
        for (int i = 0; i < clonedCells.Count && i < rewards.Count; i++)
        {

            GameObject cell = clonedCells[i];

            if (cell)
            {
                LevelUpRewardCellUIController levelUpRewardCell = cell.GetComponent<LevelUpRewardCellUIController>();

                if (levelUpRewardCell)
                {
                    levelUpRewardCell.Setup(rewards[i]);

                    levelUpRewardsCellsUIControllers.Add(levelUpRewardCell);
                }
            }
        }

        
        // The layout is done here and the scroll view is reset again in Present once the grid is
        // active.
        rewardsUIGridExt.Reposition();
        rewardsUIScrollView.ResetPosition();


        //show
        base.Show(alertTitleString_, confirmationBtnTitleIconPair_, null, false);
    }

    /// <summary>
    /// lastlevel only affects the money multiplier. Weapons and perks are matched against newLevel
    /// alone, so a level jumped over adds none of its weapons or perks.
    /// </summary>
    public static void ShowAlert(int newLevel, int lastlevel, int maxHealthDelta,
                                    GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {

        //prepare and show alert using Factory
        UIAlertViewFactory.Instance.PrepareToShow();

        //calculate money count
        int moneyMultiplyer = Mathf.Clamp(newLevel - lastlevel, 
                                            1, 
                                            newLevel);

        // The multiplier is newLevel - lastlevel, held between 1 and newLevel. Going from 3 to 5
        // gives 2, so a money count of 100 becomes 200, while a repeated or lower level still
        // gives 1.
        List<RewardItem> levelUpRewards = new List<RewardItem>();

        //add money
        foreach (RewardItem moneyReward in GameData.Instance.LevelUpMoneyRewards)
        {
            RewardItem reward = new RewardItem(moneyReward);
            // The multiplication is applied to the newly constructed RewardItem, not to the entry
            // in GameData.LevelUpMoneyRewards.
            reward.rewardEntityCount *= moneyMultiplyer;

            levelUpRewards.Add(reward);
        }

        //add weapon rewards
        for (int i = 0; i < WeaponData.Instance.WeaponItems.Count; i++)
        {
            WeaponItem weaponItem = WeaponData.Instance.WeaponItems[i];
            int requiredLevel = weaponItem.RequiredLevel;

            // Only an exact level match adds the weapon. Its type is stored as an int in
            // rewardEntityType, with a count of 0.
            if (requiredLevel == newLevel)
            {
                // create and add new rewardItem
                RewardItem rewardItem = new RewardItem();
                rewardItem.rewardType = ERewardType.WEAPON;
                rewardItem.rewardEntityType = (int)weaponItem.WeaponType;
                rewardItem.rewardEntityCount = 0;

                levelUpRewards.Add(rewardItem);
            }
        }

        //add perk rewrds
        List<PerkItem> perkItems = new List<PerkItem>(PerkData.Instance.PerkItems);

        // Keeps only perks whose TranslateToPerkType is UNDEFINED. Since this is a new list,
        // PerkData's own list is not changed.
        perkItems.RemoveAll(pi => pi.TranslateToPerkType != EPerkType.UNDEFINED);

        for (int i = 0; i < perkItems.Count; i++)
        {
            PerkItem perkItem = perkItems[i];
            int requiredLevel = perkItem.RequiredLevel;

            if (requiredLevel == newLevel)
            {
                // create and add new rewardItem
                RewardItem rewardItem = new RewardItem();

                rewardItem.rewardType = ERewardType.PERK;
                rewardItem.rewardEntityType = (int)perkItem.PerkType;
                rewardItem.rewardEntityCount = 0;

                levelUpRewards.Add(rewardItem);
            }
        }

        //add health
        RewardItem healthReward = new RewardItem();
        // The health entry is always added, even when maxHealthDelta is 0. Its rewardEntityType is
        // not set here.
        healthReward.rewardType = ERewardType.LIVES;
        healthReward.rewardEntityCount = maxHealthDelta;
        levelUpRewards.Add(healthReward);



        // Sorts by the numeric value of rewardType, then by rewardEntityType within one type.
        // Display order therefore follows the ERewardType values, not the order the rewards were
        // added.
        levelUpRewards.Sort((x, y) => {
                                return  x.rewardType == y.rewardType ? 
                                          x.rewardEntityType.CompareTo(y.rewardEntityType) : 
                                          ((int)x.rewardType).CompareTo((int)y.rewardType);
        });


        string titleString = GameStrings.GetLocalizedString(GameStrings.LevelUp_TitleAV);


        // The order must match Show's parameters: title, level, rewards, confirmation pair.
        object[] showDataParams = new object[] {   titleString,
                                                newLevel, 
                                                levelUpRewards, 
                                                new KeyValuePair<string, string>(GameStrings.GetLocalizedString(GameStrings.LevelUp_BtnTitleAV), string.Empty)
                                            };

        UIAlertViewFactory.Instance.ShowAlertGeneric<UILevelUpAlertView>(   showDataParams,
                                                                alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_,
                                                                "Prefabs/UI/AlertViews/UILevelUpAlertView", false, false
        );
    }



    /// <summary>
    /// Replaces the base appear animation. Each step is configured and sampled at 0 so its start
    /// state shows at once, and its finished callback starts the next step; oneShot makes each
    /// callback run only once.
    /// </summary>
    protected override void Present()
    {
        #region New code

        // Listeners are notified before any element is hidden or moved.
        if (onAlertViewWillAppear != null)
        {
            onAlertViewWillAppear(this);
        }
        //nested tweener is not playing because of AlphaTween on parent - reset ParentTweener to beginning and disable it
        UIMultiAlphaTween parentTweener = gameObject.GetComponentInChildren<UIMultiAlphaTween>();
        if (parentTweener != null)
        {
            // GetComponentInChildren also checks this object itself, so a tweener on the alert
            // root is caught too.
            parentTweener.ResetToBeginning();
            parentTweener.enabled = false;
        }

        isDisappearAnimationPlaying = false;
        isAppearAnimationPlaying = true;




        // The label's alpha tweener is created with zero duration and sampled at its end with to =
        // 0, which hides the number at once. The chain step later reuses this same tweener to fade
        // the number in.
        TweenAlpha levelTweenAlpha = UITweener.Begin<TweenAlpha>(levelUILabel.cachedGameObject, 0.0f);
        levelTweenAlpha.delay = 0.0f;
        levelTweenAlpha.to = 0.0f;
        levelTweenAlpha.Sample(1.0f, false);


        // Everything revealed later is hidden now, so nothing appears before its own step
        // activates it.
        NGUITools.SetActive(skullTransform.gameObject, false);
        NGUITools.SetActive(titleLabel.gameObject, false);
        NGUITools.SetActive(chainTransform.gameObject, false);

        NGUITools.SetActive(contentGroupTransform.gameObject, false);
        NGUITools.SetActive(rewardsUIGridExt.gameObject, false);

        if(weaponsAnimationData != null && weaponsAnimationData.Length > 0)
        {
            for(int i = 0; i < weaponsAnimationData.Length; i++)
            {
                WeaponAnimationData data = weaponsAnimationData[i];

                if(data != null && data.weaponTransform)
                {
                    NGUITools.SetActive(data.weaponTransform.gameObject, false);
                }
            }
        }
        //red ribon
        UIMultiAlphaTween redRibbonTweenAlpha = UITweener.Begin<UIMultiAlphaTween>(redRibbonTransform.gameObject, ANIMATION_TIME);
        // Step 1: the ribbon fades from 0 to 1 over 0.333 s. Every later step starts from a
        // finished callback.
        redRibbonTweenAlpha.delay = 0.0f;
        redRibbonTweenAlpha.from = 0.0f;
        redRibbonTweenAlpha.to = 1.0f;
        redRibbonTweenAlpha.method = UITweener.Method.EaseIn;
        redRibbonTweenAlpha.style = UITweener.Style.Once;


        // Step 2, when the ribbon finishes: the skull, the weapons and the title start together.
        redRibbonTweenAlpha.SetOnFinished(new EventDelegate(() =>
        {
            //skull
            NGUITools.SetActive(skullTransform.gameObject, true);
            // The skull moves from skullDefaultPosition to the origin over 0.4 s.
            TweenPosition skullTweenPosition = UITweener.Begin<TweenPosition>(skullTransform.gameObject, 0.4f);
            skullTweenPosition.delay = 0.0f;
            skullTweenPosition.from = skullDefaultPosition;
            skullTweenPosition.to = Vector3.zero;
            skullTweenPosition.method = UITweener.Method.EaseIn;
            skullTweenPosition.style = UITweener.Style.Once;
            skullTweenPosition.Sample(0.0f, false);


            //animate weapons images
            if (weaponsAnimationData != null && weaponsAnimationData.Length > 0)
            {
                for (int i = 0; i < weaponsAnimationData.Length; i++)
                {
                    WeaponAnimationData data = weaponsAnimationData[i];

                    if (data != null && data.weaponTransform)
                    {
                        NGUITools.SetActive(data.weaponTransform.gameObject, true);

                        TweenPosition weaponTweenPosition = UITweener.Begin<TweenPosition>(data.weaponTransform.gameObject, 2.0f * ANIMATION_TIME);
                        // Weapons alternate by index: even ones start after 0.033 s and odd ones
                        // after 0.166 s, and each bounces in over 0.666 s.
                        weaponTweenPosition.delay = (i % 2 == 0) ? 0.033f : 0.166f;
                        weaponTweenPosition.from = data.defaultWeaponPosition;
                        weaponTweenPosition.to = Vector3.zero;
                        weaponTweenPosition.method = UITweener.Method.BounceIn;
                        weaponTweenPosition.style = UITweener.Style.Once;
                        weaponTweenPosition.Sample(0.0f, false);
                    }
                }
            }


            //title
            NGUITools.SetActive(titleLabel.gameObject, true);
            // The title fades in over 0.2 s while scaling from zero to full size over 0.333 s.
            // Only the end of the scale tween moves the sequence on.
            TweenAlpha titleTweenAlpha = UITweener.Begin<TweenAlpha>(titleLabel.cachedGameObject, 0.2f);
            titleTweenAlpha.delay = 0.0f;
            titleTweenAlpha.from = 0.0f;
            titleTweenAlpha.to = 1.0f;
            titleTweenAlpha.method = UITweener.Method.EaseIn;
            titleTweenAlpha.style = UITweener.Style.Once;
            titleTweenAlpha.Sample(0.0f, false);

            TweenScale titleTweenScale = UITweener.Begin<TweenScale>(titleLabel.cachedGameObject, ANIMATION_TIME);
            titleTweenScale.delay = 0.0f;
            titleTweenScale.from = Vector3.zero;
            titleTweenScale.to = Vector3.one;
            titleTweenScale.method = UITweener.Method.BounceIn;
            titleTweenScale.style = UITweener.Style.Once;


            // Step 3: the chain slides from chainDefaultPosition to the origin over 0.333 s.
            titleTweenScale.SetOnFinished(new EventDelegate(() => {
                //chain
                NGUITools.SetActive(chainTransform.gameObject, true);
                TweenPosition chainTweenPosition = UITweener.Begin<TweenPosition>(chainTransform.gameObject, ANIMATION_TIME);
                chainTweenPosition.delay = 0.0f;
                chainTweenPosition.from = chainDefaultPosition;
                chainTweenPosition.to = Vector3.zero;
                chainTweenPosition.method = UITweener.Method.EaseIn;
                chainTweenPosition.style = UITweener.Style.Once;


                // Step 4: the level number fades in and moves from levelDefaultPosition while
                // shrinking from five times its size to normal, all over 0.333 s.
                chainTweenPosition.SetOnFinished(new EventDelegate(() =>
                {
                    levelTweenAlpha.delay = levelTweenAlpha.delay;
                    levelTweenAlpha.to = 1.0f;
                    levelTweenAlpha.PlayForward();


                    TweenPosition levelTweenPosition = UITweener.Begin<TweenPosition>(levelUILabel.cachedGameObject, ANIMATION_TIME);
                    // levelTweenAlpha.delay is still 0 from when the label was hidden, so the
                    // position and scale tweens start together with the fade.
                    levelTweenPosition.delay = levelTweenAlpha.delay;
                    levelTweenPosition.from = levelDefaultPosition;
                    levelTweenPosition.to = Vector3.zero;
                    levelTweenPosition.method = UITweener.Method.Linear;
                    levelTweenPosition.style = UITweener.Style.Once;
                    levelTweenPosition.Sample(0.0f, false);


                    TweenScale levelTweenScale = UITweener.Begin<TweenScale>(levelUILabel.cachedGameObject, ANIMATION_TIME);
                    levelTweenScale.delay = levelTweenAlpha.delay;
                    levelTweenScale.from = Vector3.one * 5.0f;
                    levelTweenScale.to = Vector3.one;
                    levelTweenScale.method = UITweener.Method.Linear;
                    levelTweenScale.style = UITweener.Style.Once;

                    // Step 5, after the level scale finishes: the content group bounces in from
                    // contentDefaultPosition over 0.666 s.
                    levelTweenScale.SetOnFinished(new EventDelegate(() => {

                        NGUITools.SetActive(contentGroupTransform.gameObject, true);
                        TweenPosition contentGroupTweenPosition = UITweener.Begin<TweenPosition>(contentGroupTransform.gameObject, ANIMATION_TIME * 2.0f);
                        contentGroupTweenPosition.delay = 0.0f;
                        contentGroupTweenPosition.from = contentDefaultPosition;
                        contentGroupTweenPosition.to = Vector3.zero;
                        contentGroupTweenPosition.method = UITweener.Method.BounceIn;
                        contentGroupTweenPosition.style = UITweener.Style.Once;

                        contentGroupTweenPosition.SetOnFinished(new EventDelegate(() => {

                            NGUITools.SetActive(rewardsUIGridExt.gameObject, true); //now well reposition scroll view

                            // The scroll view is reset only after the grid is active again.
                            rewardsUIScrollView.ResetPosition();


                            // OnAppear runs before the cells and the button animate.
                            OnAppear();


                            float appearingTime = ANIMATION_TIME;
                            float delayBetweenAnimations = 0.0f;

                            // Every stored cell gets the same 0.333 s duration and 0 delay, so all
                            // cells start together.
                            for (int i = 0; i < levelUpRewardsCellsUIControllers.Count; i++)
                            {
                                LevelUpRewardCellUIController cell = levelUpRewardsCellsUIControllers[i];
                                if(cell) cell.ShowAppearanceAnimation(appearingTime, delayBetweenAnimations);
                            }


                            float oncomingTime = 0.1f;
                            // Invoke calls the button's Show method by name after 0.333 + 0 + 0.1
                            // = 0.433 s, just after the cell animations end.
                            confirmationButton.Invoke("Show", appearingTime + delayBetweenAnimations + oncomingTime);
                        }) { oneShot = true });
                        contentGroupTweenPosition.Sample(0.0f, false);

                    }) { oneShot = true });
                    levelTweenScale.Sample(0.0f, false);
                }) { oneShot = true });

                chainTweenPosition.Sample(0.0f, false);

            }) { oneShot = true });

            titleTweenScale.Sample(0.0f, false);

        }) { oneShot = true });

        // Sampling at 0 applies the ribbon's start alpha of 0 before the first frame.
        redRibbonTweenAlpha.Sample(0.0f, false);


        // The sound plays at the start of the sequence, not at its end.
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow);

        #endregion
    }

    /// <summary>
    /// Only sets up the 3D camera; base.Reposition is not called.
    /// </summary>
    protected override void Reposition()
    {
        Setup3DCamera();
    }

    /// <summary>
    /// Left empty, so the view keeps its buttons where the prefab places them.
    /// </summary>
    protected override void RepositionOfButtons() { }
}
