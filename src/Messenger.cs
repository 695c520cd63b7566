/*
 * A string-keyed event bus where listeners are stored as delegates in one dictionary owned by
 * MessengerInternal. Each variant, for zero to three arguments, reads and writes that same
 * dictionary through its own static field. Adding and removing combine or strip a handler on the
 * delegate stored under the name, with MessengerInternal hooks called around each change.
 * Broadcasting looks the name up, casts the delegate to the signature being sent and invokes it,
 * so a name registered with one signature and broadcast with another ends in an exception rather
 * than a call.
 */
using System;
using System.Collections.Generic;

// A static Messenger class that can broadcast to all or some
public static class Messenger
{
	/// <summary>
	/// This holds the same dictionary instance as MessengerInternal.eventTable, which is why every
	/// variant sees the others' entries.
	/// </summary>
	private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	// Add a listener
	// This version has type safety built in.
	// A type cast has been added to handle the commands when eventTable[eventType] would be null
	// if no previous listeners had been set for the specified message.
	public static void AddListener (string eventType, Callback handler)
	{
		// The indexer read on the next line throws KeyNotFoundException for a name that is not yet
		// a key, so the entry must exist once this hook returns.
		MessengerInternal.OnListenerAdding (eventType, handler);
		// Casting a null entry gives null, and null + handler yields the handler alone; an entry
		// of another Callback type fails the cast with InvalidCastException.
		eventTable [eventType] = (Callback)eventTable [eventType] + handler;
	}

	// Remove listener
	public static void RemoveListener (string eventType, Callback handler)
	{
		MessengerInternal.OnListenerRemoving (eventType, handler);
		// Taking away the last handler leaves null as the stored value before OnListenerRemoved
		// runs.
		eventTable [eventType] = (Callback)eventTable [eventType] - handler;
		MessengerInternal.OnListenerRemoved (eventType);
	}

	// Broadcast an event of specified type
	public static void Broadcast (string eventType)
	{
		Broadcast (eventType, MessengerInternal.DEFAULT_MODE);
	}
	
	public static void Broadcast (string eventType, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting (eventType, mode);
		Delegate temp;
		// A name with no entry is skipped here without any error.
		if (eventTable.TryGetValue (eventType, out temp)) {
			// Used the new TryGetvalue because otherwise message(s) not defined causes a crash.
			Callback callback = temp as Callback;
			
			// The as-cast yields null both for a stored null and for a delegate of another
			// signature, so a name registered through Messenger<int>.AddListener and sent through
			// this zero-argument Broadcast reaches the throw.
			if (callback != null) {
				// Combined handlers run in the order they were added, and an exception from one
				// stops the rest.
				callback ();
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException (eventType);
			}
		}
	}
}

// One-argument version of the Messenger
public static class Messenger<T>
{
	private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	public static void AddListener (string eventType, Callback<T> handler)
	{
		MessengerInternal.OnListenerAdding (eventType, handler);
		Messenger<T>.eventTable [eventType] = (Callback<T>)eventTable [eventType] + handler;
	}

	// Remove listener
	public static void RemoveListener (string eventType, Callback<T> handler)
	{
		MessengerInternal.OnListenerRemoving (eventType, handler);
		Messenger<T>.eventTable [eventType] = (Callback<T>)eventTable [eventType] - handler;
		MessengerInternal.OnListenerRemoved (eventType);
	}

	public static void Broadcast (string eventType, T arg1)
	{
		// The plain overloads all forward with MessengerInternal.DEFAULT_MODE, so only
		// explicit-mode callers choose the mode.
		Messenger<T>.Broadcast (eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}
	
	public static void Broadcast (string eventType, T arg1, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting (eventType, mode);
		Delegate temp;
		if (Messenger<T>.eventTable.TryGetValue (eventType, out temp)) {
			// The cast needs exactly the Callback<T> used when the listener was added, for the
			// same shared entry.
			Callback<T> callback = temp as Callback<T>;
			
			if (callback != null) {
				callback (arg1);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException (eventType);
			}
		}
	}
}

// Two-argument version of the Messenger.
public static class Messenger<T, U>
{
	private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	public static void AddListener (string eventType, Callback<T, U> handler)
	{
		MessengerInternal.OnListenerAdding (eventType, handler);
		Messenger<T, U>.eventTable [eventType] = (Callback<T, U>)eventTable [eventType] + handler;
	}

	// Remove listener
	public static void RemoveListener (string eventType, Callback<T, U> handler)
	{
		MessengerInternal.OnListenerRemoving (eventType, handler);
		Messenger<T, U>.eventTable [eventType] = (Callback<T, U>)eventTable [eventType] - handler;
		MessengerInternal.OnListenerRemoved (eventType);
	}
	
	public static void Broadcast (string eventType, T arg1, U arg2)
	{
		Messenger<T, U>.Broadcast (eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
	}
	
	public static void Broadcast (string eventType, T arg1, U arg2, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting (eventType, mode);
		Delegate temp;
		if (Messenger<T, U>.eventTable.TryGetValue (eventType, out temp)) {
			Callback<T, U> callback = temp as Callback<T, U>;
			
			if (callback != null) {
				callback (arg1, arg2);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException (eventType);
			}
		}
	}
}

// Three-argument version of the Messenger.
public static class Messenger<T, U, V>
{
	private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

	public static void AddListener (string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.OnListenerAdding (eventType, handler);
		Messenger<T, U, V>.eventTable [eventType] = (Callback<T, U, V>)eventTable [eventType] + handler;
	}

	// Remove listener
	public static void RemoveListener (string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.OnListenerRemoving (eventType, handler);
		Messenger<T, U, V>.eventTable [eventType] = (Callback<T, U, V>)eventTable [eventType] - handler;
		MessengerInternal.OnListenerRemoved (eventType);
	}
	
	public static void Broadcast (string eventType, T arg1, U arg2, V arg3)
	{
		Messenger<T, U, V>.Broadcast (eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
	}
	
	// Broadcast with explicit mode
	public static void Broadcast (string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting (eventType, mode);
		Delegate temp;
		if (Messenger<T, U, V>.eventTable.TryGetValue (eventType, out temp)) {
			Callback<T, U, V> callback = temp as Callback<T, U, V>;
			
			if (callback != null) {
				callback (arg1, arg2, arg3);
			} else {
				throw MessengerInternal.CreateBroadcastSignatureException (eventType);
			}
		}
	}
}
