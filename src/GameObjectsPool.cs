/*
 * Stack-based component pool. Pop reuses the most recently pushed object or, when the stack is
 * empty, calls a supplied factory, then activates the result's GameObject. Push deactivates an
 * object, optionally unparents it, and stores it. The prefab and path overloads build factories
 * that instantiate a prefab, loading it through ResourcesManager for paths, and return its first
 * T2 component. When the prefab is missing, these factories log an error and return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using SyvaNix.Common;


public
class
GameObjectsPool<T> where T: Component
{
	private Stack<T>
	stack = new Stack<T>();
	
	public
	T2
	Pop<T2>( Func<T2> instantiatingDelegate ) where T2 : T
	{                
		T obj = null;
		
		if( stack.Count > 0 )
		{
		    obj = stack.Pop ();    
		}
		else if( null != instantiatingDelegate )
		{
			obj = instantiatingDelegate.Invoke();
		}
		
		if( null != obj ) 
		{			
		    obj.gameObject.SetActive( true );
		}
		
		// An object taken from the stack that is not a T2 comes back as null here, because as
		// yields null on a type mismatch.
		return obj as T2;
	}
	
	public
	T
	Pop( Func<T> instantiatingDelegate )
	{                
		return Pop<T>( instantiatingDelegate );
	}
	
	public
	T2
	Pop<T2>( GameObject prefab ) where T2 : T
	{              
		return Pop( () => 
		{
			if( null == prefab )
			{
				LogWraper.LogError( "ERROR: GameObjectsPool: Pop: Can not instantiate null prefab" );
				return null;
			}
			else
			{
				GameObject gameObject = Object.Instantiate( prefab ) as GameObject;
				return gameObject.GetComponentInChildren<T2>( true );
			}
		});
	}
	
	public
	T
	Pop( GameObject prefab )
	{                
		return Pop<T>( prefab );
	}
	
	public
	T2
	Pop<T2>( string prefabPath ) where T2 : T
	{              
		return Pop( () => 
		{
			GameObject prefab = ResourcesManager.Load( prefabPath ) as GameObject;
			
			if( null == prefab )
			{
				LogWraper.LogError( string.Format( "ERROR: GameObjectsPool: Pop: Can not load prefab at path: {0}", prefabPath ) );
				return null;
			}
			else
			{
				GameObject gameObject = Object.Instantiate( prefab ) as GameObject;
				return gameObject.GetComponentInChildren<T2>( true );
			}
		});
	}
	
	public
	T
	Pop( string prefabPath )
	{                
		return Pop<T>( prefabPath );
	}
	
	public
	void
	Push( T obj, bool detach = true )
	{
		obj.gameObject.SetActive( false );
		
		// With detach false the object stays under its current parent while it waits inactive in
		// the stack.
		if( detach )
			obj.gameObject.transform.parent = null;
		
		stack.Push( obj );
	}
}
