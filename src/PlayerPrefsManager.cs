/*
 * Stores int, string and float settings through P31Prefs, by default under keys prefixed with the
 * user id and an underscore. Init sets that id, so it must run before prefixed keys are used. On a
 * run without the synced flag, Init copies a fixed set of keys from ObscuredPrefs into P31Prefs.
 * If no version key exists afterwards, it wipes P31Prefs and records the version. Save flushes
 * both stores, and setters save at once unless autosave is false.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using static GameConstants;


public static class PlayerPrefsManager
{	
	/// <summary>
	/// Copies a value to P31Prefs under the same key only when ObscuredPrefs has it, so absent keys
	/// stay absent. T selects the typed getter and setter, and any other type throws. Autosave only
	/// happens after a copy.
	/// </summary>
	private static void SyncValue<T>( string key, bool insertCharacterId = true, bool autosave = false )
	{
		if( insertCharacterId )
		{
			key = AddCharacterId( key );
		}
		
		if( ObscuredPrefs.HasKey( key ) )
		{
			if( typeof( T ) == typeof( int ) )
			{
				P31Prefs.setInt( key, ObscuredPrefs.GetInt( key ) );
			}
			else if( typeof( T ) == typeof( string ) )
			{
				P31Prefs.setString( key, ObscuredPrefs.GetString( key ) );
			}
			else if( typeof( T ) == typeof( float ) )
			{
				P31Prefs.setFloat( key, ObscuredPrefs.GetFloat( key ) );
			}
			else
			{
				throw new UnityException( "ERROR: PlayerPrefasManager: SyncValue<T>: unsupported T type: " + typeof( T ) );
			}			
			
			if( autosave )
			{
				Save();
			}
		}
	}
	
	public
	static
	void Init( string userId )
	{
		userID = userId;
		
		bool synced = P31Prefs.hasKey( "synced" );
		
		if( !synced )
		{
			// The version key is checked without the user prefix below, so it is copied without
			// the prefix too.
			SyncValue<string>( "PlayerPrefsManagerVersion", false );
			
			SyncValue<string>( "v" );
				
			SyncValue<int>( "mCnt" );
			SyncValue<int>( "hmCnt" );
			
			SyncValue<int>( "hrapp" );
			
			SyncValue<int>( "fb" );
			SyncValue<int>( "uar" );
			SyncValue<int>( "canShowInterstitialOrBanner" );
			
			// Writes one key per perk type and one per perk slot, formed by putting the enum name
			// or slot id into the pattern.
			foreach( EPerkType perkType in AppTypesEnumValues.EPerkTypeValues )
			{
				SyncValue<int>( string.Format( "p_{0}_c", perkType ) );
			}
			
			foreach( PerkSlot perkSlot in PerkData.Instance.PerkSlots )
			{
				SyncValue<int>( string.Format( "s_{0}_p", perkSlot.Id ) );
			}
			
			SyncValue<string>( "usns" );
			SyncValue<string>( "psns" );
			SyncValue<int>( "skn" );
			
			SyncValue<string>( "uwns" );
			SyncValue<int>( "wpn" );
			
			SyncValue<string>( "tut" );
			
			SyncValue<int>( "sb" );
			SyncValue<string>( "fgd" );
			
			SyncValue<int>( "aln" );
			
			SyncValue<int>( "srv" );
			
			P31Prefs.setBool( "synced", true );
			Save();
		}
		
		// Reached on a fresh install or when the copy found no version key. The synced flag is
		// written again because removeAll erased it.
		if( !P31Prefs.hasKey( "PlayerPrefsManagerVersion" ) )
		{
			// Removes every key of every user, then records the current version and the sync flag.
			P31Prefs.removeAll();
			P31Prefs.setString( "PlayerPrefsManagerVersion", version );
			P31Prefs.setBool( "synced", true );
			Save();
		}
	}	
	
	private static string key_locale = "currLocale";
	
	public static ELocale CurrentLocale
	{
		get
		{
			// Stored without the user prefix, so one locale applies to every user. A missing key
			// yields 0 cast to ELocale.
			return (ELocale)GetInt( key_locale, 0, false );
		}
		
		set
		{
			SetInt( key_locale, (int)value, false );
		}
	}
	
	private static string version = "1.0";
	
	private static string userID = string.Empty;
	
	/// <summary>
	/// For userID abc and key wpn this gives abc_wpn. Before Init the id is empty and the key
	/// becomes _wpn.
	/// </summary>
	private static string AddCharacterId( string originalKey )
	{
		return userID + "_" + originalKey;
	}
	
	private static
	void SetValue<T>( string key, T value, bool insertCharacterId = true, bool autosave = true )
	{
		if( insertCharacterId )
		{
			key = AddCharacterId( key );
		}
		
		// The (T)(object) casts box and unbox, and they succeed because the typeof check has
		// already matched T to the target type.
		if( typeof( T ) == typeof( int ) )
		{
			P31Prefs.setInt( key, (int)(object)value );
		}
		else if( typeof( T ) == typeof( string ) )
		{
			P31Prefs.setString( key, (string)(object)value );
		}
		else if( typeof( T ) == typeof( float ) )
		{
			P31Prefs.setFloat( key, (float)(object)value );
		}
		else
		{
			throw new UnityException( "ERROR: PlayerPrefasManager: SetValue<T>: unsupported T type: " + typeof( T ) );
		}		
		
		if( autosave )
		{
			Save();
		}
	}
	
	private static
	T GetValue<T>( string key, T defaultValue = default(T), bool insertCharacterId = true )
	{
		// A missing key keeps defaultValue, so GetInt with a default of 5 returns 5 until a value
		// is stored.
		T value = defaultValue;
		
		if( insertCharacterId )
		{
			key = AddCharacterId( key );
		}
			
		if( typeof( T ) == typeof( int ) )
		{
			if( P31Prefs.hasKey( key ) )
			{
				value = (T)(object)P31Prefs.getInt( key );
			}
		}
		else if( typeof( T ) == typeof( string ) )
		{
			if( P31Prefs.hasKey( key ) )
			{
				value = (T)(object)P31Prefs.getString( key );
			}
		}
		else if( typeof( T ) == typeof( float ) )
		{
			if( P31Prefs.hasKey( key ) )
			{
				value = (T)(object)P31Prefs.getFloat( key );
			}
		}
		else
		{
			throw new UnityException( "ERROR: PlayerPrefasManager: GetValue<T>: unsupported T type: " + typeof( T ) );
		}
		
		return value;
	}
	
	public static int GetInt( string key, int defaultValue = 0, bool insertCharacterId = true )
	{
		return GetValue( key, defaultValue, insertCharacterId );
	}
	
	public static float GetFloat( string key, float defaultValue = 0.0f, bool insertCharacterId = true )
	{
		return GetValue( key, defaultValue, insertCharacterId );
	}
	
	public static string GetString( string key, string defaultValue = "", bool insertCharacterId = true )
	{
		return GetValue( key, defaultValue, insertCharacterId );
	}
	
	public static void SetInt( string key, int value, bool insertCharacterId = true, bool autosave = true )
	{
		SetValue( key, value, insertCharacterId, autosave );
	}
	
	public static void SetFloat( string key, float value, bool insertCharacterId = true, bool autosave = true )
	{
		SetValue( key, value, insertCharacterId, autosave );
	}
	
	public static void SetString( string key, string value, bool insertCharacterId = true, bool autosave = true )
	{
		SetValue( key, value, insertCharacterId, autosave );
	}
	
	public static bool HasKey( string key )
	{
		// True if the key exists either as given or with the current user prefix.
		return P31Prefs.hasKey( key ) || P31Prefs.hasKey( AddCharacterId( key ) );
	}

	public static void DeleteKey( string key, bool autosave = true )
	{
		// Removes both the raw and the prefixed form, so callers need not know how the key was
		// stored.
		P31Prefs.removeObjectForKey( key );
		P31Prefs.removeObjectForKey( AddCharacterId( key ) );
		
		if( autosave )
		{
			Save();
		}
	}
	
	public static void DeleteAll( bool autosave = true )
	{
		// Also erases the synced and version keys, so the next Init repeats the copy from
		// ObscuredPrefs and then, if that brings back no version key, the wipe.
		P31Prefs.removeAll();
		
		if( autosave )
		{
			Save();
		}
	}
	
	public
	static
	void Save()
	{		
		P31Prefs.synchronize();
		ObscuredPrefs.Save();
	}
}
