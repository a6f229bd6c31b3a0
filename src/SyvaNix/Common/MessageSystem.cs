/*
 * Type-keyed publish/subscribe hub. Listeners register per message type, either BaseMessage
 * subclasses or structs, in a static dictionary keyed by the type's hash code. The send methods
 * call every listener registered for the message's runtime type. Attach rejects null and duplicate
 * handlers, Detach reports whether anything was removed, and sends return false when the type has
 * no listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SyvaNix.Common
{
	public class BaseMessage
	{
		public override string ToString ()
		{
			return string.Format ("[BaseMessage]");
		}
	}
	
	public static class MessageSystem
	{
		public delegate void MessageHandlerDelegate<T>( T message ) where T: BaseMessage;
		public delegate void StructMessageHandlerDelegate<T>( T message ) where T: struct;
		
		/// <summary>
		/// A list is created on first attach and kept, even when empty, after its last detach.
		/// AnyListenersForHash treats an empty list as no listeners.
		/// </summary>
		private static Dictionary<int, List<Delegate>> listenerDictionary = new Dictionary<int, List<Delegate>>();

	
		public static bool AttachListener<T>( MessageHandlerDelegate<T> handler ) where T: BaseMessage
	    {
			return BaseAttachListener( typeof(T).GetHashCode(), handler );
	    }
	
		public static bool AttachListener<T>( StructMessageHandlerDelegate<T> handler ) where T: struct
	    {
			return BaseAttachListener( typeof(T).GetHashCode(), handler );
	    }

		private
		static
		bool BaseAttachListener( int typeHash, Delegate handler )
		{
			if( handler == null )
				return false;
			
			if( !listenerDictionary.ContainsKey( typeHash ) )
			{
				listenerDictionary.Add( typeHash, new List<System.Delegate>() );
			}
			
			List<Delegate> delegates = listenerDictionary[typeHash];
			
			// Delegate equality compares the target and the method, so re-attaching the same
			// method on the same object counts as a duplicate even when wrapped in a new delegate.
			if( delegates.Contains( handler ) )
				return false;
			
			delegates.Add( handler );
			
			return true;
		}
	
		public static bool DetachListener<T>( MessageHandlerDelegate<T> handler ) where T: BaseMessage
	    {		
			return BaseDetachListener( typeof(T).GetHashCode(), handler );
	    }
		
		public static bool DetachListener<T>( StructMessageHandlerDelegate<T> handler ) where T: struct
	    {
			return BaseDetachListener( typeof(T).GetHashCode(), handler );
	    }
	
		private
		static
		bool BaseDetachListener( int typeHash, Delegate handler )
		{
			if( handler == null )
				return false;
			
			if( !listenerDictionary.ContainsKey( typeHash ) )
				return false;
						
			List<Delegate> delegates = listenerDictionary[typeHash];
			
			if( !delegates.Contains( handler ) )
				return false;
			
			delegates.Remove( handler );
			
			return true;
		}
		
		public static bool SendValueMessage<T>( T message ) where T: struct
		{
			int typeHash = message.GetType().GetHashCode();
			
			if( !AnyListenersForHash( typeHash ) )
				return false;
			
			// Iterates over a copy, so handlers can attach or detach during a send without
			// changing this pass.
			Delegate[] delegatesArray = listenerDictionary[typeHash].ToArray();
			
			for( int i = 0; i < delegatesArray.Length; i++ )
			{
				if( delegatesArray[i] != null )
					( delegatesArray[i] as StructMessageHandlerDelegate<T> )( message );
			}
			
			return true;
		}
		
		public static bool SendRefMessage<T>( T message ) where T: BaseMessage
		{
			// The runtime type may be a subclass of T, so a message sent as a base type reaches
			// listeners of its actual class. Their delegates do not cast to
			// MessageHandlerDelegate<T> and are called through DynamicInvoke instead.
			int typeHash = message.GetType().GetHashCode();
			
			if( !AnyListenersForHash( typeHash ) )
				return false;
			
			Delegate[] delegatesArray = listenerDictionary[typeHash].ToArray();
			
			for( int i = 0; i < delegatesArray.Length; i++ )
			{
				if( delegatesArray[i] != null )
				{
					MessageHandlerDelegate<T> typedHandler = delegatesArray[i] as MessageHandlerDelegate<T>;
					if( typedHandler != null )
						typedHandler( message );
					else
						delegatesArray[i].DynamicInvoke( message );
				}
			}
			
			return true;
		}
		
		private
		static
		bool AnyListenersForHash( int hash )
		{
			if( !listenerDictionary.ContainsKey( hash ) )
				return false;
			
			if( listenerDictionary[hash].Count == 0 )
				return false;
				
			return true;
		}
	}
}
