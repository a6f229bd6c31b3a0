/*
 * Decides which timed special offer (pack) the player sees and keeps each offer's progress in
 * PlayerPrefs. PackOfferData.Init links offer types to in-app products by store id suffix and
 * reloads every PackOfferItem from its saved record and the clock. It then walks a fixed chain so
 * the starter, gold, increasing and popular offers open one after another. Each PackOfferItem is a
 * small state machine. Every transition is stamped with Now() and written back under that item's
 * own key. Non-sandbox game ends advance per-offer counters, and FinishCurrentOffer closes the
 * shown offer and runs Init again to pick the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SyvaNix.Common;

// data for special offers that show user after few games === called packs ===
public class PackOfferData : PrefabSingletone<PackOfferData>, IUserData
{
    [SerializeField]
    PackOfferItem[] offers;

    /// <summary>
    /// Rebuilt on every Init from offers; the lookups of the four fixed types in Init throw if one
    /// is missing, and Add throws if two offers share a type.
    /// </summary>
    Dictionary<EOffersType, PackOfferItem> offersDict = new Dictionary<EOffersType, PackOfferItem>();

    [SerializeField]
    PackOfferItem currentShowOffer;

    [SerializeField]
    public bool UseMockDateTime;

    [SerializeField]
    public string MockDateTimeNow = "01/01/2017 15:30";

    Dictionary<EOffersType, string> offersInAppsId = new Dictionary<EOffersType, string>
    {
        { EOffersType.STARTER_PACK, "starterpack" },
        { EOffersType.GAME_IS_INCRASING, "offer01" },
        { EOffersType.GAME_IS_POPULAR_IN_OTHER_COUNTRIES, "offer02" },
        { EOffersType.GOLD_PACK, "grandpack" }
    };

    Dictionary<EOffersType, InAppPurchaseProduct> offersInAppsProducts = new Dictionary<EOffersType, InAppPurchaseProduct> { };

    public static PackOfferData Instance
    {
        get { return GetInstance("Prefabs/GameData/PackOfferData"); }
    }

    public PackOfferItem[] Offers
    {
        get { return offers; }
    }

    // current show pack in game
    public PackOfferItem CurrentShowOffer
    {
        get { return currentShowOffer; }
    }


    public Dictionary<EOffersType, InAppPurchaseProduct> OffersInAppsProducts
    {
        get { return offersInAppsProducts; }
    }



    [ContextMenu("InitData")]
    public void Init()
    {
        // Cleared first because Init runs again from FinishCurrentOffer, and Add would throw on
        // keys left from the previous run.
        offersInAppsProducts.Clear();
        foreach (KeyValuePair<EOffersType, string> pair in offersInAppsId)
        {
            // Takes the first product whose store id ends with the suffix; the break keeps a later
            // match from being added under the same key.
            for(int i =0; i< InAppPurchaseShopData.Instance.InAppPurchaseProducts.Count; i++)
            {
                if (InAppPurchaseShopData.Instance.InAppPurchaseProducts[i].StoreProductId.EndsWith(pair.Value))
                {
                    offersInAppsProducts.Add(pair.Key, InAppPurchaseShopData.Instance.InAppPurchaseProducts[i]);
                    break;
                }

            }
        }

        // A suffix with no matching product leaves the counts unequal, which is only logged; that
        // type simply gets no product entry.
        if (offersInAppsId.Count != offersInAppsProducts.Count)
        {
            LogWraper.LogError("UIOfferWidget: OnEnable: prodcut list doent much id list! Check!");
        }

        offersDict.Clear();
        for (int i = 0; i < offers.Length; i++)
        {
            // Each item reloads its record and applies elapsed-time transitions before the chain
            // below reads its state.
            offers[i].Init();
            offersDict.Add(offers[i].Type,offers[i]); // fill dict for easy get offer by type
        }

        // Reset so that no earlier offer is reported when nothing ends up in SHOW.
        currentShowOffer = null;

        PackOfferItem offerStarter = offersDict[EOffersType.STARTER_PACK];
        PackOfferItem offerGold = offersDict[EOffersType.GOLD_PACK];
        PackOfferItem offerIncreasing = offersDict[EOffersType.GAME_IS_INCRASING];
        PackOfferItem offerPopular = offersDict[EOffersType.GAME_IS_POPULAR_IN_OTHER_COUNTRIES];

        // The starter offer is evaluated on every call; gold is evaluated only once starter has
        // reached FINISHED.
        CommonOfferLogic(offerStarter);
        if (offerStarter.InFinishedState)
        {
            CommonOfferLogic(offerGold);
        }

        // The increasing offer starts only when gold is finished or between repeats, so it never
        // runs while gold is undefined, waiting, due or showing.
        if (offerGold.InFinishedState || offerGold.InState(EOfferState.IN_REPEAT_WAIT) || offerGold.InState(EOfferState.WAIT_OTHER_OFFERS))
        {
            CommonOfferLogic(offerIncreasing);
        }

        // The popular offer also needs the increasing offer finished, so the later offers follow
        // each other in order.
        if (offerGold.InFinishedState || offerGold.InState(EOfferState.IN_REPEAT_WAIT) || offerGold.InState(EOfferState.WAIT_OTHER_OFFERS))
        {
            if (offerIncreasing.InFinishedState)
            {
                CommonOfferLogic(offerPopular);
            }
        }

        // if one popup in repeat wait state we need shodow it again only after all pokups finished
        if (offerGold.InState(EOfferState.IN_REPEAT_WAIT))
        {
            // Gold's repeat wait is parked in WAIT_OTHER_OFFERS while either later offer is
            // unfinished; PackOfferItem.Init does not time that state, so gold cannot come back in
            // the middle of their sequence.
            if (!offerIncreasing.InFinishedState || !offerPopular.InFinishedState)
            {
                offerGold.ChangeState(EOfferState.WAIT_OTHER_OFFERS);
            }
        }

        if (offerGold.InState(EOfferState.WAIT_OTHER_OFFERS))
        {
            if (offerIncreasing.InFinishedState && offerPopular.InFinishedState)
            {
                // Going to IN_WAIT restamps StartWaitingTime, so gold's next show comes
                // TimeBeforeShowInHours after this call, not after the old repeat timer.
                offerGold.ChangeState(EOfferState.IN_WAIT); // reset wait time only then it time is ==== and rewards are unlocked )
            }
        }


        for (int i = 0; i < offers.Length; i++)
        {
            // The first SHOW offer in array order becomes current, and the early return means
            // notifications are scheduled only when nothing is showing.
            if (offers[i].InState(EOfferState.SHOW)) { currentShowOffer = offers[i]; return; } // if offer is show return
        }

        NotificationsManager.Instance.SheduleOffersNotifications();
    }

    public void FinishCurrentOffer()
    {
        // Nothing in these two classes moves an offer out of FINISHED, so a shown offer closed
        // here never repeats, even with RepeatOffer set.
        if (CurrentShowOffer != null)
        {
            CurrentShowOffer.SetFinished();
        }

        Init(); // update state for all offers by current datetime
    }

    void CommonOfferLogic(PackOfferItem offer)
    {
        // A failed reward check finishes the offer for good, even while it waits. A fresh UNDEF
        // offer only starts its wait in this call, so it needs another Init after the wait elapses
        // before it reaches SHOW.
        if (offer.CheckingRewardsIsSuccess()) // if rewars dont are ok don't show pack 
        {
            offer.SetWaitingIfUndefined();
            offer.SetShowIfReady();
        }
        else
        {
            offer.SetFinished();
        }
    }

    void OnEnable()
    {
        // Paired with the detach in OnDisable, so enabling the instance again does not add a
        // second listener.
        MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnd);
    }

    void OnDisable()
    {
        MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnd);
    }

    void OnGameEnd(OnGameEndedMessage message)
    {
        // Every non-sandbox game end reaches each offer, but only IN_WAIT offers with a positive
        // game threshold count it.
        if (message.type == EGameModeType.Sandbox) return;
        for (int i = 0; i < offers.Length; i++)
        {
            offers[i].IncrementNotSandboxGames();
        }
    }


    public DateTime Now()
    {
        return DateTime.Now;
    }

    [ContextMenu("Clear prefs about offers")]
    public void ClearOffersPrefs()
    {
        // Deletes only the saved records; the in-memory states remain until the next Init, which
        // restarts each offer as UNDEF.
        for (int i = 0; i < offers.Length; i++)
        {
            offers[i].ClearPref();
        }
    }

    [ContextMenu("Send Fake EndGame")]
    void SendFakeEndGame()
    {
        // KillingTram is not Sandbox, so this advances the counters exactly like a real game end.
        MessageSystem.SendValueMessage(new OnGameEndedMessage() 
        { 
            type = EGameModeType.KillingTram
        });
    }
}

[Serializable]
public class PackOfferItem
{
    [SerializeField]
    string OfferName;

    [SerializeField]
    EOffersType type;
    public EOffersType Type { get { return type; } }

    [SerializeField]
    RewardItem[] consumableRewards;                     // for offer rewards are getting instayntyy(type 1)
    public RewardItem[] ConsumableRewards { get { return consumableRewards; } }

    [SerializeField]
    int checkRewardsCountBeforeShow;                    // for this rewards (patrons or weapons) we need cheked show or now;
    public int CheckRewardsCountBeforeShow { get { return checkRewardsCountBeforeShow; } }

    [SerializeField]
    RewardItem[] rewardsToCheckBeforeShow;              
    public RewardItem[] RewardsToCheckBeforeShow { get { return rewardsToCheckBeforeShow; } }

    /// <summary>
    /// The game-count trigger out of IN_WAIT, separate from the time trigger; zero disables it.
    /// </summary>
    [SerializeField]
    int notSandboxGamesDoneBeforeShow;
    public int NotSandboxGamesDoneBeforeShow { get { return notSandboxGamesDoneBeforeShow; } }


    [SerializeField] float timeBeforeShowInHours = 24f;                 // time between 3-hour win 1 - 2-hour win 2 - 1-hour win 3
    public float TimeBeforeShowInHours { get { return timeBeforeShowInHours; } }


    [SerializeField] float showTimeInHours = 24f;
    public float ShowTimeInHours { get { return showTimeInHours; } }

    [SerializeField]
    bool needLocalPushOnStartShow;
    public bool NeedLocalPushOnStartShow { get { return needLocalPushOnStartShow; } }

    [SerializeField]
    bool repeatOffer;                                               // if offer for all rewards withot repeats we finish it forever but when repeat popup we just need wait time something after previous show
    public bool RepeatOffer { get { return repeatOffer; } }

    [SerializeField]
    float repeatTimeInDays = 24f;                                            // time between 3-hour win 1 - 2-hour win 2 - 1-hour win 3
    public float RepeatTimeInDays { get { return repeatTimeInDays; } }

    /// <summary>
    /// Range only limits the Inspector slider to 0–100.
    /// </summary>
    [SerializeField, Range(0, 100)]
    int saleWithPack = 70;
    public int SaleWithPack { get { return saleWithPack; } }


    /// <summary>
    /// Reset by each Init and set only by ChangeState(FINISHED), so it is true just when the offer
    /// finished after its last Init; a FINISHED state loaded from prefs leaves it false.
    /// </summary>
    bool wasFinished = false;   // if user get some popup he cant go to OfferPanel later
    public bool WasFinished { get { return wasFinished; } }

    public bool InFinishedState
    {
        get { return InState(EOfferState.FINISHED); }
    }

    PackOfferState offerState;
    public PackOfferState OfferState { get { return offerState; } }



    const string PrefsPrefix = "pof_";

    public void Init()
    {
        wasFinished = false;
        if (PlayerPrefsManager.HasKey(PrefsPrefix + type))
        {
            string val = PlayerPrefsManager.GetString(PrefsPrefix + type);
            // The record layout is
            // state;StartWaitingTime;StartShowTime;CounterBeforeStart;StartWaitingRepeatTime, with
            // dates stored as DateTime.ToBinary values. Records with three or four fields still
            // load and keep the current values for the missing tail; shorter records are ignored.
            string[] valPieces = val.Split(';');

            if (valPieces.Length > 2)
            {
                int state;
                long binaryDate = 0;
                // A field that fails to parse gives 0, meaning state value 0 or the DateTime of
                // tick 0, instead of an exception.
                int.TryParse(valPieces[0], out state);
                offerState.state = (EOfferState)state;

                long.TryParse(valPieces[1], out binaryDate);
                offerState.StartWaitingTime = DateTime.FromBinary(binaryDate);
                long.TryParse(valPieces[2], out binaryDate);
                offerState.StartShowTime = DateTime.FromBinary(binaryDate);
                if (valPieces.Length > 3)
                {
                    int.TryParse(valPieces[3], out state);
                    offerState.CounterBeforeStart = state;
                }
                if (valPieces.Length > 4)
                {
                    long.TryParse(valPieces[4], out binaryDate);
                    offerState.StartWaitingRepeatTime = DateTime.FromBinary(binaryDate);
                }
            }
                        
        }
        else
        {
            // With no record the offer starts UNDEF with a zero counter, and the record is written
            // at once so HasKey is true next time.
            offerState.state = EOfferState.UNDEF;
            offerState.CounterBeforeStart = 0;
            WriteStateToPrefs();
        }

        //CHACK ALL STATE AND TIMES HERE
        DateTime timeForShowCurrentOffer = offerState.StartWaitingTime.AddHours(TimeBeforeShowInHours); // time when we nedd show offer
        // Example: with 24 hours, a wait that started at 10:00, and Now() at 10:30 the next day,
        // the show time has passed, so the offer becomes NEED_CHECK_REWARDS. Non-positive hours
        // disable this trigger.
        if (TimeBeforeShowInHours > 0 && InState(EOfferState.IN_WAIT) && timeForShowCurrentOffer < PackOfferData.Instance.Now())
        {
            ChangeState(EOfferState.NEED_CHECK_REWARDS);
        }

        DateTime timeForShowRepeatOffer = offerState.StartWaitingRepeatTime.AddDays(RepeatTimeInDays); // time when we nedd show OFFER
        // This only marks a repeat as due; the chain in PackOfferData.Init decides whether
        // SetShowIfReady runs.
        if (RepeatTimeInDays > 0 && InState(EOfferState.IN_REPEAT_WAIT) && timeForShowRepeatOffer < PackOfferData.Instance.Now())
        {
            ChangeState(EOfferState.IN_REPEAT_WAIT_NEED_SHOW);
        }

        DateTime timeForFinishShowCurrentOffer = offerState.StartShowTime.AddHours(ShowTimeInHours); //  time for end show offer
        // Example: with ShowTimeInHours 24 and SHOW stamped at 09:00, the offer leaves SHOW on the
        // first Init after 09:00 the next day.
        if (InState(EOfferState.SHOW) && timeForFinishShowCurrentOffer < PackOfferData.Instance.Now())
        {
            ChangeState(RepeatOffer ? EOfferState.IN_REPEAT_WAIT : EOfferState.FINISHED); // if not repeat then finish it else wait and repeat again )
        }
    }

    public void ClearPref()
    {
        PlayerPrefsManager.DeleteKey(PrefsPrefix + type);
    }


    void WriteStateToPrefs()
    {
        // All five fields are always written, so a record saved here loads back completely in
        // Init.
        System.Text.StringBuilder stateRec = new System.Text.StringBuilder();
        stateRec.Append((int)offerState.state);
        stateRec.Append(';');
        stateRec.Append(offerState.StartWaitingTime.ToBinary().ToString());
        stateRec.Append(';');
        stateRec.Append(offerState.StartShowTime.ToBinary().ToString());
        stateRec.Append(';');
        stateRec.Append(offerState.CounterBeforeStart);
        stateRec.Append(';');
        stateRec.Append(offerState.StartWaitingRepeatTime.ToBinary().ToString());

        PlayerPrefsManager.SetString(PrefsPrefix + type, stateRec.ToString());
    }



    public bool InState(EOfferState state)
    {
        return OfferState.state == state;
    }

    // check that player have rewards and need show popup
    public bool CheckingRewardsIsSuccess()
    {
        if (InState(EOfferState.FINISHED)) return false; // if shown all consumable rewards we check it and dont shown later
        // Counts listed weapons and skins that are still locked; other reward types add nothing.
        // Example: three listed rewards with one unlocked give 2, which passes for a threshold of
        // 2 or less, and a threshold of 0 passes unless the offer is finished.
        int rewardsToCheckSuccess = 0;

        for (int i = 0; i < RewardsToCheckBeforeShow.Length; i++) // iterate all rewards to check
        {
            if (RewardsToCheckBeforeShow[i].rewardType == ERewardType.WEAPON) rewardsToCheckSuccess += WeaponData.Instance.IsWeaponUnlocked((EWeaponType)RewardsToCheckBeforeShow[i].rewardEntityType) ? 0 : 1;
            if (RewardsToCheckBeforeShow[i].rewardType == ERewardType.SKIN) rewardsToCheckSuccess += SkinData.Instance.IsSkinUnlocked((ESkinType)RewardsToCheckBeforeShow[i].rewardEntityType) ? 0 : 1;
        }

        return rewardsToCheckSuccess >= CheckRewardsCountBeforeShow;
    }


    public void ChangeState(EOfferState state)
    {
        // The matching timestamp is stamped before saving, so entering IN_WAIT, SHOW or
        // IN_REPEAT_WAIT, even again, restarts that state's timer from Now().
        if (state == EOfferState.IN_WAIT) offerState.StartWaitingTime = PackOfferData.Instance.Now();
        if (state == EOfferState.SHOW) offerState.StartShowTime = PackOfferData.Instance.Now();
        if (state == EOfferState.IN_REPEAT_WAIT) offerState.StartWaitingRepeatTime = PackOfferData.Instance.Now();
        if (state == EOfferState.FINISHED) wasFinished = true;
        offerState.state = state;
        WriteStateToPrefs();
    }

    public void IncrementNotSandboxGames()
    {
        if (OfferState.state == EOfferState.IN_WAIT && NotSandboxGamesDoneBeforeShow > 0) // if we need not sandbox games before show
        {
            // Example: threshold 3 and counter 2; this game makes 3, and the offer becomes
            // NEED_CHECK_REWARDS. ChangeState does not reset the counter.
            offerState.CounterBeforeStart++;
            if (OfferState.CounterBeforeStart >= NotSandboxGamesDoneBeforeShow)
            {
                ChangeState(EOfferState.NEED_CHECK_REWARDS);
            }
            WriteStateToPrefs();
        }
    }



    // Work with obj

    public void SetOfferType(EOffersType type)
    {
        this.type = type;
    }

    public void SetShowIfReady()
    {
        if (InState(EOfferState.NEED_CHECK_REWARDS) || InState(EOfferState.IN_REPEAT_WAIT_NEED_SHOW))
        {
            ChangeState(EOfferState.SHOW);
        }
    }

    public void SetWaitingIfUndefined()
    {        
        if (InState(EOfferState.UNDEF))
        {
            ChangeState(EOfferState.IN_WAIT);
        }
    }


    public void SetFinished()
    {
        // The guard keeps an offer loaded as FINISHED from setting wasFinished or rewriting its
        // record.
        if (!InState(EOfferState.FINISHED))
        {
            ChangeState(EOfferState.FINISHED);
        }
    }

    public DateTime GetShowOfferTime()
    {
        // In every state except IN_REPEAT_WAIT the first-wait formula is used, so for SHOW or
        // FINISHED the result can lie in the past.
        if (InState(EOfferState.IN_REPEAT_WAIT))
        {
            return offerState.StartWaitingRepeatTime.AddDays(RepeatTimeInDays); 
        }
        return offerState.StartWaitingTime.AddHours(TimeBeforeShowInHours);
    }

    public DateTime GetEndShowOfferTime()
    {
        return offerState.StartShowTime.AddHours(ShowTimeInHours);
    }

}
