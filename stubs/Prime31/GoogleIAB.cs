// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB): billing is supported, nothing is bought and
// every purchase answers unpaid. Only a test may set answerPaidForTests to make purchases succeed.
// The store answers on the next frame (the plug-in's events come back through its manager object), not inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// Test hook only: no command, setting, variable or file sets it.
	public static bool answerPaidForTests;

	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static readonly List<Action> answers = new List<Action>();
	static Answers pump;

	static void Answer (Action a)
	{
		if (pump == null)
		{
			answers.Clear();
			GameObject go = new GameObject("GoogleIABManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<Answers>();
		}
		answers.Add(a);
	}

	class Answers : MonoBehaviour
	{
		void Update () { Action[] a = answers.ToArray(); answers.Clear(); foreach (Action x in a) x(); }
	}

	public static void init (string publicKey)
	{
		Answer(GoogleIABManager.billingSupported);
	}

	public static void queryInventory (string[] skus)
	{
		if (!answerPaidForTests) owned.Clear();
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in skus)
		{
			infos.Add(new GoogleSkuInfo(sku, "Unlock full game (Shooter)", "Unlocks all the levels of the game.", "0,99 €", "990000", "EUR"));
			purchases.AddRange(owned.FindAll(p => p.productId == sku));
		}
		Answer(() => GoogleIABManager.queryInventorySucceeded(purchases, infos));
	}

	public static void purchaseProduct (string sku, string developerPayload)
	{
		if (!answerPaidForTests)
		{
			owned.Clear();
			Answer(() => GoogleIABManager.purchaseFailed("Purchase not completed: payment not made"));
			return;
		}
		GooglePurchase purchase = new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased, Guid.NewGuid().ToString("N"), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), "test-signature");
		owned.Add(purchase);
		Answer(() => GoogleIABManager.purchaseSucceeded(purchase));
	}
}

namespace Prime31
{
}
