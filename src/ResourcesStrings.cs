/*
 * Holds static resource paths, sprite names and sound paths, and builds further paths and sprite
 * names by joining enum ToString names with fixed folders. The methods only return strings for
 * callers to hand to a loader or an atlas; nothing is loaded here. Every field is a mutable
 * static, so a change made at run time is seen by all later callers.
 */
using System.Text;
using SyvaNix.Common;


public class ResourcesStrings
{
    /// <summary>
    /// Shared builder reused by GetWeapon3dIconPrefabPath; each call empties it and returns a new
    /// string, so earlier results are not affected.
    /// </summary>
    private static StringBuilder weapon3dIconPrefabPathStringBuilder = new StringBuilder();
    public static string BellIcnSpriteName = "icn_bell";

    /// <summary>
    /// 3D static model animator controller name
    /// </summary>
    public static string Weapon3dIconSpriteIdleAnimatorControllerName = "WeaponSpriteIdle";    

    /// <summary>
    /// Path from resource to weapon 3d static model prefab by <param name="weaponType"></param>
    /// </summary>    
    public static string GetWeapon3dIconPrefabPath ( EWeaponType weaponType )
    {
        weapon3dIconPrefabPathStringBuilder.Remove(0, weapon3dIconPrefabPathStringBuilder.Length);
        // A weapon type named X gives "Prefabs/UI/Weapon3dIcons/X".
        return weapon3dIconPrefabPathStringBuilder.Append("Prefabs/UI/Weapon3dIcons/").Append(weaponType.ToString()).ToString();
    }

    public static string GetUnit3dIconPrefabPath(EPlayerRoleType role, ESkinType skin)
    {
        // Only WOMAN varies by skin, using the skin's numeric value: skin value 3 gives
        // "Prefabs/UI/Units3dIcons/WOMAN_3". Every other role gets the suffix "_1" whatever its
        // skin.
        if (role == EPlayerRoleType.WOMAN)
            return "Prefabs/UI/Units3dIcons/" + role.ToString() + "_" + ((int)skin).ToString();
        return "Prefabs/UI/Units3dIcons/" + role.ToString() + "_" + "1";
    }

    /// <summary>
    /// Make full game world object prefab assets path by it type and prefab id
    /// </summary>
    public static string GetPrefabPath ( EObjectType objectType, int prefabId )
    {
        // The type name serves as both folder and file prefix: type T with id 2 gives
        // "Prefabs/GameWorldObjects/T/T_2".
        return GameWorldObjectsPrefabsFolderPath + objectType.ToString() + "/" + objectType.ToString() + "_" + prefabId.ToString();
    }

    public static string GetPickupPrefabPath(EObjectType objectType, EPickupType pickupType, int entityID, int prefabId)
    {
        string entityIDName = GetPickupEntityIDName(pickupType, entityID);
        // A pickup type with no entity name gets no suffix and no trailing underscore.
        entityIDName = string.IsNullOrEmpty(entityIDName) ? string.Empty : "_" + entityIDName;
        // Type T, pickup BONUSES, prefab 1 and an entity named SOFT give
        // "Prefabs/GameWorldObjects/T/BONUSES/T_1_SOFT".
        return GameWorldObjectsPrefabsFolderPath + objectType + "/" + pickupType + "/" + objectType + "_" + prefabId + entityIDName;
    }

    private static string GetPickupEntityIDName(EPickupType pickupType, int entityID)
    {
        // entityID is read as a different enum for each pickup type; a value with no defined
        // member prints as its number.
        switch (pickupType)
        {
            case EPickupType.BONUSES:
                return ((EMoneyType)entityID).ToString();
            case EPickupType.INGAME_WEAPONS:
                return ((EWeaponType)entityID).ToString();
            case EPickupType.PERKS:
                return ((EPerkType)entityID).ToString();
            default:
                return string.Empty;
        }
    }

    public static string sfx_mainTheme       = "SFX/background_main";
    public static string sfx_gameTheme       = "SFX/background_game";
    public static string sfx_buttonClick     = "SFX/ui_button_click";
    public static string sfx_alertShow       = "SFX/open_alert";
    public static string sfx_snap            = "SFX/SnapSFX";
    public static string sfx_lotteryDoorKnock = "SFX/ui_lottery_door_knocking";
    public static string sfx_lotteryDoorBreak = "SFX/ui_lottery_door_break";
    public static string sfx_freeRewardBoxBreak = "SFX/ui_free_rewars_box_break";
    public static string sfx_buySkin		= "SFX/buy_skin";

    public static string[] sfx_ZombieIdles   = {"SFX/ZombieIdle_1", "SFX/ZombieIdle_2", "SFX/ZombieIdle_3", "SFX/ZombieIdle_4", "SFX/ZombieIdle_5", "SFX/ZombieIdle_6"};
    public static string[] sfx_PlayerManDies = {"SFX/PlayerManDie_1_SFX", "SFX/PlayerManDie_2_SFX", "SFX/PlayerManDie_3_SFX", "SFX/PlayerManDie_4_SFX"};
    public static string sfx_beginGame       = "SFX/BeginGameSFX";
    public static string sfx_pickupCoin      = "SFX/PickUpCoin";
    public static string sfx_pickupWeapon    = "SFX/PickUpWeapon";
    public static string sfx_kingAppear      = "SFX/KingAppear";

    /// <summary>
    /// Declared before maintenanceWork_TexurePath, whose initializer reads it, because static
    /// initializers run in text order.
    /// </summary>
    public static string MaintenanceFolderPath = "Maintenance/";
    public static string GameWorldObjectsPrefabsFolderPath = "Prefabs/GameWorldObjects/";
    public static string WeaponsPrefabsFolderPath = "Prefabs/Weapons/";

    public static string maintenanceWork_TexurePath     = MaintenanceFolderPath + "maintenance_work";
    public static string CommonConfirmAlertIcnSpriteName = "icn_confirm";
    public static string CommonCancelAlertIcnSpriteName  = "icn_cancel";

	public static string IngameSoftCurrencyIcnSpriteName = "icn_currency_soft";
	public static string IngameHardCurrencyIcnSpriteName = "icn_currency_hard";
	public static string IngameCurrencyDefaultIcnSpriteName  = "icn_ingame_currency";
	public static string IngameCurrencyWhiteIcnSpriteName  = "icn_ingame_currency_white";

    public static string ShopItemUsed            = "icn_applied";
    public static string ShopItemLocked          = "icn_lock";

    /// <summary>
    /// On and Off in these names refer to the mute state, so muted sound shows the "off" icon.
    /// </summary>
    public static string MuteSfxOnIcnSpriteName    = "icn_sfx_off";
    public static string MuteSfxOffIcnSpriteName   = "icn_sfx_on";
    public static string MuteMusicOnIcnSpriteName  = "icn_music_off";
    public static string MuteMusicOffIcnSpriteName = "icn_music_on";
    public static string PlayIcnSpriteName         = "icn_play";

    public static string WeaponTank2dIcon          = "icon_TanksKills";
	public static string WeaponExcavator2dIcon     = "icon_ExcavatorKills";

    public static string AdsIcon = "icn_ads";
    public static string NoAdsRewardItem = "noads_item";

    /// <summary>
    /// Templates for string.Format, with the explosion name at {0}.
    /// </summary>
    public static string ExplosionFXPathTemplate   = "FX/{0}ExplosionFX";
    public static string ExplosionSFXPathTemplate  = "SFX/{0}ExplosionSFX";

    public static string KingPointerSpriteName     = "King_icon";
    public static string CrownPointerSpriteName    = "Icon_crown";

    public static string MaxHealthIconSpriteName = "icn_health";    


    /// <summary>
    /// Make path for icon by its EMoneyType
    /// </summary>
    public static string GetMoneyIconPrefabPath ( EMoneyType type )
    {
        
        // Returns atlas sprite names, not paths; any type other than SOFT or HARD logs an error
        // and returns an empty string.
        switch(type)
        {
            case EMoneyType.SOFT:
                return IngameSoftCurrencyIcnSpriteName;

            case EMoneyType.HARD:
                return IngameHardCurrencyIcnSpriteName;
        }

        LogWraper.LogError("GetIconWithMoneyType wrong Money Type!");
        return string.Empty;
    }

    /// <summary>
    /// Name of sprite in atlas for perk icon (sized 150x150)
    /// </summary>
    public static string GetPerkIconSpriteName ( EPerkType type )
    {
        // A perk named X gives "perk_X_icon".
        return string.Format("perk_{0}_icon", type.ToString());
    }

    /// <summary>
    /// Name of sprite in atlas for perk icon in GameUI
    /// </summary>
    public static string GetPerkGameUIIconSpriteName ( EPerkType type )
    {
		return string.Format("perk_{0}_playerStatsIcon", type.ToString());
    }

	/// <summary>
	/// Name of sprite in atlas for skin render
	/// </summary>
	public static string GetRenderedSkinSpriteName(ESkinType type)
	{
		// The rendered sprite name is the enum name itself, as in the two methods below.
		return type.ToString();
	}

    public static string GetRenderedWeaponSpriteName(EWeaponType type)
    {
        return type.ToString();
    }

    public static string GetRenderedMoneySpriteName(EMoneyType type)
    {
        return type.ToString();
    } 
}
