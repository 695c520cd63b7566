/*
 * Drives the game's store controller through a started game with a seeded purchase count, checking
 * product requests, product data display, and purchase counting. A buy alone counts nothing. Only
 * the success callback, invoked here by reflection, raises the count and writes it to PlayerPrefs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void StoreRequestsProductsOnceAndCountsOnlySuccessfulPurchases()
	{
		Play.Start("com.renlezo.worldcircuits1\t2\n");
		StoreController store = Play.Find<StoreController>("Interface");
		// The start string seeds a count of 2 for the second product, and the first starts at 0.
		Assert.Equal((0, 2), (store.GetPurchasedByIndex(0), store.GetPurchased("com.renlezo.worldcircuits1")));

		store.RequestData("com.renlezo.trackpack1");
		store.RequestData("com.example.unknown");
		Play.Do("wait 0.1");
		// Only the first entry was requested, and the unknown identifier marks no entry.
		Assert.Equal((true, false), (store.StoreList[0]._RequestSent, store.StoreList[1]._RequestSent));
		store.SendMessage("productListReceived", new List<StoreKitProduct> {
			new StoreKitProduct { productIdentifier = "com.renlezo.worldcircuits1", title = "World", description = "Six circuits", price = "0.99", currencySymbol = "$" } });
		// The cost text joins "Cost ", the currency symbol and the price, so "$" and "0.99" give
		// "Cost $0.99".
		Assert.Equal(("Six circuits", "Cost $0.99"), (store.RequestDescWithIndex(1), store.RequestCostWithIndex(1)));
		store.RequestData("com.renlezo.worldcircuits1");
		// Once data has arrived, asking again leaves _RequestData false.
		Assert.False(store.StoreList[1]._RequestData);

		store.Buy(0);
		Assert.True(store.BuyActive());
		Play.Do("wait 0.1");
		// Without a success callback the buy closes after the wait and counts nothing.
		Assert.Equal((false, false, 0), (store.BuyActive(), store.DidBuy(), store.GetPurchasedByIndex(0)));

		// Calls the non-public success callback as the store would on a completed purchase.
		typeof(StoreController).GetMethod("purchaseSuccessful", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(store, new object[] { "com.renlezo.trackpack1", "receipt", 1 });
		Assert.Equal((false, true, 1), (store.BuyActive(), store.DidBuy(), store.GetPurchasedByIndex(0)));
		// After a reload the stored count is still 1.
		PlayerPrefs.Reload();
		Assert.Equal(1, PlayerPrefs.GetInt("com.renlezo.trackpack1"));

		store.Buy(1);
		Play.Do("wait 0.1");
		// Buying the second product without a callback leaves its count at 2.
		Assert.Equal((false, 2), (store.DidBuy(), store.GetPurchasedByIndex(1)));
	}
}
