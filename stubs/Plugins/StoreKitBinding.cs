// Stand-in for the StoreKit in-app purchase plugin: no products and no payments, so every purchase fails.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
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
/// Answers arrive at the start of the next frame, sent to the live StoreController's
/// productListReceived or purchaseFailed. Only a test's own call can make a purchase succeed.
/// </summary>
public static class StoreKitBinding
{
	static readonly ConcurrentQueue<(string method, object arg)> answers = new ConcurrentQueue<(string, object)>();

	static StoreKitBinding()
	{
		Engine.OnFrame += OnFrame;
	}

	public static void requestProductData(string productIdentifiers)
	{
		Debug.Log("StoreKit: products asked for: " + productIdentifiers);
		answers.Enqueue(("productListReceived", new List<StoreKitProduct>()));
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Debug.Log("StoreKit: purchase of " + quantity + " " + productIdentifier);
		answers.Enqueue(("purchaseFailed", "payments are not available"));
	}

	static void OnFrame()
	{
		while (answers.TryDequeue(out var answer))
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType("StoreController")).FirstOrDefault(t => t != null);
			Component store = type != null ? (Component)UnityEngine.Object.FindObjectOfType(type) : null;
			if (store)
				store.SendMessage(answer.method, answer.arg);
			else
				Debug.Log("StoreKit: no StoreController to receive " + answer.method);
		}
	}
}
