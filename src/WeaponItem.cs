/*
 * Describes one weapon as editor-set data: ordering, class, type, prerequisites, required level,
 * stats and premium flag. Its two availability checks read live state, taking the unlocked set
 * from WeaponData.Instance and the player level from UserData.Instance.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

[Serializable]
public class WeaponItem
{
	#region ### Editor ###
	
	[SerializeField] protected int					sortingOrder;
	public int					SortingOrder { get { return sortingOrder; } }
	
	[SerializeField] protected EWeaponClassType		weaponClassType;
	public EWeaponClassType		WeaponClassType { get { return weaponClassType; } }
	
	[SerializeField] protected EWeaponType			weaponType;
	public EWeaponType			WeaponType { get { return weaponType; } }
	
	[SerializeField] protected List<EWeaponType>	requiredWeaponType;
	public List<EWeaponType>	RequiredWeaponTypes { get { return requiredWeaponType; } }
	
	[SerializeField] protected ObscuredInt				requiredLevel = 1;
	public int					RequiredLevel { get { return requiredLevel; } }

	public bool IsAvailableByRequiredWeaponTypes 
	{ 
		get 
		{ 
			// Null or empty prerequisites count as met; otherwise every listed weapon must be
			// unlocked.
			if (RequiredWeaponTypes != null && RequiredWeaponTypes.Count > 0)
			{
				for (int i = 0; i < RequiredWeaponTypes.Count; i++)
				{
					if (!WeaponData.Instance.IsWeaponUnlocked(RequiredWeaponTypes[i]))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
	/// <summary>
	/// Level is -1 until account data loads, so with the default required level of 1 this is false
	/// until then.
	/// </summary>
	public bool IsAvailableByRequiredLevel {get {return UserData.Instance.Level >= RequiredLevel;}}
	
	[SerializeField] protected int					damage;
	public int					Damage { get { return damage; } }
	
	[SerializeField] protected int					rate;
	public int					Rate { get { return rate; } }
	
	[SerializeField] protected int					reloadRate;
	public int					ReloadRate { get { return reloadRate; } }
	
	[SerializeField] protected float				experienceFactor;
	public float				ExperienceFactor { get { return experienceFactor; } }
	
	[SerializeField] protected bool					isPremium;
	public bool					IsPremium { get { return isPremium; } }
	
	[SerializeField] protected string				title = string.Empty;
	
	#endregion
}
