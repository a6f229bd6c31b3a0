/*
 * Keeps one GameObjectsPool per string address, created on first use, and forwards every Push and
 * Pop to the pool for that address. Fill pre-populates pools from serialized records. Each record
 * gives an address, a prefab and a copy count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public
class
AddressablePoolAutofillRecord
{
	public
	string
	poolAddress;
	
	public
	GameObject
	prefab;
	
	public
	int
	count = 1;
}

public
class
AddressableGameObjectsPool<T> where T: Component
{
	private
	Dictionary<string, GameObjectsPool<T>>
	poolsDictionary = new Dictionary<string, GameObjectsPool<T>>();

	/// <summary>
	/// Does nothing for a null list. Each record's prefab is instantiated count times, and the
	/// first T2 in each instance, including inactive children, is pushed with detach on, so it ends
	/// up inactive and unparented. A count of zero still creates the empty pool for that address.
	/// </summary>
	public
	void
	Fill<T2>( List<AddressablePoolAutofillRecord> poolAutofillList ) where T2: T
	{
		if( null != poolAutofillList )
		{
			foreach( AddressablePoolAutofillRecord record in poolAutofillList )
			{
				GameObjectsPool<T> pool = GetPool( record.poolAddress );
				
				for( int i = 0; i < record.count; i++ )
				{				
					GameObject gameObject = UnityEngine.Object.Instantiate( record.prefab ) as GameObject;				
					pool.Push( gameObject.GetComponentInChildren<T2>( true ) );
				}
			}
		}
	}	
	
	public
	void
	Push( string poolAddress, T obj, bool detach = true )
	{		
		GetPool( poolAddress ).Push( obj, detach );
	}
	
	public
	T
	Pop( string poolAddress, Func<T> instantiatingDelegate )
	{
		return GetPool( poolAddress ).Pop( instantiatingDelegate );
	}
	
	public
	T
	Pop( string poolAddress, GameObject prefab )
	{
		return GetPool( poolAddress ).Pop( prefab );
	}
	
	public
	T
	Pop( string poolAddress, string prefabPath )
	{
		return GetPool( poolAddress ).Pop( prefabPath );
	}
	
	public
	T2
	Pop<T2>( string poolAddress, Func<T2> instantiatingDelegate ) where T2 : T
	{
		return GetPool( poolAddress ).Pop<T2>( instantiatingDelegate );
	}
	
	public
	T2
	Pop<T2>( string poolAddress, GameObject prefab ) where T2 : T
	{
		return GetPool( poolAddress ).Pop<T2>( prefab );
	}
	
	public
	T2
	Pop<T2>( string poolAddress, string prefabPath ) where T2 : T
	{
		return GetPool( poolAddress ).Pop<T2>( prefabPath );
	}
	
	/// <summary>
	/// Creates the pool lazily, so popping from an address that was never filled falls through to
	/// the pool's instantiation path.
	/// </summary>
	private
	GameObjectsPool<T>
	GetPool( string address )
	{
		if( !poolsDictionary.ContainsKey( address ) )
			poolsDictionary.Add( address, new GameObjectsPool<T>() );
		
		return poolsDictionary[address];
	}
}
