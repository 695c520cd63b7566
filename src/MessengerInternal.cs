using System;
using System.Collections.Generic;

// The listeners that Messenger delivers to, with 0 to 3 arguments.
public delegate void Callback ();
public delegate void Callback<T> (T arg1);
public delegate void Callback<T, U> (T arg1, U arg2);
public delegate void Callback<T, U, V> (T arg1, U arg2, V arg3);

// REQUIRE_LISTENER makes broadcasting an event that has no listeners an error.
public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

// The table and the rules shared by every arity of Messenger.
public static class MessengerInternal
{
	public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate> ();
	public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

	// Makes the event's entry, so the caller can add its handler to it.
	public static void OnListenerAdding (string eventType, Delegate listenerBeingAdded)
	{
		if (!eventTable.ContainsKey (eventType)) {
			eventTable.Add (eventType, null);
		}
	}

	// Removing a listener from an event that has none is an error.
	public static void OnListenerRemoving (string eventType, Delegate listenerBeingRemoved)
	{
		if (!eventTable.ContainsKey (eventType)) {
			throw new ListenerException (string.Format ("Removing a listener from event \"{0}\", which has no listeners.", eventType));
		}
	}

	// An event whose last listener has left is taken out of the table.
	public static void OnListenerRemoved (string eventType)
	{
		if (eventTable [eventType] == null) {
			eventTable.Remove (eventType);
		}
	}

	// With REQUIRE_LISTENER, an event with no entry is an error.
	public static void OnBroadcasting (string eventType, MessengerMode mode)
	{
		if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey (eventType)) {
			throw new BroadcastException (string.Format ("Broadcasting event \"{0}\", which has no listeners.", eventType));
		}
	}

	public static BroadcastException CreateBroadcastSignatureException (string eventType)
	{
		return new BroadcastException (string.Format ("Broadcasting event \"{0}\" with arguments other than its listeners take.", eventType));
	}
}

public class BroadcastException : Exception
{
	public BroadcastException (string msg) : base (msg)
	{
	}
}

public class ListenerException : Exception
{
	public ListenerException (string msg) : base (msg)
	{
	}
}
