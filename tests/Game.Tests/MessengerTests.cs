/*
 * Tests the static Messenger event table. Listeners are called in the order they were added;
 * removing the last listener deletes the event's entry; REQUIRE_LISTENER makes a broadcast with no
 * listeners throw; and removing an absent listener throws. The second test shows that an event is
 * bound to the signature of its listeners, so broadcasts or adds with a different number or type
 * of arguments throw, for events of one to three arguments.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MessengerTests
{
	[Fact]
	public void ListenersComeAndGoAndTheRequiringModeWantsOne()
	{
		var calls = new List<string>();
		Callback a = () => calls.Add("a"), b = () => calls.Add("b");
		Messenger.AddListener("test.ev", a);
		Messenger.AddListener("test.ev", b);
		// REQUIRE_LISTENER passes here because two listeners are registered.
		Messenger.Broadcast("test.ev", MessengerMode.REQUIRE_LISTENER);
		Assert.Equal(new[] { "a", "b" }, calls);
		Messenger.RemoveListener("test.ev", a);
		Messenger.Broadcast("test.ev");
		Assert.Equal(new[] { "a", "b", "b" }, calls);
		Messenger.RemoveListener("test.ev", b);
		// The entry is removed along with its last listener, so the plain broadcast below does
		// nothing and the requiring one throws.
		Assert.False(MessengerInternal.eventTable.ContainsKey("test.ev"));
		Messenger.Broadcast("test.ev");
		Assert.Equal(3, calls.Count);
		Assert.Throws<BroadcastException>(() => Messenger.Broadcast("test.ev", MessengerMode.REQUIRE_LISTENER));
		Assert.Throws<ListenerException>(() => Messenger.RemoveListener("test.ev", b));

		// A new delegate over the same method removes the listener, as the screens' OnDisable does.
		Messenger.AddListener("test.ev", calls.Clear);
		Messenger.RemoveListener("test.ev", new Callback(calls.Clear));
		Assert.False(MessengerInternal.eventTable.ContainsKey("test.ev"));
	}

	[Fact]
	public void BroadcastsAndListenersMustMatchTheEventsSignature()
	{
		int got = 0;
		Callback<int> one = i => got = i;
		Messenger<int>.AddListener("test.one", one);
		// A broadcast with no arguments, or with a string, does not match the event's int listener
		// and throws.
		Assert.Throws<BroadcastException>(() => Messenger.Broadcast("test.one"));
		Assert.Throws<BroadcastException>(() => Messenger<string>.Broadcast("test.one", "5"));
		// Adding a listener of another type is refused; the test only requires some exception.
		Assert.ThrowsAny<Exception>(() => Messenger<string>.AddListener("test.one", s => { }));
		Messenger<int>.Broadcast("test.one", 5);
		Assert.Equal(5, got);
		Messenger<int>.RemoveListener("test.one", one);

		Callback<int, string> two = (i, s) => got = i + s.Length;
		Messenger<int, string>.AddListener("test.two", two);
		Messenger<int, string>.Broadcast("test.two", 1, "ab");
		Assert.Equal(3, got);
		Assert.Throws<BroadcastException>(() => Messenger<int>.Broadcast("test.two", 1));
		Messenger<int, string>.RemoveListener("test.two", two);

		Callback<int, int, int> three = (i, j, k) => got = i * j * k;
		Messenger<int, int, int>.AddListener("test.three", three);
		Messenger<int, int, int>.Broadcast("test.three", 2, 3, 4, MessengerMode.REQUIRE_LISTENER);
		Assert.Equal(24, got);
		Assert.Throws<BroadcastException>(() => Messenger<int, int>.Broadcast("test.three", 2, 3));
		Messenger<int, int, int>.RemoveListener("test.three", three);
		// With the only listener removed, the requiring broadcast throws here too.
		Assert.Throws<BroadcastException>(() => Messenger<int, int, int>.Broadcast("test.three", 2, 3, 4, MessengerMode.REQUIRE_LISTENER));
	}
}
