/*
 * Holds the perk catalogue and the equip slots as a prefab singleton. Awake sorts the perks by
 * SortingOrder into sortedPerkItems, which every lookup reads, so Awake has to run before GetPerk,
 * PerkItems or Init. Init loads saved counts and slot choices, then migrates perks that translate
 * into another type: their counts, and any slot holding them, move to the target perk. The list
 * properties return copies, while the items inside them are shared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PerkData : PrefabSingletone<PerkData>, IUserData
{
    [SerializeField]
    protected List<PerkItem> perkItems = new List<PerkItem>();

    protected List<PerkItem> sortedPerkItems;

    [SerializeField]
    protected List<PerkSlot> perkSlots = new List<PerkSlot>();

    #region Static Methods

    public static PerkData Instance
    {
        get { return GetInstance("Prefabs/GameData/PerkData"); }
    }

    #endregion

    #region Properties

    public List<PerkItem> PerkItems
    {
        // Each call returns a new list, so callers cannot reorder the catalogue, but setting an
        // item's Count changes the stored perk.
        get { return sortedPerkItems.ToList(); }
    }

    public List<PerkSlot> PerkSlots
    {
        get { return perkSlots.ToList(); }
    }

    #endregion

    #region Methods

    public PerkItem GetPerk(EPerkType perkType)
    {
        return sortedPerkItems.FirstOrDefault(p => p.PerkType == perkType);
    }

    public int GetPerksCount(EPerkType perkType)
    {
        var item = GetPerk(perkType);

        return item != null ? item.Count : 0;
    }

    public void ActivatePerk(int slotId, EPerkType perkType)
    {
        var slot = GetPerkSlot(slotId);
        if (slot != null)
        {
            slot.CurrentPerkType = perkType;
        }
    }

    public void DeactivatePerk(int slotId)
    {
        var slot = GetPerkSlot(slotId);
        if (slot != null)
        {
            slot.CurrentPerkType = EPerkType.UNDEFINED;
        }
    }

    public PerkSlot GetPerkSlot(int slotId)
    {
        for (var i = 0; i < PerkSlots.Count; i++)
        {
            if (PerkSlots[i] != null && PerkSlots[i].Id == slotId)
            {
                return PerkSlots[i];
            }
        }

        return null;
    }

    public bool SlotsAreEmpty()
    {
        // True when no slot holds a perk, including when there are no slots at all.
        return perkSlots.Find(slot => slot.CurrentPerkType != EPerkType.UNDEFINED) == null;
    }

    public List<EPerkType> GetActiveAndAvailablePerks()
    {
        // Returns equipped types that exist in the catalogue and still have a positive count, in
        // slot order.
        return (from s in perkSlots
                where s.CurrentPerkType != EPerkType.UNDEFINED && GetPerk(s.CurrentPerkType) != null &&
                      GetPerk(s.CurrentPerkType).Count > 0
                select s.CurrentPerkType).ToList();
    }
    #endregion

    #region Unity lifecycle

    void Awake()
    {
        sortedPerkItems = new List<PerkItem>(perkItems.OrderBy(p => p.SortingOrder));
    }

    #endregion

    #region IUserData implementation

    public void Init()
    {
        // Example: perk A with count 3 translating to B, and B with count 2, ends with A at 0 and
        // B at 5. The targets are filled in a second pass, so counts move only one step per call.
        var transitionPerks = new Dictionary<EPerkType, int>();

        foreach (var perk in PerkItems)
        {
            perk.Init();

            if (perk.TranslateToPerkType != EPerkType.UNDEFINED)
            {
                if (!transitionPerks.ContainsKey(perk.TranslateToPerkType))
                {
                    transitionPerks[perk.TranslateToPerkType] = 0;
                }

                transitionPerks[perk.TranslateToPerkType] += perk.Count;

                perk.Count = 0;
            }
        }

        for (var i = 0; i < PerkItems.Count; i++)
        {
            if (transitionPerks.ContainsKey(PerkItems[i].PerkType) && transitionPerks[PerkItems[i].PerkType] > 0)
            {
                PerkItems[i].Count += transitionPerks[PerkItems[i].PerkType];
            }
        }

        foreach (var slot in PerkSlots)
        {
            slot.Init();

            if (slot.CurrentPerkType != EPerkType.UNDEFINED)
            {
                var perkItem = GetPerk(slot.CurrentPerkType);
                // Slots that point at a translated perk switch to its target, so they are not left
                // on a perk whose count was just zeroed.
                if (perkItem != null && perkItem.TranslateToPerkType != EPerkType.UNDEFINED)
                {
                    slot.CurrentPerkType = perkItem.TranslateToPerkType;
                }
            }
        }
    }

    #endregion
}
