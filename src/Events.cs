/*
 * A type-keyed event bus shared through one lazily created instance. Each typed handler is wrapped
 * in a non-generic delegate that casts the event back; wrappers for one event type are combined
 * into a multicast delegate in delegates, and delegateLookup maps each handler to its wrapper so
 * RemoveListener can subtract that same wrapper.
 */
using UnityEngine;
using System.Collections.Generic;

	public class GameEvent
	{
	}

public class Events
{
	#region Delegates
	private delegate void EventDelegate( GameEvent e );
	public delegate void EventDelegate<T>( T e ) where T : GameEvent ;
	#endregion

	private Dictionary< System.Type, EventDelegate > delegates = new Dictionary<System.Type, EventDelegate>();
	private Dictionary< System.Delegate, EventDelegate > delegateLookup = new Dictionary<System.Delegate, EventDelegate>();

	#region Singleton
	private static Events instanceInternal = null;
	
	public static Events instance
	{
		get 
		{
			if ( instanceInternal == null )
			{ 
				instanceInternal = new Events();
			}
			return instanceInternal;
		}
	}
	#endregion
	
	#region AddListener & RemoveListener
	
	public void AddListener< T >( EventDelegate<T> del ) where T : GameEvent
	{
		// Early-out if we've already registered this delegate
		if( delegateLookup.ContainsKey( del ) )
			return;

		// Create a new non-generic delegate which calls our generic one.
		// This is the delegate we actually invoke.
		EventDelegate internalDelegate = (e) => del((T)e);
		delegateLookup[del] = internalDelegate;
		
		EventDelegate tempDel;
		if( delegates.TryGetValue( typeof(T), out tempDel ) )
		{
			delegates[ typeof(T) ] = tempDel += internalDelegate;
		}
		else
		{
			delegates[ typeof(T) ] = internalDelegate;
		}
	}
	
	public void RemoveListener< T >( EventDelegate<T> del ) where T : GameEvent
	{
		EventDelegate internalDelegate;
		if( delegateLookup.TryGetValue( del, out internalDelegate ) )
		{
			EventDelegate tempDel;
			if( delegates.TryGetValue( typeof(T), out tempDel ) )
			{
				// Subtracting the last wrapper yields null, so the type's entry is removed instead
				// of being stored empty.
				tempDel -= internalDelegate;
				if( tempDel == null )
				{
					delegates.Remove( typeof(T) );
				}
				else
				{
					delegates[ typeof(T) ] = tempDel;
				}
			}
			
			delegateLookup.Remove( del );
		}
	}
	
	#endregion

	public void Raise( GameEvent e )
	{
		EventDelegate del;
		// Lookup is by exact runtime type, so a subclass event does not reach base-type listeners;
		// e must not be null.
		if( delegates.TryGetValue( e.GetType(), out del) )
		{
			del.Invoke( e );
		}
	}
}
