/*
 * Loads the weapon catalogue from a prefab and tracks which weapons the player owns and has
 * selected. Awake sorts the editor list by SortingOrder, and all lookups and public lists work on
 * that sorted copy. Init restores the current weapon, the start-boost weapon and the unlocked set
 * from PlayerPrefsManager, and each is written back on change, the unlocked set as a
 * comma-separated list of weapon ints.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;

public class WeaponData : PrefabSingletone<WeaponData>, IUserData
{
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static WeaponData Instance
	{
		get
		{
			return PrefabSingletone<WeaponData>.GetInstance("Prefabs/GameData/WeaponData");
		}
	}
	
	[SerializeField] protected List<WeaponItem>			weaponItems = new List<WeaponItem>();
	
	[SerializeField] protected EWeaponType					defaultWeapon = EWeaponType.Desert_Eagle;
	public EWeaponType			DefaultWeapon { get { return defaultWeapon; } }
	
	[SerializeField] protected List<EWeaponType>			defaultUnlockedWeapons = new List<EWeaponType>();
	/// <summary>
	/// Returns a copy, so callers cannot change the configured list.
	/// </summary>
	public List<EWeaponType>	DefaultUnlockedWeapons { get { return defaultUnlockedWeapons.ToList(); } }
	
	[SerializeField] protected int			maxDamage;
	public int				MaxDamage { get { return maxDamage; } }
	
	[SerializeField] protected int			maxRate;
	public int				MaxRate { get { return maxRate; } }
	
	[SerializeField] protected int			maxReloadRate;
	public int				MaxReloadRate { get { return maxReloadRate; } }
	
	protected List<WeaponItem>				sortedWeaponItems;
	public List<WeaponItem>					WeaponItems { get { return sortedWeaponItems.ToList(); } }
	
	/// <summary>
	/// Leaves out the default weapon, the current weapon and the default-unlocked ones, keeping
	/// sorting order.
	/// </summary>
	public List<WeaponItem>					WeaponItemsExceptDefaultUnlockedAndCurrent { get { return sortedWeaponItems.Where(w => { return w.WeaponType != defaultWeapon && w.WeaponType!= CurrentWeapon && !defaultUnlockedWeapons.Contains(w.WeaponType); }).ToList(); } }
	
	private HashSet<ObscuredInt>			currentUnlockedWeapons = new HashSet<ObscuredInt>();
	public HashSet<ObscuredInt>			CurrentUnlockedWeapons
	{ 
		get { return currentUnlockedWeapons; }
		set { currentUnlockedWeapons = value; }
	}
	
	private EWeaponType					startBoostWeaponType;
	public EWeaponType					StartBoostWeaponType
	{
		get 
		{ 
			return startBoostWeaponType;
		}
		set
		{
			startBoostWeaponType = value;
			PlayerPrefsManager.SetInt ("wd_sb", (int)startBoostWeaponType, true, true);
		}
	}
	
	private ObscuredInt				currentWeapon;
	public EWeaponType				CurrentWeapon
	{
		get
		{
			// Held as ObscuredInt and exposed as the enum; the setter persists the int under
			// "wpn".
			return (EWeaponType)(int)this.currentWeapon;
		}
		set
		{
			currentWeapon = (int)value;
			PlayerPrefsManager.SetInt ("wpn", (int)currentWeapon, true, true);
		}
	}

	public bool IsWeaponUnlocked(EWeaponType weapon)
	{
		return CurrentUnlockedWeapons.Contains ((int)weapon);
	}

	public bool IsAllWeaponsUnlocked()
	{
		// Compares counts only: with 20 catalogue weapons and 3 start-boost shop items, it is true
		// once any 17 weapons are unlocked.
		return (CurrentUnlockedWeapons.Count == Instance.WeaponItems.Count - ShopData<StartBoostShopData>.Instance.ShopItems.Count);
	}
	
	public void UnlockWeapon(EWeaponType weapon)
	{
		if (!CurrentUnlockedWeapons.Contains((int)weapon))
		{
			CurrentUnlockedWeapons.Add ((int)weapon);
			// Rewrites the whole set, so unlocked 1, 5 and 7 give "1,5,7" in HashSet order, which
			// is not defined. Nothing is written when the weapon was already present.
			string serializedUnlockedWeapons = string.Join(",", CurrentUnlockedWeapons.ToList().ConvertAll<string>(i => ((int)i).ToString()).ToArray());
			
			PlayerPrefsManager.SetString ("uwns", serializedUnlockedWeapons, true, true);
		}
	}
	
	public void LockWeapon(EWeaponType weapon)
	{
		if (CurrentUnlockedWeapons.Contains((int)weapon))
		{
			CurrentUnlockedWeapons.Remove ((int)weapon);
			string serializedUnlockedWeapons = string.Join(",", CurrentUnlockedWeapons.ToList().ConvertAll<string>(i => ((int)i).ToString()).ToArray());
			
			PlayerPrefsManager.SetString ("uwns", serializedUnlockedWeapons, true, true);
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// OrderBy is stable, so items with equal SortingOrder keep their editor order. WeaponItems
		// and the lookups need this to have run first.
		sortedWeaponItems = weaponItems.OrderBy(w => { return w.SortingOrder; }).ToList();
	}
	
	public List<WeaponItem> GetWeaponsOfWeaponClass(EWeaponClassType weaponClassType)
	{
		return sortedWeaponItems.Where(w => w.WeaponClassType == weaponClassType).ToList();
	}

	public WeaponItem GetWeapon(EWeaponType weaponType)
	{
		// Returns null for a type not in the catalogue; the three methods below dereference the
		// result, so they require a listed weapon.
		return sortedWeaponItems.FirstOrDefault(w => w.WeaponType == weaponType);
	}

	public bool IsWeaponAvailable(EWeaponType weapon)
	{
		WeaponItem weaponItem = GetWeapon(weapon);
		// An unlocked weapon counts as available even if its level or prerequisite weapons are not
		// met.
		return ((weaponItem.IsAvailableByRequiredWeaponTypes && weaponItem.IsAvailableByRequiredLevel) || currentUnlockedWeapons.Contains((int)weapon));
	}
	
	public List<EWeaponType> GetRequiredWeaponTypes(EWeaponType weapon)
	{
		WeaponItem weaponItem = GetWeapon(weapon);
		return weaponItem.RequiredWeaponTypes;
	}

	public int GetRequiredLevel(EWeaponType weapon)
	{
		WeaponItem weaponItem = GetWeapon(weapon);
		return weaponItem.RequiredLevel;
	}

	public void Init()
	{
		CurrentWeapon = (EWeaponType)PlayerPrefsManager.GetInt("wpn", (int)Instance.DefaultWeapon, true); // NOTE: Due to the fact, that we can change default weapon between the updates - we save weapon as INT, not ENUM !
		StartBoostWeaponType = (EWeaponType)PlayerPrefsManager.GetInt("wd_sb", (int)EWeaponType.None, true);
		
		string serializedUnlockedWeapons = PlayerPrefsManager.GetString("uwns", string.Empty, true);
		// A saved list is used as it is, with no defaults merged in; each token must parse as an
		// int.
		if (!string.IsNullOrEmpty(serializedUnlockedWeapons))
		{
			CurrentUnlockedWeapons = new HashSet<ObscuredInt>(serializedUnlockedWeapons.Split(',').ToList().ConvertAll<ObscuredInt>(w => { return (ObscuredInt)int.Parse (w); }));
		}
		else
		{
			// With nothing saved, the set starts as the default-unlocked weapons plus the default
			// weapon, and it stays only in memory until the next Unlock or Lock writes it.
			CurrentUnlockedWeapons = new HashSet<ObscuredInt>(Instance.DefaultUnlockedWeapons.ConvertAll<ObscuredInt>(w => { return (ObscuredInt)(int)w; }));
			CurrentUnlockedWeapons.Add ((ObscuredInt)(int)DefaultWeapon);
		}
	}
}
