// Stand-in for the StoreKit in-app purchase plugin: no products and no payments, so every purchase fails unless a test approves it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;

	public override string ToString()
	{
		return productIdentifier + ": " + title + ", " + currencySymbol + price;
	}
}

/// <summary>
/// Answers arrive at the start of the next frame, as calls to the live StoreController's
/// productListReceived, purchaseFailed or purchaseSuccessful.
/// </summary>
public static class StoreKitBinding
{
	static readonly ConcurrentQueue<(string method, object[] args)> answers = new ConcurrentQueue<(string, object[])>();
	static int approved;

	static StoreKitBinding()
	{
		Engine.OnFrame += OnFrame;
	}

	public static void requestProductData(string productIdentifiers)
	{
		Debug.Log("StoreKit: products asked for: " + productIdentifiers);
		Answer("productListReceived", new List<StoreKitProduct>());
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Debug.Log("StoreKit: purchase of " + quantity + " " + productIdentifier);
		if (approved > 0)
		{
			approved--;
			Answer("purchaseSuccessful", productIdentifier, "test receipt", quantity);
		}
		else
			Answer("purchaseFailed", "payments are not available");
	}

	/// <summary>For tests only: the next purchase succeeds.</summary>
	public static void approveNextPurchaseForTest()
	{
		approved++;
	}

	static void Answer(string method, params object[] args)
	{
		answers.Enqueue((method, args));
	}

	static void OnFrame()
	{
		while (answers.TryDequeue(out var answer))
		{
			var (method, args) = answer;
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType("StoreController")).FirstOrDefault(t => t != null);
			UnityEngine.Object store = type != null ? UnityEngine.Object.FindObjectOfType(type) : null;
			if (!store)
			{
				Debug.Log("StoreKit: no StoreController to receive " + method);
				continue;
			}
			try
			{
				type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(store, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log("StoreKit: " + method + " failed: " + e.InnerException);
			}
		}
	}
}
