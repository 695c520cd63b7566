/*
 * Tests GuiController's fixed pool of GUIOBJECT slots and its hit tests. Slots reads the private
 * GuiObjects array by reflection, so the tests can see which slot a name took, whether the slot is
 * active, and where its object is. The first test covers name reuse, the choice of the lowest free
 * slot, what removal leaves behind, a timed exit and running out of slots. The second test checks
 * CheckForTap in screen pixels and CheckCover in pixels from the screen centre, under scale,
 * anchor and double collision.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GuiTests
{
	static GUIOBJECT[] Slots(GuiController gc)
	{
		// If the private field is renamed, GetField returns null and this line throws.
		return (GUIOBJECT[])typeof(GuiController).GetField("GuiObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gc);
	}

	[Fact]
	public void PoolReusesNamesTakesLowestFreeSlotAndRunsOut()
	{
		Play.Start();
		GuiController gc = Play.Find<GuiController>("GuiController");
		GUIOBJECT[] slots = Slots(gc);
		// Returns the index of the active slot holding the name, or -1 if there is none.
		Func<string, int> slot = name => Array.FindIndex(slots, s => s._active && s._name == name);
		// This is recorded before any creation, because Play.Start may already have filled some
		// slots.
		int free = Array.FindIndex(slots, s => !s._active);
		foreach (string name in new[] { "a", "b", "c" }) Assert.True(gc.CreateNew(name));
		int a = slot("a"), b = slot("b");
		Assert.True(a == free && a < b && b < slot("c"));

		// Creating a name that already exists returns true and keeps its slot, without adding a
		// duplicate.
		Assert.True(gc.CreateNew("b"));
		Assert.Equal(b, slot("b"));
		Assert.Single(slots, s => s._active && s._name == "b");

		// A removed slot gets the name "." and its object is moved to x 10000, so a second removal
		// of the same name fails.
		Assert.True(gc.Remove("a"));
		Assert.False(gc.Remove("a"));
		Assert.Equal(".", slots[a]._name);
		Assert.Equal(10000, slots[a]._object.GetPos().x);

		// A dead-object message unregisters the name but leaves the slot's name and position as
		// they were.
		gc.SetPosition("b", new Vector3(0.1f, 0.2f, 0));
		gc.MessageFromObjectDead("b");
		Assert.False(gc.IsRegistered("b"));
		Assert.Equal("b", slots[b]._name);
		Assert.Equal(new Vector3(0.1f, 0.2f, 0), slots[b]._object.GetPos());

		// The freed slots are reused lowest first: "d" takes a's slot and "e" takes b's slot.
		gc.CreateNew("d");
		gc.CreateNew("e");
		Assert.Equal(new[] { a, b }, new[] { slot("d"), slot("e") });

		// After Exit, "c" stays registered while its exit runs and is gone after two more waits.
		gc.Activate("c", true);
		gc.SetPosition("c", new Vector3(-2, 0, 0));
		gc.SetTarget("c", Vector3.zero);
		Play.Do("wait 1");
		gc.Exit("c");
		Assert.True(gc.IsRegistered("c"));
		Play.Do("wait 2");
		Assert.False(gc.IsRegistered("c"));

		// The loop fills slots until CreateNew returns false; at that point every slot is active
		// and the name that failed is not registered.
		int n = 0;
		while (gc.CreateNew("x" + n)) n++;
		Assert.Equal(slots.Length, slots.Count(s => s._active));
		Assert.False(gc.IsRegistered("x" + n));
	}

	[Fact]
	public void TapAndCoverHitTheImageOnly()
	{
		Play.Start();
		GuiController gc = Play.Find<GuiController>("GuiController");
		gc.CreateNew("hit");
		gc.Activate("hit", true);
		gc.ImageActive("hit", true);
		gc.SetImage("hit", "BarLeft");
		gc.SetScale("hit", 0.5f, 0.5f);
		gc.SetImageAnchor("hit", TextAnchor.MiddleCenter);
		gc.SetPosition("hit", Vector3.zero);
		// BarLeft is 256x48, at half scale 128x24 round the centre of the 480x320 screen.
		Func<int, int, bool> tap = (x, y) => gc.CheckForTap("hit", x, y);
		// The 128x24 image centred at (240,160) covers x 176 to 303 and y 148 to 171 inclusive, so
		// these taps hit and the ones just outside miss.
		Assert.True(tap(240, 160) && tap(176, 148) && tap(303, 171));
		Assert.False(tap(175, 160) || tap(304, 160) || tap(240, 147) || tap(240, 172));
		// With a y of 0xFFFFFF, only the x range decides the result: 240 hits and 310 misses.
		Assert.True(tap(240, 0xFFFFFF));
		Assert.False(tap(310, 0xFFFFFF));
		// Double collision doubles the hit height to y 136 to 183 and leaves the x range as it
		// was.
		gc.DoubleCollision("hit", true);
		Assert.True(tap(240, 172) && tap(240, 136));
		Assert.False(tap(240, 184) || tap(240, 135) || tap(310, 160));
		// With a MiddleLeft anchor the image starts at the centre, covering x 240 to 367.
		gc.SetImageAnchor("hit", TextAnchor.MiddleLeft);
		Assert.True(tap(367, 160));
		Assert.False(tap(200, 160));
		Assert.False(gc.CheckForTap("nothing", 240, 160));
		// Made again, the element is centred once more, with no offset left from the last anchor.
		gc.CreateNew("hit");
		gc.SetImage("hit", "BarLeft");
		gc.SetScale("hit", 0.5f, 0.5f);
		gc.SetPosition("hit", Vector3.zero);
		Assert.True(tap(240, 160) && tap(176, 148));
		Assert.False(tap(367, 160));

		// Cover works in pixels from the screen centre, on the image's unscaled size (256x48).
		gc.SetImageAnchor("hit", TextAnchor.MiddleCenter);
		// The position is a fraction of the screen, so (0.3, -0.3) on 480x320 is (144, -96) pixels
		// from the centre, and (384, 64) in screen pixels.
		gc.SetPosition("hit", new Vector3(0.3f, -0.3f, 0));
		// The 2x2 box hits within half the unscaled size (128 across and 24 up) and misses at 130
		// across or 26 up.
		Assert.True(gc.CheckCover(new Vector2(144, -96), 2, 2));
		Assert.True(gc.CheckCover(new Vector2(144 + 126, -96 + 23), 2, 2));
		Assert.False(gc.CheckCover(new Vector2(144 + 130, -96), 2, 2));
		Assert.False(gc.CheckCover(new Vector2(144, -96 + 26), 2, 2));
		// Once the image is hidden, neither cover nor tap hits it, even at its centre.
		gc.ImageActive("hit", false);
		Assert.False(gc.CheckCover(new Vector2(144, -96), 2, 2));
		Assert.False(gc.CheckForTap("hit", 384, 64));
	}
}
